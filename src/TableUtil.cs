/*
 * Static lookups over the game's data tables, which are held in Container<Manager, Row, Key> as an
 * ordered list and a keyed map. Single-row define tables are exposed as properties that read row
 * zero. The helpers turn IDs and enums into strings, colors, icons, card rows, union rows, grade
 * rows and text-filter patterns. Most lookups fall back to an empty string, white, null or a
 * default row when a key is missing. A few index the map directly instead and depend on the key
 * being present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

using TBL;
using TBL.StringTable;
using TBL.ClientTable;
using TBL.ClanTable;
using TBL.ServerStringTable;
using TBL.DataTable;
using TBL.TextChecker;
using static Net;
using CLAN_ROLE = eClanRole;
using Card = TBL.DataTable.Card;
using CardManager = TBL.DataTable.CardManager;
using Unions = TBL.DataTable.Unions;
using UnionsManager = TBL.DataTable.UnionsManager;
using UserGrade = TBL.DataTable.UserGrade;
using UserGradeManager = TBL.DataTable.UserGradeManager;
using Quest = TBL.StringTable.Quest;
using QuestManager = TBL.StringTable.QuestManager;
using Define = TBL.ClientTable.Define;

public static class TableUtil
{
    #region Table Properties
    
    /// <summary>
    /// Each of these properties returns row zero of a single-row table, so that table must be
    /// loaded and non-empty before it is read.
    /// </summary>
    public static DamageFactor DamageFactor
    {
        get { return Container<DamageFactorManager, DamageFactor, int>.list[0]; }
    }

    public static Define Define
    {
        get
        {
            return Container<DefineManager, Define, string>.list[0];
        }
    }

    public static DefineNotify DefineNotify
    {
        get
        {
            return Container<DefineNotifyManager, DefineNotify, string>.list[0];
        }
    }

    public static DefineAutoDeck DefineAutoDeck
    {
        get
        {
            return Container<DefineAutoDeckManager, DefineAutoDeck, string>.list[0];
        }
    }

    public static DefineEffect DefineEffect
    {
        get
        {
            return Container<DefineEffectManager, DefineEffect, string>.list[0];
        }
    }

    public static DefineSound DefineSound
    {
        get
        {
            return Container<DefineSoundManager, DefineSound, int>.list[0];
        }
    }

    public static DefineCard DefineCard
    {
        get
        {
            return Container<DefineCardManager, DefineCard, string>.list[0];
        }
    }

    public static DefineDuration DefineDuration
    {
        get
        {
            return Container<DefineDurationManager, DefineDuration, string>.list[0];
        }
    }
    public static DefineArena DefineArena
    {
        get
        {
            return Container<DefineArenaManager, DefineArena, int>.list[0];
        }
    }

    public static DefineEventSystem DefineEventSystem
    {
        get
        {
            return Container<DefineEventSystemManager, DefineEventSystem, string>.list[0];
        }
    }

    public static InitData InitData
    {
        get
        {
            return Container<InitDataManager, InitData, int>.list[0];
        }
    }

    public static SoulItemActive SoulItemActive
    {
        get
        {
            return Container<SoulItemActiveManager, SoulItemActive, int>.list[0];
        }
    }
    #endregion

    #region GetClientTable

    /// <summary>
    /// Expects rows ordered by ascending MinAmount and returns the EffectID of the last row whose
    /// MinAmount is at most the amount. Row zero is the default and its MinAmount is never checked.
    /// For example, with MinAmount 0, 100 and 1000, an amount of 500 gives row 1's effect, and an
    /// amount of 50 gives row 0's.
    /// </summary>
    public static int GetAddGoldEffect(int _addGold)
    {
        int result_id = Container<GoldEffectManager, GoldEffect, int>.list[0].EffectID;
        for (int i = 1; i < Container<GoldEffectManager, GoldEffect, int>.list.Count; i++)
        {
            var _data = Container<GoldEffectManager, GoldEffect, int>.list[i];
            // The scan stops at the first row above the amount, which only holds if the rows are
            // ordered.
            if (_data.MinAmount <= _addGold)
            {
                result_id = _data.EffectID;
            }
            else
            {
                return result_id;
            }
        }
        return result_id;
    }

    /// <summary>
    /// Uses the same ordered threshold scan as GetAddGoldEffect, over the stone effect table.
    /// </summary>
    public static int GetAddStoneEffect(int _addStone)
    {
        int result_id = Container<StoneEffectManager, StoneEffect, int>.list[0].EffectID;
        for (int i = 1; i < Container<StoneEffectManager, StoneEffect, int>.list.Count; i++)
        {
            var _data = Container<StoneEffectManager, StoneEffect, int>.list[i];
            if (_data.MinAmount <= _addStone)
            {
                result_id = _data.EffectID;
            }
            else
            {
                return result_id;
            }
        }
        return result_id;
    }

    #endregion

    #region 수치 계산
    /// <summary>
    /// Team 1 gets its own base color; every other id, including 0 and unknown ids, gets team 2's.
    /// </summary>
    public static Color GetTeamBaseColor(int team_color_id)
    {
        Color color = Color.white;
        if (team_color_id == 1)
            color = Util.GetColor(TableUtil.Define.Team_1_Base_Color);
        else
            color = Util.GetColor(TableUtil.Define.Team_2_Base_Color);

        return color;
    }
    #endregion

    #region 타입별 Color

    /// <summary>
    /// Skill classes not listed here return an empty string.
    /// </summary>
    public static string GetSkillCategoryText(eSkillClass _type)
    {
        switch (_type)
        {
            case eSkillClass.Honor:
                return GetString(eStringID.HORNOR);

            case eSkillClass.Defence:
                return GetString(eStringID.DEFENSE);

            case eSkillClass.Attack:
                return GetString(eStringID.ATTACK);

            case eSkillClass.Agility:
                return GetString(eStringID.AGILITY);

            case eSkillClass.Intelligence:
                return GetString(eStringID.INTELLIGENCE);

            case eSkillClass.Legend:
                return GetString(eStringID.Legend);
        }

        return string.Empty;
    }

    /// <summary>
    /// Short labels are fetched by raw string-table ids; a missing id returns an empty string
    /// through GetString(int).
    /// </summary>
    public static string GetSkillCategoryTextShot(eSkillClass _type)
    {
        switch (_type)
        {
            case eSkillClass.Honor:
                return GetString(11);

            case eSkillClass.Defence:
                return GetString(12);

            case eSkillClass.Attack:
                return GetString(13);

            case eSkillClass.Agility:
                return GetString(14);

            case eSkillClass.Intelligence:
                return GetString(15);

            case eSkillClass.Legend:
                return GetString(16);
        }

        return string.Empty;
    }

    public static Color GetSkillClassColor(eSkillClass skill_type)
    {
        if (skill_type == eSkillClass.Honor)
            return Util.GetColor(TableUtil.Define.SkillClassColor_Honor);

        if (skill_type == eSkillClass.Defence)
            return Util.GetColor(TableUtil.Define.SkillClassColor_Defence);

        if (skill_type == eSkillClass.Attack)
            return Util.GetColor(TableUtil.Define.SkillClassColor_Attack);

        if (skill_type == eSkillClass.Agility)
            return Util.GetColor(TableUtil.Define.SkillClassColor_Agility);

        if (skill_type == eSkillClass.Intelligence)
            return Util.GetColor(TableUtil.Define.SkillClassColor_Intelligence);

        if (skill_type == eSkillClass.Legend)
            return Util.GetColor(TableUtil.Define.SkillClassColor_Legend);

        return Color.white;
    }

    /// <summary>
    /// Only grades 1 to 5 have table colors; any other value gives white.
    /// </summary>
    public static Color GetGradeColor(int grade)
    {
        if (grade == 1)
            return Util.GetColor(TableUtil.Define.GradeColor_1);

        if (grade == 2)
            return Util.GetColor(TableUtil.Define.GradeColor_2);

        if (grade == 3)
            return Util.GetColor(TableUtil.Define.GradeColor_3);

        if (grade == 4)
            return Util.GetColor(TableUtil.Define.GradeColor_4);

        if (grade == 5)
            return Util.GetColor(TableUtil.Define.GradeColor_5);

        return Color.white;
    }


    /// <summary>
    /// Job classes other than Archer, Rider and Spear give white.
    /// </summary>
    public static Color GetJobClassColor(eJobClass job_class)
    {
        if (job_class == eJobClass.Archer)
            return Util.GetColor(TableUtil.Define.JobClassColor_Archer);

        if (job_class == eJobClass.Rider)
            return Util.GetColor(TableUtil.Define.JobClassColor_Rider);

        if (job_class == eJobClass.Spear)
            return Util.GetColor(TableUtil.Define.JobClassColor_Spear);

        return Color.white;
    }

    public static Color GetCardCostColor(eCardCostColor val)
    {
        if (val == eCardCostColor.Origin)
            return Util.GetColor(Define.CardCostColor_Origin);

        if (val == eCardCostColor.Low)
            return Util.GetColor(Define.CardCostColor_Low);

        if (val == eCardCostColor.High)
            return Util.GetColor(Define.CardCostColor_High);

        return Color.white;
    }
    #endregion

    #region Item

    /// <summary>
    /// A slot type without a matching define leaves the path empty, so null is returned without
    /// touching the atlas.
    /// </summary>
    public static Sprite GetEmptyItemIcon(ItemSlotType item_slot)
    {
        string icon_path = string.Empty;
        if (item_slot == ItemSlotType.Weapon)
            icon_path = Define.EmptyIcon_Weapon;
        else if (item_slot == ItemSlotType.Sheild)
            icon_path = Define.EmptyIcon_Sheild;
        else if (item_slot == ItemSlotType.Accessory)
            icon_path = Define.EmptyIcon_Accessory;

        Sprite icon = null;
        if (!string.IsNullOrEmpty(icon_path))
        {
            icon = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, icon_path);
        }

        return icon;
    }
    #endregion

    /// <summary>
    /// "S_Portal" is used when the union id is not in the table.
    /// </summary>
    public static string GetUnionGatePath(int union_tid)
    {
        string path = "S_Portal";

        Unions union = null;
        Container<UnionsManager, Unions, int>.map.TryGetValue(union_tid, out union);
        if (union != null)
            path = union.Portal;

        return path;
    }

    public static Card GetCard(CardData _cardData)
    {
        return TableUtil.GetCard(_cardData.tid, _cardData.base_id);
    }

    /// <summary>
    /// Unit and magic cards return the table row itself, so changes the caller makes affect the
    /// shared row. Other cards return a shallow copy whose CardType, Cost and SoldierNum come from
    /// the base_id row, or from row 9001 when base_id is not found. Any exception during the
    /// lookup, such as a missing tid or missing row 9001, is swallowed and null is returned.
    /// </summary>
    public static Card GetCard(int tid, int base_id)
    {
        if (tid <= 0)
        {
            return null;
        }

        int key = 0;
        try
        {
            key = tid;
            Card src = Container<CardManager, Card, int>.map[key];
            if (DefineValue.IsUnit(tid) || DefineValue.IsMagic(tid))
            {
                return src;
            }

            Card card = new Card();
            card = src.ShallowCopy();

            key = base_id;
            Card base_card = null;
            Container<CardManager, Card, int>.map.TryGetValue(key, out base_card);
            if (base_card == null)
            {
                key = 9001;
                base_card = Container<CardManager, Card, int>.map[key];
            }

            if (base_card != null)
            {
                card.CardType = base_card.CardType;
                card.Cost = base_card.Cost;
                card.SoldierNum = base_card.SoldierNum;
            }

            return card;
        }
        catch
        {
        }
        return null;
    }

    /// <summary>
    /// The filtered list is a new list, so sorting it leaves the table order unchanged. After
    /// sorting with the comparer, the first row whose SetRequirement the count meets is returned.
    /// Null means no rows exist for that union or none is met.
    /// </summary>
    public static Unions SelectUnions(int UnionNumber, int SetRequirement_Count)
    {
        List<Unions> _unions_list = SelectUnionsList(UnionNumber);
        if (_unions_list.Count == 0)
        {
            return null;
        }

        _unions_list.Sort(DataTableExtention.Sorter_HighToLow_With_Requirement);
        foreach(Unions UnionInfo in _unions_list)
        {
            if(SetRequirement_Count >= UnionInfo.SetRequirement)
                return UnionInfo;
        }

        return null;
    }

    public static List<Unions> SelectUnionsList(int UnionNumber)
    {
        List<Unions> _unions_list = new List<Unions>();
        foreach(Unions UnionInfo in Container<UnionsManager, Unions, int>.list)
        {
            if (UnionInfo.UnionNumber == UnionNumber)
                _unions_list.Add(UnionInfo);
        }

        return _unions_list;
    }


    #region GradeTableDatas

    /// <summary>
    /// Non-positive grades map to the first row, and grades missing from the table map to the last
    /// row, so unexpected input still yields a row.
    /// </summary>
    public static UserGrade GetPlayerGrade(int _grade)
    {
        if (_grade <= 0)
        {
            return Container<UserGradeManager, UserGrade, int>.list[0];
        }

        var _temp = Container<UserGradeManager, UserGrade, int>.GetData(_grade);

        if (_temp != null)
        {
            return _temp;
        }
        else // 나올 수 없는 GradeTid / 넘어올 수 없는 grade
        {
            return Container<UserGradeManager, UserGrade, int>.list.Last(); // 때문에 무조건 가장큰tid의 grade 테이블 리턴;
        }
    }

    public static string GetPlayerGradeImagePath(int _grade)
    {
        var _table = TableUtil.GetPlayerGrade(_grade);

        if (_table != null)
        {
            return _table.GradeIconPath;
        }
        else
        {
            return Container<UserGradeManager, UserGrade, int>.list.Last().GradeIconPath;
        }
    }

    /// <summary>
    /// Returns null when the grade row has no icon path, without touching the atlas.
    /// </summary>
    public static Sprite GetPlayerGradeImage(int _userGrade)
    {
        string path = GetPlayerGradeImagePath(_userGrade);
        if (string.IsNullOrEmpty(path))
            return null;

        return AssetBundleManager.Instance.GetSprite(AtlasType.Grade_Icon, path);
    }
    #endregion

    #region Clan
    /// <summary>
    /// Any role other than leader, co-leader and elder falls through to the default string.
    /// </summary>
    public static string GetClanRoleString(CLAN_ROLE _role)
    {
        switch (_role)
        {
            case CLAN_ROLE.LEADER:
                return TableUtil.GetString(1100004038);

            case CLAN_ROLE.CO_LEADER:
                return TableUtil.GetString(1100004039);

            case CLAN_ROLE.ELDER:
                return TableUtil.GetString(1100004040);

            default:
                return TableUtil.GetString(1100004041);
        }
    }
    #endregion

    #region 1. string table

    /// <summary>
    /// The two HACK ids return inline Korean text instead of table text. Every other id is cast to
    /// int and looked up in the string table.
    /// </summary>
    public static string GetString(eStringID _string_tid)
    {
        switch(_string_tid)
        {
            case eStringID.HACK_NOT_WORK_IN_EDITOR:
                return "에디터모드에서는 작동하지않습니다.";

            case eStringID.HACK_NOT_EXIST_BATTLEROOM_AND_GOTOLOBBY:
                return "(HACK)배틀이 종료되어 더이상 진행할수 없습니다.\n로비로 이동합니다.";

            default:
                return TableUtil.GetString((int)_string_tid);
        }
    }

    /// <summary>
    /// A missing tid returns an empty string instead of throwing.
    /// </summary>
    public static string GetString(int tid)
    {
        StringTable stringTable = null;
        Container<StringTableManager, StringTable, int>.map.TryGetValue(tid, out stringTable);
        if (stringTable == null)
        {
            return string.Empty;
        }
        return stringTable.Text;
    }
    #endregion

    #region Table Sheet StringTable
    /// <summary>
    /// Sheet types other than StringTable and Guide return an empty string.
    /// </summary>
    public static string GetString(eStringTableType _stringTableSheet, int _tid)
    {
        string _result = string.Empty;

        if (_stringTableSheet == eStringTableType.StringTable)
        {
            _result = TableUtil.GetString(_tid);
        }
        else if (_stringTableSheet == eStringTableType.Guide)
        {
            _result = TableUtil.GetGuideString(_tid);
        }

        return _result;
    }

    #endregion

    #region 4 Guide table
    public static string GetGuideString(int tid)
    {
        Guide guide = Container<GuideManager, Guide, int>.GetData(tid);
        if (guide == null)
        {
            return string.Empty;
        }
        return guide.Text;
    }

    public static string GetSkillGuideString(int tid)
    {
        SkillGuide guide = Container<SkillGuideManager, SkillGuide, int>.GetData(tid);
        if (guide == null)
        {
            return string.Empty;
        }
        return guide.Text;
    }
    #endregion

    /// <summary>
    /// String 1000000029 is used as the format, and the quest's Name fills its placeholder.
    /// </summary>
    public static string GetCompleteQuestMessage(int qid)
    {
        string format = GetString(1000000029);

        StringBuilder builder = Util.GetStringBuilderWithCleard();
        builder.AppendFormatEx(format, Container<QuestManager, Quest, int>.map[qid].Name);

        return builder.ToString();
    }

    #region 2. server table

    /// <summary>
    /// The caller's msg is used only when the id is unknown, where it is appended to row 9999's
    /// message. For example, an unknown id 42 with msg " (x)" gives row 9999's text followed by "
    /// (x)", while a known id returns only its table message.
    /// </summary>
    public static string GetServerErrorMessage(int _id, string msg)
    {
        ServerMessage sm = null;
        Container<ServerMessageManager, ServerMessage, int>.map.TryGetValue(_id, out sm);
        if (sm == null)
        {
            return Container<ServerMessageManager, ServerMessage, int>.map[9999].Message + msg;
        }
        return Container<ServerMessageManager, ServerMessage, int>.map[_id].Message;
    }

    /// <summary>
    /// A null target is ignored. A missing string id sets the text to empty.
    /// </summary>
    public static void SetLocalText(Text target, int string_table_id)
    {
        if (target == null)
        {
            return;
        }

        string text_string = GetString(string_table_id);
        target.text = text_string;
    }

    /// <summary>
    /// Unknown error ids show the server's own packet text instead.
    /// </summary>
    public static string GetBattleServerMessage(BattleNet.PacketErrorMessage pk)
    {
        if (!Container<ServerMessageManager, ServerMessage, int>.map.ContainsKey(pk.error_id))
        {
            return pk.msg;
        }
        return Container<ServerMessageManager, ServerMessage, int>.map[pk.error_id].Message;
    }
    #endregion

    #region global universal constant

    public static float GetClanFactorValue(eClanFactorType _type)
    {
        var _temp = Container<ClanFactorManager, ClanFactor, int>.GetData((int)_type);

        return _temp.ValueNum;

    }
    #endregion

    #region Text Checker Table

    private static List<string> s_textCheckName;
    private static List<string> s_textCheckChat_send;
    private static List<string> s_textCheckChat_Get;
    /// <summary>
    /// Built once on first call and cached in a static field for the life of the process, so later
    /// table reloads are not reflected. Every caller gets the same list instance.
    /// </summary>
    public static List<string> GetTextCheckerNames()
    {
        if (s_textCheckName == null)
        {
            s_textCheckName = new List<string>();
            foreach (var item in Container<NamesManager, Names, int>.list.Iter())
            {
                string pattern = ToRegexPattern(item.ValueString);
                s_textCheckName.Add(pattern);
            }
        }

        return s_textCheckName;
    }

    /// <summary>
    /// Cached the same way as the name patterns, from the outgoing chat table.
    /// </summary>
    public static List<string> GetTextCheckerChat_send()
    {
        if (s_textCheckChat_send == null)
        {
            s_textCheckChat_send = new List<string>();
            foreach (var item in Container<Chat_sendManager, Chat_send, int>.list.Iter())
            {
                string pattern = ToRegexPattern(item.ValueString);
                s_textCheckChat_send.Add(pattern);
            }
        }

        return s_textCheckChat_send;
    }

    /// <summary>
    /// Cached the same way as the name patterns, from the incoming chat table.
    /// </summary>
    public static List<string> GetTextCheckerChat_Get()
    {
        if (s_textCheckChat_Get == null)
        {
            s_textCheckChat_Get = new List<string>();
            foreach (var item in Container<Chat_GetManager, Chat_Get, int>.list.Iter())
            {
                string pattern = ToRegexPattern(item.ValueString);
                s_textCheckChat_Get.Add(pattern);
            }
        }

        return s_textCheckChat_Get;
    }
    

    /// <summary>
    /// Turns a wildcard entry into a regex: the text is escaped first, then the escaped * becomes a
    /// lazy ".*?" and the escaped ? becomes ".". For example, "ab*" becomes "ab.*?". A leading * is
    /// replaced by the prefix (^\b)*?, so "*ab" becomes "(^\b)*?ab".
    /// </summary>
    static string ToRegexPattern(string wildcardSearch)
    {
        string regexPattern = System.Text.RegularExpressions.Regex.Escape(wildcardSearch);
        regexPattern = regexPattern.Replace(@"\*", ".*?");
        regexPattern = regexPattern.Replace(@"\?", ".");
        if (regexPattern.StartsWith(".*?"))
        {
            regexPattern = regexPattern.Substring(3);
            regexPattern = @"(^\b)*?" + regexPattern;
        }

        return regexPattern;
    }
    #endregion

    /// <summary>
    /// Returns the row keyed 1 for exp of zero or below. Otherwise returns the first row in list
    /// order whose ClanHeroExp exceeds exp, or the last row when none does. For example, with
    /// ClanHeroExp 100, 300 and 600, exp 250 gives the 300 row and exp 700 gives the last row.
    /// </summary>
    public static ClanCardExp ClanCardExp2Table(int _exp)
    {
        if (_exp <= 0)
        {
            return Container<ClanCardExpManager, ClanCardExp, int>.GetData(1);
        }

        ClanCardExp result = Container<ClanCardExpManager, ClanCardExp, int>.list.Find(x => x.ClanHeroExp > _exp);

        if (result != null)
        {
            return result;
        }

        // null체크에서 걸린다면, Clan_Card_Exp_Table에 필요 경험치중 현재exp 보다 큰것이 존재하지 않는 것, 그럴경우  마지막 row의 레벨로(max한계치) t 설정
        else
        {
            return Container<ClanCardExpManager, ClanCardExp, int>.list.Last();
        }
    }

    /// <summary>
    /// Unions not listed here return an empty string.
    /// </summary>
    public static string GetUnionText(eUnion _union)
    {
        string resultstr = string.Empty;
        switch (_union)
        {
            case eUnion.Western:
                resultstr = GetString(eStringID.UNION_Western);
                break;

            case eUnion.Eastern:
                resultstr = GetString(eStringID.UNION_Eastern);
                break;

            case eUnion.Olympus:
                resultstr = GetString(eStringID.UNION_Olympus);
                break;

            case eUnion.Fantasy:
                resultstr = GetString(eStringID.UNION_Fantasy);
                break;

            case eUnion.Dark:
                resultstr = GetString(eStringID.UNION_Dark);
                break;
        }

        return resultstr;
    }

    /// <summary>
    /// Reads ActiveSoulCount from the hero grade row with key 1, and returns 0 when that row is
    /// missing.
    /// </summary>
    public static int GetActivateHeroCost()
    {
        int valueNum = 0;
        var _heroGradeData = Container<HeroGradeManager, HeroGrade, int>.GetData(1);
        if (_heroGradeData != null)
        {
            valueNum = _heroGradeData.ActiveSoulCount;
        }

        return valueNum;
    }
}
