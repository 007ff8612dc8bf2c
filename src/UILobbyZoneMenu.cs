/*
 * Runs the lobby zone menu panel. On the first show it finds the three zone UI roots and every
 * menu button by child path, hooks up click listeners that forward to LobbyController, and
 * registers the arrow markers with LobbyArrowManager. ShowUI reads the current zone from
 * LobbyController, rotates the left, current and right title texts, and fades in that zone's root
 * while it hides the others. UpdateUI then refreshes the lock icons, the working badges, the
 * arrows, and either the quick battle block or the tutorial start button. ManagedRefresh also
 * calls UpdateUI. The pointer callbacks record a press point and turn a horizontal drag past the
 * EventSystem drag threshold into one zone move.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Events;
using WhiteCat;

public class UILobbyZoneMenu : UIPanelBase
{
	/// <summary>
	/// Set on press and cleared on tap, or once a drag has triggered a zone move, so one press
	/// moves at most one zone.
	/// </summary>
	bool m_pointDown = false;
	/// <summary>
	/// Set by OnBeginDrag and cleared again by OnPointerDown and OnTap.
	/// </summary>
	bool m_beginDrag = false;

	/// <summary>
	/// Maps each camera zone to its UI root; ShowUI activates and fades in only the entry whose key
	/// matches the current zone.
	/// </summary>
	Dictionary<CameraZone, RectTransform> zoneDic = new Dictionary<CameraZone, RectTransform>();
	CameraZone currentZone;

	/// <summary>
	/// The three Union_n keys are separate buttons, one in each zone, but UpdateUI and
	/// OnClick_ZoneMenu both treat them as LobbyMenu.Union.
	/// </summary>
	Dictionary<LobbyMenu, ZoneBtn> m_zoneBtnDic = new Dictionary<LobbyMenu, ZoneBtn>();
	
	private Transform m_newTutorialStartRoot = null;
	/// <summary>
	/// Created lazily under m_newTutorialStartRoot by GetTutorialStartButton, so it stays null
	/// until the Rank menu is found locked.
	/// </summary>
	private UILobbyZoneMenu_Tutorial_Start m_newTutorialStartButton = null;

	/// <summary>
	/// Guards InitOnce, which ShowUI calls on every show; running the Add calls a second time would
	/// throw on duplicate keys in zoneDic.
	/// </summary>
	bool m_inited = false;

	/// <summary>
	/// Screen position of the last press; OnDrag compares it with the current mouse position.
	/// </summary>
	Vector3 last_mouse_down_point = Vector3.zero;

	/// <summary>
	/// Groups the objects of one menu button; working is assigned only for Craft and Train, which
	/// is why SetActiveWorking checks it for null.
	/// </summary>
	class ZoneBtn
	{
		public GameObject lockedIcon;
		public UISoulzButton btnArea;
		public GameObject working;

		public void SetActiveWorking(bool _active)
		{
			if (working != null)
				working.SetActive(_active);
		}
	}

    /// <summary>
    /// The objects that are shown or hidden together with the quick battle button, plus the grade
    /// images that are filled in when it is shown.
    /// </summary>
    struct QuickBattleButton
    {
        public GameObject titleText;
        public GameObject btnRoot;
        public GameObject grageRoot;
        public Image gradeIcon;
        public Image gradeStar;
    }

    QuickBattleButton m_quickBattle = new QuickBattleButton();

	/// <summary>
	/// Every child path must exist in the panel hierarchy, because each Find(...).gameObject result
	/// is used without a null check.
	/// </summary>
	public override void InitOnce()
	{
		if(m_inited)
			return;

		m_zoneBtnDic.Clear();

		// Zone
		zoneDic.Add(CameraZone.Zone1, transform.FindChild<RectTransform>("1Zone/1ZoneUI_re"));
		zoneDic.Add(CameraZone.Zone2, transform.FindChild<RectTransform>("2Zone/2ZoneUI_re"));
		zoneDic.Add(CameraZone.Zone3, transform.FindChild<RectTransform>("3Zone/3ZoneUI_re"));

		//코로세움
		ZoneBtn zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("1Zone/1ZoneUI_re/Observer_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("1Zone/1ZoneUI_re/Observer_button/btnObserver");
		m_zoneBtnDic.Add(LobbyMenu.Observer, zoneBtn);

		// 일반전
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("1Zone/1ZoneUI_re/Challenge_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("1Zone/1ZoneUI_re/Challenge_button/btnChallenge");
		m_zoneBtnDic.Add(LobbyMenu.Challenge, zoneBtn);

		// 전투
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("1Zone/1ZoneUI_re/Battle_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("1Zone/1ZoneUI_re/Battle_button/btnBattle");
		m_zoneBtnDic.Add(LobbyMenu.Battle, zoneBtn);

		// 아레나
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("1Zone/1ZoneUI_re/Arena_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("1Zone/1ZoneUI_re/Arena_button/btnArena");
		m_zoneBtnDic.Add(LobbyMenu.Arena, zoneBtn);

		// 제작
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("2Zone/2ZoneUI_re/Craft_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("2Zone/2ZoneUI_re/Craft_button/btnCraft");
		zoneBtn.working = transform.Find("2Zone/2ZoneUI_re/Craft_button/Working").gameObject;
		m_zoneBtnDic.Add(LobbyMenu.Craft, zoneBtn);

		// 훈련
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("2Zone/2ZoneUI_re/Train_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("2Zone/2ZoneUI_re/Train_button/btnTrain");
		zoneBtn.working = transform.Find("2Zone/2ZoneUI_re/Train_button/Working").gameObject;
		m_zoneBtnDic.Add(LobbyMenu.Train, zoneBtn);

		// 성전
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("2Zone/2ZoneUI_re/Temple_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("2Zone/2ZoneUI_re/Temple_button/btnTemple");
		m_zoneBtnDic.Add(LobbyMenu.Temple, zoneBtn);

		// 아이템 상점
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("2Zone/2ZoneUI_re/Market_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("2Zone/2ZoneUI_re/Market_button/btnMarket");
		m_zoneBtnDic.Add(LobbyMenu.Market, zoneBtn);

		// 랭크
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("3Zone/3ZoneUI_re/Rank_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("3Zone/3ZoneUI_re/Rank_button/btnRank");
		m_zoneBtnDic.Add(LobbyMenu.Rank, zoneBtn);

		// 친구
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("3Zone/3ZoneUI_re/Friend_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("3Zone/3ZoneUI_re/Friend_button/btnFriend");
		m_zoneBtnDic.Add(LobbyMenu.Friend, zoneBtn);

		// 클랜
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("3Zone/3ZoneUI_re/Clan_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("3Zone/3ZoneUI_re/Clan_button/btnClan");
		m_zoneBtnDic.Add(LobbyMenu.Clan, zoneBtn);

		//동맹1
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("1Zone/1ZoneUI_re/Union_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("1Zone/1ZoneUI_re/Union_button/btnArena");
		m_zoneBtnDic.Add(LobbyMenu.Union_1, zoneBtn);

		//동맹2
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("2Zone/2ZoneUI_re/Union_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("2Zone/2ZoneUI_re/Union_button/btnTemple");
		m_zoneBtnDic.Add(LobbyMenu.Union_2, zoneBtn);

		//동맹3
		zoneBtn = new ZoneBtn();
		zoneBtn.lockedIcon = transform.Find("3Zone/3ZoneUI_re/Union_button/Locked_icon").gameObject;
		zoneBtn.btnArea = transform.FindChild<UISoulzButton>("3Zone/3ZoneUI_re/Union_button/btnClan");
		m_zoneBtnDic.Add(LobbyMenu.Union_3, zoneBtn);

		// Event
		foreach(var each in m_zoneBtnDic)
		{
			// The key is copied to a local variable so that each button's listener passes its own
			// menu value.
			LobbyMenu _menu = each.Key;
			each.Value.btnArea.onClick.AddListener( () => { OnClick_ZoneMenu(_menu); });
		}
		var rightBtn = transform.FindChild<UISoulzButton>("Navi/BottomTab/Right/btn_Area");
		rightBtn.onClick.AddListener( () => { OnClick_NavRight();  });
		
		var leftBtn = transform.FindChild<UISoulzButton>("Navi/BottomTab/Left/btn_Area");
		leftBtn.onClick.AddListener( () => { OnClick_NavLeft();  });

        m_quickBattle.btnRoot = transform.Find("Navi/Quick_button").gameObject;
        transform.FindChild<UISoulzButton>("Navi/Quick_button/btn_Area").onClick.AddListener(() =>
        {
            OnClick_QuickBattle();
        });

        m_quickBattle.titleText = transform.Find("Navi/TextEN").gameObject;

        m_quickBattle.grageRoot = transform.Find("Navi/UIPart_BattleGrade").gameObject;
        m_quickBattle.gradeIcon = transform.FindChild<Image>("Navi/UIPart_BattleGrade/GradeIcon");
        m_quickBattle.gradeStar = transform.FindChild<Image>("Navi/UIPart_BattleGrade/GradeStar");

        // Parent transform for the tutorial start button that GetTutorialStartButton creates.
        m_newTutorialStartRoot = transform.FindChild<Transform>("Navi/UILobbyZoneMenu_Tutorial_Start");

		// ====== LobbyArrow ======

		LobbyArrowManager.Instance.AddToArrowList(
			LobbyArrowInfo.Create(
			eLobbyArrowID.challenge,
			transform.FindChild<Transform>("1Zone/1ZoneUI_re/Challenge_button/ArrowMarker").gameObject,
			null,
			transform.FindChild<Transform>("1Zone/1ZoneUI_re/Challenge_button/Locked_icon").gameObject
			)
			);
		// Each arrow entry pairs a button's ArrowMarker with the Locked_icon of that same button,
		// and passes null as the second object.
		LobbyArrowManager.Instance.AddToArrowList(
			LobbyArrowInfo.Create(
			eLobbyArrowID.battle,
			transform.FindChild<Transform>("1Zone/1ZoneUI_re/Battle_button/ArrowMarker").gameObject,
			null,
			transform.FindChild<Transform>("1Zone/1ZoneUI_re/Battle_button/Locked_icon").gameObject
			)
			);
		LobbyArrowManager.Instance.AddToArrowList(
			LobbyArrowInfo.Create(
			eLobbyArrowID.arena,
			transform.FindChild<Transform>("1Zone/1ZoneUI_re/Arena_button/ArrowMarker").gameObject,
			null,
			transform.FindChild<Transform>("1Zone/1ZoneUI_re/Arena_button/Locked_icon").gameObject
			)
			);
		LobbyArrowManager.Instance.AddToArrowList(
			LobbyArrowInfo.Create(
			eLobbyArrowID.temple,
			transform.FindChild<Transform>("2Zone/2ZoneUI_re/Temple_button/ArrowMarker").gameObject,
			null,
			transform.FindChild<Transform>("2Zone/2ZoneUI_re/Temple_button/Locked_icon").gameObject
			)
			);
		LobbyArrowManager.Instance.AddToArrowList(
			LobbyArrowInfo.Create(
			eLobbyArrowID.Item_shop,
			transform.FindChild<Transform>("2Zone/2ZoneUI_re/Market_button/ArrowMarker").gameObject,
			null,
			transform.FindChild<Transform>("2Zone/2ZoneUI_re/Market_button/Locked_icon").gameObject
			)
			);
		LobbyArrowManager.Instance.AddToArrowList(
			LobbyArrowInfo.Create(
			eLobbyArrowID.train,
			transform.FindChild<Transform>("2Zone/2ZoneUI_re/Train_button/ArrowMarker").gameObject,
			null,
			transform.FindChild<Transform>("2Zone/2ZoneUI_re/Train_button/Locked_icon").gameObject
			)
			);
		LobbyArrowManager.Instance.AddToArrowList(
			LobbyArrowInfo.Create(
			eLobbyArrowID.craft,
			transform.FindChild<Transform>("2Zone/2ZoneUI_re/Craft_button/ArrowMarker").gameObject,
			null,
			transform.FindChild<Transform>("2Zone/2ZoneUI_re/Craft_button/Locked_icon").gameObject
			)
			);
		LobbyArrowManager.Instance.AddToArrowList(
			LobbyArrowInfo.Create(
			eLobbyArrowID.rank,
			transform.FindChild<Transform>("3Zone/3ZoneUI_re/Rank_button/ArrowMarker").gameObject,
			null,
			transform.FindChild<Image>("3Zone/3ZoneUI_re/Rank_button/Locked_icon").gameObject
			)
			);
		LobbyArrowManager.Instance.AddToArrowList(
			LobbyArrowInfo.Create(
			eLobbyArrowID.clan,
			transform.FindChild<Transform>("3Zone/3ZoneUI_re/Clan_button/ArrowMarker").gameObject,
			null,
			transform.FindChild<Transform>("3Zone/3ZoneUI_re/Clan_button/Locked_icon").gameObject
			)
			);
		LobbyArrowManager.Instance.AddToArrowList(
			LobbyArrowInfo.Create(
			eLobbyArrowID.friend,
			transform.FindChild<Transform>("3Zone/3ZoneUI_re/Friend_button/ArrowMarker").gameObject,
			null,
			transform.FindChild<Image>("3Zone/3ZoneUI_re/Friend_button/Locked_icon").gameObject
			)
			);

		// Set only after every lookup, listener and arrow registration above has run.
		m_inited = true;
	}

	/// <summary>
	/// Static entry point that asks UIManager to show this panel.
	/// </summary>
	public static void ShowUIHelper()
	{
		UIManager.Instance.ShowUI_N<UILobbyZoneMenu>();
	}

	public override void HideUI()
	{
		base.HideUI();
	}


    /// <summary>
    /// One hot-time marker per menu, kept between calls so that a running marker has its lifetime
    /// refreshed instead of being created again.
    /// </summary>
    Dictionary<LobbyMenu, GameObject> hottime_objs = new Dictionary<LobbyMenu, GameObject>();

    /// <summary>
    /// The three lists are parallel by index: menu i, hot-time type i and marker parent path i. A
    /// type with no remaining time has its marker destroyed. Otherwise a marker is created under
    /// the button if none exists, and its fLife is set to the remaining seconds. For example, if
    /// Arena has 90 seconds left, its marker gets fLife = 90.
    /// </summary>
    public void ShowHotTimeEvent()
	{
		// 핫타임 이펙트-----

		List<LobbyMenu> lobby_objs = new List<LobbyMenu>() { LobbyMenu.Battle, LobbyMenu.Arena, LobbyMenu.Temple, LobbyMenu.Train };
		List<DefineValue.HotTime> hot_objs = new List<DefineValue.HotTime>() { DefineValue.HotTime.BATTLE_GOLD, DefineValue.HotTime.ARENA_COST, DefineValue.HotTime.TEMPLE_ALL_BUY_RATE, DefineValue.HotTime.TRAIN_COST };
		List<string> obj_Names = new List<string>() { "1Zone/1ZoneUI_re/Battle_button/HotTime_marker", "1Zone/1ZoneUI_re/Arena_button/HotTime_marker", "2Zone/2ZoneUI_re/Temple_button/HotTime_marker", "2Zone/2ZoneUI_re/Train_button/HotTime_marker" };

		for (int i = 0; i < lobby_objs.Count; ++i)
		{
			if(!hottime_objs.ContainsKey(lobby_objs[i]))
				hottime_objs.Add(lobby_objs[i], null);

			float remainSec = SoulzData.remainSecHotTime(hot_objs[i]);
			if ( remainSec <= 0 )
			{
				GameObject.Destroy(hottime_objs[lobby_objs[i]]);
				continue;
			}
			
			// Unity's overloaded == treats a destroyed object as null, so a marker destroyed
			// earlier is created again here.
			if( hottime_objs[lobby_objs[i]] == null )
			{
				Transform parent = transform.Find(obj_Names[i]);
			
				hottime_objs[lobby_objs[i]] = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UIPart_HotTime_marker");
				// Passing false keeps the prefab's local position and scale, placing the marker
				// relative to the button instead of keeping its world pose.
				hottime_objs[lobby_objs[i]].transform.SetParent(parent, false);
				hottime_objs[lobby_objs[i]].AddComponent<AutoDestoryVariable>();
			}
			
			// Runs on every call, even for an existing marker, so its lifetime follows the latest
			// remaining time.
			hottime_objs[lobby_objs[i]].GetComponent<AutoDestoryVariable>().fLife = remainSec;
		}
	}

	/// <summary>
	/// InitOnce must run first, because the lookups and handlers below rely on the filled
	/// dictionaries.
	/// </summary>
	public override void ShowUI(params object[] _params)
	{
		InitOnce();

		gameObject.SetActive(true);
		
		// ==== in/out bug resolve.
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIZoneMenu_Challenge, m_zoneBtnDic[LobbyMenu.Challenge].btnArea);
		
		// ==== HOTTIME
		CameraZone zone = LobbyController.Instance.GetCurrentZone();
		ShowHotTimeEvent();
		
		currentZone = zone;

		// The current zone's title is string 1000000064 for Zone1, 1000000065 for Zone2 and
		// 1000000066 for Zone3. The left label shows the previous zone's title and the right label
		// the next zone's title, wrapping around, so Zone1 shows 66, 64, 65.
		if( currentZone == CameraZone.Zone1 )
		{
			transform.FindChild<Text>("Navi/LeftZone/Title_text").text = TableUtil.GetString(1000000066); ;
			transform.FindChild<Text>("Navi/BottomTab/CurrentZone/Title_text").text = TableUtil.GetString(1000000064);
			transform.FindChild<Text>("Navi/RightZone/Title_text").text = TableUtil.GetString(1000000065);
		}
		else if( currentZone == CameraZone.Zone2 )
		{
			transform.FindChild<Text>("Navi/LeftZone/Title_text").text = TableUtil.GetString(1000000064);
			transform.FindChild<Text>("Navi/BottomTab/CurrentZone/Title_text").text = TableUtil.GetString(1000000065);
			transform.FindChild<Text>("Navi/RightZone/Title_text").text = TableUtil.GetString(1000000066);
		}			
		else if(currentZone == CameraZone.Zone3 )
		{
			transform.FindChild<Text>("Navi/LeftZone/Title_text").text = TableUtil.GetString(1000000065);
			transform.FindChild<Text>("Navi/BottomTab/CurrentZone/Title_text").text = TableUtil.GetString(1000000066);
			transform.FindChild<Text>("Navi/RightZone/Title_text").text = TableUtil.GetString(1000000064);
		}

		// 존2에 배경 없을때
		transform.Find("2Zone/Empty").gameObject.SetActive(currentZone == CameraZone.Zone2);

		// 존별 UI 오브젝트 정리
		foreach (var each in zoneDic)
		{
			if( each.Key == zone )
			{
				// In the current zone, any interpolator is replayed, and the alpha is forced to 0
				// before the fade restarts, so the zone fades in from transparent on every show.
				var tweenInterpolator = each.Value.GetComponent<WhiteCat.TweenInterpolator>();
				if(tweenInterpolator)
					tweenInterpolator.Replay();
				
				each.Value.gameObject.SetActive(true);

				each.Value.GetComponent<CanvasGroup>().alpha = 0.0f;
				each.Value.GetComponent<TweenCGAlpha>().ResetToBeginning();
				each.Value.GetComponent<TweenCGAlpha>().PlayForward();

			}
			else
			{
				// In the other zones, the fade coroutines are stopped and any interpolator is
				// restored, so the next show starts from the original pose.
				each.Value.gameObject.SetActive(false);

				// tween 처리
				each.Value.GetComponent<TweenCGAlpha>().StopAllCoroutines();
				// 원래 위치 및 상태로 되돌림
				var tweenInterpolator = each.Value.GetComponent<WhiteCat.TweenInterpolator>();
				if(tweenInterpolator)
					tweenInterpolator.Restore();				
			}
		}

        // Runs last, after the zone roots are set up, and is shared with ManagedRefresh.
        UpdateUI();
	}

	/// <summary>
	/// Refreshes lock and working state without replaying the zone transitions that ShowUI
	/// performs.
	/// </summary>
	public override void ManagedRefresh(){
        base.ManagedRefresh();
        UpdateUI();
	}

	/// <summary>
	/// A locked Rank menu decides between the tutorial start button and the quick battle block, and
	/// never both.
	/// </summary>
	private void UpdateUI()
	{
		// tutorial & quick battle button
		if(ContentsManager.Instance.IsLocked(eTitleMenuID.Rank))
		{
			// New Tutorial Start Button
			GetTutorialStartButton().gameObject.SetActive(true);
			// GetTutorialStartButton resets the layout to None on each call, so the real tutorial
			// state has to be applied after it.
			GetTutorialStartButton().SetLayout(LobbyController.Instance.GetLobbyTutorialState());
			// hide quick battle
			SetQuickBattleActive(false);
		}
		else
		{
			// Null check, because the button exists only after the tutorial branch above has run
			// at least once.
			if(m_newTutorialStartButton != null)
				m_newTutorialStartButton.gameObject.SetActive(false);
			// Quick Battle Button
			SetQuickBattleActive(true);
		}

		// preset
		bool is_train_worked = SoulzData.IsWorkingTrain();
		// Both working states are read once, before the loop, and are used only for the Train and
		// Craft buttons.
		bool is_craft_worked = SoulzData.IsWorkingCraft();

		foreach(var each in m_zoneBtnDic)
		{
			// working interface
            
            LobbyMenu type = each.Key;
			if (type == LobbyMenu.Union_1 || type == LobbyMenu.Union_2 || type == LobbyMenu.Union_3)  type = LobbyMenu.Union;
            // A direct enum cast, so LobbyMenu values (including Union) must have the same numbers
            // as the matching eTitleMenuID members.
            eTitleMenuID menuID = (eTitleMenuID)type;
            bool is_locked = ContentsManager.Instance.IsLocked(menuID);

			if (is_locked)
			{
				each.Value.lockedIcon.SetActive(true);
				each.Value.btnArea.SetLayoutDisable();
			}
			else
			{
				each.Value.lockedIcon.SetActive(false);
				each.Value.btnArea.SetLayoutNormal();
			}

			// selected part off if locked
			if (is_locked)
			{
				// A locked button always hides its working badge; buttons other than Train and
				// Craft have no badge, so the call does nothing for them.
				each.Value.SetActiveWorking(false);
			}
			else if(type == LobbyMenu.Train)
			{
				each.Value.SetActiveWorking(is_train_worked);
			}
			else if (type == LobbyMenu.Craft)
			{
				each.Value.SetActiveWorking(is_craft_worked);
			}
        }

		// LobbyArrow
		LobbyArrowManager.UpdateUIHelper();
	}

	/// <summary>
	/// Starts a new gesture: marks the press and clears any earlier drag state.
	/// </summary>
	public void OnPointerDown(Vector2 _point)
	{
		m_pointDown = true;
		m_beginDrag = false;

		last_mouse_down_point = _point;
	}

	public void OnBeginDrag(Vector2 _point)
	{
		m_beginDrag = true;
	}
	
	public void OnDrag(Vector2 _point)
	{
		if (!m_pointDown)
			return;

		// The offset is the press point minus the current mouse position. With the press at x=500
		// and a threshold of 10, a mouse at x=520 gives v.x=-20 and calls OnLeft(true), while
		// x=480 gives 20 and calls OnRight(true). Inside the threshold nothing happens and the
		// press stays armed.
		Vector3 v = last_mouse_down_point - Input.mousePosition;
		int thres = EventSystem.current.pixelDragThreshold;

		if (v.x < -thres)
		{
			if (LobbyController.Instance.EnableInput())
			{
				LobbyController.Instance.OnLeft(true);
				// Cleared only when the move was accepted; if input is disabled, the press stays
				// armed and a later drag event can still trigger the move.
				m_pointDown = false;
			}
		}
		else if (v.x > thres)
		{
			if (LobbyController.Instance.EnableInput())
			{
				LobbyController.Instance.OnRight(true);
				m_pointDown = false;
			}
		}
	}

	/// <summary>
	/// Ends the gesture and forwards the tap point to LobbyController when an instance exists.
	/// </summary>
	public void OnTap(Vector2 _point)
	{
		m_pointDown = false;
		m_beginDrag = false;

		if (!m_beginDrag && LobbyController.Instance != null)
		{
			LobbyController.Instance.OnTapProcess(_point);
		}
	}

	/// <summary>
	/// Returns false, and OnEscapeKeyPress below does nothing.
	/// </summary>
	public override bool CanEscapeKeyPress()
	{
		return false;
	}

	public override void OnEscapeKeyPress()
	{
		
	}
	
	// Click Event
	private void SetQuickBattleActive(bool _active)
	{
        // The three objects are toggled together. When active, the grade icon comes from the
        // user's ladder_grade, and the star is hidden when StarIcon is empty; otherwise its sprite
        // and StarColor tint are applied.
        m_quickBattle.titleText.SetActive(_active);
        m_quickBattle.btnRoot.SetActive(_active);
        m_quickBattle.grageRoot.SetActive(_active);

		if(_active)
		{
			var gradeData = GameUtil.GetBattleGrade(SoulzData.mainData.t_user.ladder_grade);
			m_quickBattle.gradeIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, gradeData.GradeIcon);
			
			if(string.IsNullOrEmpty(gradeData.StarIcon))
				m_quickBattle.gradeStar.gameObject.SetActive(false);
			else
			{
				m_quickBattle.gradeStar.gameObject.SetActive(true);
				m_quickBattle.gradeStar.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, gradeData.StarIcon);
                m_quickBattle.gradeStar.color = Util.GetColor(gradeData.StarColor);
            }
		}
	}

	private void OnClick_TutorialStart()
	{
		// Like each click handler in this panel, ignores the click while LobbyController reports
		// that input is disabled.
		if (!LobbyController.Instance.EnableInput())
			return;

		LobbyController.Instance.TutorialStart();
	}
	
	private void OnClick_QuickBattle()
	{
		if (!LobbyController.Instance.EnableInput())
			return;

		LobbyController.Instance.OnQuickBattle();
	}
	
	private void OnClick_ZoneMenu(LobbyMenu _menu)
	{
		if (!LobbyController.Instance.EnableInput())
			return;

		// Each zone's Union button is treated as the single Union menu, both for the lock check
		// and for the call to LobbyController.
		if (_menu == LobbyMenu.Union_1 || _menu == LobbyMenu.Union_2 || _menu == LobbyMenu.Union_3)  _menu = LobbyMenu.Union;

		bool show_popup = true;
		eTitleMenuID eID = (eTitleMenuID)_menu;

		// Passing true as the second argument ends the handling here for a locked menu, before
		// LobbyController is called.
		if (ContentsManager.Instance.IsLocked(eID, show_popup))
			return;

		LobbyController.Instance.OnClickZoneMenu(_menu);
	}
	
	private void OnClick_NavLeft()
	{
		if (!LobbyController.Instance.EnableInput())
			return;

		// Buttons pass false here, while the swipe path in OnDrag passes true.
		LobbyController.Instance.OnLeft(false);
	}

	private void OnClick_NavRight()
	{
		if (!LobbyController.Instance.EnableInput())
			return;

		LobbyController.Instance.OnRight(false);
	}
	
	/// <summary>
	/// Creates the button on the first call only, but reapplies the click handler and the None
	/// layout on every call, so callers must set the real layout afterwards.
	/// </summary>
	private UILobbyZoneMenu_Tutorial_Start GetTutorialStartButton()
	{
		if(m_newTutorialStartButton == null)
		{
			m_newTutorialStartButton = SoulzFactory.Instance.CreateLobbyTutorialStartButton(m_newTutorialStartRoot);
		}

		m_newTutorialStartButton.SetEventHandler(OnClick_TutorialStart);
		m_newTutorialStartButton.SetLayout(eLobbyTutorialState.None);
		return m_newTutorialStartButton;
	}
}
