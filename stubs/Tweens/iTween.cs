// Stands in for iTween (Pixelplacement): ValueTo tweens a float on a component added to the target object, which
// advances each frame with Time.deltaTime and calls the "onstart"/"onupdate"/"oncomplete" methods by name on the
// target (SendMessage), as iTween does. DrawPath hands the path's lines to Gizmos.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutExpo,
		linear,
	}

	// iTween's defaults when an argument is left out.
	const float DefaultTime = 1f;
	const EaseType DefaultEaseType = EaseType.easeOutExpo;

	Hashtable m_args;
	float m_from;
	float m_to;
	float m_time;
	float m_delay;
	EaseType m_easeType;
	float m_runningTime;
	bool m_started;
	bool m_stopped;

	/// <summary>Makes an argument table from name/value pairs.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashTable = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
			hashTable.Add(args[i], args[i + 1]);
		return hashTable;
	}

	/// <summary>Tweens a float from "from" to "to", handing each value to the "onupdate" method of target.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		if (!args.Contains("onupdate") || !args.Contains("from") || !args.Contains("to"))
		{
			Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
			return;
		}
		if (!(args["from"] is float) || !(args["to"] is float))
		{
			Debug.LogError("iTween Error: ValueTo() here tweens float 'from' and 'to' values only.");
			return;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Setup(args);
	}

	/// <summary>Stops and removes every tween on target.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.Dispose();
	}

	/// <summary>Draws the path through the points as gizmo lines.</summary>
	public static void DrawPath(Transform[] path, Color color)
	{
		if (path == null || path.Length < 2)
			return;
		Gizmos.color = color;
		for (int i = 0; i < path.Length - 1; i++)
			Gizmos.DrawLine(path[i].position, path[i + 1].position);
	}

	// Keys are matched in lower case; whole and double numbers become floats.
	static Hashtable CleanArgs(Hashtable args)
	{
		Hashtable cleaned = new Hashtable(args.Count);
		foreach (DictionaryEntry item in args)
		{
			object value = item.Value;
			if (value is int)
				value = (float)(int)value;
			else if (value is double)
				value = (float)(double)value;
			cleaned[item.Key.ToString().ToLowerInvariant()] = value;
		}
		return cleaned;
	}

	void Setup(Hashtable args)
	{
		m_args = args;
		m_from = (float)args["from"];
		m_to = (float)args["to"];
		m_time = args.Contains("time") ? (float)args["time"] : DefaultTime;
		m_delay = args.Contains("delay") ? (float)args["delay"] : 0f;
		m_easeType = args.Contains("easetype") && args["easetype"] is EaseType ? (EaseType)args["easetype"] : DefaultEaseType;
	}

	void Update()
	{
		if (m_stopped || m_args == null)
			return;

		if (!m_started)
		{
			m_delay -= Time.deltaTime;
			if (m_delay > 0f)
				return;
			m_started = true;
			CallBack("onstart");
			if (m_stopped)
				return;
		}
		else
		{
			m_runningTime += Time.deltaTime;
		}

		float percentage = m_time <= 0f ? 1f : Mathf.Min(1f, m_runningTime / m_time);
		CallBack("onupdate", Ease(m_from, m_to, percentage));
		if (percentage >= 1f && !m_stopped)
		{
			CallBack("oncomplete");
			Dispose();
		}
	}

	float Ease(float start, float end, float value)
	{
		switch (m_easeType)
		{
			case EaseType.linear:
				return Mathf.Lerp(start, end, value);
			default:
				end -= start;
				return end * (-Mathf.Pow(2, -10 * value) + 1) + start;
		}
	}

	void CallBack(string callbackType)
	{
		string method = m_args[callbackType] as string;
		if (!string.IsNullOrEmpty(method))
			gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	void CallBack(string callbackType, float value)
	{
		string method = m_args[callbackType] as string;
		if (!string.IsNullOrEmpty(method))
			gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		m_stopped = true;
		Destroy(this);
	}
}
