/*
 * Defines four resource record types keyed by string, a Container-based manager for each, and a
 * Loader that reads all four from one binary asset. Loader reads a leading int32, then fills the
 * Define, UnitPrefab, Animator and TriggerTime tables in that order. Container.LoadTBL reads each
 * record's fields in reflection order, so the asset must be written in the same table and field
 * order.
 */
namespace TBL.ResourceTable
{
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class Define : ITBL<string>
{
	/// <summary>
	/// Every field is a string, so each record is a run of int32-length-plus-chars entries,
	/// starting with the ID that TBL_ID returns.
	/// </summary>
	public string ID;
	public string Export_HeroPrefabDir;
	public string Export_SoldierPrefabDir;
	public string HeroModelDir;
	public string SoldierModelDir;
	public string HeroAnimationDir;
	public string SoldierAnimationDir;
	public string Hero_Ac_Path;
	public string Hero_Material_Path;
	public string Hero_VertexMesh_Dir;
	public string Soldier_VertexMesh_Dir;

	public string TBL_ID
	{
		get { return ID; }
	}

	/// <summary>
	/// MemberwiseClone copies field values, so the copy shares the original's string references.
	/// </summary>
	public Define ShallowCopy()
	{
		return (Define)this.MemberwiseClone();
	}
}

public class DefineManager : Container<DefineManager, Define, string>
{
}

[Serializable]
public class UnitPrefab : ITBL<string>
{
	public string ID;
	/// <summary>
	/// UnitType and ApplyRootMotion are read as 4-byte ints between the string fields.
	/// </summary>
	public int UnitType;
	public int ApplyRootMotion;
	public string Export_PrefabName;
	public string Model_FileName;
	public string Animator_ID;

	public string TBL_ID
	{
		get { return ID; }
	}

	public UnitPrefab ShallowCopy()
	{
		return (UnitPrefab)this.MemberwiseClone();
	}
}

public class UnitPrefabManager : Container<UnitPrefabManager, UnitPrefab, string>
{
}

[Serializable]
public class Animator : ITBL<string>
{
	/// <summary>
	/// Each field is one length-prefixed string in the stream; TBL_ID returns ID.
	/// </summary>
	public string ID;
	public string skill;
	public string attack;
	public string attack_hard;
	public string attack_long;
	public string move;
	public string move_long;
	public string block;
	public string recovery;
	public string die;
	public string hit;
	public string idle;
	public string summon;
	public string skill_medic;
	public string skill_enhanced;
	public string skill_team;
	public string skill_inspire;
	public string skill_imperial;
	public string skill_supply;
	public string skill_appointment;
	public string skill_enhancedTactic;
	public string skill_godShield;
	public string skill_godShield_loop;
	public string skill_revenge;
	public string skill_joint;
	public string skill_threat;
	public string hit_threat;
	public string hit_threat_loop;
	public string Train_1;
	public string Train_2;
	public string Train_3;
	public string Train_4;
	public string Train_5;
	public string Train_6;
	public string Train_Summon;
	public string Train_Finish;
	public string Skill_CryOfHealing;
	public string Skill_RoarOfWild;
	public string Skill_RoarOfSharp;
	public string Skill_RoarOfIgnition;
	public string Skill_HonorableSupply;
	public string Skill_HonorableSacrifice;
	public string Skill_HonorableHealing;
	public string Skill_SealOfDeath;
	public string Skill_GloriousOfDeath;
	public string Skill_StigmaOfDeath;
	public string Skill_TrapOfDeath;
	public string Skill_Delusion;
	public string Skill_StrongAttack;
	public string Skill_Lucky;
	public string Skill_Piercing;
	public string Skill_Charge;
	public string Skill_Blitz;
	public string Skill_SplashAttack;
	public string Attack_Long_Hard;
	public string Skill_heroSealing;
	public string Skill_immobilize;

	public string TBL_ID
	{
		get { return ID; }
	}

	public Animator ShallowCopy()
	{
		return (Animator)this.MemberwiseClone();
	}
}

public class AnimatorManager : Container<AnimatorManager, Animator, string>
{
}

[Serializable]
public class TriggerTime : ITBL<string>
{
	public string ID;
	/// <summary>
	/// Read as a 4-byte float after the ID string.
	/// </summary>
	public float Time;

	public string TBL_ID
	{
		get { return ID; }
	}

	public TriggerTime ShallowCopy()
	{
		return (TriggerTime)this.MemberwiseClone();
	}
}

public class TriggerTimeManager : Container<TriggerTimeManager, TriggerTime, string>
{
}

public class Loader
{
    /// <summary>
    /// Builds a reader over the asset's bytes, runs LoadBinary, then closes both the stream and the
    /// reader and passes on the result.
    /// </summary>
    public static bool Load(TextAsset _textAsset)
    {
        Stream stream = new MemoryStream(_textAsset.bytes);
        BinaryReader stream_reader = new BinaryReader(stream);
        bool isSuccess = LoadBinary(stream_reader);
        stream.Close();
        stream_reader.Close();
        return isSuccess;
    }


	/// <summary>
	/// Later tables are read only if earlier ones succeed; a false return leaves the remaining
	/// managers unchanged.
	/// </summary>
	public static bool LoadBinary(BinaryReader _br)
	{
		int version = _br.ReadInt32();
		if(!DefineManager.Instance.Load(_br))
			return false;
		if(!UnitPrefabManager.Instance.Load(_br))
			return false;
		if(!AnimatorManager.Instance.Load(_br))
			return false;
		if(!TriggerTimeManager.Instance.Load(_br))
			return false;
	return true;
	}
}
}
