/*
 * Provides two generic singleton bases for components: one is left to scene loading and one is
 * kept across it. Statics belong to each closed type, so each Ty has its own instance and shutdown
 * flag. Awake claims the slot for the first instance. Instance finds an existing object or creates
 * a GameObject named after the type. OnApplicationQuit clears the slot and blocks further lookups,
 * so nothing is created during teardown.
 */
using UnityEngine;
using System;

/// <summary>
/// 신이 바뀌어도 파괴되요!
/// </summary>
public abstract class SingletonDestroy<Ty> : MonoBehaviour
where Ty : SingletonDestroy<Ty> {

    protected SingletonDestroy() {
    }

    static bool        m_isShutDown  =  false;
    static Ty          m_Instance  =  null;

    protected virtual void Awake()
    {
        if (m_Instance == null) {
            m_Instance = this as Ty;
        }
    }

	public static Ty Instance {
		get {
			string typename = typeof(Ty).ToString();
			if ( Application.isPlaying == true && m_isShutDown)
            {
				return null;
			}
			// When more than one object exists in the scene this call returns null, though the one
			// found stays in m_Instance.
			if (m_Instance == null) {
				m_Instance = FindObjectOfType(typeof(Ty)) as Ty;
				UnityEngine.Object[] objs = FindObjectsOfType(typeof(Ty));
                if (objs.Length > 1)
                    return null;
				if (m_Instance == null) {
					GameObject go = new GameObject(typename);
					m_Instance = go.AddComponent<Ty>();
				}
			}
			return m_Instance;
		}
	}
    
    public static void DestoryGameObject()
    {
        if (m_Instance == null)
        {
            return;
        }
        // Destroy removes the whole GameObject, not only the component, at the end of the frame.
        Destroy(m_Instance.gameObject);
    }

	public static bool isNotNull()
    {
		return m_Instance != null;
	}

	void OnApplicationQuit()
    {
		m_Instance     =  null;
		m_isShutDown   =  true;
	}    
}

/// <summary>
/// 신이 바뀌어도 파괴되지 않아요!
/// </summary>
public abstract class SingletonDontDestroy<Ty> : MonoBehaviour 
where Ty : SingletonDontDestroy<Ty>
{
    protected SingletonDontDestroy()
    {
    }

    static bool        m_isShutDown     =  false;
    static Ty          m_Instance       =  null;

    protected virtual void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance    =  this as Ty;
            // Only the first instance is marked to survive scene loads; later ones are neither
            // registered nor destroyed here.
            GameObject.DontDestroyOnLoad(this);
        }
    }

    public static Ty Instance
    {
        get
        {
            string typename = typeof(Ty).ToString();
            if ( Application.isPlaying == true && m_isShutDown)
            {
                return null;
            }
            if (m_Instance == null)
            {
                m_Instance    =  FindObjectOfType(typeof(Ty)) as Ty;
                UnityEngine.Object[] objs   =  FindObjectsOfType(typeof(Ty));
                if (objs.Length > 1)
                    return null;
                if (m_Instance == null)
                {
                    GameObject go  = new GameObject(typename);
                    m_Instance     = go.AddComponent<Ty>();
                }
            }
            return m_Instance;
        }
    }
    
    public static void DestoryGameObject()
    {
        if (m_Instance == null)
        {
            return;
        }
        Destroy(m_Instance.gameObject);
    }
    
    public static bool isNotNull()
    {
        return m_Instance != null;
    }
    
    void OnApplicationQuit()
    {
        m_Instance    =  null;
        m_isShutDown  =  true;
    }
}
