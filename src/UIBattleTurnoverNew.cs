/*
 * Turn-start popup that plays an intro tween for whichever player owns the new turn. It shows the
 * turn number, both player names, the resources gained this turn and, outside single mode, how
 * many turns remain until the next phase. InitOnce looks up the child widgets once and caches the
 * tween length in a static field. ShowUIHelper reads that cached length back so callers know how
 * long the popup plays. The gain and phase values come from the stage table and the init data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using TBL;
using TBL.ChallengeTable;
using TBL.DataTable;
using TBL.StringTable;
using Stage = TBL.DataTable.Stage;
using StageManager = TBL.DataTable.StageManager;


/// <summary>
/// UIBattleTurnoverNew
/// 턴 시작 시 표시되는 배틀 팝업.
/// </summary>
public class UIBattleTurnoverNew : UIPopupBase {
	
	/// <summary>
	/// Static, so the value is shared by every instance. It stays zero until some instance has run
	/// InitOnce.
	/// </summary>
	private static float m_duration;
	
	// tween activator animation.
	private UITweenActivator tw_player_a;
	private UITweenActivator tw_player_b;

	private Text PlayerA_Turn_Num;
	private Text PlayerB_Turn_Num;
	
	private Text PlayerA_Name;
	private Text PlayerB_Name;

	private GameObject PlayerA_ResGain;
	private GameObject PlayerB_ResGain;

	private List<Text> ResGainNumText;

	private Text m_phazeText_A;
	private Text m_phazeText_B;

	private bool is_inited = false;

	public override void InitOnce()
	{
		if (is_inited) return;

		// tween activator animation.
		tw_player_a = transform.FindChild<Transform>("PlayerATurn").GetComponent<UITweenActivator>();
		tw_player_a.ResetToBeginningAll();
		tw_player_a.gameObject.SetActive(false);
		// Only player A's tween length is cached; it is also the value returned for player B's
		// turns.
		m_duration = tw_player_a.GetDuration();
		
		tw_player_b = transform.FindChild<Transform>("PlayerBTurn").GetComponent<UITweenActivator>();
		tw_player_b.ResetToBeginningAll();
		tw_player_b.gameObject.SetActive(false);

		PlayerA_Turn_Num = transform.FindChild<Text>("PlayerATurn/PlayerA/Turn_Num");
		PlayerB_Turn_Num = transform.FindChild<Text>(("PlayerBTurn/PlayerB/Turn_Num"));

		PlayerA_Name = transform.FindChild<Text>("PlayerATurn/PlayerA/UserNameA_text");
		PlayerB_Name = transform.FindChild<Text>("PlayerBTurn/PlayerB/UserNameB_text");

		PlayerA_ResGain = transform.Find("PlayerATurn/ResourceGain").gameObject;
		PlayerB_ResGain = transform.Find("PlayerBTurn/ResourceGain").gameObject;

		ResGainNumText = new List<Text>();	
		ResGainNumText.Add(transform.FindChild<Text>("PlayerATurn/ResourceGain/Resource_Num"));
		ResGainNumText.Add(transform.FindChild<Text>("PlayerBTurn/ResourceGain/Resource_Num"));

		m_phazeText_A = transform.FindChild<Text>("PlayerATurn/Phaze_text");
		m_phazeText_B = transform.FindChild<Text>("PlayerBTurn/Phaze_text");

		is_inited = true;
	}

	/// <summary>
	/// Opens the popup and returns the cached tween duration, so the caller can wait that long
	/// before continuing.
	/// </summary>
	public static float ShowUIHelper(BattlenetUser user, int current_turn_number)
	{
		UIBattleTurnoverNew ui = UIManager.Instance.ShowUI_N<UIBattleTurnoverNew>(user, current_turn_number);
		
		return m_duration; 
	}

	public override void ShowUI(params object[] _params)
	{
		// Parameters are positional: index 0 is the BattlenetUser whose turn starts, index 1 is
		// the turn number as a boxed int.
		BattlenetUser _user = _params[0] as BattlenetUser;
		int _turn = (int)_params[1];

		InitOnce();

		// Moving to the last sibling draws the popup above its UI siblings.
		transform.SetAsLastSibling();
		base.ShowUI();

		// Only the turn owner's panel and resource-gain block are shown, and that tween restarts
		// from its beginning.
		if(_user.IsLocalUser) {
			tw_player_a.gameObject.SetActive(true);
			tw_player_b.gameObject.SetActive(false);

			tw_player_a.ResetToBeginningAll();
			tw_player_a.PlayForwardAll();
			
			PlayerA_ResGain.SetActive(true);
			PlayerB_ResGain.SetActive(false);
		}
		else {
			tw_player_a.gameObject.SetActive(false);
			tw_player_b.gameObject.SetActive(true);

			tw_player_b.ResetToBeginningAll();
			tw_player_b.PlayForwardAll();

			PlayerA_ResGain.SetActive(false);
			PlayerB_ResGain.SetActive(true);
		}

		PlayerA_Turn_Num.text = string.Format(TableUtil.GetString(1000010084), _turn);
		PlayerB_Turn_Num.text = string.Format(TableUtil.GetString(1000010084), _turn);

		Stage _tblStage = null;
		if (BattleNet.Instance.m_packet_start_battle != null)
			_tblStage = Container<StageManager, Stage, int>.GetData(BattleNet.Instance.GetStageTid());

		int gainResCount = 0;
		
		// The gain uses the controller's turn number, not the _turn parameter. Before
		// Turn2NextPhase the base is Team1TurnResource; from that turn on it is doubled. Odd turns
		// add the first-player bonus and even turns the late bonus. For example, with
		// Team1TurnResource 2 on turn 3 in phase 1, the gain is 2 + Phase1FirstResource.
		if(BattlenetController.Instance.GetTurnNumber() < TableUtil.InitData.Turn2NextPhase) {
			gainResCount = _tblStage.Team1TurnResource; 
			
			if (BattlenetController.Instance.GetTurnNumber() % 2 > 0)
                gainResCount += TableUtil.InitData.Phase1FirstResource;
            else
                gainResCount += TableUtil.InitData.Phase1LateResource;
		}
		else {
			gainResCount = _tblStage.Team1TurnResource * 2;
			
			if (BattlenetController.Instance.GetTurnNumber() % 2 > 0)
                gainResCount += TableUtil.InitData.Phase2FirstResource;
            else
                gainResCount += TableUtil.InitData.Phase2LateResource;
		}

		ResGainNumText.ForEach(it=>{
			it.text = string.Format(TableUtil.GetString(1000010085), gainResCount);
		});

		// In single mode on a challenge replay, side A shows the local account's own nickname
		// instead of m_myUser's.
		if(BattleNet.Instance.IsSingleMode() && GameUtil.IsChallengeRelpayType(BattleNet.Instance.GetChallengeTid())) {
			PlayerA_Name.text = SoulzData.mainData.t_user.nick;
			PlayerB_Name.text = BattlenetController.Instance.m_opponentUser.UserNick;
		}
		else {
			PlayerA_Name.text = BattlenetController.Instance.m_myUser.UserNick;
			PlayerB_Name.text = BattlenetController.Instance.m_opponentUser.UserNick;
		}

		if(BattleNet.Instance.IsSingleMode()) {
			m_phazeText_A.text = string.Empty;
			m_phazeText_B.text = string.Empty;
		}
		else {
			// For example, with Turn2NextPhase 10 on turn 7, remainTurnIndex is 3 and the text
			// shows 3 turns plus the doubled per-turn resource. From turn 10 onward the text is
			// blank.
			int remainTurnIndex = TableUtil.InitData.Turn2NextPhase - BattlenetController.Instance.GetTurnNumber();
			int additionRes = _tblStage.Team1TurnResource * 2;
			
			if( remainTurnIndex <= 0 ) {
				m_phazeText_A.text = string.Empty;
				m_phazeText_B.text = string.Empty;
			}
			else {
				m_phazeText_A.text = string.Format(TableUtil.GetString(1000000117), remainTurnIndex, additionRes);
				m_phazeText_B.text = string.Format(TableUtil.GetString(1000000117), remainTurnIndex, additionRes);
			}
		}
	}

	/// <summary>
	/// The escape key cannot dismiss this popup.
	/// </summary>
	public override bool CanEscapeKeyPress()
	{
		return false;
	}
}
