/*
 * Shows one hero in the emoticon list: its illustration and name from the emotion table, and how
 * many of its six emoticon slots the player owns. A completed mark appears at six and a block
 * overlay at zero. SetData initializes lazily and stores a callback that a click invokes with the
 * hero's tid.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using static Net;
using TBL;
using TBL.DataTable;
using TBL.StringTable;
using BestHTTP;

public class UICellHeroSimbol : MonoBehaviour
{
    private Text m_heroName;
    private Image m_heroImage;

    public UISoulzButton m_button;

    private int m_tid;
    private Action<int> m_OnClick;

    private bool isInited = false;

    public void InitOnce()
    {
        // This guard stops repeated SetData calls from adding the click listener again.
        if( isInited == true) return;

        m_heroName = transform.FindChild< Text >( "HeroName" );
        m_heroImage = transform.FindChild< Image >( "HeroImage/Image" );
        m_button = transform.FindChild< UISoulzButton >( "btn_Area" );
        m_button.onClick.AddListener( OnClick_Select );

        isInited = true;
    }

    private void OnClick_Select()
    {
        if( m_OnClick != null )
        {
            m_OnClick.Invoke( m_tid );
        }
    }

    public void SetData( int _tid, Action<int> _OnClick )
    {
        InitOnce();

        m_tid = _tid;
        m_OnClick = _OnClick;

        TBL.DataTable.Emotion emotion = TBL.Container< TBL.DataTable.EmotionManager, TBL.DataTable.Emotion, int >.map[ _tid ];
        m_heroImage.sprite = AssetBundleManager.Instance.Load< Sprite >( AssetBundleType.ui_heroillust , emotion.HeroImage );
        m_heroName.text = Container< TBL.StringTable.CardManager, TBL.StringTable.Card, int >.GetData( emotion.NameTID ).Name;

        Net.Emoticon _emotionData = UISimbolHero.GetEmotionData( m_tid );
        // The six slot values are summed. For slots 1,1,0,0,1,0 the label reads 3 / 6, and neither
        // the mark nor the block is shown.
        int have_count = _emotionData.slot1 + _emotionData.slot2 + _emotionData.slot3 + _emotionData.slot4 + _emotionData.slot5 + _emotionData.slot6 ;
        transform.Find( "CompletedMark" ).gameObject.SetActive( have_count == 6 );
        transform.FindChild< Text >( "EmotionCount_num"  ).text = have_count.ToString() + " / " + 6;
        transform.Find( "Block" ).gameObject.SetActive( have_count == 0 );
    }
}
