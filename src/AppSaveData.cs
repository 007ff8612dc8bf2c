/*
 * Declares one public counter field, battle_game_count_rank, which starts at zero.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using Edelweiss.Coroutine;
using Random = UnityEngine.Random;
using Json = Newtonsoft.Json.JsonConvert;
using static Net;

public class AppSaveData
{
	public int battle_game_count_rank = 0;
}
