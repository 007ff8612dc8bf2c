using UnityEngine;

public static class ApplicationEx
{
	/// <summary>
	/// The application's bundle identifier, e.g. "com.company.app".
	/// </summary>
	public static string identifier
	{
		get { return Application.identifier; }
	}
}
