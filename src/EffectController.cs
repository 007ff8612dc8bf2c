/*
 * Spawns effects from the effect table onto this object or into the world, and toggles named child
 * effects. FireEffect reads a row by id. Looping rows are created as a child through AttachChild,
 * which leaves them hidden, and then shown by FireChild under a unique name. Other rows go to the
 * EffectInstance singleton, either parented to a bone or placed in world space. Child lookups all
 * go through Util.FindChild by name, so names must be unique among the children.
 */
using UnityEngine;
using System;

/// EffectController
/// 이펙트 컨트롤

public class EffectController : MonoBehaviour
{
    /// <summary>
    /// Used only in the battleNet scene, where critical target effects are handed to the subscriber
    /// instead of being fired here.
    /// </summary>
    public Action<int> OnFireTargetEffect_Critical_Handler = null;

	public GameObject FireEffect(int id)
	{
        // Ensures the table is loaded before the lookup below.
        InitTable.TableLoad();

        if (id <= 0)
        {
            return null;
        }

		TBL.FXTable.Effect table = TBL.Container<TBL.FXTable.EffectManager, TBL.FXTable.Effect, int>.GetData(id);
		if (null == table)
		{
			return null;
		}

		string attach_name = table.AttachName;
		Vector3 offset = new Vector3(table.PosX,table.PosY,table.PosZ);

		if(TBL.Container<TBL.FXTable.EffectManager, TBL.FXTable.Effect, int>.map[id].Loop == 1)
        {
			GameObject effect_obj = AttachChild(table.Path, attach_name, offset);
			// Appends the id and the instance id so that FireChild, which searches by name, finds
			// this copy and not an earlier one from the same path.
			effect_obj.name = effect_obj.name+id+"_"+effect_obj.GetInstanceID();
			return FireChild(effect_obj.name);
		}


		GameObject obj = null;

		// Falls back to this object when the named attach point is absent.
		Transform tr = Util.FindChild(this.gameObject.transform, attach_name);

		if (null == tr)
		{
			obj = this.gameObject;
		}
		else
		{
			obj = tr.gameObject;
		}

		GameObject go = null;
		// Returns null when no EffectInstance singleton exists.
		if (null != SingletonDestroy<EffectInstance>.Instance)
		{
			if (table.Local == 1)
			{
				go = SingletonDestroy<EffectInstance>.Instance.FireLocal(id, obj.transform, offset, true);
			}
			else
			{
				// The offset is added in world axes and is not rotated by the attach point. The
				// effect takes this object's rotation.
				go = SingletonDestroy<EffectInstance>.Instance.FireWorld(id, obj.transform.position + offset, this.transform.rotation);
			}
		}

		return go;
	}

	public GameObject AttachChild(string path, string attachName = "", Vector3 offset = default(Vector3))
	{
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
        
        GameObject fx = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects, path);


		// An empty name or a missing attach point both parent the effect to this object.
		if (string.IsNullOrEmpty (attachName))
		{
			fx.transform.parent = this.transform;
		}
		else
		{
			Transform p = Util.FindChild (this.transform, attachName);
			if (p == null)
			{
				fx.transform.parent = this.transform;
			}
			else
			{
				fx.transform.parent = p;
			}
		}

		fx.transform.localPosition = offset;
		fx.name = path;
		
		// Disables the renderers and turns looping off on a child named after the path. A new
		// effect therefore starts invisible until FireChild is called.
		StopChild (path);
		
		return fx;
	}

	public GameObject FireChild(string s)
	{
		Transform tr = Util.FindChild(this.transform, s);
		if (tr == null)
		{
			return null;
		}

		ParticleSystem[] pss = tr.gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in pss)
		{
			// Turns looping back on, undoing StopChild, and restarts each particle system.
			ps.loop = true;
			ps.Play();
		}

        Renderer[] renderers = tr.gameObject.GetComponentsInChildren<Renderer>();

        foreach(var r in renderers)
        {
            r.enabled = true;
        }

		return tr.gameObject;
	}

	public void StopChild(string s)
	{
		Transform tr = Util.FindChild(this.transform, s);
		if (tr == null)
		{
			return;
		}

		ParticleSystem[] pss = tr.gameObject.GetComponentsInChildren<ParticleSystem>();

		foreach (var ps in pss)
		{
			// Particles already playing run out instead of being stopped. The renderers are hidden
			// right away, though.
			ps.loop = false;
		}

        Renderer[] renderers = tr.gameObject.GetComponentsInChildren<Renderer>();

        foreach (var r in renderers)
            r.enabled = false;
	}

	public void SetPositionChild(string s, Vector3 pos)
	{
		Transform tr = Util.FindChild(this.transform, s);
		if (tr == null)
		{
			return;
		}

		tr.position = pos;
	}

	public void SetVisible(string s, bool visible)
	{
		Transform tr = Util.FindChild(this.transform, s);
		if (tr == null)
		{
			return;
		}
		tr.gameObject.SetActive( visible );
	}

	public bool IsChildEffect(string s)
	{
		Transform tr = Util.FindChild(this.transform, s);
		if (tr == null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns the longest of each particle system's max(startDelay + startLifetime, duration). For
	/// example, delay 0.5, lifetime 2 and duration 1 give 2.5. It returns 0 for null or when there
	/// are no systems.
	/// </summary>
	public static float CalcLifeTime(GameObject root_obj)
	{
		float ret = 0f;
		if (root_obj == null)
		{
			return ret;
		}

		ParticleSystem[] pss = root_obj.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in pss)
		{
			float tmp_max = Mathf.Max(ps.startDelay + ps.startLifetime, ps.duration);
			ret = Mathf.Max(ret, tmp_max);
		}

		return ret;
	}

    public void PlaySound(string str)
    {
        if (SingletonDestroy<SoundManager>.Instance == null)
        {
            return;
        }

        SingletonDestroy<SoundManager>.Instance.PlaySound(str, 0, this.transform.position);
    }

	public void FireTargetEffect_Critical(int id)
	{
		// Only the loading and battleNet scenes react. Any other scene ignores the call.
		if (SceneName.loading == SoulzMain.GetActiveScene())
		{
			this.FireEffect(id);
		}
		else if (SoulzMain.GetActiveScene() == SceneName.battleNet)
		{
			if(OnFireTargetEffect_Critical_Handler != null)
				OnFireTargetEffect_Critical_Handler(id);
		}


	}
}
