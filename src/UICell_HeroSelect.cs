/*
 * Shows one hero card in a selection list: portrait, name, troop amount, class and grade icons,
 * plus which buttons, red dot and block-reason badge are visible. SetData calls InitOnce itself,
 * so callers may skip it. It stores the card and callback, sets visibility from its flags, and
 * then UpdateUI reads the card, hero grade and base card tables to fill in the visuals. All three
 * click targets report the stored card through the same info callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Net;

public class UICell_HeroSelect : MonoBehaviour
{
    /// <summary>
    /// None means no badge; every other value has a child object under root/BlockReason.
    /// </summary>
    public enum eBlockReason
    {
        None,
        NotEnoughPeice,
        NotActivated,
        NotEnoughGrade,
        MaxLV,
    }

    CardData                    m_cardData;
    Action<CardData>            m_OnClick_Info;

    //Components
    Image                       m_illust;
    Text                        m_Name;
    Image                       m_troop_ColorBG;
    Image                       m_troop_Icon;
    Text                        m_troop_Amout_num;
    Image                       m_troop_Class_icon;
    Image                       m_HeroGrade_roman;
    GameObject                  m_useButton;
    GameObject                  m_changeButton;
    GameObject                  m_RedDot;
    GameObject                  m_BlockReason;
    /// <summary>
    /// Holds every reason except None; SetData turns on only the entry whose key equals the given
    /// reason.
    /// </summary>
    Dictionary<eBlockReason, GameObject>  m_BlockReasonList = new Dictionary<eBlockReason, GameObject>();


    bool    m_inited = false;

    public void InitOnce()
    {
        if(m_inited)
        {
            return;
        }

        // The use button, the change button and the whole area all lead to OnClick_Info.
        transform.FindChild<UISoulzButton>("root/Use_button/btnInfo").onClick.AddListener(OnClick_Info);
        transform.FindChild<UISoulzButton>("root/Change_button/btnInfo").onClick.AddListener(OnClick_Info);
        transform.FindChild<UISoulzButton>("root/btn_Area").onClick.AddListener(OnClick_Info);

        m_useButton = transform.Find("root/Use_button").gameObject;
        m_changeButton = transform.Find("root/Change_button").gameObject;
        m_RedDot = transform.Find("root/RedDot").gameObject;

        m_illust = transform.FindChild<Image>("root/HeroIllust_root/HeroIllustration_image");
        m_Name = transform.FindChild<Text>("root/HeroName_text");
        m_troop_ColorBG = transform.FindChild<Image>("root/ColorBG");
        m_troop_Icon = transform.FindChild<Image>("root/Troop/Icon");
        m_troop_Amout_num = transform.FindChild<Text>("root/Troop/Amout_num");
        // Cleared so no number shows until UpdateUI writes the troop amount.
        m_troop_Amout_num.text = string.Empty;
        m_troop_Class_icon = transform.FindChild<Image>("root/Class_icon");
        m_HeroGrade_roman = transform.FindChild<Image>("root/TierSlot/HeroGrade_roman");

        m_BlockReason                                                               = transform.Find( "root/BlockReason" ).gameObject;
        m_BlockReasonList.Add( eBlockReason.NotEnoughPeice, transform.Find( "root/BlockReason/NotEnoughPeice" ).gameObject );
        m_BlockReasonList.Add( eBlockReason.NotActivated  , transform.Find( "root/BlockReason/NotActivated" ).gameObject );
        m_BlockReasonList.Add( eBlockReason.NotEnoughGrade, transform.Find( "root/BlockReason/NotEnoughGrade" ).gameObject );
        m_BlockReasonList.Add( eBlockReason.MaxLV         , transform.Find( "root/BlockReason/MaxLV" ).gameObject );

        m_inited = true;
    }

    /// <summary>
    /// Example: _isLegend false and _isRedDot true shows the use button and red dot and hides the
    /// change button; _isLegend true shows the change button and hides the use button whatever
    /// _isRedDot is.
    /// </summary>
    public void SetData( CardData _cardData, bool _isLegend, bool _isRedDot, eBlockReason _block, Action<CardData> _OnClick_Info )
    {
        InitOnce();

        m_cardData      = _cardData;
        m_OnClick_Info  = _OnClick_Info;

        m_useButton.SetActive( _isLegend==false && _isRedDot );
        m_changeButton.SetActive( _isLegend==true );
        m_RedDot.SetActive( _isRedDot );

        // With None the parent is hidden, and since None has no entry in the map, every child
        // badge is switched off as well.
        m_BlockReason.SetActive( _block != eBlockReason.None );
        foreach ( var _pair in m_BlockReasonList )
        {
            _pair.Value.SetActive( _pair.Key == _block );
        }

        UpdateUI();
    }

    void UpdateUI()
    {
        // A null card returns early, so the visuals from an earlier card stay on screen.
        if ( m_cardData == null )
        {
            return;
        }

        // A card id with no table row also ends the update, leaving the previous visuals.
        var _cardTable  = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData( m_cardData.tid );
        if(_cardTable == null)
        {
            return;
        }

        // A tier with no grade row falls back to the row for id 1, so a grade icon can still be
        // chosen.
        TBL.DataTable.HeroGrade _grade = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData( m_cardData.tier );
        if ( _grade == null )
        {
            _grade = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData( 1 );
        }

        // The class icon uses the job class read from the card data, while the colors further down
        // use the one from the card table row.
        eJobClass _jobClass = eJobClass.None;
        if ( m_cardData != null )
        {
            _jobClass = SoulzData.GetJobClass( m_cardData );
        }
        else
        {
            _jobClass = DataTableExtention.GetJobClass( _cardTable );
        }

        //Update Sprite
        m_illust.sprite = GameUtil.GetHeroImageQuick( _cardTable );
        m_Name.text = TableLocalize.Text_Name( _cardTable );

        // 기본 카드에서 기본 훈련량을 받아오기 위해서 처리
        TBL.DataTable.Card _baseCardTBL = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(m_cardData.base_id);
        // The troop amount comes from the base card's SoldierNum together with this card's tier
        // and training count.
        int _hp = GameUtil.CalTrainHP(_baseCardTBL.SoldierNum, m_cardData.tier, m_cardData.training_cnt);
        m_troop_Amout_num.text = _hp.ToString();
        
        eJobClass _heroJobClass = DataTableExtention.GetJobClass( _cardTable );
        // One color tints the background, the troop icon and the amount text alike.
        Color color = TableUtil.GetJobClassColor( _heroJobClass );
        m_troop_ColorBG.color = color;
        m_troop_Icon.color = color;
        m_troop_Amout_num.color = color;

        m_troop_Class_icon.sprite = GameUtil.GetClassIcon( AtlasType.CardHeroQuick, _jobClass );
        m_HeroGrade_roman.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.CardHeroQuick, _grade.GradeIcon );
    }

    /// <summary>
    /// Sends the stored card, which is null if SetData has not run yet.
    /// </summary>
    void OnClick_Info()
    {
        if ( m_OnClick_Info != null )
        {
            m_OnClick_Info( m_cardData );
        }
    }
}
