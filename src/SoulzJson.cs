/*
 * Converts between JSON strings and objects through Newtonsoft.Json for the Unity game. FromJson
 * and ToJson share one settings object, built lazily on first use, whose resolver also considers
 * non-public members and whose error handler may report and suppress failures. FromJson_Action
 * instead decodes action packets with JsonActionConverter. That converter reads the "action"
 * field, picks the matching ActionPacketBase subclass, then fills it from the same JSON.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public static class SoulzJson
{
	/// <summary>
	/// Shared by FromJson and ToJson once CraeteSetteing has run; each public method builds it
	/// first if it is still null.
	/// </summary>
	private static JsonSerializerSettings jss;
	public static T FromJson<T>(string value)
	{
		if (jss == null)
		{
			CraeteSetteing();
		}
		return JsonConvert.DeserializeObject<T>(value, jss);
	}
	public static T FromJson_Action<T>(string value)
	{
		if (jss == null)
		{
			CraeteSetteing();
		}
		// Passes only the action converter, so the resolver and error handler in jss do not apply
		// to this call.
		return JsonConvert.DeserializeObject<T>(value, new JsonActionConverter());
	}
	public static string ToJson(object value)
	{
		if (jss == null)
		{
			CraeteSetteing();
		}
		return JsonConvert.SerializeObject(value, Formatting.None, jss);
	}
	public static void CraeteSetteing()
	{
		jss = new JsonSerializerSettings();
		DefaultContractResolver resolver = new DefaultContractResolver();
		// Adds non-public members to the default search flags, so private fields can also be read
		// and written.
		resolver.DefaultMembersSearchFlags |= System.Reflection.BindingFlags.NonPublic;
		jss.ContractResolver = resolver;
		jss.Error = ErrorHandler;
	}
	/// <summary>
	/// Only in the editor or when SoulzMain.IsShowLog() is true does this show a popup and mark the
	/// error handled. Otherwise Handled stays false and Json.NET rethrows the exception to the
	/// caller.
	/// </summary>
	private static void ErrorHandler(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
	{
		bool flag = false;
		if (Application.isEditor)
		{
			flag = true;
		}
		else
		{
			flag = SoulzMain.IsShowLog();
		}
		if (flag)
		{
			// The builder is static and reused, so it is cleared before each message.
			sb.Length = 0;
			sb
				.AppendLine("SoulzJson.ErrorHandler")
				.AppendFormat("OriginalObject:{0}, Member:{1}, ErrorMeasage:{2}", args.ErrorContext.OriginalObject, args.ErrorContext.Member, args.ErrorContext.Error.Message);
			UIPopup_Notify.ShowUIHelper(sb.ToString());
			args.ErrorContext.Handled = true;
		}
	}
	private static StringBuilder sb = new StringBuilder();
	/// <summary>
	/// Lets a subclass pick the concrete instance from the raw JSON before the serializer fills its
	/// members.
	/// </summary>
	public abstract class JsonCreationConverter<T> : JsonConverter
	{
		protected abstract T Create(Type objectType, JObject jsonObject);
		public override bool CanConvert(Type objectType)
		{
			// Applies to T and every type derived from it.
			return typeof(T).IsAssignableFrom(objectType);
		}
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Loads the whole object first so Create can inspect fields before any instance
			// exists.
			JObject jsonObject = JObject.Load(reader);
			T obj = Create(objectType, jsonObject);
			// Populate reads from a fresh reader over the loaded JObject, because the original
			// reader has already moved past the object.
			serializer.Populate(jsonObject.CreateReader(), obj);
			return obj;
		}
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}
	public class JsonActionConverter : JsonCreationConverter<ActionPacketBase>
	{
		protected override ActionPacketBase Create(Type objectType, JObject jsonObject)
		{
			string value = jsonObject["action"].ToString();
			object obj = Util.StringToEnum<eActionPacketType>(value);
			// A null result from StringToEnum falls back to a plain ActionPacketBase.
			if (obj == null)
			{
				return new ActionPacketBase();
			}
			switch ((eActionPacketType)obj)
			{
			case eActionPacketType.resetRegenBoard:
				return new AP_resetRegenBoard();
			case eActionPacketType.resetResource:
				return new AP_resetResource();
			case eActionPacketType.cardAndResource:
				return new AP_cardAndResource();
			case eActionPacketType.setResource:
				return new AP_setResource();
			case eActionPacketType.addResource:
				return new AP_addResource();
			case eActionPacketType.turnStart:
				return new AP_turnStart();
			case eActionPacketType.pushDeckFromBoard:
				return new AP_pushDeckFromBoard();
			case eActionPacketType.pushDeckFromHand:
				return new AP_pushDeckFromHand();
			case eActionPacketType.direction:
				return new AP_direction();
			case eActionPacketType.secure:
				return new AP_secure();
			case eActionPacketType.move:
				return new AP_move();
			// Example: {"action":"attackerDamage"} creates an AP_damage, as do "damage" and
			// "defenderDamage".
			case eActionPacketType.damage:
			case eActionPacketType.attackerDamage:
			case eActionPacketType.defenderDamage:
				return new AP_damage();
			case eActionPacketType.dead:
				return new AP_dead();
			case eActionPacketType.breakTime:
				return new ActionPacketBase();
			case eActionPacketType.changeUnit:
				return new AP_changeUnit();
			case eActionPacketType.useUnitCard:
				return new AP_useUnitCard();
			case eActionPacketType.useMagicCard:
				return new AP_useMagicCard();
			case eActionPacketType.addUnitBuff:
				return new AP_addUnitBuff();
			case eActionPacketType.addTileBuff:
				return new AP_addTileBuff();
			case eActionPacketType.removeBuffs:
				return new AP_removeBuffs();
			case eActionPacketType.recovery:
				return new AP_recovery();
			case eActionPacketType.useEmoticon:
				return new AP_useEmoticon();
			case eActionPacketType.popupCard:
				return new AP_popupCard();
			case eActionPacketType.opponentPopupCard:
				return new AP_opponentPopupCard();
			case eActionPacketType.activateTileBuff:
				return new AP_activateTileBuff();
			case eActionPacketType.activateUnitBuff:
				return new AP_activateUnitBuff();
			case eActionPacketType.useSkill:
				return new AP_useSkill();
			case eActionPacketType.setAttackTurn:
				return new AP_setAttackTurn();
			case eActionPacketType.nextTurnTime:
				return new AP_nextTurnTime();
			case eActionPacketType.addPoint:
				return new AP_addPoint();
			case eActionPacketType.activateSoulItem:
				return new AP_activateSoulItem();
			default:
				return new ActionPacketBase();
			}
		}
	}
}
