/*
 * Shows one emoticon slot of a hero in the lobby: its image, whether it is owned or new, and, when
 * a currency amount is given, that amount with its currency icon. A click reports the emoticon tid
 * and slot index through m_OnClick_Event, which the owner assigns. SetData initializes lazily, so
 * the button listener is added only once.
 */
using UnityEngine;
using UnityEngine.UI;


using System;
using static Net;
using TBL;
using TBL.StringTable;
using TBL.DataTable;

public class UICell_Emotion_Lobby : MonoBehaviour
{
    public Action< int, int > m_OnClick_Event;
    private int emoticon_tid;
    private int slot_index;
    private Emoticon emoticon;

    private bool is_inited;

    public void InitOnce()
    {
        if( is_inited == true) return;

        transform.FindChild< UISoulzButton >("btn_Area").onClick.AddListener( OnClick_Root );

        is_inited = true;
    }

    public void SetData( int _emoticon_tid, int _slot_index, 
        bool have, bool newGet, int soul_gold, int soul_medal )
    {
        InitOnce();

        this.emoticon_tid = _emoticon_tid;
        this.slot_index = _slot_index;

        var item = TBL.Container< TBL.DataTable.EmotionManager, TBL.DataTable.Emotion, int >.map[ _emoticon_tid ];
        // Index 0 is an empty placeholder, so slot_index 1 to 7 maps directly to Emotion01 to
        // Emotion07. For example, slot_index 3 loads Emotion03.
        string[] banners = new string[]{ "", item.Emotion01, item.Emotion02, item.Emotion03
            , item.Emotion04, item.Emotion05, item.Emotion06, item.Emotion07  };

        transform.Find( "Block" ).gameObject.SetActive( have == false );
        transform.Find( "New" ).gameObject.SetActive( newGet );
        // The AlreadyHave group is shown when either amount is positive. The gold amount uses item
        // 4001 for its icon and the medal amount uses item 4004.
        transform.Find( "AlreadyHave" ).gameObject.SetActive( soul_gold > 0 || soul_medal > 0 );
        transform.FindChild< Image >( "Image_root/Emotion_Image" ).sprite = AssetBundleManager.Instance.Load< Sprite >( AssetBundleType.ui_heroillust, banners[ this.slot_index ] );

        if( soul_gold > 0 )
        {
            var currency = Container< TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int >.GetData( 4001 );
            transform.FindChild< Image >( "AlreadyHave/CurrencyIcon" ).sprite = GameUtil.GetPriceIcon( currency );
            transform.FindChild< Text >( "AlreadyHave/Count_num" ).text = soul_gold.ToString();
        }

        // Both blocks write to the same icon and count. When both amounts are positive, the medal
        // amount is written last and is the one shown.
        if( soul_medal > 0 )
        {
            var currency = Container< TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int >.GetData( 4004 );
            transform.FindChild< Image >( "AlreadyHave/CurrencyIcon" ).sprite = GameUtil.GetPriceIcon( currency );
            transform.FindChild< Text >( "AlreadyHave/Count_num" ).text = soul_medal.ToString();
        }
    }

    private void OnClick_Root()
    {
       if( m_OnClick_Event != null )
       {
           m_OnClick_Event( emoticon_tid, slot_index );
       }
    }
}
