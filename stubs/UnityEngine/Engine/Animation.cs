// Stands in for the engine (Unity): animation — Animation/AnimationState/AnimationClip (legacy clips), Animator with its parameters and state info,
// RuntimeAnimatorController, StateMachineBehaviour. Nothing is posed: clips keep their time, which runs with Time.time while they play.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	// One clip's playback in an Animation. Its time is worked out from Time.time when read.
	public sealed class AnimationState
	{
		float m_Time;          // time at m_Since
		float m_Since;         // Time.time when m_Time was taken (may lie ahead for a queued clip)
		float m_Speed = 1f;
		bool m_Enabled;

		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		public float length { get { return clip.length; } }

		bool Loops { get { WrapMode w = clip.wrapMode; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever; } }

		float Now { get { return Time.time; } }

		public bool enabled
		{
			get { Settle(); return m_Enabled; }
			set { Settle(); m_Time = RawTime(); m_Since = Now; m_Enabled = value; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Time = RawTime(); m_Since = Mathf.Max(m_Since, Now); m_Speed = value; }
		}

		public float time
		{
			get { Settle(); return RawTime(); }
			set { m_Time = value; m_Since = Now; }
		}

		float RawTime() { return m_Enabled ? m_Time + Mathf.Max(0f, Now - m_Since) * m_Speed : m_Time; }

		// A clip that does not loop stops at its end (or its start when played backwards), as the engine does.
		void Settle()
		{
			if (!m_Enabled || Loops) return;
			float t = RawTime();
			if ((m_Speed > 0f && t >= length) || (m_Speed < 0f && t <= 0f)) { m_Enabled = false; m_Time = 0f; }
		}

		internal void Start(float startAt) { Settle(); m_Time = RawTime(); m_Enabled = true; m_Since = startAt; if (m_Speed < 0f && m_Time <= 0f) m_Time = length; }
		internal void Stop() { m_Enabled = false; m_Time = 0f; }
		internal float Remaining { get { Settle(); if (!m_Enabled) return 0f; if (Loops) return float.PositiveInfinity; return m_Speed >= 0f ? (length - RawTime()) / Mathf.Max(m_Speed, 1e-6f) : RawTime() / -m_Speed; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		// The clips by name are copied by Instantiate; the playback states are this component's own.
		List<string> m_ClipNames = new List<string>();
		List<AnimationClip> m_Clips = new List<AnimationClip>();
		int m_ClipsVersion;
		[System.NonSerialized] List<AnimationState> m_StateList = new List<AnimationState>();
		[System.NonSerialized] int m_StatesVersion;
		AnimationClip m_Clip;

		List<AnimationState> m_States
		{
			get
			{
				if (m_StatesVersion != m_ClipsVersion)
				{
					var states = new List<AnimationState>();
					for (int i = 0; i < m_ClipNames.Count; i++)
					{
						AnimationState s = m_StateList.Find(x => x.name == m_ClipNames[i] && x.clip == m_Clips[i]);
						states.Add(s ?? new AnimationState(m_Clips[i], m_ClipNames[i]));
					}
					m_StateList = states;
					m_StatesVersion = m_ClipsVersion;
				}
				return m_StateList;
			}
		}

		public bool playAutomatically = true;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }

		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in m_States) if (s.name == name) return s; return null; }
		}

		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			int i = m_ClipNames.IndexOf(newName);
			if (i >= 0) { m_ClipNames.RemoveAt(i); m_Clips.RemoveAt(i); }
			m_ClipNames.Add(newName);
			m_Clips.Add(clip);
			m_ClipsVersion++;
			if (m_Clip == null) m_Clip = clip;
		}

		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public bool isPlaying { get { foreach (AnimationState s in m_States) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }

		// Stops the other clips and plays this one from where its time stands; false when there is no such clip.
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in m_States) if (o != s) o.Stop();
			s.Start(Time.time);
			return true;
		}

		// No blending here: a cross-fade plays the clip at once.
		public void CrossFade(string animation) { Play(animation); }

		// Plays the clip once the clips now playing have ended.
		public AnimationState PlayQueued(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			float wait = 0f;
			foreach (AnimationState o in m_States) if (o != s) wait = Mathf.Max(wait, o.Remaining);
			if (float.IsPositiveInfinity(wait)) return s;
			s.time = 0f;
			s.Start(Time.time + wait);
			return s;
		}

		public void Stop() { foreach (AnimationState s in m_States) s.Stop(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Stop(); }
	}

	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public string name = "";
		public AnimatorControllerParameterType type;
		public float defaultFloat;
		public int defaultInt;
		public bool defaultBool;
	}

	// The controller asset: its parameters and clips (built by a test; there are no assets here).
	public class RuntimeAnimatorController : Object
	{
		public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_Length;
		internal float m_NormalizedTime;

		public bool IsName(string name) { return m_Name != null && (m_Name == name || m_Name.EndsWith("." + name)); }
		public int shortNameHash { get { return Animator.StringToHash(m_Name ?? ""); } }
		public float length { get { return m_Length; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		RuntimeAnimatorController m_Controller;
		string m_State;
		float m_StateStart;

		public float speed = 1f;
		public bool fireEvents = true;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				m_Floats.Clear(); m_Ints.Clear(); m_Bools.Clear();
				if (value == null) return;
				foreach (AnimatorControllerParameter p in value.parameters)
				{
					if (p.type == AnimatorControllerParameterType.Float) m_Floats[p.name] = p.defaultFloat;
					else if (p.type == AnimatorControllerParameterType.Int) m_Ints[p.name] = p.defaultInt;
					else m_Bools[p.name] = p.type == AnimatorControllerParameterType.Bool && p.defaultBool;
				}
			}
		}

		public AnimatorControllerParameter[] parameters { get { return m_Controller != null ? (AnimatorControllerParameter[])m_Controller.parameters.Clone() : new AnimatorControllerParameter[0]; } }

		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) { float v; m_Floats.TryGetValue(name, out v); return v; }
		public void SetInteger(string name, int value) { m_Ints[name] = value; }
		public int GetInteger(string name) { int v; m_Ints.TryGetValue(name, out v); return v; }
		public void SetBool(string name, bool value) { m_Bools[name] = value; }
		public bool GetBool(string name) { bool v; m_Bools.TryGetValue(name, out v); return v; }
		// No transitions are run here, so a set trigger stays set until reset.
		public void SetTrigger(string name) { m_Bools[name] = true; }
		public void ResetTrigger(string name) { m_Bools[name] = false; }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_State = stateName;
			AnimationClip c = FindClip(stateName);
			m_StateStart = Time.time - (c != null ? normalizedTime * c.length / Mathf.Max(speed, 1e-6f) : 0f);
		}
		// A hash of 0 restarts the current state, as in the engine; other hashes are matched against the controller's clip names.
		public void Play(int stateNameHash)
		{
			string name = m_State;
			if (stateNameHash != 0 && m_Controller != null)
				foreach (AnimationClip c in m_Controller.animationClips)
					if (c != null && StringToHash(c.name) == stateNameHash) name = c.name;
			Play(name, -1, 0f);
		}
		public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }

		// Moves the current state on by deltaTime; nothing is posed.
		public void Update(float deltaTime) { m_StateStart -= deltaTime; }

		AnimationClip FindClip(string stateName)
		{
			if (m_Controller == null || stateName == null) return null;
			foreach (AnimationClip c in m_Controller.animationClips) if (c != null && c.name == stateName) return c;
			return null;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimationClip c = FindClip(m_State);
			float len = c != null ? c.length : 0f;
			float t = (Time.time - m_StateStart) * speed;
			return new AnimatorStateInfo { m_Name = m_State, m_Length = len, m_NormalizedTime = len > 0f ? t / len : 0f };
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip c = FindClip(m_State);
			return c != null ? new[] { new AnimatorClipInfo { clip = c } } : new AnimatorClipInfo[0];
		}

		// No transitions run here, so there is never a next state.
		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
