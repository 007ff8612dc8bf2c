/*
 * Per-player battle record: Init copies identity, team, rank, clan and union data into serialized
 * fields. The match code then reads them through read-only properties and updates the counters
 * that have setters (resources, hand, deck, points, union id). IsActiveTurn compares the shared
 * turn number with the team to tell whether this player is on turn.
 */
using UnityEngine;

public class BattlenetUser : MonoBehaviour
{
	[SerializeField]
	bool	m_isLocalUser;
	public bool IsLocalUser { get{ return m_isLocalUser; } }

	[SerializeField]
	ulong	m_userUid;
	public ulong UserUid { get{ return m_userUid; } }

	[SerializeField]
	int		m_team;
	public int Team { get{ return m_team; } }

	[SerializeField]
	int		m_teamColorId;
	public int TeamColorId { get{ return m_teamColorId; } }

	[SerializeField]
	int		m_unionTid;
	public int UnionTid { get{ return m_unionTid; } set{ m_unionTid = value; } }

	public bool IsActiveTurn
	{
		get
		{
			// Turn 0 counts as before the first turn, so neither team is active.
			if (BattlenetController.Instance.m_turnNumber == 0)
				return false;
			// Odd turns belong to team 1 and even turns to team 2: turn 3 gives 3 % 2 == 1, so
			// team 1; turn 4 gives team 2.
			return ((BattlenetController.Instance.m_turnNumber % 2 == 1) ? 1 : 2) == this.Team;
		}
	}

	[SerializeField]
	string	m_userNick = string.Empty;
	public string UserNick { get{ return m_userNick; } }

	[SerializeField]
	int		m_userGrade;
	public int UserGrade { get{ return m_userGrade; } }

	[SerializeField]
	int 	m_ladder_grade = 1;
	public int Ladder_grade { get{ return m_ladder_grade; } }

	[SerializeField]
	int 	m_mmr = 1;
	public int MMR{ get{ return m_mmr; } }

	[SerializeField]
	string	m_clanName;
	public string ClanName { get{ return m_clanName; } }

	[SerializeField]
	int	m_clanFlag;
	public int ClanFlag { get{ return m_clanFlag; } }

	[SerializeField]
	int		m_selected_union_buff;
	public int SelectedUnionBuff { get{ return m_selected_union_buff; } }

	[SerializeField]
	int		m_union_lv;
	public int Union_Lv { get{ return m_union_lv; } }

	[SerializeField]
	int					m_resCount;
	public int ResCount {
		get{ return m_resCount; } 
		// Negative values are clamped: setting -2 stores 0, so the resource count never drops
		// below zero.
		set{ this.m_resCount = Mathf.Max(0, value); } 
	}
	[SerializeField]
	int					m_handCount;
	public int HandCount { get{ return m_handCount; } set{ m_handCount = value; } }

	[SerializeField]
	int					m_deckCount;
	public int DeckCount { get{ return m_deckCount; } set{ m_deckCount = value; }}

	/// <summary>
	/// This field has no SerializeField, so it is neither shown in the inspector nor written by
	/// JsonUtility.
	/// </summary>
	int					m_point;
	public int Point{ get{ return m_point; } set{ m_point = value; }}

	public int GainItemCount;

	public void Init(bool _isLocal, string _user_nick, ulong _user_uid, int _team, int _team_color_id, int _union_tid, int _user_grade, int _ladder_grade, int _mmr,string _clan_name,int _clanFlag, int _selected_union_buff, int _union_lv )
	{
		m_isLocalUser = _isLocal;
		m_userNick = _user_nick;
		m_userUid = _user_uid;
		m_team = _team;
		m_teamColorId = _team_color_id;
		m_unionTid =  _union_tid;
		m_userGrade = _user_grade;
        m_ladder_grade = _ladder_grade;
        m_mmr = _mmr;
        m_clanName = _clan_name;
        m_clanFlag = _clanFlag;

        // In single mode with a challenge-replay type, the given union buff and level are ignored
        // and both are stored as 0.
        if (BattleNet.Instance.IsSingleMode() && GameUtil.IsChallengeRelpayType( BattleNet.Instance.GetChallengeTid() ) )
        {
            this.m_selected_union_buff = 0;
            this.m_union_lv = 0;
        }
        else
        {
            this.m_selected_union_buff = _selected_union_buff;
            this.m_union_lv = _union_lv;
        }

        if( SoulzMain.IsShowLog() )
		{
			string str = JsonUtility.ToJson(this, true);
		}
			

	}

}
