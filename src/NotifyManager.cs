/*
 * Tracks an on/off notification flag per eNotifyType. NotifyManager is a lazily created singleton
 * that forwards each call to one NotifyDataContanier. The container holds one NotifyDataDefault
 * per type except None. A type it lacks is ignored on set or remove, reads false, and counts 0.
 * Removing a flag also refreshes the lobby arrows through LobbyArrowManager, while setting one
 * does not.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NotifyManager
{
	static NotifyManager s_Instance = null;
	public static NotifyManager Instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = new NotifyManager();
			return s_Instance;
		}
	}
	[SerializeField]
	NotifyDataContanier m_notifyData = new NotifyDataContanier();

	public void Load()
	{
	}

	public void SetNotify(eNotifyType _type)
	{
		m_notifyData.SetNotify(_type);
	}
	public bool HasNotify(eNotifyType _type)
	{
		return m_notifyData.HasNotify(_type);
	}
	public void RemoveNotify(eNotifyType _type)
	{
		m_notifyData.RemoveNotify(_type);
		// Refreshes the lobby arrow UI right after clearing the flag, so the display reflects the
		// removal.
		LobbyArrowManager.UpdateUIHelper();
	}
	public void RemoveNotifyArena()
	{
		// Marks the arena reset as seen only when a LobbyArrowManager instance exists; the flag is
		// removed either way.
		if (LobbyArrowManager.Instance != null)
			LobbyArrowManager.Instance.m_arenaResetChecked = true;
		NotifyManager.Instance.RemoveNotify(eNotifyType.Arena);
	}

	public int GetNotifyCount(eNotifyType _type)
	{
		return m_notifyData.GetNotifyCount(_type);
	}
}
[Serializable]
public class NotifyDataContanier
{
	Dictionary<eNotifyType, NotifyDataBase> m_dataDic = new Dictionary<eNotifyType, NotifyDataBase>();
	/// <summary>
	/// Fills the dictionary once, here. Because entries are never added later, TryGetData returns
	/// null only for None or an undefined cast value.
	/// </summary>
	public NotifyDataContanier()
	{
		m_dataDic.Clear();

		//all
		foreach (eNotifyType item in Enum.GetValues(typeof(eNotifyType)))
		{
			if (item == eNotifyType.None)
				continue;
			m_dataDic.Add(item, new NotifyDataDefault(item));
		}
	}
	NotifyDataBase TryGetData(eNotifyType _type)
	{
		NotifyDataBase value;
		m_dataDic.TryGetValue(_type, out value);
		return value;
	}

	public void SetNotify(eNotifyType _type)
	{
		var data = TryGetData(_type);
		if (data == null)
			return;
		data.SetNotify();
	}
	public bool HasNotify(eNotifyType _type)
	{
		var data = TryGetData(_type);
		if (data == null)
			return false;
		return data.HasNotify();
	}
	public void RemoveNotify(eNotifyType _type)
	{
		var data = TryGetData(_type);
		if (data == null)
			return;
		data.RemoveNotify();
	}

	public int GetNotifyCount(eNotifyType _type)
	{
		var data = TryGetData(_type);
		if (data == null)
			return 0;
		return data.GetNotifyCount();
	}
}
public abstract class NotifyDataBase
{
	protected eNotifyType notity_type = eNotifyType.None;
	protected bool has_notify = false;

	public eNotifyType GetNotifyType()
	{
		return notity_type;
	}
	public void SetNotify()
	{
		has_notify = true;
	}
	public virtual bool HasNotify()
	{
		return has_notify;
	}
	//-1이면 noNumber
	public virtual int GetNotifyCount()
	{
		// Every entry in this container is a NotifyDataDefault, which overrides nothing, so
		// GetNotifyCount returns -1 for each registered type.
		return -1;
	}
	public virtual void RemoveNotify()
	{
		has_notify = false;
	}
}
public class NotifyDataDefault : NotifyDataBase
{
	private NotifyDataDefault() { }
	public NotifyDataDefault(eNotifyType _notity_type)
	{
		notity_type = _notity_type;
	}
}
