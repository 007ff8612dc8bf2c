/*
 * Builds the game's runtime objects, such as UI cells, popups, cards, battle tiles and markers,
 * lobby props, effects and character pawns, by asking AssetBundleManager.Instance.CreateObject for
 * a named prefab from a chosen bundle type. Most methods follow one path: pick a prefab name from
 * the arguments, instantiate it, return null if nothing came back, parent it, then reuse or attach
 * the driving MonoBehaviour and often call InitOnce before handing that component to the caller.
 * Character pawns take a different path: troops and heroes are built once per prefab path and
 * registered with SoulzPoolManager, and each later request takes an object out of the pool and
 * re-initialises it. The class has no fields; it is reached through SoulzMain, and several methods
 * read shared game state such as BattleNet.Instance, SoulzData.mainData and the data tables.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TBL;
using static Net;
using WhiteCat;

public class SoulzFactory : MonoBehaviour
{
	#region Singleton
	/// <summary>
	/// The factory is resolved through SoulzMain rather than through a static field of its own. It
	/// is null until SoulzMain.Instance exists, and it is whatever SoulzMain holds in
	/// m_SoulzFactory. The pawn methods further down call Instance internally, so they depend on
	/// this as well.
	/// </summary>
	public static SoulzFactory Instance
	{
		get 
		{ 
			if (SoulzMain.Instance == null)
				return null;
			return SoulzMain.Instance.m_SoulzFactory; 
		}
	}
	#endregion

	//====================================================================================
	//
	//           GENERAL
	//
	//====================================================================================
	#region GENERAL
	public BattleStatusFlag_N CreateBattleStatusFlag(Transform _parent, bool _is6T)
	{
		// 본진이 있는 타일 마다 만들어 진다!
		string asset_path = string.Empty;
		// _is6T only selects the alternate flag prefab. Both variants get the same
		// BattleStatusFlag_N component and the same InitOnce call, so only the prefab layout
		// differs.
		if (_is6T)
		{
			asset_path = "StatusFlag6T";
		}
		else
		{
			asset_path = "StatusFlag";
		}
		// CreateObject takes a bundle type and a prefab name. When it yields null, the method
		// returns null before touching any transform, which is the failure contract most methods
		// in this factory share with their callers.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		// Passing false to SetParent keeps the prefab's local position, rotation and scale
		// relative to the new parent instead of preserving its world pose. UI elements under a
		// canvas need this to keep their authored layout.
		created_obj.transform.SetParent(_parent, false);
		// The component already on the prefab is reused, and one is added only when it is missing,
		// so references serialized in the prefab survive. InitOnce then runs on whichever instance
		// was found.
		BattleStatusFlag_N flag = created_obj.GetComponent<BattleStatusFlag_N>();
		if (flag == null)
		{
			flag = created_obj.AddComponent<BattleStatusFlag_N>();
		}
		flag.InitOnce();

		return flag;
	}

	public UIBattleBuffFlag CreateUIBattleBuffFlag(eTeam _team, Transform _parent)
	{
		// 본진이 있는 타일 마다 만들어 진다!
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "StatusFlagBuffGroup");
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		UIBattleBuffFlag flag = created_obj.GetComponent<UIBattleBuffFlag>();
		if (flag == null)
		{
			flag = created_obj.AddComponent<UIBattleBuffFlag>();
		}
		// InitOnce runs before SetTeam, so the team is applied to a flag that has already finished
		// its one-time setup.
		flag.InitOnce();
		flag.SetTeam(_team);

		return flag;
	}

	public SpriteRenderer CreateBattleBuffFlag_Icon()
	{
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "StatusFlagBuffIcon");
		if (created_obj == null)
		{
			return null;
		}

		// The icon is created with no parent and placed at world (0, -100, 0). Parenting and final
		// placement are left to the caller, and no initialisation is done on the sprite here.
		created_obj.transform.position = new Vector3(0f, -100f, 0f);

		SpriteRenderer sprite = created_obj.GetComponent<SpriteRenderer>();
		if (sprite == null)
		{
			sprite = created_obj.AddComponent<SpriteRenderer>();
		}

		return sprite;
	}

	/// <summary>
	/// Builds the damage-number container and makes it track a world object. UIFollowComponent
	/// receives the UI parent, the transform to follow, and both the world and UI cameras, with a
	/// zero offset.
	/// </summary>
	public UIDamageCounts_Grid CreateDamageGrid(RectTransform _parent, Transform _follow_target)
	{
		string asset_path = "UIDamageCounts_Grid";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);

		created_obj.transform.SetParent(_parent, false);

		UIDamageCounts_Grid grid = created_obj.AddComponent<UIDamageCounts_Grid>();
		if (grid == null)
		{
			grid = created_obj.AddComponent<UIDamageCounts_Grid>();
		}
		grid.InitOnce();

		UIFollowComponent follow = created_obj.GetComponent<UIFollowComponent>();
		if (follow == null)
		{
			follow = created_obj.AddComponent<UIFollowComponent>();
		}
		// Both cameras are fetched from SoulzMain at the moment of creation, so SoulzMain.Instance
		// must be live here. The follower keeps the cameras it was given at creation.
		follow.Init(_parent, _follow_target, SoulzMain.Instance.GetWorldCamera(), SoulzMain.Instance.GetUICamera(), true, Vector3.zero);

		return grid;
	}

	public UIDamageCount CreateDamageLabel(bool _isMyTeam, RectTransform _parent)
	{
		// Own-team and other-team damage numbers differ only by prefab: true selects
		// UIDamageCountsA and false selects UIDamageCountsB. The component and the InitOnce call
		// are identical for both.
		string asset_name = _isMyTeam ? "UIDamageCountsA" : "UIDamageCountsB";
		string asset_path = asset_name;
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);

		created_obj.transform.SetParent(_parent, false);

		UIDamageCount label = created_obj.AddComponent<UIDamageCount>();
		if (label == null)
		{
			label = created_obj.AddComponent<UIDamageCount>();
		}
		label.InitOnce();

		return label;
	}

	public UIHealingCounts CreateHealingCounts(RectTransform _parent, Transform _follow_target)
	{
		string asset_path = "UIHealingCounts";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		// Unlike most methods here, the counter component is always added instead of first being
		// looked up. InitOnce runs before the follow component is configured, and the follow setup
		// matches CreateDamageGrid.
		UIHealingCounts counts = created_obj.AddComponent<UIHealingCounts>();
		counts.InitOnce();

		UIFollowComponent follow = created_obj.GetComponent<UIFollowComponent>();
		if (follow == null)
		{
			follow = created_obj.AddComponent<UIFollowComponent>();
		}
		follow.Init(_parent, _follow_target, SoulzMain.Instance.GetWorldCamera(), SoulzMain.Instance.GetUICamera(), true, Vector3.zero);

		return counts;
	}

	public UICell_HealingCounts CreateHealingCell(RectTransform _parent)
	{
		string asset_path = "UICell_HealingCounts";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		// The healing cell has no follower; it is a plain child of _parent, initialised once and
		// returned.
		UICell_HealingCounts counts = created_obj.AddComponent<UICell_HealingCounts>();
		counts.InitOnce();

		return counts;
	}

	public UIResGainLabel CreateResGainLabel(RectTransform _parent)
	{
		string asset_path = "UIResGainLabel";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		UIResGainLabel label = created_obj.GetComponent<UIResGainLabel>();
		if (label == null)
		{
			label = created_obj.AddComponent<UIResGainLabel>();
		}
		// The resource-gain label keeps any component already on the prefab, then gets its
		// one-time setup before being returned.
		label.InitOnce();

		return label;
	}

	public UIPopup_Notify CreateUIPopup_Notify(Transform _parent)
	{
		string asset_path = "UIPopup_Notify";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		UIPopup_Notify popup = created_obj.GetComponent<UIPopup_Notify>();
		if (popup == null)
		{
			popup = created_obj.AddComponent<UIPopup_Notify>();
		}
		// Notify popups reuse an existing component when the prefab has one and are initialised
		// once. Showing the popup and filling in its content are left to the caller.
		popup.InitOnce();

		return popup;
	}

	public UIPopUp_UserLV_Up CreateUIPopup_UserLV_Up(Transform _parent)
	{
		string asset_path = "UIPopUp_UserLV_Up";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		UIPopUp_UserLV_Up popup = created_obj.GetComponent<UIPopUp_UserLV_Up>();
		if (popup == null)
		{
			popup = created_obj.AddComponent<UIPopUp_UserLV_Up>();
		}
		// The level-up popup follows the same reuse-then-InitOnce sequence as the notify popup,
		// from its own prefab.
		popup.InitOnce();

		return popup;
	}

    public GameObject CreateArrow(string asset_path)
    {
        // Arrows come from the Stage bundle, not the ui bundle. The raw instance is returned with
        // no parent and no component, so positioning is left entirely to the caller.
        GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, asset_path);
        if (created_obj == null)
        {
            return null;
        }

        return created_obj;
    }

	public UIPart_FieldGuide CreateUIPart_FieldGuide(Transform _parent)
	{
		string asset_path = "UIPart_FieldGuide";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		// No InitOnce is called for the field guide part, so any setup it needs is the caller's
		// responsibility after creation.
		UIPart_FieldGuide part_fieldGuide = created_obj.GetComponent<UIPart_FieldGuide>();
		if (part_fieldGuide == null)
		{
			part_fieldGuide = created_obj.AddComponent<UIPart_FieldGuide>();
		}

		return part_fieldGuide;
	}

	public UIScrollNotify CreateScrollNotifySkillLabel(Transform _parent)
	{
		string asset_path = "UIScrollNotifySkillLabel";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		// The scroll-notify label is returned without InitOnce, like the field guide.
		UIScrollNotify popup = created_obj.GetComponent<UIScrollNotify>();
		if (popup == null)
		{
			popup = created_obj.AddComponent<UIScrollNotify>();
		}

		return popup;
	}

	public EffectGainGold CreateEffectGainGold(Transform _parent)
	{
		string asset_path = "FX941_soulGoldGain_Battle";
		// Gold-gain and point effects come from the effects bundle. Each is parented with its
		// local pose kept and initialised once; playback is not started here.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		EffectGainGold popup = created_obj.GetComponent<EffectGainGold>();
		if (popup == null)
		{
			popup = created_obj.AddComponent<EffectGainGold>();
		}

		popup.InitOnce();

		return popup;
	}

	public EffectPoint CreateEffectPoint(Transform _parent)
	{
		string asset_path = "JMFX937_winningPointFarming";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		EffectPoint popup = created_obj.GetComponent<EffectPoint>();
		if (popup == null)
		{
			popup = created_obj.AddComponent<EffectPoint>();
		}

		popup.InitOnce();

		return popup;
	}

	public EffectResourceFarming CreateEffectResourceFarming(Transform _parent, AddResourceType _res_type)
	{
		string asset_path = string.Empty;
		// Casle selects the team-base-tile effect and Unit selects the unit effect. Every other
		// AddResourceType falls through to the add-resource-tile effect. The effect ids are read
		// from TableUtil.DefineEffect rather than written as literals.
		if (_res_type == AddResourceType.Casle)
		{
			asset_path = TableUtil.DefineEffect.EffectTid_ResourceFarming_FromTeamBaseTile;
		}
		else if (_res_type == AddResourceType.Unit)
		{
			asset_path = TableUtil.DefineEffect.EffectTid_ResourceFarming_FromUnit;
		}
		else
		{
			asset_path = TableUtil.DefineEffect.EffectTid_ResourceFarming_FromAddResTile;
		}

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		EffectResourceFarming popup = created_obj.GetComponent<EffectResourceFarming>();
		if (popup == null)
		{
			popup = created_obj.AddComponent<EffectResourceFarming>();
		}

		popup.InitOnce();

		return popup;
	}
	
	#endregion

	//====================================================================================
	//
	//           영웅,유닛,Spell 카드
	//
	//====================================================================================
	#region CARD
	public UICardBase_N CreateUICard_Nx2(Transform _parent, CardData _data)
	{
		// The public overloads differ only in the size flag they pass to the protected worker: the
		// Nx2 forms request the double-size prefab and the plain forms the normal one.
		return CreateUICard_N(_parent, _data, true);
	}

	public UICardBase_N CreateUICard_N(Transform _parent, CardData _data)
	{
		return CreateUICard_N(_parent, _data, false);
	}

	protected UICardBase_N CreateUICard_N(Transform _parent, CardData _data, bool size_2x)
	{
		// The card category is derived from the card's tid through DefineValue.GetCardCategory, so
		// the caller never picks the prefab. SetData runs only when a card component was actually
		// produced.
		CardCategory cat = DefineValue.GetCardCategory(_data.tid);
		UICardBase_N card = CreateUICardPrefab_N(_parent, cat, size_2x);
		if (card != null)
		{
			card.SetData(_data);
		}
		return card;
	}

	public UICardBase_N CreateUICardPrefab_Nx2(Transform _parent, CardCategory _cat)
	{
		return CreateUICardPrefab_N(_parent, _cat, true);
	}

	public UICardBase_N CreateUICardPrefab_N(Transform _parent, CardCategory _cat)
	{
		return CreateUICardPrefab_N(_parent, _cat, false);
	}

	protected UICardBase_N CreateUICardPrefab_N(Transform _parent, CardCategory _cat, bool size_2x)
	{
		string asset_path = string.Empty;
		// Each prefab name is a category base plus an optional X2 suffix. For example, Hero at
		// double size gives Card_Hero_comp_NX2, and Unit at normal size gives Card_Unit_comp_N.
		// Any other category leaves the name empty and gets no component in the switch below, so
		// the method returns null.
		if (_cat == CardCategory.Hero)
		{
			asset_path = "Card_Hero_comp_N";
			asset_path += size_2x == false ? string.Empty : "X2";
		}
		else if (_cat == CardCategory.Magic)
		{
			asset_path = "Card_Spell_comp_N";
			asset_path += size_2x == false ? string.Empty : "X2";
		}
		else if (_cat == CardCategory.Unit)
		{
			asset_path = "Card_Unit_comp_N";
			asset_path += size_2x == false ? string.Empty : "X2";
		}

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		// _parent may be null. In that case the card is not reparented and is left wherever
		// CreateObject placed it.
		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		// The object is activated before the card component is added, so Unity runs that
		// component's Awake and OnEnable immediately during AddComponent.
		created_obj.SetActive(true);

		UICardBase_N obj_card = null;

		// The concrete card subclass is chosen by the same category that chose the prefab. The
		// prefab is not searched for an existing card component, so one is always added.
		switch (_cat)
		{
			case CardCategory.Hero: {
				UICardHero_N card_hero = created_obj.AddComponent<UICardHero_N>();
				obj_card = card_hero;
			}
			break;
			case CardCategory.Magic: {
				UICardMagic_N card_magic = created_obj.AddComponent<UICardMagic_N>();
				obj_card = card_magic;
			}
			break;
			case CardCategory.Unit: {
				UICardUnit_N card_unit = created_obj.AddComponent<UICardUnit_N>();
				obj_card = card_unit;
			}
			break;
		}

		return obj_card;
	}

	public GameObject CreateUICard_Empty_NX2(Transform _parent)
	{
		// 검은색_empty_cardslot.png
		string asset_path = "Card_Empty_NX2";

		// This prefab is a placeholder slot with no component attached, and it is returned as a
		// bare GameObject; a null _parent leaves it unparented.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		return created_obj;
	}

	public UICellHeroSoul CreateUICellHeroSoul(Transform _parent, CardData _data)
	{
		string asset_path = "UICellHeroSoul";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		// SetData is called straight after AddComponent, with no InitOnce step, so the cell must
		// be able to take its data on first use.
		UICellHeroSoul cell_hero_soul = created_obj.AddComponent<UICellHeroSoul>();
		cell_hero_soul.SetData(_data);

		return cell_hero_soul;
	}
	#endregion


	//====================================================================================
	//
	//           덱편집
	//
	//====================================================================================
	#region DECKEDIT
	public UICell_EditorCardSlot CreateUICell_EditorCardSlot(Transform _parent)
	{
		string asset_path = "UICell_EditorCardSlot";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		// Editor slots and lobby emotion cells are returned with a bare component and no
		// initialisation; the caller configures them.
		UICell_EditorCardSlot cell = created_obj.AddComponent<UICell_EditorCardSlot>();

		return cell;
	}

	public UICell_Emotion_Lobby CreateUICell_Emotion_Lobby(Transform _parent)
	{
		string asset_path = "UICell_Emotion_Lobby";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		UICell_Emotion_Lobby cell = created_obj.AddComponent<UICell_Emotion_Lobby>();

		return cell;
	}

	public UIDeck_ExchangeSelected CreateUIDeck_ExchangeSelected(Transform _parent)
	{
		string asset_path = "UIDeck_ExchangeSelected";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		// InitOnce runs immediately, so the exchange panel is ready as soon as it is returned.
		UIDeck_ExchangeSelected cell = created_obj.AddComponent<UIDeck_ExchangeSelected>();
		cell.InitOnce();
        return cell;
	}

	public UIDeck_ExchangeSelected CreateUIArena_ExchangeSelected(Transform _parent)
	{
		string asset_path = "UIArena_ExchangeSelected";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		// The arena variant uses the same UIDeck_ExchangeSelected class as the deck screen but
		// builds it from its own prefab, so the two screens share one behaviour with different
		// layouts.
		UIDeck_ExchangeSelected cell = created_obj.AddComponent<UIDeck_ExchangeSelected>();
		cell.InitOnce();
		return cell;
	}
	#endregion

	//====================================================================================
	//
	//           덱매니저
	//
	//====================================================================================
	#region DECKMANAGER
	public UICell_CardDeckmanager CreateUICell_CardDeckmanager(Transform _parent, CardCategory _cat)
	{
		string asset_path = "UICell_CardDeckmanager";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		UICell_CardDeckmanager cell = created_obj.AddComponent<UICell_CardDeckmanager>();
		// The card category is passed into InitOnce, so one cell prefab serves every category and
		// the category is fixed at creation.
		cell.InitOnce(_cat);

		return cell;
	}
	#endregion

	//====================================================================================
	//
	//           랭킹- 메세지함 - 패시브 (우정)
	//
	//====================================================================================
	#region MESSAGE
	public UIClanMessage_Base CreateUIClanMessage(Transform _parent, eBoardType _type)
	{
		string asset_path = string.Empty;

		// The prefab and the component are chosen by two switches over the same eBoardType, so a
		// new board type needs a case in both. Donation_My and Donation_Other share the donation
		// prefab and the donation component. A type with no case leaves the name empty and
		// attaches nothing, so the method returns null.
		switch (_type)
		{
			case eBoardType.Message_My:
				asset_path = "UIClanMessage_MyMessage";
				break;
			case eBoardType.Message_Other:
				asset_path = "UIClanMessage_OtherMessage";
				break;
			case eBoardType.Donation_My:
				asset_path = "UIClanMessage_Donation";
				break;
			case eBoardType.Donation_Other:
				asset_path = "UIClanMessage_Donation";
				break;
			case eBoardType.System:
				asset_path = "UIClanMessage_System";
				break;
			case eBoardType.Notice:
				asset_path = "UIClanMessage_Notice";
				break;
		}

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		UIClanMessage_Base item = null;

		switch (_type)
		{
			case eBoardType.Message_My:
				UIClanMessage_MyMessage message_my = created_obj.AddComponent<UIClanMessage_MyMessage>();
				item = message_my;
				break;
			case eBoardType.Message_Other:
				UIClanMessage_OtherMessage message_other = created_obj.AddComponent<UIClanMessage_OtherMessage>();
				item = message_other;
				break;
			case eBoardType.Donation_My:
				UIClanMessage_Donation donation_my = created_obj.AddComponent<UIClanMessage_Donation>();
				item = donation_my;
				break;
			case eBoardType.Donation_Other:
				UIClanMessage_Donation donation_other = created_obj.AddComponent<UIClanMessage_Donation>();
				item = donation_other;
				break;
			case eBoardType.System:
				UIClanMessage_System system = created_obj.AddComponent<UIClanMessage_System>();
				item = system;
				break;
			case eBoardType.Notice:
				UIClanMessage_Notice notice = created_obj.AddComponent<UIClanMessage_Notice>();
				item = notice;
				break;
		}

		return item;
	}
	#endregion

	//====================================================================================
	//
	//           친구
	//
	//====================================================================================

	#region FRIEND
	public UICell_ChatMessage CreateUICell_ChatMessage(Transform _parent, bool _isMine)
	{
		string asset_path = string.Empty;

		// _isMine selects the Mine prefab; otherwise the Basic prefab is used. Both get the same
		// UICell_ChatMessage component, so only the layout differs.
		if (_isMine)
			asset_path = "UICell_ChatMessage_Mine";
		else
			asset_path = "UICell_ChatMessage_Basic";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		UICell_ChatMessage cell = created_obj.AddComponent<UICell_ChatMessage>();
		return cell;
	}

	public UICell_ChatFriendList CreateUICell_ChatFriendList(Transform _parent)
	{
		string asset_path = "UICell_ChatFriendList";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		// The friend-list cell is returned without initialisation; a null _parent leaves it
		// unparented.
		UICell_ChatFriendList cell = created_obj.AddComponent<UICell_ChatFriendList>();

		return cell;
	}
	#endregion

	//====================================================================================
	//
	//           배틀
	//
	//====================================================================================

	#region BTTAIL
	public UICell_BattleActionBase CreateUICell_BattleAction(Transform _parent, eHistoryType _type)
	{
		string asset_path = string.Empty;

		// Each history type maps to its own prefab, but the component switch below groups A/B
		// pairs onto one class. For example, Start loads the Attack_A prefab and Attack_B loads
		// the Attack_B prefab, and both get UICell_BattleActionAttack.
		switch (_type)
		{
			case eHistoryType.Start:
				asset_path = "UICell_BattleActionAttack_A";
				break;
			case eHistoryType.Attack_B:
				asset_path = "UICell_BattleActionAttack_B";
				break;
			case eHistoryType.Attack_Dual:
				asset_path = "UICell_BattleActionAttack";
				break;
			case eHistoryType.Magic_A:
				asset_path = "UICell_BattleActionTacticA";
				break;
			case eHistoryType.Magic_B:
				asset_path = "UICell_BattleActionTacticB";
				break;
			case eHistoryType.Turn_A:
				asset_path = "UICell_BattleActionTurnA";
				break;
			case eHistoryType.Turn_B:
				asset_path = "UICell_BattleActionTurnB";
				break;
			case eHistoryType.Unit_A:
				asset_path = "UICell_BattleActionUnitA";
				break;
			case eHistoryType.Unit_B:
				asset_path = "UICell_BattleActionUnitB";
				break;
			case eHistoryType.Resource_A:
				asset_path = "UICell_BattleActionResourceA";
				break;
			case eHistoryType.Resource_B:
				asset_path = "UICell_BattleActionResourceB";
				break;
			case eHistoryType.Point_A:
				asset_path = "UICell_BattleActionWinPointA";
				break;
			case eHistoryType.Point_B:
				asset_path = "UICell_BattleActionWinPointB";
				break;
		}

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		UICell_BattleActionBase item = null;

		// Attack_Dual alone gets the dual class. The Magic, Turn, Unit, Resource and Point pairs
		// each share one class, and a type with no case returns null.
		switch (_type)
		{
			case eHistoryType.Start:
			case eHistoryType.Attack_B:
				UICell_BattleActionAttack attack = created_obj.AddComponent<UICell_BattleActionAttack>();
				item = attack;
				break;
			case eHistoryType.Attack_Dual:
				UICell_BattleActionAttackDual attack_dual = created_obj.AddComponent<UICell_BattleActionAttackDual>();
				item = attack_dual;
				break;
			case eHistoryType.Magic_A:
			case eHistoryType.Magic_B:
				UICell_BattleActionMagic magic = created_obj.AddComponent<UICell_BattleActionMagic>();
				item = magic;
				break;
			case eHistoryType.Turn_A:
			case eHistoryType.Turn_B:
				UICell_BattleActionTurn turn = created_obj.AddComponent<UICell_BattleActionTurn>();
				item = turn;
				break;
			case eHistoryType.Unit_A:
			case eHistoryType.Unit_B:
				UICell_BattleActionUnit unit = created_obj.AddComponent<UICell_BattleActionUnit>();
				item = unit;
				break;
			case eHistoryType.Resource_A:
			case eHistoryType.Resource_B:
				UICell_BattleActionResource res = created_obj.AddComponent<UICell_BattleActionResource>();
				item = res;
				break;
			case eHistoryType.Point_A:
			case eHistoryType.Point_B:
				UICell_BattleActionPoint point = created_obj.AddComponent<UICell_BattleActionPoint>();
				item = point;
				break;
		}

		return item;
	}
	#endregion

	//====================================================================================
	//
	//           인벤토리
	//
	//====================================================================================
	#region INVENTORY
	public UICell_ItemWindowGroup CreateUICell_ItemWindowGroup(Transform _parent)
	{
		string asset_path = "UICell_ItemWindowGroup";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		// The group is activated before it is parented and before its component is added, so the
		// component's Awake has already run when InitOnce is called.
		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UICell_ItemWindowGroup item = created_obj.AddComponent<UICell_ItemWindowGroup>();

		// 윈도우 설정만 해주는 다른 클래스로 뺌
		item.InitOnce();

		return item;
	}
	#endregion

	//====================================================================================
	//
	//           여러 캐시템
	//
	//====================================================================================

	#region ITEM
	public UIItemBase_N CreateUIItem_N(Transform _parent)
	{
		string asset_path = "UICellViewItemInven";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		// Inventory cells and training cells (next method) use the same UIItemBase_N class and
		// differ only in their prefab.
		UIItemBase_N cell_item = created_obj.AddComponent<UIItemBase_N>();
		cell_item.InitOnce();

		return cell_item;
	}

	public UIItemBase_N CreateUIItem_N_Train(Transform _parent)
	{
		string asset_path = "UICellViewItem_Train";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UIItemBase_N cell_item = created_obj.AddComponent<UIItemBase_N>();
		cell_item.InitOnce();

		return cell_item;
	}

	public UIAwardItem_N CreateUIAwardItem_N(Transform _parent, int itemTid)
	{
		// The prefab is chosen by testing itemTid in a fixed order: the hero check first, then the
		// five special currency ids, then the item table's SectionType. For example, a hero tid
		// returns UICellHeroAward without reading the item table, while an ordinary item whose
		// section is neither EmotionTicket nor Character keeps the default UICellItemAward.
		string type = "UICellItemAward";
		if (DefineValue.IsHero(itemTid))
		{
			type = "UICellHeroAward";
		}
		else if (itemTid == DefineValue.eSpecialItem.SoulGold)
		{
			type = "UICellSoulGold";
		}
		else if (itemTid == DefineValue.eSpecialItem.SoulStone)
		{
			type = "UICellSoulStone";
		}
		else if (itemTid == DefineValue.eSpecialItem.SoulTime)
		{
			type = "UICellSoulTime";
		}
		else if (itemTid == DefineValue.eSpecialItem.SoulMedal)
		{
			type = "UICellSoulMedal";
		}
		else if (itemTid == DefineValue.eSpecialItem.SoulEXP)
		{
			type = "UICellSoulEXP";
		}
		else if (Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.map[itemTid].SectionType == DefineValue.ItemType.EmotionTicket)
		{
			type = "UICellEmotionTicket";
		}
        else if (Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.map[itemTid].SectionType == DefineValue.ItemType.Character)
        {
			type = "UICellHeroAward";
        }

		string asset_path = type;

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UIAwardItem_N cell_item = created_obj.AddComponent<UIAwardItem_N>();
		cell_item.InitOnce();

		return cell_item;
	}

	public UIAwardItem_N CreateUIAwardItem_Small(Transform _parent, int itemTid)
	{
		// This method mirrors CreateUIAwardItem_N using the _small prefabs. It has no Character
		// branch, so items in that section keep UICellItemAward_small.
		string type = "UICellItemAward_small";
		if (DefineValue.IsHero(itemTid))
		{
			type = "UICellHeroAward_small";
		}
		else if (itemTid == DefineValue.eSpecialItem.SoulGold)
		{
			type = "UICellSoulGold_small";
		}
		else if (itemTid == DefineValue.eSpecialItem.SoulStone)
		{
			type = "UICellSoulStone_small";
		}
		else if (itemTid == DefineValue.eSpecialItem.SoulTime)
		{
			type = "UICellSoulTime_small";
		}
		else if (itemTid == DefineValue.eSpecialItem.SoulMedal)
		{
			type = "UICellSoulMedal_small";
		}
		else if (itemTid == DefineValue.eSpecialItem.SoulEXP)
		{
			type = "UICellSoulEXP_small";
		}
		else if (Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.map[itemTid].SectionType == DefineValue.ItemType.EmotionTicket)
		{
			type = "UICellEmotionTicket_small";
		}

		string asset_path = type;

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UIAwardItem_N cell_item = created_obj.AddComponent<UIAwardItem_N>();
		cell_item.InitOnce();

		return cell_item;
	}

	//----------------------------------------------------------------------------
	// 마켓
	//----------------------------------------------------------------------------
	public UIMarketItem_N CreateUIMarketItem(Transform _parent)
	{
		string asset_path = "UICellViewItemNew";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		// Market cells are activated, parented and initialised in the same order as the inventory
		// cells, but they use the market component and prefab.
		UIMarketItem_N cell_item = created_obj.AddComponent<UIMarketItem_N>();
		cell_item.InitOnce();

		return cell_item;
	}

    #endregion

	//====================================================================================
	//
	//           부가 정보 (랭킹 랭크 용사 아이템정보 등)
	//
	//====================================================================================

    #region Grade, Rank_Player
	public UICell_RankPlayer CreateUICell_RankPlayer(Transform _parent)
	{
		string asset_path = "UICell_RankPlayer";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		// Rank and list cells are created inactive and then parented. Because the object is
		// inactive, the added component's Awake is deferred until activation, so InitOnce runs
		// before Awake. The caller activates the cell once it is filled.
		created_obj.SetActive(false);
		created_obj.transform.SetParent(_parent, false);

		UICell_RankPlayer cell_rankPlayer = created_obj.AddComponent<UICell_RankPlayer>();
		if (cell_rankPlayer != null)
		{
			cell_rankPlayer.InitOnce();
		}

		return cell_rankPlayer;
	}

	public UICell_GradeInfo CreateUICell_GradeInfo(Transform _parent)
	{
		string asset_path = "UICell_GradeInfo";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(false);
		created_obj.transform.SetParent(_parent, false);

		// Grade-info cells are created inactive like the other list cells but get no InitOnce.
		UICell_GradeInfo cell_gradeinfo = created_obj.AddComponent<UICell_GradeInfo>();

		return cell_gradeinfo;
	}

	public UICell_GameList CreateUICell_GameList(Transform _parent)
	{
		string asset_path = "UICell_GameList";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(false);
		created_obj.transform.SetParent(_parent, false);

		// Game-list cells follow the inactive-then-InitOnce order of the rank cells, so the caller
		// must activate them.
		UICell_GameList cell_rankPlayer = created_obj.AddComponent<UICell_GameList>();
		if (cell_rankPlayer != null)
		{
			cell_rankPlayer.InitOnce();
		}

		return cell_rankPlayer;
	}

	public UICell_ClanList CreateUICell_ClanList(Transform _parent)
	{
		string asset_path = "UICell_ClanList";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(false);
		created_obj.transform.SetParent(_parent, false);

		// Clan-list cells follow the same inactive-then-InitOnce order as the rank cells.
		UICell_ClanList cell_rankPlayer = created_obj.AddComponent<UICell_ClanList>();
		if (cell_rankPlayer != null)
		{
			cell_rankPlayer.InitOnce();
		}

		return cell_rankPlayer;
	}


	public UICell_GuideMission CreateUICell_GuideMission(Transform _parent)
	{
		string asset_path = "UICell_GuideMission";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(false);
		created_obj.transform.SetParent(_parent, false);

		// Guide-mission and level-up reward cells (next method) follow the same
		// inactive-then-InitOnce order.
		UICell_GuideMission cell_guid = created_obj.AddComponent<UICell_GuideMission>();
		if (cell_guid != null)
		{
			cell_guid.InitOnce();
		}

		return cell_guid;
	}

	public UICell_LvUpReward CreateUICell_LvUpReward(Transform _parent)
	{
		string asset_path = "UICell_LvUpReward";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(false);
		created_obj.transform.SetParent(_parent, false);

		UICell_LvUpReward cell_guid = created_obj.AddComponent<UICell_LvUpReward>();
		if (cell_guid != null)
		{
			cell_guid.InitOnce();
		}

		return cell_guid;
	}

	#endregion

	#region Clan, Friend
	public UICell_ClanRankList CreateUICell_ClanRankList(Transform _parent)
	{
		string asset_path = "UICell_ClanRankList";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(false);
		created_obj.transform.SetParent(_parent, false);

		// Clan rank, invite and member cells follow the inactive-then-InitOnce order of the rank
		// player cell, each with its own prefab and class.
		UICell_ClanRankList cell_rankPlayer = created_obj.AddComponent<UICell_ClanRankList>();
		if (cell_rankPlayer != null)
		{
			cell_rankPlayer.InitOnce();
		}

		return cell_rankPlayer;
	}

	public UICell_ClanInviteList CreateUICell_ClanInviteList(Transform _parent)
	{
		string asset_path = "UICell_ClanInviteList";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(false);
		created_obj.transform.SetParent(_parent, false);

		UICell_ClanInviteList cell_rankPlayer = created_obj.AddComponent<UICell_ClanInviteList>();
		if (cell_rankPlayer != null)
		{
			cell_rankPlayer.InitOnce();
		}

		return cell_rankPlayer;
	}

	public UICell_ClanMember CreateUICell_ClanMember(Transform _parent)
	{
		string asset_path = "UICell_ClanMember";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(false);
		created_obj.transform.SetParent(_parent, false);

		UICell_ClanMember cell_rankPlayer = created_obj.AddComponent<UICell_ClanMember>();
		if (cell_rankPlayer != null)
		{
			cell_rankPlayer.InitOnce();
		}

		return cell_rankPlayer;
	}

	public UICellHeroSimbol CreateUICellHeroSimbol(Transform _parent)
	{
		string asset_path = "UICellHeroSimbol";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(false);
		created_obj.transform.SetParent(_parent, false);

		// Hero symbol cells are also initialised while still inactive.
		UICellHeroSimbol cell_candidate = created_obj.AddComponent<UICellHeroSimbol>();
		if (cell_candidate != null)
		{
			cell_candidate.InitOnce();
		}

		return cell_candidate;
	}

	// 아무 설정없이 생성만 해줌
	public GameObject CreateUIcellObject(Transform _parent, string prefab_name)
	{
		// The prefab name is taken directly from the caller. The object comes back inactive and
		// parented with no component, for cells whose behaviour is attached elsewhere.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefab_name);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(false);
		created_obj.transform.SetParent(_parent, false);
		return created_obj;
	}
	#endregion


	//====================================================================================
	//
	//           배틀 관련 공용 오브젝트
	//
	//====================================================================================

	#region BATTLE
	public Transform CreateDragPlayerBottomIndicator(Transform _parent)
	{
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.WorldObject, "DragPlayerBottom_Indicator");
		if (created_obj == null)
		{
			return null;
		}

		// SetParent without the false flag keeps the world pose the indicator had after
		// CreateObject, instead of its prefab-local pose. Only the Transform is returned.
		created_obj.transform.SetParent(_parent);

		return created_obj.transform;
	}

	public TeamIndicator CreateTeamIndicator(Transform _parent)
	{
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.WorldObject, "TeamIndicator");
		if (created_obj == null)
		{
			return null;
		}

		Transform tr = created_obj.transform;
		// Parenting keeps the world pose first, and then the local rotation and position are
		// overwritten. The indicator therefore ends up aligned with the parent and 0.01 units
		// above its origin along local y.
		tr.SetParent(_parent);
		tr.localRotation = Quaternion.identity;
		tr.localPosition = new Vector3(0f, 0.01f, 0f);

		TeamIndicator indicator = created_obj.AddComponent<TeamIndicator>();
		indicator.InitOnce();

		return indicator;
	}

	public GameObject CreateUIRegenSpot(Transform _parent)
	{
		string asset_path = "UIBattleRegenSpot";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		// The regen spot and the select-target object (next method) come back without a component;
		// a null parent leaves them unparented.
		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		return created_obj;
	}

	public GameObject CreateUIBattleSelectTarget(Transform _parent)
	{
		string asset_path = "UIBattleSelectTarget";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		if (_parent != null)
		{
			created_obj.transform.SetParent(_parent, false);
		}

		return created_obj;
	}

	public GameObject CreateBattleMap(string _asset_path, Transform _parent)
	{
		// The map prefab name is supplied by the caller and loaded from the Stage bundle. The map
		// is activated only after it is parented.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, _asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.SetActive(true);

		return created_obj;
	}

	public Animator CreateSoulOrb(bool _mine, Transform _parent)
	{
		string asset_path = _mine ? "soulOrb_mine" : "soulOrb_opponents";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_misc, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		// Passing true keeps the orb's world pose. Only the Animator already on the prefab is
		// returned and none is added, so a prefab without one gives null.
		created_obj.transform.SetParent(_parent, true);
		created_obj.SetActive(true);

		Animator animator = created_obj.GetComponent<Animator>();
		return animator;
	}

	public GameObject CreateTileMarker_N(Transform _parent)
	{
		string asset_path = "TileMarker";
		// The plain tile marker comes back active and without a component. The typed markers below
		// come from the same bundle and are each activated before their component is added and
		// InitOnce runs.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_marker, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.SetActive(true);

		return created_obj;
	}

	public TileMarker_Target CreateTileMarker_Target(Transform _parent)
	{
		string asset_path = "TileMarker_Target";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_marker, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.SetActive(true);

		// Target, select, hover and target-center markers differ only in prefab name and component
		// class.
		TileMarker_Target tile_marker = created_obj.AddComponent<TileMarker_Target>();
		tile_marker.InitOnce();

		return tile_marker;
	}

	public TileMarker_Select CreateTileMarker_Select(Transform _parent)
	{
		string asset_path = "TileMarker_Select";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_marker, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.SetActive(true);

		TileMarker_Select tile_marker = created_obj.AddComponent<TileMarker_Select>();
		tile_marker.InitOnce();

		return tile_marker;
	}

	public TileMarker_Hover CreateTileMarker_Hover(Transform _parent)
	{
		string asset_path = "TileMarker_Hover";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_marker, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.SetActive(true);

		TileMarker_Hover tile_marker = created_obj.AddComponent<TileMarker_Hover>();
		tile_marker.InitOnce();

		return tile_marker;
	}

	public TileMarker_Target_Center CreateTileMarker_Target_Center(Transform _parent)
	{
		string asset_path = "TileMarker_Target_Center";
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_marker, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.SetActive(true);

		TileMarker_Target_Center tile_marker = created_obj.AddComponent<TileMarker_Target_Center>();
		tile_marker.InitOnce();

		return tile_marker;
	}

	public Tile_N CreateTile_N(Transform _parent)
	{
		string asset_path = "Tile";
		// The tile is loaded from the Stage bundle and parented with its local pose kept. It is
		// not explicitly activated here; InitOnce runs on the freshly added Tile_N.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		Tile_N tile = created_obj.AddComponent<Tile_N>();
		tile.InitOnce();

		return tile;
	}

	public GameObject CreateTileGate(Transform _parent, int _user_team, int _user_union_tid)
	{
		// The gate prefab name comes from the user's union via TableUtil.GetUnionGatePath. The
		// gate is snapped to the parent's origin and turned 180° around y for team 1, and left at
		// 0° for any other team value.
		string asset_path = TableUtil.GetUnionGatePath(_user_union_tid);
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		float y_rot = _user_team == 1 ? 180f : 0f;
		created_obj.transform.localPosition = Vector3.zero;
		created_obj.transform.localRotation = Quaternion.Euler(0f, y_rot, 0f);

		return created_obj;
	}

	public GameObject CreateTempleGate(int _union_number)
	{
		// The Portal prefab of the first Unions row for this union number is used, and an empty
		// list returns null. The instance is given no parent here; it is handed to
		// LobbyController.SetTempleGateTransform for placement.
		List<TBL.DataTable.Unions> list = TableUtil.SelectUnionsList(_union_number);
		if(list.Count <= 0)
		{
			return null;
		}

		string asset_path = list[0].Portal;
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		LobbyController.SetTempleGateTransform(created_obj);

		return created_obj;
	}

	public GameObject CreateTileRes(Transform _parent, TileResType _tile_res_type, TBL.DataTable.Stage _tblStage)
	{
		GameObject created_obj = null;

		string union_style = "STile_O";

		// MapID is cast to eUnion to choose the style prefab. An id with no case keeps STile_O,
		// the same result as Olympus.
		switch ((eUnion)_tblStage.MapID)
		{
			case eUnion.Western: {
				union_style = "STile_E";
			}
			break;
			case eUnion.Eastern: {
				union_style = "STile_A";
			}
			break;
			case eUnion.Olympus: {
				union_style = "STile_O";
			}
			break;
			case eUnion.Fantasy: {
				union_style = "STile_F";
			}
			break;
			case eUnion.Dark: {
				union_style = "STile_D";
			}
			break;
		}

		switch (_tile_res_type)
		{
			case TileResType.Tile_AddResource:
				string[] asset_names =
				{
					"Tile_Mineral1_1", "Tile_Mineral1_2", "Tile_Mineral1_3", "Tile_Mineral1_4"
				};
				// Random.Range with int bounds excludes the upper bound, so the index runs from 0
				// to 3 and any of the four mineral prefabs can be picked. Two calls for the same
				// tile type can therefore return different models.
				string asset_path = asset_names[UnityEngine.Random.Range(0, asset_names.Length)];
				created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, asset_path);
				break;
			case TileResType.Tile_ForwardBase:

				created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, "Tile_ForwardBase");

				//----------------------------------------------------------------------------
				// Union Style Apply
				GameObject map_object = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, union_style);
				// Forward bases and team bases are built as a shared base prefab plus a
				// union-style child, parented with its local pose kept and then activated. The
				// style child is the only part that varies by map.
				map_object.transform.SetParent(created_obj.transform, false);
				map_object.SetActive(true);

				break;
			case TileResType.Tile_TeamBase_1:
			// Both team base types load the same prefab, so the team is not distinguished at this
			// point.
			case TileResType.Tile_TeamBase_2:
				created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, "TIle_TeamBase");

				//----------------------------------------------------------------------------
				// Union Style Apply
				GameObject map_object_2 = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, union_style);
				map_object_2.transform.SetParent(created_obj.transform, false);
				map_object_2.SetActive(true);

				break;
		}

		// A TileResType with no case leaves created_obj null, and the method returns null.
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		return created_obj;
	}

	public GameObject CreateLobby_FakeLightDir_comp(Transform _parent)
	{
		// The fake light-direction object is loaded from the WorldObject bundle and parented with
		// its local pose kept.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.WorldObject, "FakeLightDir_comp");
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		return created_obj;
	}

	public LobbyGenObjManager CreateLobbyGenObjManager(Transform _parent)
	{
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.WorldObject, "SoulStoneGen");
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		// Parenting keeps the local pose, and then the world position is forced to the origin,
		// overriding any offset from the parent. Setting name on a component renames its
		// GameObject, so the object takes the full type name of LobbyGenObjManager.
		created_obj.transform.position = Vector3.zero;

		LobbyGenObjManager gen_Obj = created_obj.GetComponent<LobbyGenObjManager>();
		if (gen_Obj == null)
		{
			gen_Obj = created_obj.AddComponent<LobbyGenObjManager>();
		}

		gen_Obj.name = typeof(LobbyGenObjManager).ToString();

		gen_Obj.InitOnce();

		return gen_Obj;
	}

	public LobbyGenObj CreateLobbyGenRes_FreeStone(Transform _parent)
	{
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.WorldObject, "SoulStone_comp");
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		// Local position, scale and rotation are reset explicitly, so the free stone sits exactly
		// on its parent no matter how the prefab was authored.
		created_obj.transform.localPosition = Vector3.zero;
		created_obj.transform.localScale = Vector3.one;
		created_obj.transform.localRotation = Quaternion.identity;

		LobbyGenObj gen_Obj = created_obj.GetComponent<LobbyGenObj>();
		if (gen_Obj == null)
		{
			gen_Obj = created_obj.AddComponent<LobbyGenObj>();
		}
		gen_Obj.InitOnce();

		return gen_Obj;
	}

	public GameObject CreateItemDropBox(Transform _parent)
    {
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.WorldObject, "ItemDropBox");
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

        // After parenting, the box gets one immediate UpdateProcess call with 0 as its second
        // argument, so its orientation is computed against its new parent before the caller
        // receives it.
        BillboardY_AlignWith_WorldMgr.UpdateProcess(created_obj.transform, 0f);

		return created_obj;
	}

	public LobbyGenObj CreateLobbyGenRes_FreeBox(Transform _parent)
	{
		string asset_path = "LobbyItemFreeBox1";

		// The box that would be the next one collected is tested. For example, with
		// FreeBoxUpgradeCount 5 and free_box_get_count 4, (4+1) % 5 is 0, so the upgraded
		// LobbyItemFreeBox2 appears; with a count of 3 the result is 4 and the normal box appears.
		// The count is read from InitData row 1.
		if ((SoulzData.mainData.t_user.free_box_get_count + 1) % Container<TBL.DataTable.InitDataManager, TBL.DataTable.InitData, int>.map[1].FreeBoxUpgradeCount == 0)
		{
			asset_path = "LobbyItemFreeBox2";
		}

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.WorldObject, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		// 보물상자 사이즈 조정
		created_obj.transform.localScale = Vector3.one * 1.2f;

		LobbyGenObj gen_Obj = created_obj.GetComponent<LobbyGenObj>();
		if (gen_Obj == null)
		{
			gen_Obj = created_obj.AddComponent<LobbyGenObj>();
		}
		gen_Obj.InitOnce();

		return gen_Obj;
	}

	public Transform LoadPlayerFormation(eJobClass jc)
	{
		Transform created_obj = null;

		// Formations use Load instead of CreateObject, and the method returns the transform of
		// whatever Load gives back. Only Archer, Rider and Spear have formations; any other job
		// class returns null.
		if (jc == eJobClass.Archer)
			created_obj = AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.WorldObject, "Formation_Archer").transform;
		else if (jc == eJobClass.Rider)
			created_obj = AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.WorldObject, "Formation_Rider").transform;
		else if (jc == eJobClass.Spear)
			created_obj = AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.WorldObject, "Formation_Spear").transform;

		return created_obj;
	}

	public UIRandomTacticCard Create_RandomTacticCard(Transform _parent, bool _isMine)
	{
		string asset_path = string.Empty;
		// _isMine selects the player-side or opponent-side random tactic card prefab from the
		// effects_card bundle. The same component and InitOnce call are used for both.
		if (_isMine)
		{
			asset_path = "card_2D_randomTactic_mine";
		}
		else
		{
			asset_path = "card_2D_randomTactic_opponents";
		}
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_card, asset_path);
		if (created_obj == null)
		{
			return null;
		}
		created_obj.transform.SetParent(_parent, false);

		UIRandomTacticCard card = created_obj.AddComponent<UIRandomTacticCard>();
		card.InitOnce();

		return card;
	}

	public GameObject CreateCard2D_Draw_Opponents_N(Transform _parent, Vector2 _startPosition, Vector2 _endPisition, bool _isAppointment)
	{
		string asset_path = string.Empty;
		if (_isAppointment)
		{
			asset_path = "card_2D_appointment_opponents";
		}
		else
		{
			asset_path = "card_2D_draw_opponents_new";
		}
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_card, asset_path);
		created_obj.transform.SetParent(_parent, false);

		// Every TweenAnchoredPosition on the root gets the same from and to values. Activation
		// comes after that, so the tweens already carry the new endpoints when the object becomes
		// active.
		TweenAnchoredPosition[] tweens = created_obj.GetComponents<TweenAnchoredPosition>();

		foreach (TweenAnchoredPosition tween in tweens)
		{
			tween.from = _startPosition;
			tween.to = _endPisition;
		}

		created_obj.SetActive(true);

		return created_obj;
	}

	public GameObject CreateCard2D_Draw_Mine_N(Transform _parent, CardData _cardData, Vector2 _startPosition, Vector2 _endPisition, bool _isAppointment)
	{
		GameObject created_obj = null;
		Transform real_tr = null;
		// For appointment draws, the card and its tweens sit on the child named
		// card_2D_appointment_mine rather than on the root, so real_tr points at that child. For
		// normal draws real_tr is the root itself.
		if (_isAppointment)
		{
			created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_card, "card_2D_appointment_mine");
			real_tr = created_obj.transform.Find("card_2D_appointment_mine");
		}
		else
		{
			created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_card, "card_2D_draw_mine");
			real_tr = created_obj.transform;
		}

		created_obj.transform.SetParent(_parent, false);

		// The card face is built from _cardData under real_tr, so it moves with the tweened
		// transform rather than with the outer container.
		UICardBase_N card = CreateUICard_N(real_tr, _cardData) as UICardBase_N;

		TweenAnchoredPosition[] tweens = real_tr.GetComponents<TweenAnchoredPosition>();

		foreach (TweenAnchoredPosition tween in tweens)
		{
			tween.from = _startPosition;
			tween.to = _endPisition;
		}

		created_obj.SetActive(true);

		return created_obj;
	}

	public GameObject CreateCard_2D_reload_mine(Transform _parent, CardData _cardData, Vector2 _startPosition, Vector2 _endPisition)
	{
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_card, "card_2D_reload_mine");
		created_obj.transform.SetParent(_parent, false);

		// Reload draws put the card face and the tweens on the root, and the root is activated
		// after the endpoints are set.
		UICardBase_N card = CreateUICard_N(created_obj.transform, _cardData) as UICardBase_N;

		TweenAnchoredPosition[] tweens = created_obj.GetComponents<TweenAnchoredPosition>();

		foreach (TweenAnchoredPosition tween in tweens)
		{
			tween.from = _startPosition;
			tween.to = _endPisition;
		}

		created_obj.SetActive(true);

		return created_obj;
	}

	public GameObject Createcard_2D_reload_opponents(Transform _parent, Vector2 _startPosition, Vector2 _endPisition)
	{
		// The opponent reload shows no card face, so only the tween endpoints are set before
		// activation.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_card, "card_2D_reload_opponents");
		created_obj.transform.SetParent(_parent, false);

		TweenAnchoredPosition[] tweens = created_obj.GetComponents<TweenAnchoredPosition>();

		foreach (TweenAnchoredPosition tween in tweens)
		{
			tween.from = _startPosition;
			tween.to = _endPisition;
		}

		created_obj.SetActive(true);

		return created_obj;
	}

	public GameObject CreateCard_2D_honorableRetreat(Transform _parent, CardData _cardData, Vector2 _startPosition, Vector2 _endPisition, bool _isMine)
	{
		GameObject created_obj = null;
		if (_isMine)
		{
			created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_card, "card_2D_honorableRetreat_mine");
		}
		else
		{
			created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_card, "card_2D_honorableRetreat_opponents");
		}
		created_obj.transform.SetParent(_parent, false);

		UICardBase_N card = CreateUICard_N(created_obj.transform, _cardData) as UICardBase_N;
		RectTransform rtr = created_obj.GetRectTransform();
		// Unlike the draw methods, the anchored position is also set to _startPosition directly,
		// so the card sits at the start point even before any tween moves it.
		rtr.anchoredPosition = _startPosition;

		TweenAnchoredPosition[] tweens = created_obj.GetComponents<TweenAnchoredPosition>();

		foreach (TweenAnchoredPosition tween in tweens)
		{
			tween.from = _startPosition;
			tween.to = _endPisition;
		}

		created_obj.SetActive(true);

		return created_obj;
	}
	#endregion

	//====================================================================================
	//
	//           플레이어 캐릭터들
	//
	//====================================================================================
	#region CHARACTER

	#region CreateHelper

	public static string GetUnitPath(int _unionTid, eJobClass jc)
	{
		// 테이블 참조
		TBL.DataTable.Unions ud = Container<TBL.DataTable.UnionsManager, TBL.DataTable.Unions, int>.GetData(_unionTid);
		// The Unions row is looked up by tid and passed to the overload below. A missing row
		// reaches that overload as null and falls back to the default union part of the name.
		return GetUnitPath(ud, jc);
	}

	public static string GetUnitPath(TBL.DataTable.Unions ud, eJobClass jc)
	{
		// 유니온
		string path_union = "s";
		// A null row keeps the fallback union part "s" instead of a table value.
		if (ud != null)
		{
			path_union = ud.UnitModel;
		}

		// 직업
		string path_job = string.Empty;
		// The name is built as zz_{union model}_{job part}. For example, Spear with UnitModel X
		// gives zz_X_Spear, and Rider gives zz_X_Horse_With_Rider. A job class with no branch
		// leaves the job part empty, so the name ends in an underscore.
		if (jc == eJobClass.Spear)
		{
			path_job = jc.ToString();
		}
		else if (jc == eJobClass.Rider)
		{
			path_job = "Horse_With_Rider";
		}
		else if (jc == eJobClass.Archer)
		{
			path_job = jc.ToString();
		}

		// 유니온 직업
		StringBuilder sb = Util.GetStringBuilderWithCleard();
		sb.AppendFormat("zz_{0}_{1}", path_union, path_job);

		return sb.ToString();
	}

	public static string GetGradeStoneIconPath(int _card_level)
	{
		// The card level is clamped to at most 6 before the switch. For example, level 9 becomes 6
		// and gives GemOrange_icon, levels 0 and 1 both give GemWhite_icon, and a negative level
		// reaches the default case, which is also orange.
		int grade = Mathf.Min(_card_level, 6);
		string path_icon = string.Empty;
		switch (grade)
		{
			case 0:
				path_icon = "GemWhite_icon";
				break;
			case 1:
				path_icon = "GemWhite_icon";
				break;
			case 2:
				path_icon = "GemGreeen_icon";
				break;
			case 3:
				path_icon = "GemBlue_icon";
				break;
			case 4:
				path_icon = "GemRed_icon";
				break;
			case 5:
				path_icon = "GemPuple_icon";
				break;
			case 6:
				path_icon = "GemOrange_icon";
				break;
			default:
				path_icon = "GemOrange_icon";
				break;
		}
		return path_icon;
	}
	#endregion

	public SystemMessage CreateUiSystemMessageGroup(Transform _parent)
    {
		// The prefab is loaded first and then instantiated through the CreateObject overload that
		// takes a prefab object, so a missing prefab and a failed instantiation each return null.
		GameObject resource_go = AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.ui, "UISystemMessageGroup");
	
		if(resource_go == null)
        {
			return null;
        }

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(resource_go);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		SystemMessage message = created_obj.GetComponent<SystemMessage>();
		if (message == null)
		{
			message = created_obj.AddComponent<SystemMessage>();
		}

		return message;
	}

	#region 트레인 오브젝트
	public UITitleTop_Panel CreateUITitleTop_Panel(Transform _parent)
	{
		// The prefab name is the type's ToString, so the asset must carry the class's full name.
		// The local scale is reset to one after parenting.
		string asset_path = typeof(UITitleTop_Panel).ToString();
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.transform.localScale = Vector3.one;

		UITitleTop_Panel panel = created_obj.AddComponent<UITitleTop_Panel>();
		return panel;
	}

	public UITimerBar_comp CreateUITimerBar_comp(Transform _parent)
	{
		// The timer bar follows the same convention: its prefab is named after its class and it
		// gets a fresh component with unit scale.
		string asset_path = typeof(UITimerBar_comp).ToString();
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.transform.localScale = Vector3.one;

		UITimerBar_comp panel = created_obj.AddComponent<UITimerBar_comp>();
		return panel;
	}

	public T CreateUI<T>(Transform _parent) where T : MonoBehaviour
	{
		// This overload derives the prefab name from T's full type name, so
		// CreateUI<UIBattle_Info>(parent) loads the prefab named after that class. The other
		// overload lets the caller name the prefab while still attaching T.
		string asset_path = typeof(T).ToString();
		return CreateUI_Process<T>(asset_path, _parent);
	}

	public T CreateUI<T>(string _asset_path, Transform _parent) where T : MonoBehaviour
	{
		return CreateUI_Process<T>(_asset_path, _parent);
	}

	/// <summary>
	/// A new T is always added rather than looked up on the prefab, and the local scale is forced
	/// to one after parenting.
	/// </summary>
	private T CreateUI_Process<T>(string _asset_path, Transform _parent) where T : MonoBehaviour
    {
		string asset_path = _asset_path;
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.transform.localScale = Vector3.one;

		T Component = created_obj.AddComponent<T>();
		return Component;
	}

	public GameObject CreateUIObject(string _path, Transform _parent)
	{
		string asset_path = _path;
		// The caller names the prefab; it is loaded from the ui bundle and returned as a bare
		// GameObject with unit scale.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.transform.localScale = Vector3.one;
		return created_obj;
	}

	public GameObject CreateUIObject(AssetBundleType _assetBundleType, string _path, Transform _parent)
	{
		string asset_path = _path;
		// This overload also lets the caller choose the bundle type, and otherwise behaves like
		// the ui-only version.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(_assetBundleType, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.transform.localScale = Vector3.one;
		return created_obj;
	}

	public PawnHero CreateLobbyTrainHero(eTrainSlotNumber _slot_number, CardData _card_data)
	{
		if (_card_data == null)
		{
			return null;
		}

		// The hero prefab path comes from the card table, and a soul_item greater than zero turns
		// on the hero's soul-item flag.
		string path = GetUnitPath(_card_data.tid);
		// CreatePawnHeroReal is called directly, so the training hero is a fresh instance rather
		// than one taken from the pool.
		PawnHero hero = SoulzFactory.Instance.CreatePawnHeroReal(_card_data.tid, _card_data.soul_item > 0, path);
		if (hero == null)
		{
			return null;
		}

		// The whole hierarchy is moved to the TrainCharacterLighting layer, so the hero is lit by
		// whatever renders that layer rather than by the battle setup.
		Util.ChangeLayersRecursively(hero.transform, LayerType.TrainCharacterLighting);

		return hero;
	}

	public Pawn CreatePawn(Transform _parent)
	{
		// The pawn is a new empty GameObject created with no prefab, parented with its local pose
		// kept, and given a bare Pawn component.
		GameObject created_obj = new GameObject();
		created_obj.transform.SetParent(_parent, false);

		Pawn pawn = created_obj.AddComponent<Pawn>();
		return pawn;
	}
	#endregion

	#region 트루퍼
	public PawnTroop CreatePawnTroopReal(int _unionTid, eJobClass _jobClass)
	{
		// This builds a troop instance directly, without the pool; CreatePawnTroop uses it to
		// produce the first pooled source for a path.
		string path = GetUnitPath(_unionTid, _jobClass);
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.CharacterSoldier, path);
		if (created_obj == null)
		{
			return null;
		}

		PawnTroop pawn;
		// Riders get the PawnTroopRider subclass, and every other job class gets the base
		// PawnTroop. CreatePawnTroop relies on this when it looks the component up again after
		// taking an object out of the pool.
		if (_jobClass == eJobClass.Rider)
		{
			pawn = created_obj.AddComponent<PawnTroopRider>();
		}
		else
		{
			pawn = created_obj.AddComponent<PawnTroop>();
		}

		// Shadow
		GameObject shadow = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, BattleNet.Instance.m_mapFactor.ShadowName_Soldier);
		// The shadow prefab named by the current battle map factor becomes a child of the troop,
		// and its PawnShadow is stored on the pawn. This step needs BattleNet.Instance and its
		// m_mapFactor.
		shadow.transform.SetParent(created_obj.transform, false);
		pawn.shadow = shadow.AddComponent<PawnShadow>();

		pawn.InitOnce(_unionTid, _jobClass);
		// m_isDie is cleared, so a pawn that is later reused starts out alive.
		pawn.m_isDie = false; //pool

		return pawn;
	}

	public PawnTroop CreatePawnTroop(int _unionTid, eJobClass _jobClass)
	{
		string path = GetUnitPath(_unionTid, _jobClass);
		// The first request for a prefab path builds a source troop and registers it with the pool
		// under that path. Every later request skips this step and takes an object out of the
		// pool.
		if (SoulzPoolManager.IsPooling(path) == false)
		{
			PawnTroop source_pawn = Instance.CreatePawnTroopReal(_unionTid, _jobClass);
			SoulzPoolManager.Instance.SetObject(path, source_pawn.gameObject, 1, true);
		}

        PawnTroop pawn = null;
        // The component is fetched by job class to match the subclass CreatePawnTroopReal added. A
        // Rider needs GetComponent<PawnTroopRider>.
        if (_jobClass == eJobClass.Rider)
        {
            pawn = SoulzPoolManager.TakeOut(path, null).GetComponent<PawnTroopRider>();
        }
        else
        {
           pawn = SoulzPoolManager.TakeOut(path, null).GetComponent<PawnTroop>();
        }

		// Every take-out re-runs InitOnce and clears m_isDie, because the object may carry state
		// from an earlier use. It is then scaled by the table's ModelScale and given the init
		// animation trigger.
		pawn.InitOnce(_unionTid, _jobClass);
		pawn.m_isDie = false; //pool
		pawn.transform.localScale = Vector3.one * TableUtil.Define.ModelScale;

		//----------------------------------------------------------------------------
		pawn.SetAniTrigger(CharacterTrigger.init);

		return pawn;
	}

	public PawnSquad CreatePawnSquad(eJobClass _jobClass)
	{
		// The squad prefab name is zz_Squad followed by the job class name. The squad is created
		// without pooling and initialised with the job class.
		string path = "zz_Squad" + _jobClass.ToString();
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.CharacterSquad, path);
		if (created_obj == null)
		{
			return null;
		}

		PawnSquad squad = created_obj.AddComponent<PawnSquad>();
		squad.InitOnce(_jobClass);

		return squad;
	}
	#endregion

	#region 영웅
	public string GetUnitPath(int _tid)
	{
		TBL.DataTable.Card card = Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(_tid);

		string param = string.Empty;

		// Inside the battle scene, a Challenge-mode table whose challenge type is ReplayFromFile
		// switches the hero model to card.Path2. Every other case, including any scene other than
		// battleNet, uses card.Path, and the result is prefixed with zz_.
		if (SoulzMain.IsActiveScene(SceneName.battleNet))
		{
			TBL.ChallengeTable.Challenge table = Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(BattleNet.Instance.GetChallengeTid());
			if (table != null &&
				table.ModeTypeToEnum() == eSingleModeType.Challenge &&
				table.ChallengeTypeToEnum() == eChallengeType.ReplayFromFile)
			{
				param = card.Path2;
			}
			else
			{
				param = card.Path;
			}
		}
		else
		{
			param = card.Path;
		}

		return Util.Format("zz_{0}", param);
	}

	public PawnHero CreatePawnHero(int _tid, bool _soulItem)
	{
		string path = GetUnitPath(_tid);
		// Heroes follow the same pool-on-first-use flow as troops. The path is computed once and
		// used both as the pool key and as the prefab name.
		if (SoulzPoolManager.IsPooling(path) == false)
		{
			PawnHero source_hero = Instance.CreatePawnHeroReal(_tid, _soulItem, path);
			SoulzPoolManager.Instance.SetObject(path, source_hero.gameObject, 1, false);
		}

        PawnHero hero = SoulzPoolManager.TakeOut(path, null).GetComponent<PawnHero>();
        // InitOnce runs on every take-out with the requested tid and soul flag, so a pooled hero
        // is fully reconfigured for the new card.
        hero.InitOnce(_tid, _soulItem);
        hero.SetAniTrigger(CharacterTrigger.init);

        return hero;
	}

	public PawnHero CreatePawnHeroReal(int _tid, bool _soulItem, string _path)
	{
		GameObject created_obj = null;
		created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.CharacterHero, _path);

		created_obj.SetActive(true);

		PawnHero hero = created_obj.AddComponent<PawnHero>();

		// A shadow is added only in the battle scene, when a map factor exists and it names a
		// non-empty hero shadow. The shadow is parented under the child named root.
		if (SoulzMain.IsActiveScene(SceneName.battleNet) && BattleNet.Instance.m_mapFactor != null)
		{
			bool has_shadow = string.IsNullOrEmpty(BattleNet.Instance.m_mapFactor.ShadowName_Hero) == false;
			if (has_shadow)
			{
				GameObject shadow = AssetBundleManager.Instance.CreateObject(AssetBundleType.Stage, BattleNet.Instance.m_mapFactor.ShadowName_Hero);
				shadow.transform.SetParent(created_obj.transform.Find("root"), false);
				hero.shadow = shadow.AddComponent<PawnShadow>();
			}
		}

		hero.InitOnce(_tid, _soulItem);

		return hero;
	}

	#endregion
	#endregion

	//====================================================================================
	//
	//           창 종류
	//
	//====================================================================================
	#region Window

	public UIInventoryItemInfo_N CreateUIInventoryItemInfo_N(Transform _parent, System.Action _OnClose, System.Action _OnUse)
	{
		string asset_path = "UIItemInfoWindow_Inven";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		// The close and use callbacks are stored on the window straight after AddComponent, so the
		// window can invoke them as soon as it is shown. The chest, special and select variants
		// below differ only in their prefab.
		UIInventoryItemInfo_N window = created_obj.AddComponent<UIInventoryItemInfo_N>();
		window.m_Close_Event = _OnClose;
		window.m_Use_Event = _OnUse;

		return window;
	}

	public UIInventoryItemInfo_N CreateUIInventoryItemInfoChest_N(Transform _parent, System.Action _OnClose, System.Action _OnUse)
	{
		string asset_path = "UIItemInfoWindow_Chest";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		UIInventoryItemInfo_N window = created_obj.AddComponent<UIInventoryItemInfo_N>();
		window.m_Close_Event = _OnClose;
		window.m_Use_Event = _OnUse;

		return window;
	}

	public UIInventoryItemInfo_N CreateUIInventoryItemInfoSpecial_N(Transform _parent, System.Action _OnClose, System.Action _OnUse)
	{
		string asset_path = "UIItemInfoWindow_Special";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		UIInventoryItemInfo_N window = created_obj.AddComponent<UIInventoryItemInfo_N>();
		window.m_Close_Event = _OnClose;
		window.m_Use_Event = _OnUse;

		return window;
	}

	public UIInventoryItemInfo_N CreateUIInventoryItemInfoSelect_N(Transform _parent, System.Action _OnClose, System.Action _OnUse)
	{
		string asset_path = "UIItemInfoWindow_Select";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		UIInventoryItemInfo_N window = created_obj.AddComponent<UIInventoryItemInfo_N>();
		window.m_Close_Event = _OnClose;
		window.m_Use_Event = _OnUse;

		return window;
	}

	public UIMarketItemInfo_N CreateUIMarketItemInfo_N(Transform _parent)
	{
		string asset_path = "UIItemInfoWindow";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		// Market info windows get no callbacks here, unlike the inventory ones.
		UIMarketItemInfo_N window = created_obj.AddComponent<UIMarketItemInfo_N>();

		return window;
	}

	public UIMarketItemInfo_Chest CreateUIMarketItemInfoChest_N(Transform _parent)
	{
		string asset_path = "UIItemInfoWindow_Chest";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		// The chest prefab is shared with the inventory chest window, but here it is driven by
		// UIMarketItemInfo_Chest instead of UIInventoryItemInfo_N.
		UIMarketItemInfo_Chest window = created_obj.AddComponent<UIMarketItemInfo_Chest>();

		return window;
	}

	public UIMarketItemInfo_N CreateUIMarketItemInfoSpecial_N(Transform _parent)
	{
		string asset_path = "UIItemInfoWindow_Special";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		// The special market window reuses the special prefab with the base market component.
		UIMarketItemInfo_N window = created_obj.AddComponent<UIMarketItemInfo_N>();

		return window;
	}
	#endregion

	//====================================================================================
	//
	//           Comp
	//
	//====================================================================================

	#region COMP

	public GameObject CreateLobbyCraftHammer(Transform _parent, int _slot_num)
	{
		string asset_path = "craft_hammer_animation";
		// The hammer's world position is taken from LobbyController for the given slot after
		// parenting, so the slot number, not the parent, decides where it appears.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.WorldObject, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.transform.position = LobbyController.GetLobbyCraftWorldPos(_slot_num);
		return created_obj;
	}

	public GameObject CreateUICell_ClanFlag(Transform _parent)
	{
		string asset_path = "UICell_ClanFlag";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		// The clan flag is activated after parenting and is returned without a component.
		created_obj.SetActive(true);
		return created_obj;
	}


	public GameObject CreateUIHandGuide(Transform _parent)
	{
		string asset_path = "UIPart_HandGuide";

		// The hand guide is returned without a component; the auto variant below adds
		// UIHandGuide_Auto and initialises it.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		return created_obj;
	}

	public UIHandGuide_Auto CreateUIHandGuideAuto(Transform _parent)
	{
		string asset_path = "UIPart_HandGuide_Auto";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		UIHandGuide_Auto component = created_obj.AddComponent<UIHandGuide_Auto>();
		component.InitOnce();

		return component;
	}
    #endregion

	//====================================================================================
	//
	//           Splash
	//
	//====================================================================================

	#region SPLASH
	public IEnumerator coCreateUISplashGalrarex(Transform _parent, System.Action<GameObject> _complete)
	{
		// The prefab is loaded asynchronously from Resources. The coroutine yields one frame at a
		// time until the request is done, then instantiates the prefab, parents it with its local
		// pose kept, deactivates it, and passes it to _complete. A null request calls _complete
		// with null.
		ResourceRequest resReq = Resources.LoadAsync<GameObject>("UI/UISplashGalrarex");
		if (resReq == null)
		{
			_complete.Invoke(null);
			yield break;
		}

		// yield until asset fully loaded
		while (!resReq.isDone)
		{
			yield return null;
		}

		GameObject newObj = GameObject.Instantiate(resReq.asset as GameObject) as GameObject;
		newObj.transform.SetParent(_parent, false);

		newObj.SetActive(false);

		_complete.Invoke(newObj);

		yield break;
	}

	public GameObject CreateUIGoogleSplash()
	{
		// The splash prefabs are loaded synchronously from Resources rather than from a bundle,
		// and the instance is returned without a parent.
		GameObject resource_go = Resources.Load<GameObject>("UI/UIGoogleSplashLogo");

		if (resource_go == null)
		{
			return null;
		}

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(resource_go);
		return created_obj;
	}

	public GameObject CreateGoogleSplash()
	{
		GameObject resource_go = Resources.Load<GameObject>("GoogleSplash");

		if (resource_go == null)
		{
			return null;
		}

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(resource_go);
		return created_obj;
	}
	#endregion
	#region FRIEND
	public UIFriend_InviteCellBase CreateUIFriendInvite(Transform _parent, UIFriend_InviteFriendList.eInviteCellType _type)
	{
		string cell_name = string.Empty;
		// Both login cell types share the login prefab and UIFriend_InviteLoginCell. Only
		// FriendData gets the friend cell.
		switch (_type)
		{
			case UIFriend_InviteFriendList.eInviteCellType.HiveLogin:
			case UIFriend_InviteFriendList.eInviteCellType.BringFacebookFriends:
				cell_name = "UICell_Login";
				break;
			case UIFriend_InviteFriendList.eInviteCellType.FriendData:
				cell_name = "UICell_FriendInvite";
				break;
		}

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, cell_name);
		created_obj.transform.SetParent(_parent, false);

		UIFriend_InviteCellBase cell = null;
		switch (_type)
		{
			case UIFriend_InviteFriendList.eInviteCellType.HiveLogin:
			case UIFriend_InviteFriendList.eInviteCellType.BringFacebookFriends:
				cell = created_obj.AddComponent<UIFriend_InviteLoginCell>();
				break;
			case UIFriend_InviteFriendList.eInviteCellType.FriendData:
				cell = created_obj.AddComponent<UIFriend_InviteFriendCell>();
				break;
		}

		return cell;
	}
	#endregion



	//====================================================================================
	//
	//           Union UI
	//
	//====================================================================================

	#region
	public UIPart_HeroUnionSelector Create_UIPart_HeroUnionSelector(Transform _parent)
	{
		string asset_path = "UIPart_HeroUnionSelector";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		// Union-selector and sorting parts reset local scale to one after parenting and are
		// returned without initialisation.
		created_obj.transform.SetParent(_parent, false);
		created_obj.transform.localScale = Vector3.one;

		UIPart_HeroUnionSelector item = created_obj.AddComponent<UIPart_HeroUnionSelector>();
		return item;
	}

	public UIPart_HeroSorting Create_UIPart_HeroSorting(Transform _parent)
	{
		string asset_path = "UIPart_HeroSorting";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.transform.localScale = Vector3.one;

		UIPart_HeroSorting item = created_obj.AddComponent<UIPart_HeroSorting>();
		return item;
	}

	public UICellUnionSelect Create_UICellUnionSelect(Transform _parent)
	{
		string asset_path = "UICellUnionSelect";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		// Union-select cells skip the scale reset that the neighbouring hero cells apply.
		created_obj.transform.SetParent(_parent, false);

		UICellUnionSelect item = created_obj.AddComponent<UICellUnionSelect>();
		return item;
	}


	public UICell_HeroChange Create_UICell_HeroChange(Transform _parent)
	{
		string asset_path = "UICell_HeroChange";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.transform.localScale = Vector3.one;

		// Hero change, promote and select cells share the same create, parent, scale and add
		// sequence with their own prefab and class.
		UICell_HeroChange item = created_obj.AddComponent<UICell_HeroChange>();
		return item;
	}

	public UICell_HeroPromote Create_UICell_HeroPromote(Transform _parent)
	{
		string asset_path = "UICell_HeroPromote";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.transform.localScale = Vector3.one;

		UICell_HeroPromote item = created_obj.AddComponent<UICell_HeroPromote>();
		return item;
	}

	public UICell_HeroSelect Create_UICell_HeroSelect(Transform _parent)
	{
		string asset_path = "UICell_HeroSelect";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, asset_path);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.transform.localScale = Vector3.one;

		UICell_HeroSelect item = created_obj.AddComponent<UICell_HeroSelect>();
		return item;
	}
	#endregion

	//====================================================================================
	//
	//           CashShop
	//
	//====================================================================================
	#region CASHSHOP
	public UICashItemGrid Create_UICell_CashItemGrid(int _type, Transform _parent)
	{
		string prefabName = string.Empty;

		// The cash item type maps to a grid prefab. For example, Gacha10 gives
		// UICell_CashItem10Gacha. Package and any unlisted type return null before anything is
		// instantiated, and every grid is driven by UICashItemGrid.
		if (_type == DefineValue.CashItemType.Stone)
		{
			prefabName = "UICell_CashItemStoneGrid";
		}
		else if (_type == DefineValue.CashItemType.Gold)
		{
			prefabName = "UICell_CashItemGoldGrid";
		}
		else if (_type == DefineValue.CashItemType.Special)
		{
			prefabName = "UICell_CashItemSpecial";
		}
		else if (_type == DefineValue.CashItemType.Gacha)
		{
			prefabName = "UICell_CashItemGacha";
		}
		else if (_type == DefineValue.CashItemType.Gacha10)
		{
			prefabName = "UICell_CashItem10Gacha";
		}
		else if (_type == DefineValue.CashItemType.Package)
		{
			// 미사용
			return null;
		}
		else if (_type == DefineValue.CashItemType.SpecialPackage)
		{
			prefabName = "UICell_CashItemSpecialPack";
		}
		else if (_type == DefineValue.CashItemType.PeriodlPackage)
		{
			prefabName = "UICell_CashItemPeriodlPack";
		}
		else
		{
			return null;
		}

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefabName);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UICashItemGrid item = created_obj.GetComponent<UICashItemGrid>();
		if (item == null)
		{
			item = created_obj.AddComponent<UICashItemGrid>();
		}

		return item;
	}

	public UICell_CashOfferWall Create_UICell_CashOfferWall(Transform _parent)
	{
		string prefabName = "UICell_CashOfferWall";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefabName);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UICell_CashOfferWall item = created_obj.GetComponent<UICell_CashOfferWall>();
		if (item == null)
		{
			item = created_obj.AddComponent<UICell_CashOfferWall>();
		}
		item.InitOnce();

		return item;
	}

	public UICell_14daysList Create_UICell_14daysList(Transform _parent, bool _typeMax)
	{
		// The initial prefab name is always overwritten: _typeMax selects UICell_14daysList_Max,
		// and otherwise UICell_14daysList is used.
		string prefabName = "UICell_CashOfferWall";
		if(_typeMax)
        {
			prefabName = "UICell_14daysList_Max";
		}
		else
        {
			prefabName = "UICell_14daysList";
		}


		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefabName);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UICell_14daysList item = created_obj.GetComponent<UICell_14daysList>();
		if (item == null)
		{
			item = created_obj.AddComponent<UICell_14daysList>();
		}
		// The 14-day list component is reused if present and initialised once, like the offer-wall
		// cell.
		item.InitOnce();

		return item;
	}

	public UICashItemInfo Create_UICell_CashItemInfo(int _type, Transform _parent)
	{
		string prefabName = string.Empty;

		// The type maps to an info window prefab. Package and SpecialPackage share
		// UICashItemInfoWindow_Package01, and unlisted types return null before instantiation.
		if (_type == DefineValue.CashItemType.Stone)
		{
			prefabName = "UICashItemInfoWindow_Stone";
		}
		else if (_type == DefineValue.CashItemType.Gold)
		{
			prefabName = "UICashItemInfoWindow_Gold";
		}
		else if (_type == DefineValue.CashItemType.Special)
		{
			prefabName = "UICashItemInfoWindow_Special";
		}
		else if (_type == DefineValue.CashItemType.Gacha)
		{
			prefabName = "UICashItemInfoWindow_Gacha";
		}
		else if (_type == DefineValue.CashItemType.Gacha10)
		{
			prefabName = "UICashItemInfoWindow_10Gacha";
		}
		else if (_type == DefineValue.CashItemType.Package)
		{
			prefabName = "UICashItemInfoWindow_Package01";
		}
		else if (_type == DefineValue.CashItemType.SpecialPackage)
		{
			prefabName = "UICashItemInfoWindow_Package01";
		}
		else if (_type == DefineValue.CashItemType.PeriodlPackage)
		{
			prefabName = "UICashItemInfoWindow_Period";
		}
		else
		{
			return null;
		}

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefabName);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		// The component class also depends on the type. Special uses its own class, both package
		// types share UICashItemInfo_Package, and PeriodlPackage uses UICashItemInfo_Period.
		if (DefineValue.CashItemType.Special == _type)
		{
			UICashItemInfo_Special item_copy = created_obj.GetComponent<UICashItemInfo_Special>();
			if (item_copy == null)
			{
				item_copy = created_obj.AddComponent<UICashItemInfo_Special>();
			}
			return item_copy;
		}

		if (DefineValue.CashItemType.Package == _type ||
		    DefineValue.CashItemType.SpecialPackage == _type)
		{
			UICashItemInfo_Package item_copy = created_obj.GetComponent<UICashItemInfo_Package>();
			if (item_copy == null)
			{
				item_copy = created_obj.AddComponent<UICashItemInfo_Package>();
			}
			return item_copy;
		}

		if (DefineValue.CashItemType.PeriodlPackage == _type)
        {
			UICashItemInfo_Period item_copy = created_obj.GetComponent<UICashItemInfo_Period>();
			if (item_copy == null)
			{
				item_copy = created_obj.AddComponent<UICashItemInfo_Period>();
			}
			return item_copy;
		}

		// Stone, Gold, Gacha 가 다 같이 사용한다.
		UICashItemInfo item = created_obj.GetComponent<UICashItemInfo>();
		// Gacha10 also reaches this fallback along with Stone, Gold and Gacha, so it gets the base
		// UICashItemInfo.
		if (item == null)
		{
			item = created_obj.AddComponent<UICashItemInfo>();
		}
		return item;
	}

	#region GOLD
	public UICashItemGrid Create_UICell_CashItemGoldGrid(Transform _parent)
	{
		string prefabName = "UICell_CashItemGoldGrid";

		// The fixed-prefab helpers in this region build the same objects as the type-driven
		// methods, with the prefab hard-coded, and reuse an existing component when the prefab has
		// one.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefabName);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UICashItemGrid item = created_obj.GetComponent<UICashItemGrid>();
		if (item == null)
		{
			item = created_obj.AddComponent<UICashItemGrid>();
		}

		return item;
	}

	public UICashItemGrid Create_UICell_CashItemStoneGrid(Transform _parent)
	{
		string prefabName = "UICell_CashItemStoneGrid";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefabName);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UICashItemGrid item = created_obj.GetComponent<UICashItemGrid>();
		if (item == null)
		{
			item = created_obj.AddComponent<UICashItemGrid>();
		}

		return item;
	}

	public UICashItemGrid Create_UICell_CashItemSpecialGrid(Transform _parent)
	{
		string prefabName = "UICell_CashItemSpecial";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefabName);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UICashItemGrid item = created_obj.GetComponent<UICashItemGrid>();
		if (item == null)
		{
			item = created_obj.AddComponent<UICashItemGrid>();
		}

		return item;
	}

	public UICashItemInfo Create_UICell_CashItemGoldInfo(Transform _parent)
	{
		string prefabName = "UICashItemInfoWindow_Gold";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefabName);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UICashItemInfo item = created_obj.GetComponent<UICashItemInfo>();
		if (item == null)
		{
			item = created_obj.AddComponent<UICashItemInfo>();
		}

		return item;
	}

	public UICashItemInfo Create_UICell_CashItemStoneInfo(Transform _parent)
	{
		string prefabName = "UICashItemInfoWindow_Stone";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefabName);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UICashItemInfo item = created_obj.GetComponent<UICashItemInfo>();
		if (item == null)
		{
			item = created_obj.AddComponent<UICashItemInfo>();
		}

		return item;
	}

	public UICashItemInfo_Special Create_UICell_CashItemSpecialInfo(Transform _parent)
	{
		string prefabName = "UICashItemInfoWindow_Special";

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefabName);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UICashItemInfo_Special item = created_obj.GetComponent<UICashItemInfo_Special>();
		if (item == null)
		{
			item = created_obj.AddComponent<UICashItemInfo_Special>();
		}

		return item;
	}
	#endregion
	#endregion

	//====================================================================================
	//
	//           배틀
	//
	//====================================================================================
	#region BATTLE INFO
	public UIBattle_Info Create_UIBattle_Info(Transform _parent)
	{
		// The prefab is named after the class, and the object is activated before it is parented
		// and given a new component.
		string prefabName = typeof(UIBattle_Info).ToString();

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, prefabName);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		UIBattle_Info item = created_obj.AddComponent<UIBattle_Info>();
		return item;
	}
	#endregion

	//====================================================================================
	//
	//           CardData 생성
	//
	//====================================================================================

	#region
	public CardData CreateCardDataFromClientTable(int _card_tid, int _card_tier)
	{
		// A missing table row returns null. Otherwise the overload below builds the card from the
		// row.
		TBL.DataTable.Card tbl_card = Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(_card_tid);
		if (tbl_card == null)
		{
			return null;
		}

		return CreateCardDataFromClientTable(tbl_card, _card_tier);
	}

	public CardData CreateCardDataFromClientTable(TBL.DataTable.Card tblCard, int _card_tier)
	{
		// The card is built purely from table defaults: both default skills at level 1, an empty
		// third skill at level 0, item level 1, and the caller's tier.
		CardData item = new CardData();
		item.tier = _card_tier;
		item.tid = tblCard.ID;
		item.base_id = tblCard.CardType;
		item.skill1_tid = tblCard.DefaultSkill;
		item.skill1_level = 1;
		item.skill2_tid = tblCard.DefaultSkill2;
		item.skill2_level = 1;
		item.skill3_tid = 0;
		item.skill3_level = 0;
		item.item_level = 1;

		return item;
	}
	#endregion

	//====================================================================================
	//
	//           디버그 같은 것들
	//
	//====================================================================================
	#region
	public FPS CreateFpsCounter(Transform _parent)
	{
		string asset_path = "ui/FpsCounter";

		// The counter prefab is loaded from Resources rather than a bundle, instantiated through
		// CreateObject, parented and left inactive before FPS is added, so the caller decides when
		// it shows.
		GameObject resource_go = Resources.Load<GameObject>(asset_path);
		if (resource_go == null)
		{
			return null;
		}

		GameObject created_obj = AssetBundleManager.Instance.CreateObject(resource_go);
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);
		created_obj.SetActive(false);

		FPS fps_counter = created_obj.AddComponent<FPS>();
		return fps_counter;
	}

	public GameObject CreateUITutorialTip(Transform _parent, string _asset_path)
	{
		// The tutorial tip path is supplied by the caller. The tip is activated before it is
		// parented and is returned without a component.
		GameObject new_instance = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, _asset_path);
		if (new_instance == null)
		{
			return null;
		}

		new_instance.SetActive(true);
		new_instance.transform.SetParent(_parent, false);

		return new_instance;
	}


	public UILobbyZoneMenu_Tutorial_Start CreateLobbyTutorialStartButton(Transform _parent)
	{
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UILobbyZoneMenu_Tutorial_Start");
		if (created_obj == null)
		{
			return null;
		}

		created_obj.SetActive(true);
		created_obj.transform.SetParent(_parent, false);

		// The lobby tutorial start button is active when its component is added, so the
		// component's Awake runs before InitOnce.
		UILobbyZoneMenu_Tutorial_Start start = created_obj.AddComponent<UILobbyZoneMenu_Tutorial_Start>();
		start.InitOnce();

		return start;
	}

	public GameObject CreateUIPartHandGuide(Transform _parent)
	{
		// This loads the same hand-guide prefab as CreateUIHandGuide and returns it bare, in
		// whatever active state the prefab was saved with.
		GameObject created_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UIPart_HandGuide");
		if (created_obj == null)
		{
			return null;
		}

		created_obj.transform.SetParent(_parent, false);

		return created_obj;
	}

	#endregion
}
