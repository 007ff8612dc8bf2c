/*
 * Responds to a friend's free-battle request, using the GetAliveAck passed as the first ShowUI
 * parameter. Wait, which the close button also triggers, hands the ack to UIManager to hold.
 * Accept stops that wait, sends SelectDeckFreeBattle and moves toward deck selection. Refuse stops
 * the wait and sends a refusal. Each choice hides the popup.
 */
using static Net;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//---------------------------------------------------
public class UIPopUp_AskPanel_FreeBattle : UISystemPopupBase
{
    //
    bool m_inited = false;

    //
    Net.GetAliveAck ack;

    public UIPopUp_AskPanel_FreeBattle() { }

    public override void InitOnce()
    {
        if (m_inited == true) return;

        //초기화
        m_inited = true;

        //
        SoulzUnityExtention.FindChild<Transform>(transform, "FreeBattle/OK").gameObject.SetActive(false);
        SoulzUnityExtention.FindChild<Transform>(transform, "FreeBattle/FriendMatchButtons").gameObject.SetActive(true);

        // Closing counts as Wait rather than refusal, so the request is kept.
        transform.FindChild<UISoulzButton>("FreeBattle/Close_button/btn_Area").onClick.AddListener(OnWait);

        transform.FindChild<UISoulzButton>("FreeBattle/FriendMatchButtons/WaitButton/btn_Area").onClick.AddListener(OnWait);
        transform.FindChild<UISoulzButton>("FreeBattle/FriendMatchButtons/AcceptButton/btn_Area").onClick.AddListener(OnAccept);
        transform.FindChild<UISoulzButton>("FreeBattle/FriendMatchButtons/NoButton/btn_Area").onClick.AddListener(OnRefuse);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        //
        base.ShowUI(_params);

        //
        ack = (Net.GetAliveAck)_params[0];

        string msg = Util.Format(TableUtil.GetString(1200001004), ack.friend_nick);
        transform.FindChild<Text>("FreeBattle/Question_text").text = msg;
    }

    void OnWait()
    {
        UIManager.Instance.WaitFreeBattleAsk(ack);
        HideUISelf();
    }

    void OnAccept()
    {
        UIManager.Instance.StopWaitFreeBattleAsk();
        HideUISelf();

        // 멀티플레이 방 선택 요청

        Net.Instance.SelectDeckFreeBattle(ack.friend_uid);     //다이렉트

        //배틀넷에서 친구 요청을 받으면
        if (SoulzMain.GetActiveScene() == SceneName.battleNet)
        {
            //리플레이라면 로비로 가서 deck창을 띄운다.
            if (BattlenetController.Instance.isReplayBattleMode())
            {
                // In a battleNet replay, the lobby start option and the ack are stored before the
                // disconnect, so the lobby can open the deck panel with them.
                SoulzMain.Instance.m_LobbyStartOption = eLobbyStartOption.ShowDeckPanel;
                SoulzMain.Instance.lobbyStartDeckPanelInfo = ack;
                BattlenetController.Instance.Disconnect_And_GoToLobby();    //실제로는 팝업을 숨기고 로비로간다.
            }
        }
        else
        {
            UIDeckEditorN obj = UIManager.Instance.GetUI_N<UIDeckEditorN>();
            if (obj != null)
                 obj.ClearHideEvent();

            // Lobby popups are escaped with the tutorial stopped, and then the friend-battle deck
            // panel opens with the friend's uid, nick and room name.
            UIManager.Instance.EscapePopupAll_Lobby(_stopTutorial: true);
            UIDeckPanel_New.ShowUIHelper(UIDeckPanel_New.eDeckOpenType.Battle_Friend, ack.friend_uid, ack.friend_nick, ack.friend_room_name, 0, true, false, delegate () { });
        }
    }

    void OnRefuse()
    {
        // Refusing also ends any wait that Wait started earlier for this request.
        UIManager.Instance.StopWaitFreeBattleAsk();
        HideUISelf();

        //대전신청 거절
        Net.Instance.RefuseFreeBattle(ack.friend_uid);
    }
}
