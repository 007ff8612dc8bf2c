using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Edelweiss.Coroutine;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shared helpers: safe coroutines, text formatting, number and enum parsing, server and KST time
/// conversions, pointer input, board tile indices, animation lengths and transform helpers.
/// </summary>
public static class Util
{
	public delegate void Delegate();
	public delegate void DelegateInt1(int _value);
	public delegate void DelegateString1(string _value);

	#region // SafeCoroutine
	/// <summary>
	/// Runs the routine on _parent; the returned handle can be yielded to wait for the end, or
	/// passed to StopSafeCoroutine.
	/// </summary>
	public static SafeCoroutine StartSafeCoroutine(MonoBehaviour _parent, IEnumerator _routine)
	{
		return Edelweiss.Coroutine.Util.StartSafeCoroutine(_parent, _routine);
	}

	/// <summary>
	/// A null coroutine or parent is ignored, so a field that was never started can be passed.
	/// </summary>
	public static void StopSafeCoroutine(this MonoBehaviour _parent, SafeCoroutine _coroutine)
	{
		if (_parent == null || _coroutine == null)
		{
			return;
		}
		_coroutine.Stop();
	}
	#endregion

	#region // String
	// Table texts mark their arguments as %n1% (or %n1), numbered from 1.
	private static readonly Regex s_tableArgRegex = new Regex(@"%n(\d+)%?");

	/// <summary>
	/// string.Format that also fills the table texts' %nK% marks with the K-th argument. A format
	/// that does not fit its arguments is returned unformatted instead of throwing.
	/// </summary>
	public static string Format(string _format, params object[] _args)
	{
		if (string.IsNullOrEmpty(_format))
		{
			return string.Empty;
		}

		object[] args = _args ?? new object[0];
		string format = s_tableArgRegex.Replace(_format, (Match _m) =>
		{
			int n;
			if (int.TryParse(_m.Groups[1].Value, out n) && n >= 1 && n <= args.Length)
			{
				return "{" + (n - 1) + "}";
			}
			return _m.Value;
		});

		try
		{
			return string.Format(format, args);
		}
		catch (FormatException)
		{
			return format;
		}
	}

	public static bool EqualIgnoreCase(this string _a, string _b)
	{
		return string.Equals(_a, _b, StringComparison.OrdinalIgnoreCase);
	}

	private static StringBuilder s_sharedBuilder = new StringBuilder(1024);

	/// <summary>
	/// One shared builder, emptied on each call: read it out before the next caller takes it.
	/// </summary>
	public static StringBuilder GetStringBuilderWithCleard()
	{
		s_sharedBuilder.Length = 0;
		return s_sharedBuilder;
	}

	/// <summary>
	/// Rich-text colour tag around the text, e.g. "&lt;color=#FFFFFF&gt;text&lt;/color&gt;".
	/// </summary>
	public static string ToColorString(this string _text, Color _color)
	{
		return "<color=#" + _color.ToRgbString() + ">" + _text + "</color>";
	}

	/// <summary>
	/// Bytes shown as megabytes, e.g. 5242880 gives "5.00 MB".
	/// </summary>
	public static string ToMbStr(long _bytes)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0:0.00} MB", _bytes / 1024.0 / 1024.0);
	}

	/// <summary>
	/// Thousands separated by commas, e.g. 1234567 gives "1,234,567".
	/// </summary>
	public static string ToNumberWithComma(int _value)
	{
		return _value.ToString("#,##0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th ... 21st.
	/// </summary>
	public static string ToOrdinalString(int _value)
	{
		int mod100 = Math.Abs(_value) % 100;
		int mod10 = mod100 % 10;
		string suffix = "th";
		if (mod100 < 11 || mod100 > 13)
		{
			if (mod10 == 1) suffix = "st";
			else if (mod10 == 2) suffix = "nd";
			else if (mod10 == 3) suffix = "rd";
		}
		return _value + suffix;
	}

	public static byte[] StringToByte(string _str)
	{
		return Encoding.UTF8.GetBytes(_str ?? string.Empty);
	}

	/// <summary>
	/// Hex text such as "33A8FF" or "33A8FFFF" (RGB or RGBA, '#' optional). Text that is not a
	/// colour gives white.
	/// </summary>
	public static Color GetColor(string _hexRGBA)
	{
		if (string.IsNullOrEmpty(_hexRGBA))
		{
			return Color.white;
		}

		string hex = _hexRGBA.Trim().TrimStart('#');
		uint value;
		if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
		{
			return Color.white;
		}
		if (hex.Length == 6)
		{
			value = (value << 8) | 0xFF;
		}
		return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
	}
	#endregion

	#region // Convert
	/// <summary>
	/// The enum value with exactly this name, or null when there is none.
	/// </summary>
	public static T? StringToEnum<T>(string _name) where T : struct
	{
		if (string.IsNullOrEmpty(_name) || !Enum.IsDefined(typeof(T), _name))
		{
			return null;
		}
		return (T)Enum.Parse(typeof(T), _name);
	}

	/// <summary>
	/// The enum value with this number, or null when the enum does not define it.
	/// </summary>
	public static T? IntToEnum<T>(int _value) where T : struct
	{
		object obj = Enum.ToObject(typeof(T), _value);
		if (!Enum.IsDefined(typeof(T), obj))
		{
			return null;
		}
		return (T)obj;
	}

	/// <summary>
	/// Number text or a boxed number as int; null or anything unreadable gives 0 (logged unless
	/// _noLog).
	/// </summary>
	public static int ConvertToInt32(object _value, bool _noLog = false)
	{
		if (_value == null)
		{
			return 0;
		}
		if (_value is int)
		{
			return (int)_value;
		}

		string str = _value as string;
		if (str != null)
		{
			int result;
			if (int.TryParse(str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
		}
		else
		{
			try
			{
				return Convert.ToInt32(_value, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
			}
		}

		if (!_noLog)
		{
			Debug.LogError("Util.ConvertToInt32: not a number: " + _value);
		}
		return 0;
	}

	public static uint ConvertToUInt32(string _value)
	{
		uint result;
		if (string.IsNullOrEmpty(_value) || !uint.TryParse(_value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
		{
			return 0;
		}
		return result;
	}

	public static ulong ConvertToUInt64(string _value)
	{
		ulong result;
		if (string.IsNullOrEmpty(_value) || !ulong.TryParse(_value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
		{
			return 0;
		}
		return result;
	}

	/// <summary>
	/// Hex text as a 64-bit value, e.g. "1F" gives 31; empty or unreadable text gives 0.
	/// </summary>
	public static long HexStringToInt64(string _hex)
	{
		long result;
		if (string.IsNullOrEmpty(_hex) || !long.TryParse(_hex.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
		{
			return 0;
		}
		return result;
	}

	public static string Int64ToHexString(long _value)
	{
		return _value.ToString("X", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Parses a JSON array into a list.
	/// </summary>
	public static List<T> ListFromJson<T>(string _json)
	{
		return SoulzJson.FromJson<List<T>>(_json);
	}

	/// <summary>
	/// A copy of the list in random order, as a stack to pop from.
	/// </summary>
	public static Stack<T> CreateShuffledStack<T>(List<T> _list)
	{
		List<T> shuffled = new List<T>(_list);
		for (int i = shuffled.Count - 1; i > 0; --i)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = shuffled[i];
			shuffled[i] = shuffled[j];
			shuffled[j] = tmp;
		}
		return new Stack<T>(shuffled);
	}

	/// <summary>
	/// Inclusive at both ends.
	/// </summary>
	public static bool IsBetween(this int _value, int _min, int _max)
	{
		return _min <= _value && _value <= _max;
	}
	#endregion

	#region // Time
	private static readonly DateTime s_unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	// Korea Standard Time, in which the server tables give their times of day, is UTC+9.
	private static readonly TimeSpan s_kstOffset = TimeSpan.FromHours(9);

	public static DateTime ConvertFromUnixTimestampMilliSec(double _milliseconds)
	{
		return s_unixEpoch.AddMilliseconds(_milliseconds);
	}

	public static DateTime ConvertFromUnixTimestamp(double _seconds)
	{
		return s_unixEpoch.AddSeconds(_seconds);
	}

	/// <summary>
	/// A server date (Unix milliseconds) in the device's local time.
	/// </summary>
	public static DateTime ServerDateTime2LocalDateTime(double _milliseconds)
	{
		return ConvertFromUnixTimestampMilliSec(_milliseconds).ToLocalTime();
	}

	/// <summary>
	/// Time left from the server's now until a Unix time in seconds; zero or less once it has
	/// passed.
	/// </summary>
	public static TimeSpan GetTimeDiffFromNow(double _unixSeconds)
	{
		return ConvertFromUnixTimestamp(_unixSeconds).Subtract(SoulzData.ServerUTCNow());
	}

	public static TimeSpan KST2UTC(TimeSpan _kst)
	{
		return _kst.Subtract(s_kstOffset);
	}

	public static TimeSpan UTC2KST(TimeSpan _utc)
	{
		return _utc.Add(s_kstOffset);
	}

	/// <summary>
	/// A KST time of day as the device's local time of day, kept at zero or above so it can be
	/// turned into a DateTime (KST 00:00 is 15:00 of the previous day at UTC).
	/// </summary>
	public static TimeSpan KST2LocalTime(TimeSpan _kst)
	{
		TimeSpan local = KST2UTC(_kst).Add(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now));
		while (local.Ticks < 0)
		{
			local = local.Add(TimeSpan.FromDays(1));
		}
		return local;
	}

	/// <summary>
	/// Time left as its two largest units, with the table's unit words: "1일 2시간", "2시간 5분",
	/// "5분 3초", "3초". Below zero counts as zero.
	/// </summary>
	public static string ConvertSecondTimeToString(double _seconds)
	{
		TimeSpan ts = TimeSpan.FromSeconds(Math.Max(0, Math.Floor(_seconds)));
		string day = TableUtil.GetString(eStringID.DAY);
		string hour = TableUtil.GetString(eStringID.HOUR);
		string min = TableUtil.GetString(eStringID.MIN);
		string sec = TableUtil.GetString(eStringID.SEC);

		if (ts.Days > 0)
		{
			return string.Format("{0}{1} {2}{3}", ts.Days, day, ts.Hours, hour);
		}
		if (ts.Hours > 0)
		{
			return string.Format("{0}{1} {2}{3}", ts.Hours, hour, ts.Minutes, min);
		}
		if (ts.Minutes > 0)
		{
			return string.Format("{0}{1} {2}{3}", ts.Minutes, min, ts.Seconds, sec);
		}
		return string.Format("{0}{1}", ts.Seconds, sec);
	}

	/// <summary>
	/// Minutes left as days and hours, or hours and minutes, or minutes. Below zero counts as zero.
	/// </summary>
	public static string ConvertMinuteTimeToString(int _minutes)
	{
		TimeSpan ts = TimeSpan.FromMinutes(Math.Max(0, _minutes));
		string day = TableUtil.GetString(eStringID.DAY);
		string hour = TableUtil.GetString(eStringID.HOUR);
		string min = TableUtil.GetString(eStringID.MIN);

		if (ts.Days > 0)
		{
			return string.Format("{0}{1} {2}{3}", ts.Days, day, ts.Hours, hour);
		}
		if (ts.Hours > 0)
		{
			return string.Format("{0}{1} {2}{3}", ts.Hours, hour, ts.Minutes, min);
		}
		return string.Format("{0}{1}", ts.Minutes, min);
	}

	/// <summary>
	/// Seconds as hours:minutes:seconds, e.g. 3723 gives "01:02:03"; hours are not wrapped at a day.
	/// </summary>
	public static string ConvertSecondTimeToDigitString(double _seconds)
	{
		TimeSpan ts = TimeSpan.FromSeconds(Math.Max(0, Math.Floor(_seconds)));
		return string.Format("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
	}

	/// <summary>
	/// The soul time gauge's clock: minutes:seconds, with the hours in front once there are any
	/// ("05:09", "1:05:09").
	/// </summary>
	public static string ConvertSecondTimeToDigitStringForSoulTimeBase(double _seconds)
	{
		TimeSpan ts = TimeSpan.FromSeconds(Math.Max(0, Math.Floor(_seconds)));
		int hours = (int)ts.TotalHours;
		if (hours > 0)
		{
			return string.Format("{0}:{1:00}:{2:00}", hours, ts.Minutes, ts.Seconds);
		}
		return string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
	}
	#endregion

	#region // Input
	/// <summary>
	/// The first touch, or the mouse when nothing touches the screen.
	/// </summary>
	public static Vector2 GetPointPosition()
	{
		if (Input.touchCount > 0)
		{
			return Input.GetTouch(0).position;
		}
		Vector3 mouse = Input.mousePosition;
		return new Vector2(mouse.x, mouse.y);
	}

	public static bool GetPointDown()
	{
		if (Input.touchCount > 0)
		{
			return Input.GetTouch(0).phase == TouchPhase.Began;
		}
		return Input.GetMouseButtonDown(0);
	}

	public static bool GetPointUp()
	{
		if (Input.touchCount > 0)
		{
			TouchPhase phase = Input.GetTouch(0).phase;
			return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
		}
		return Input.GetMouseButtonUp(0);
	}

	private static bool IsPointHeld()
	{
		if (Input.touchCount > 0)
		{
			TouchPhase phase = Input.GetTouch(0).phase;
			return phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
		}
		return Input.GetMouseButton(0);
	}

	/// <summary>
	/// Started on a pointer press: reports the press at once, then follows the pointer until it is
	/// released. Moving further than the EventSystem's drag threshold makes it a drag (drag begin
	/// with the press point, drag each frame, drag end at release); otherwise the release is a tap.
	/// Any handler may be null.
	/// </summary>
	public static IEnumerator DragOrTapEvent(Action<Vector2> _onDown, Action<Vector2> _onTap, Action<Vector2> _onDragBegin, Action<Vector2> _onDrag, Action<Vector2> _onDragEnd)
	{
		Vector2 downPos = GetPointPosition();
		if (_onDown != null)
		{
			_onDown(downPos);
		}

		bool dragging = false;
		while (true)
		{
			yield return null;

			Vector2 pos = GetPointPosition();
			bool held = IsPointHeld();

			if (!dragging)
			{
				int threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 0;
				if ((pos - downPos).magnitude > threshold)
				{
					dragging = true;
					if (_onDragBegin != null)
					{
						_onDragBegin(downPos);
					}
				}
			}

			if (!held)
			{
				if (dragging)
				{
					if (_onDragEnd != null)
					{
						_onDragEnd(pos);
					}
				}
				else if (_onTap != null)
				{
					_onTap(pos);
				}
				yield break;
			}

			if (dragging && _onDrag != null)
			{
				_onDrag(pos);
			}
		}
	}
	#endregion

	#region // Board
	// The board is 5 tiles on x by 3 on z (BoardManager's MAX_TILE_X and MAX_TILE_Z); tiles are
	// numbered in BoardManager's creation order, x outer and z inner, from 0.
	private const int TILE_COUNT_Z = 3;

	public static TILE_POS indexToTile(int _index)
	{
		return new TILE_POS(_index / TILE_COUNT_Z, _index % TILE_COUNT_Z);
	}

	public static int TileToIndex(TILE_POS _pos)
	{
		return _pos.x * TILE_COUNT_Z + _pos.z;
	}

	/// <summary>
	/// _aroundNum counts the tiles nearest to (x, z), the tile itself left out: 4 is the four side
	/// neighbours, 8 adds the diagonals, 12 the tiles two steps straight away, 20 the knight-move
	/// tiles, 24 the full 5x5 square. True when the target is among them.
	/// </summary>
	public static bool IsAround(int _aroundNum, int _x, int _z, int _targetX, int _targetZ)
	{
		int dx = _targetX - _x;
		int dz = _targetZ - _z;
		int dist2 = dx * dx + dz * dz;
		if (dist2 == 0 || _aroundNum <= 0)
		{
			return false;
		}

		// The count of tiles no further away than the target (itself excluded).
		int radius = (int)Math.Ceiling(Math.Sqrt(dist2));
		int count = 0;
		for (int i = -radius; i <= radius; ++i)
		{
			for (int j = -radius; j <= radius; ++j)
			{
				int d2 = i * i + j * j;
				if (d2 > 0 && d2 <= dist2)
				{
					++count;
				}
			}
		}
		return count <= _aroundNum;
	}
	#endregion

	#region // Vector, direction and camera
	/// <summary>
	/// The Y rotation, in degrees, that turns the forward (+Z) axis towards the direction on the XZ
	/// plane: +Z gives 0, +X gives 90.
	/// </summary>
	public static float VectorBetweenContAngle(Vector3 _direction)
	{
		return Mathf.Atan2(_direction.x, _direction.z) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Points the transform's forward (+Z) along the direction on the XZ plane.
	/// </summary>
	public static void SetDirectionXZ(Vector3 _direction, Transform _transform)
	{
		_transform.rotation = Quaternion.Euler(0f, VectorBetweenContAngle(_direction), 0f);
	}

	/// <summary>
	/// Points the transform's up (+Y) along the direction on the XY (screen) plane.
	/// </summary>
	public static void SetDirectionXY(Vector3 _direction, Transform _transform)
	{
		float angle = Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 90f;
		_transform.localRotation = Quaternion.Euler(0f, 0f, angle);
	}

	/// <summary>
	/// The point moved the given distance towards the main camera, so it draws in front of what is
	/// there.
	/// </summary>
	public static Vector3 PulltoCamera(Vector3 _position, float _distance)
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return _position;
		}
		Vector3 toCamera = cam.transform.position - _position;
		return _position + toCamera.normalized * _distance;
	}

	public static bool SimilarVector(Vector3 _a, Vector3 _b, float _tolerance)
	{
		return Vector3.Distance(_a, _b) <= _tolerance;
	}

	/// <summary>
	/// True when the world point is in front of the main camera and inside its view, widened by
	/// _margin on each side (in viewport units).
	/// </summary>
	public static bool IsInViewport(Vector3 _worldPosition, float _margin)
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return false;
		}
		Vector3 vp = cam.WorldToViewportPoint(_worldPosition);
		return vp.z > 0f
			&& vp.x >= -_margin && vp.x <= 1f + _margin
			&& vp.y >= -_margin && vp.y <= 1f + _margin;
	}
	#endregion

	#region // GameObject and Transform
	public static void DestoryGameObject(GameObject _obj)
	{
		if (_obj != null)
		{
			UnityEngine.Object.Destroy(_obj);
		}
	}

	/// <summary>
	/// Destroys the component's whole GameObject.
	/// </summary>
	public static void DestoryGameObject(this Component _comp)
	{
		if (_comp != null)
		{
			UnityEngine.Object.Destroy(_comp.gameObject);
		}
	}

	public static void DestoryComponent(Component _comp)
	{
		if (_comp != null)
		{
			UnityEngine.Object.Destroy(_comp);
		}
	}

	/// <summary>
	/// The first descendant with this name, searched depth first; null when there is none.
	/// </summary>
	public static Transform FindChild(Transform _parent, string _name)
	{
		if (_parent == null)
		{
			return null;
		}
		for (int i = 0; i < _parent.childCount; ++i)
		{
			Transform child = _parent.GetChild(i);
			if (child.name == _name)
			{
				return child;
			}
			Transform found = FindChild(child, _name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static void ChangeLayersRecursively(Transform _transform, LayerType _layer)
	{
		_transform.gameObject.layer = (int)_layer;
		for (int i = 0; i < _transform.childCount; ++i)
		{
			ChangeLayersRecursively(_transform.GetChild(i), _layer);
		}
	}

	/// <summary>
	/// Every active descendant, without the root itself.
	/// </summary>
	public static List<Transform> GetComponentsInChildrenExcludeRoot(Transform _root)
	{
		List<Transform> list = new List<Transform>(_root.GetComponentsInChildren<Transform>());
		list.Remove(_root);
		return list;
	}

	/// <summary>
	/// Orders transforms by the number in their names ("2" before "10"); a name that is not a
	/// number counts as 0.
	/// </summary>
	public static int AscendingSorterWithIntegerName(Transform _a, Transform _b)
	{
		int a, b;
		int.TryParse(_a.name, out a);
		int.TryParse(_b.name, out b);
		return a.CompareTo(b);
	}
	#endregion

	#region // Animation
	/// <summary>
	/// The length of the controller's first clip, known before the animator has played a frame;
	/// 0 without an animator or clips.
	/// </summary>
	public static float GetDefaultClipLength(Animator _animator)
	{
		if (_animator == null || _animator.runtimeAnimatorController == null)
		{
			return 0f;
		}
		AnimationClip[] clips = _animator.runtimeAnimatorController.animationClips;
		if (clips == null || clips.Length == 0)
		{
			return 0f;
		}
		return clips[0].length;
	}

	public static float CurentClipLength(Animator _animator)
	{
		return _animator.GetCurrentAnimatorStateInfo(0).length;
	}

	public static bool isAnimatorState(Animator _animator, string _stateName)
	{
		return _animator.GetCurrentAnimatorStateInfo(0).IsName(_stateName);
	}

	/// <summary>
	/// The current state of the base layer, as its name hash.
	/// </summary>
	public static int GetAnimatorState(Animator _animator)
	{
		return _animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
	}

	/// <summary>
	/// The clip's length in seconds, 0 when the Animation has no clip of that name.
	/// </summary>
	public static float ClipLength(Animation _animation, string _clipName)
	{
		AnimationState state = _animation[_clipName];
		if (state == null)
		{
			return 0f;
		}
		return state.length;
	}

	/// <summary>
	/// Plays the clip backwards from its end. With _setImmediatelyEndPos it jumps straight to the
	/// reverse end (the clip's start); otherwise it cross-fades.
	/// </summary>
	public static void PlayReverse(Animation _animation, string _clipName, bool _setImmediatelyEndPos)
	{
		AnimationState state = _animation[_clipName];
		if (state == null)
		{
			return;
		}

		state.speed = -1f;
		if (_setImmediatelyEndPos)
		{
			state.time = 0f;
			_animation.Play(_clipName);
		}
		else
		{
			state.time = state.length;
			_animation.CrossFade(_clipName);
		}
	}
	#endregion

	#region // Dev tools
	/// <summary>
	/// Uploading a log file to the developers' chat needs a workspace token that this build does not
	/// carry, so the upload is answered as failed.
	/// </summary>
	public static void SlackSendFile(string _channel, string _title, string _fileName, string _content, Action<bool, string> _done)
	{
		if (_done != null)
		{
			_done(false, "no chat upload token configured");
		}
	}
	#endregion
}
