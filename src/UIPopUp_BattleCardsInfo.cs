/*
 * Shows a live info panel for one board pawn, found by uid. ShowUI looks up the pawn and rebuilds
 * its card or cards and, for heroes, its skill slots. It colours the status background by team and
 * calls UpdateUI_Info at once. After that, a coroutine repeats UpdateUI_Info every second until
 * the pawn is gone or dead, then closes the panel; HideUI stops that loop. The shared sub-info
 * popup remembers what it describes through m_dataIndex: -2 for attack, -3 for move, otherwise a
 * buff icon index. This lets each refresh redraw it without a click.
 */
using System.Collections;
using System.Collections.Generic;
using Edelweiss.Coroutine;
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.DataTable;

public class UIPopUp_BattleCardsInfo :   UIPopupBase
{
    /// <summary>
    /// The uid is kept so the coroutine can look the pawn up again on each tick.
    /// </summary>
    [SerializeField] private ulong m_infoPawnUid;
    [SerializeField] private Pawn m_infoPawn;

    // Unit Card
    private HeroSlotWrapperData m_heroSlotWrapper;
    private UIHeroSlotWrapper   m_heroSlotWrapperUI;
    private Transform  m_unitRoot;
    private UICardBase_N m_unitCard;

    // Hero Card
    private Transform m_heroRoot;
    private UICardBase_N m_heroCard;
    private GameObject m_plusIcon;


    // Stats Info
    private Text m_StatTroop;
    private Text m_StatAttack;
    private Text m_StatDefense;
    private Text m_StatCritical;
    private Text m_StatPierce;
    private Text m_StatDefenseTatic;

    private Image m_ClassIcon;
    private GameObject m_ClassActivatedIcon_L;
    private GameObject m_ClassActivatedIcon_R;

    private Image m_statusInfo_BG;

    // updateUI
    private SafeCoroutine m_coUpdateUI_Info;

    // Buff, Attack, Move
    private UIBuffSubInfo m_UIBuffSubInfo;
    private UIBattleBuffGrid m_UIBattleBuffGrid;

    private bool m_inited;
	/// <summary>
	/// Reused on each refresh and cleared before it is filled.
	/// </summary>
	private List<BuffData> m_collectBuffList = new List<BuffData>();

	public override void InitOnce()
	{
		// The guard keeps repeated shows from creating a second sub-info object and adding
		// listeners again.
		if (m_inited)
        {
            return;
        }
        //----------------------------------------------
        // Buttons
        //----------------------------------------------
        transform.FindChild<UISoulzButton>( "Close/btn_Area" ).onClick.AddListener( HideUISelf );

        //----------------------------------------------
		// Card
        //----------------------------------------------
        m_unitRoot = transform.FindChild<Transform>("CardSkillGrid/Card_Unit_comp_NX2_root");
        m_unitRoot.gameObject.SetActive(false);

        m_heroRoot = transform.FindChild<Transform>("CardSkillGrid/Card_Hero_comp_NX2_root");
        m_heroRoot.gameObject.SetActive(false);

        m_plusIcon = transform.Find("CardSkillGrid/PlusIcon").gameObject;
        m_plusIcon.SetActive(false);


        // Hero Slot
        m_heroSlotWrapperUI = transform.Find("CardSkillGrid/Card_Hero_comp_NX2_root/SkillSlotList").gameObject.AddComponent<UIHeroSlotWrapper>();
        m_heroSlotWrapperUI.InitOnce("UICell_SkillAndItemSlot", OnClick_HeroSlot );

        //----------------------------------------------
        // Stats
        //----------------------------------------------
        m_StatTroop = transform.FindChild<Text>( "Stats/Troop/Current_num" );
        m_StatAttack = transform.FindChild<Text>( "Stats/Attack/Current_num" );
        m_StatDefense = transform.FindChild<Text>( "Stats/Defense/Current_num" );
        m_StatCritical = transform.FindChild<Text>( "Stats/Critical/Current_num" );
        m_StatPierce = transform.FindChild<Text>( "Stats/Pierce/Current_num" );
        m_StatDefenseTatic = transform.FindChild<Text>( "Stats/TacticDefense/Current_num" );

        //----------------------------------------------
        // Status
        //----------------------------------------------
        m_statusInfo_BG = transform.FindChild<Image>( "StatusInfo/BG" );

        // Buff, Sub UI
        var go_subui = AssetBundleManager.Instance.CreateObject( AssetBundleType.ui, "UIPopup_SubInfo" );
        go_subui.transform.SetParent( transform, false );
        m_UIBuffSubInfo = go_subui.AddComponent<UIBuffSubInfo>();
        m_UIBuffSubInfo.HideUI();

        // Buff Icons
		m_UIBattleBuffGrid = transform.Find("StatusInfo/InfoGrid").gameObject.AddComponent<UIBattleBuffGrid>();
		// The grid calls back with a buff icon for buffs and with a GameObject for attack and
		// move; those callbacks pass their sender on for positioning.
		m_UIBattleBuffGrid.InitOnce(OnClick_Buff, OnClick_Attack, OnClick_Move);

		m_ClassIcon = transform.FindChild<Image>("StatusInfo/InfoGrid/Info/Class/icon");

		m_ClassActivatedIcon_L = transform.Find("StatusInfo/InfoGrid/Info/Class/ActivatedL_icon").gameObject;
		m_ClassActivatedIcon_L.gameObject.SetActive(false);
		m_ClassActivatedIcon_R = transform.Find("StatusInfo/InfoGrid/Info/Class/ActivatedR_icon").gameObject;
		m_ClassActivatedIcon_R.gameObject.SetActive(false);
		m_inited = true;
	}

    /// <summary>
    /// Does nothing while the tutorial lock is on.
    /// </summary>
    public static void ShowUIHelper( ulong _pawnUid )
    {
        if ( TutorialManager.Instance.IsLockedOnTutorial() )
            return;

        UIManager.Instance.ShowUI_N<UIPopUp_BattleCardsInfo>(_pawnUid);
    }

    public override void ShowUI( params object[] _params )
	{
		InitOnce();
        base.ShowUI(_params);

        // Moving to the last sibling draws this panel above the other children of its parent.
        transform.SetAsLastSibling();

        m_infoPawnUid = (ulong)_params[0];

        // An unknown uid or a pawn without Data closes the panel right away, before any card is
        // built or the coroutine starts.
        m_infoPawn = BoardManager.Instance.FindPawn( m_infoPawnUid );
        if ( m_infoPawn == null )
        {
            HideUISelf();
            return;
        }

        if ( m_infoPawn.Data == null )
        {
            HideUISelf();
            return;
        }

        // ShowUI can run again while cards from an earlier show exist, so they are destroyed
        // first.
        if ( m_unitCard != null )
        {
            Util.DestoryGameObject( m_unitCard );
        }
        m_unitCard = null;

        if ( m_heroCard != null )
        {
            Util.DestoryGameObject( m_heroCard );
        }
        m_heroCard = null;

        m_unitRoot.gameObject.SetActive(false);
        m_heroRoot.gameObject.SetActive(false);

        // A couple pawn gets two cards, a hero card from tid and a unit card from soldier_tid,
        // with the plus icon between them. Any other pawn gets one card, chosen by whether tid is
        // a hero.
        if (GameUtil.IsCouple(m_infoPawn.Data))
        {
            m_plusIcon.SetActive(true);

            m_heroRoot.gameObject.SetActive(true);
            m_heroCard = SoulzFactory.Instance.CreateUICardPrefab_Nx2( m_heroRoot, DefineValue.GetCardCategory( m_infoPawn.Data.tid ) );
            m_heroCard.SetData( m_infoPawn.Data.tid, m_infoPawn.Data );

            m_unitRoot.gameObject.SetActive(true);
            m_unitCard = SoulzFactory.Instance.CreateUICardPrefab_Nx2( m_unitRoot, DefineValue.GetCardCategory( m_infoPawn.Data.soldier_tid ) );
            m_unitCard.SetData( m_infoPawn.Data.soldier_tid, m_infoPawn.Data );
        }
        else
        {
            m_plusIcon.SetActive(false);
            if ( DefineValue.IsHero( m_infoPawn.Data.tid ) )
            {
                m_heroRoot.gameObject.SetActive(true);
                m_heroCard = SoulzFactory.Instance.CreateUICardPrefab_Nx2( m_heroRoot, DefineValue.GetCardCategory( m_infoPawn.Data.tid ) );
                m_heroCard.SetData( m_infoPawn.Data.tid, m_infoPawn.Data );
            }
            else
            {
                m_unitRoot.gameObject.SetActive(true);
                m_unitCard = SoulzFactory.Instance.CreateUICardPrefab_Nx2( m_unitRoot, DefineValue.GetCardCategory( m_infoPawn.Data.tid ) );
                m_unitCard.SetData( m_infoPawn.Data.tid, m_infoPawn.Data );
            }
        }

        // Skill slots are filled only for hero tids, and SetSelect(None) clears any earlier slot
        // selection.
        if ( DefineValue.IsHero( m_infoPawn.Data.tid ) )
        {
            // 스킬
            m_heroSlotWrapper = HeroSlotWrapperData.Create( m_infoPawn.Data );
            m_heroSlotWrapperUI.SetData( m_infoPawn.Data.uid, m_infoPawn.Data.tid, m_infoPawn.Data.tier, m_heroSlotWrapper );
            m_heroSlotWrapperUI.SetSelect( eHeroSlotIndex.None );
        }

        // The background uses the team 1 colour for the local team and the team 2 colour for every
        // other team.
        if (m_infoPawn.Team() == eTeam.MyTeam)
        {
            m_statusInfo_BG.color = Util.GetColor( TableUtil.Define.Team_1_Base_Color );
        }
        else
        {
            m_statusInfo_BG.color = Util.GetColor( TableUtil.Define.Team_2_Base_Color );
        }

        // SubInfo - UIBuffSubInfo
        m_UIBuffSubInfo.HideUI();
        
        // Initial UpdateUI_Info
        UpdateUI_Info();
        Util.StopSafeCoroutine( this, m_coUpdateUI_Info );
        m_coUpdateUI_Info = Util.StartSafeCoroutine( this, coUpdateUI_Info() );
    }

    /// <summary>
    /// Each tick looks the pawn up again by uid, so removal or death is noticed; the labels are
    /// still drawn from m_infoPawn. After the loop breaks, the panel closes itself.
    /// </summary>
    IEnumerator coUpdateUI_Info()
    {
        yield return new WaitForSeconds( 1f );

        for ( ; ; )
        {
            // find pawn
            Pawn find_pawn = BoardManager.Instance.FindPawn( m_infoPawnUid );
            if ( find_pawn == null || find_pawn.IsDead() == true )
            {
                break;
            }

            UpdateUI_Info();

            yield return new WaitForSeconds( 1f );
        }

        // close this info
        HideUISelf();
    }

    void UpdateUI_Info()
    {
        if ( m_infoPawn == null )
        {
            return;
        }

        // Status - Troop
        m_StatTroop.text = m_infoPawn.Data.soldierCount.ToString();

        // Status - Attack
        m_StatAttack.text = ( m_infoPawn.Data.soldierCount / 2 ).ToString();

        // Status - Defense
        m_StatDefense.text = m_infoPawn.GetTotalStatValue( StatType.Defense ).ToString( "0.##" ) + "%";

        // Status - Critical
        m_StatCritical.text = m_infoPawn.GetTotalStatValue( StatType.Critical ).ToString( "0.##" ) + "%";

        // Status - Pierce
        m_StatPierce.text = m_infoPawn.GetTotalStatValue( StatType.Pierce ).ToString( "0.##" ) + "%";

        // Status - TacticDefense
        m_StatDefenseTatic.text = m_infoPawn.GetTotalStatValue( StatType.DefanseTatic ).ToString( "0.##" ) + "%";

        // Curr Buffs
        m_collectBuffList.Clear();

        var buffDatas = m_infoPawn.GetBuffDataAll();
        
		// Buffs with no table row are skipped. RenewType 1 keeps every instance, while any other
		// type keeps only the first buff of each tid. For example, two tid-50 buffs with RenewType
		// 0 show one icon, and with RenewType 1 they show two.
		foreach( var newBuff in buffDatas)
		{
			var buffTable = Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(newBuff.buffTid);
			if( buffTable == null ) continue;

			// 다른 Source에 의한 중첩 가능한 Buff인지 확인
			if ( buffTable.RenewType != 1 && m_collectBuffList.Exists( x => x.buffTid == newBuff.buffTid ) )
                continue;

			m_collectBuffList.Add( newBuff );
		}


        m_UIBattleBuffGrid.UpdateUI( m_infoPawn.CanAttack(), m_infoPawn.CanMove(), m_collectBuffList );

        // Update SubInfo - UIBuffSubInfo
        if ( m_UIBuffSubInfo.gameObject.activeSelf == true )
        {
            if ( m_UIBuffSubInfo.m_dataIndex == -2 )
            {
                SubInfo_Attack( m_UIBattleBuffGrid.m_Attack_Root,false);
            }
            else if ( m_UIBuffSubInfo.m_dataIndex == -3 )
            {
                SubInfo_Move( m_UIBattleBuffGrid.m_Move_Root, false );
            }
            else
            {
                // If the buff at that index no longer has an icon after the grid update, the
                // sub-info is hidden instead.
                var buffIcon = m_UIBattleBuffGrid.GetIcon( m_UIBuffSubInfo.m_dataIndex );
                if ( buffIcon != null )
                {
                    SubInfo_Buff( buffIcon, false );
                }
                else
                {
                    m_UIBuffSubInfo.HideUI();
                }
            }
        }

        // Job Class
        m_ClassIcon.sprite = GameUtil.GetClassIcon( AtlasType.Card, m_infoPawn.m_jobClass );

        // Job Class Activated
        var activatedIcon = m_infoPawn.IsClassActive();

        // Both activated markers follow the same flag.
        m_ClassActivatedIcon_L.SetActive( activatedIcon );
        m_ClassActivatedIcon_R.SetActive( activatedIcon );
    }

    private void OnClick_Attack( GameObject _go )
    {
        SubInfo_Attack( _go );
    }

	/// <summary>
	/// The text pair is chosen by CanAttack, the end-turn text stays empty, and -2 lets
	/// UpdateUI_Info recognize this view later.
	/// </summary>
	private void SubInfo_Attack( GameObject _go,bool _isClick = true )
    {
        string mainkey;
        string subkey;
        string endTurn = string.Empty;

        if ( m_infoPawn.CanAttack() == true )
        {
            mainkey = TableUtil.GetString( 1000010049 );
            subkey = TableUtil.GetString( 1000010050 );
        }
        else
        {
            mainkey = TableUtil.GetString( 1000010051 );
            subkey = TableUtil.GetString( 1000010052 );
        }

        m_UIBuffSubInfo.ShowUI( new object[] { mainkey, subkey, endTurn, -2, _isClick } );
        m_UIBuffSubInfo.transform.position = _go.transform.position;
    }

    private void OnClick_Move( GameObject _go )
    {
        SubInfo_Move( _go );
    }

	/// <summary>
	/// Same as SubInfo_Attack but driven by CanMove, with -3 as the index.
	/// </summary>
	private void SubInfo_Move( GameObject _go, bool _isClick = true )
    {
        string mainkey;
        string subkey;
        string endTurn  = string.Empty;

        if ( m_infoPawn.CanMove() == true )
        {
            mainkey = TableUtil.GetString( 1000010045 );
            subkey = TableUtil.GetString( 1000010046 );
        }
        else
        {
            mainkey = TableUtil.GetString( 1000010047 );
            subkey = TableUtil.GetString( 1000010048 );
        }

        m_UIBuffSubInfo.ShowUI( new object[] { mainkey, subkey, endTurn, -3, _isClick } );
        m_UIBuffSubInfo.transform.position = _go.transform.position;
    }

    private void OnClick_Buff( UIBattleBuffIcon _Icon )
    {
        SubInfo_Buff( _Icon );
    }

	/// <summary>
	/// The icon's own index is passed, which UpdateUI_Info later uses with GetIcon. The end turn
	/// shown is the one stored on the buff data, and the popup is placed at the icon.
	/// </summary>
	private void SubInfo_Buff( UIBattleBuffIcon _Icon, bool _isClick = true )
    {
        var buffData = _Icon.m_buffData;

        int buff_tid = buffData.buffTid;
        int grade = buffData.buffGrade;
        string mainkey;
        string subkey;

        GameUtil.GetBuffInfo( buff_tid, grade, out mainkey, out subkey, out string endTurn );

        m_UIBuffSubInfo.ShowUI( new object[] { mainkey, subkey, buffData.end_turn, _Icon.m_index, _isClick } );
        m_UIBuffSubInfo.transform.position = _Icon.transform.position;
    }

    /// <summary>
    /// Detail opens only when CanShowDetail allows it for this slot, using the wrapper built on the
    /// last hero show.
    /// </summary>
    void OnClick_HeroSlot( eHeroSlotIndex _index )
    {
        if ( m_heroSlotWrapperUI.CanShowDetail( _index, m_heroSlotWrapper ) == true )
        {
            m_heroSlotWrapperUI.SelectProcess(_index, m_heroSlotWrapper, m_infoPawn.Data, m_infoPawn.Data.tid, null, null );            
        }
    }

    public override void HideUI()
    {
        // The handle is cleared so the next ShowUI starts from no running loop.
        Util.StopSafeCoroutine( this, m_coUpdateUI_Info );
        m_coUpdateUI_Info = null;

        base.HideUI();
    }
}
