/// <summary>
/// String joining and formatting for paths and table texts.
/// </summary>
public static class Util_String
{
	public static string Concat(params string[] _values)
	{
		return string.Concat(_values);
	}

	public static string Format(string _format, params object[] _args)
	{
		return Util.Format(_format, _args);
	}
}
