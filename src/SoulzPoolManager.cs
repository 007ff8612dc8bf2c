/*
 * Keeps inactive GameObjects under this manager, grouped by a path key, to reuse instead of
 * creating and destroying them. SetObject or coSetObject registers a source object and fills its
 * group to a default count; TakeOut hands objects out, Recycle takes them back, and Clear and
 * ClearAll destroy pooled objects and drop groups. Each pooled object carries a PoolObject with
 * its path and autoAdd flag, which TakeOut and Recycle rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class PoolObject : MonoBehaviour
{
	public String objectPath;
	public bool autoAdd = true;
}

[Serializable]
public class PoolContainer
{
	public List<PoolObject> pool = new List<PoolObject>();
}

public class SoulzPoolManager : MonoBehaviour
{
	private bool isInited;

	public Dictionary<string, PoolContainer> m_pool = new Dictionary<string, PoolContainer>();

	public static SoulzPoolManager Instance
	{
		get
		{
			return SoulzMain.Instance.m_poolManager;
		}
	}

	public void InitOnce()
	{
		if (isInited)
			return;

		// Parks the manager far above the origin; pooled children keep their local positions, so
		// they sit there too.
		transform.position = Vector3.up * 999999;
		isInited = true;
	}

	public IEnumerator coSetObject(string _path, GameObject _go, int _defaultCont, bool _autoAdd)
	{
		var po = _SetObject(_path, _go, _autoAdd);
		// This variant lets callers wait until the group is filled and deactivated; SetObject does
		// not wait.
		yield return Util.StartSafeCoroutine(this, _coSetObject(_path, po, _defaultCont, _autoAdd));
	}

	public void SetObject(string _path, GameObject _go, int _defaultCont, bool _autoAdd)
	{
		var po = _SetObject(_path, _go, _autoAdd);
		Util.StartSafeCoroutine(this, _coSetObject(_path, po, _defaultCont, _autoAdd));
	}

	private PoolObject _SetObject(string _path, GameObject _go, bool _autoAdd)
	{
		PoolContainer _container;
		if (!m_pool.ContainsKey(_path))
		{
			_container = new PoolContainer();
			m_pool.Add(_path, _container);
		}

		var container = m_pool[_path];

		_go.transform.SetParent(transform, false);
		_go.SetActive(true);
		var _po = _go.GetComponent<PoolObject>();
		if (_po == null)
			_po = _go.AddComponent<PoolObject>();

		if (!container.pool.Contains(_po))
		{
			_po.objectPath = _path;
			_po.autoAdd = _autoAdd;
			container.pool.Add(_po);
		}

		return _po;
	}

	private IEnumerator _coSetObject(string _path, PoolObject _po, int _defaultCont, bool _autoAdd)
	{
		var container = m_pool[_path];

		var looptime = (double)DateTime.UtcNow.Ticks + 1000000;
		// Starting at 1 counts the source as the first member: a default count of 5 makes 4
		// copies, and 1 or less makes none.
		for (int i = 1; i < _defaultCont; i++)
		{
			// 최대 루프 시간
			if (DateTime.UtcNow.Ticks >= looptime)
			{
				looptime = DateTime.UtcNow.Ticks + 1000000;
				yield return null;
			}

			// The clone carries the source's PoolObject, so GetComponent below finds it.
			var _goCopy = Instantiate(_po.gameObject);
			_goCopy.transform.SetParent(transform, false);
			_goCopy.SetActive(true);
			var poCopy = _goCopy.GetComponent<PoolObject>();
			poCopy.objectPath = _path;
			poCopy.autoAdd = _autoAdd;

			container.pool.Add(poCopy);
		}

		yield return null;

		// Everything in the group, including objects already there, is deactivated after one more
		// frame.
		foreach (var obj in container.pool.Iter())
		{
			obj.gameObject.SetActive(false);
		}
	}


	public static bool IsPooling(string _path)
	{
		if (!Instance.m_pool.ContainsKey(_path) ||
			Instance.m_pool[_path].pool.Count <= 0)
		{
			return false;
		}

		return true;
	}

	public static GameObject TakeOut(string _path, Transform _parent)
	{
		PoolContainer _container = null;
		Instance.m_pool.TryGetValue(_path, out _container);
		if (_container == null) return null;

		// With autoAdd the last entry stays as a template and is cloned; a group of 3 hands out 2
		// objects, then clones on every later call, and clones keep the path so Recycle grows the
		// group. Without autoAdd the group can empty and TakeOut returns null.
		if (_container.pool.Count > 1 || (_container.pool.Count == 1 && _container.pool[0].autoAdd == false))
		{
			var _po = _container.pool[0];
			_container.pool.Remove(_po);
			if (_parent != null)
				_po.transform.SetParent(_parent);

			_po.gameObject.SetActive(true);

			return _po.gameObject;
		}
		else if (_container.pool.Count == 1 && _container.pool[0].autoAdd == true)
		{
			var _go_copy = Instantiate(_container.pool[0]);
			if (_parent != null)
				_go_copy.transform.SetParent(_parent);

			_go_copy.gameObject.SetActive(true);
			return _go_copy.gameObject;
		}

		return null;
	}

	public static void Recycle(PawnTroopBase _troop)
	{
		// 초기화
		_troop.StopAniTrigger();

		Recycle(_troop.gameObject);
	}

	public static void Recycle(GameObject _go)
	{
		if (_go == null)
			return;

		var _po = _go.GetComponent<PoolObject>();

		// Objects without a PoolObject are destroyed, as are pooled objects whose group was
		// cleared.
		if (_po == null)
		{
			Destroy(_go);
			return;
		}

		PoolContainer _container = null;
		Instance.m_pool.TryGetValue(_po.objectPath, out _container);

		if (_container == null)
		{
			Destroy(_po.gameObject);
			return;
		}

		_po.gameObject.SetActive(false);
		_po.transform.SetParent(Instance.transform, false);

		if (!_container.pool.Contains(_po))
		{
			_container.pool.Add(_po);
		}
	}

	public static void Clear(string _path)
	{
		PoolContainer _container = null;
		Instance.m_pool.TryGetValue(_path, out _container);
		if (_container != null)
		{
			foreach (var po in _container.pool.Iter())
			{
				Destroy(po.gameObject);
			}

			// Objects currently taken out survive; recycling one later destroys it because its
			// group is gone.
			Instance.m_pool.Remove(_path);
		}
	}

	public static void ClearAll()
	{
		foreach (var container in Instance.m_pool.Values)
		{
			foreach (var po in container.pool.Iter())
			{
				Destroy(po.gameObject);
			}
		}

		Instance.m_pool.Clear();
	}
}
