using UnityEngine;
using System;
using System.Security.Cryptography;
using SafeCoroutine;
using Random = UnityEngine.Random;
using Json = Newtonsoft.Json.JsonConvert;
using Net;
using Utill;

public class AppSaveData
{
	/// <summary>
	/// Counter kept in saved app data; it starts at zero.
	/// </summary>
	public int battle_game_count_rank = 0;
}
