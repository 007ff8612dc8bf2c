/*
 * Singleton that creates effect prefabs from asset bundles, places them, and tracks them in a list
 * so that Clear can destroy them all. The id overloads play the table's sound, look up the table
 * row, and then call the name overloads. FireLocal builds on FireWorld and then reparents the
 * result. New instances get EffectAutoDestroy unless they already have AutoDestory, and destroyed
 * ones are dropped from the list in Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectInstance : SingletonDestroy<EffectInstance>
{
	/// <summary>
	/// Holds every spawned effect, including ones already destroyed but not yet pruned.
	/// </summary>
	List<GameObject> objList = new List<GameObject>();

	void Update()
	{
		// Removes at most one destroyed entry per frame. The break is needed because changing a
		// List inside foreach throws.
		foreach (var o in objList)
		{
			if (o == null)
			{
				objList.Remove(o);
				break;
			}
		}
	}

	public void Clear()
	{
		foreach (var o in objList)
		{
			Destroy(o);
		}
		objList.Clear();
	}

	void PlaySound(int id, Vector3 pos)
	{
		TBL.FXTable.Effect table = TBL.Container<TBL.FXTable.EffectManager, TBL.FXTable.Effect, int>.GetData(id);
		if (null == table)
        {
			return;
		}
		// Rows with no sound path play nothing.
		if (table.SoundPath == string.Empty)
        {
			return;
		}
		SingletonDestroy<SoundManager>.Instance.PlaySound(table.SoundPath, table.SoundDelay, pos, false);
	}

	public GameObject FireWorld(int id, Vector3 worldPos, Quaternion rot = default(Quaternion))
	{
		if (id < 1)
		{
			return null;
		}

		PlaySound(id, worldPos);

		TBL.FXTable.Effect table = TBL.Container<TBL.FXTable.EffectManager, TBL.FXTable.Effect, int>.GetData(id);
		if (null == table)
		{
			return null;
		}
		
		GameObject go = FireWorld(table.Path, worldPos, rot);
		if (null == go)
		{
			return null;
		}
		
		// Moves the effect toward the camera by Pull units: along the view axis for orthographic
		// cameras, and along the line to the camera otherwise.
		if (table.Pull > 0f)
		{
			if(Camera.main.orthographic)
			{
				go.transform.position -= Camera.main.transform.forward * table.Pull;
			}
			else
			{
				Vector3 v = (Camera.main.transform.position - go.transform.position).normalized;
				go.transform.position += v * table.Pull;
			}
		}
		
		return go;
	}

	public GameObject FireWorld(string _name, Vector3 _worldPos, Quaternion _rot = default(Quaternion))
	{
		if (string.IsNullOrEmpty (_name))
		{
			return null;
		}

        GameObject go = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects, _name);

		if (null == go)
		{
			return null;
		}
	
		// Parented to this singleton first, so Clear and the list can find it. FireLocal then
		// moves it under its real parent.
		go.transform.SetParent(this.transform);
		go.transform.position = _worldPos;
		go.transform.rotation = _rot;

		if (go.GetComponent<AutoDestory>() == null)
		{
			go.AddComponent<EffectAutoDestroy>();
		}

		objList.Add(go);

		return go;
	}

	public GameObject FireLocal(int id, Transform parent, Vector3 localPos, bool worldPositionStays = true)
	{

		if (id < 1)
        {
			return null;
		}

			// The sound plays at the parent position plus localPos taken in world axes. The effect
			// itself is then placed with localPos in the parent's space.
			PlaySound(id, parent.position + localPos);
			
			TBL.FXTable.Effect table = TBL.Container<TBL.FXTable.EffectManager, TBL.FXTable.Effect, int>.GetData(id);
			if (null == table)
			{
				return null;
			}
	
		return FireLocal(table.Path, parent, localPos, worldPositionStays);
	}

	public GameObject FireLocal(string name, Transform parent, Vector3 localPos, bool worldPositionStays = true)
	{
		GameObject go = FireWorld(name, parent.position, Quaternion.identity);
		if (null == go)
		{
			return null;
		}
		
		// With worldPositionStays true, the object keeps its world pose during reparenting. The
		// local position and rotation set right after then override it.
		go.transform.SetParent(parent, worldPositionStays);
		go.transform.localPosition = localPos;
		go.transform.localRotation = Quaternion.identity;
		
		return go;
	}
	
	public void SetSpeed(GameObject effectRoot, float speed)
	{
		// Sets Animator and particle playback speed together. Legacy Animation components are left
		// unchanged.
		Animator[] ani = effectRoot.GetComponentsInChildren<Animator>();
		foreach (var c in ani)
		{
			if (null != c)
			{
				c.speed = speed;
			}
		}

		ParticleSystem[] ps = effectRoot.GetComponentsInChildren<ParticleSystem>();
		foreach (var c in ps)
		{
			if (null != c)
			{
				c.playbackSpeed = speed;
			}
		}
	}
}
