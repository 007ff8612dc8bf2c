/*
 * Fills one mail row with a sender icon, title, reward icon and count, and a time text, using a
 * MailData plus the mail, string and item tables. SetData calls InitOnce, so the listener and icon
 * are cached only once. The title is the mail's own title when one is set; otherwise it is the
 * mail-box string, formatted with values parsed from the comma-separated args according to
 * mail_tid. The Get button passes this row to the onClick_Get callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using static Net;


public class UICell_MailList : MonoBehaviour
{
    /// <summary>
    /// Public so the onClick_Get handler can read the mail from the row it receives.
    /// </summary>
    public MailData         mailData;

    public Action<UICell_MailList>     onClick_Get;

    private Image           m_icon;

    private bool            is_inited = false;

    public void InitOnce()
    {
        if ( is_inited )
            return;

        // The flag is set before the lookups, so a later call never repeats them.
        is_inited = true;

        transform.FindChild<UISoulzButton>( "BasicSlot/Get_Button/btn_Area" ).onClick.AddListener( OnClick_Get );
        m_icon = transform.FindChild<Image>( "BasicSlot/SenderIcon/IconImage" );
        // Cleared so no icon shows until SetData sets the sender icon.
        m_icon.sprite = null;
    }

    /// <summary>
    /// A null mail is stored and then returns, leaving the previous texts and icons in place.
    /// </summary>
    public void SetData( MailData mail )
    {
    	InitOnce();
    	
        this.mailData = mail;

        if (mailData == null)
            return;

        string title_name = string.Empty;

        //5 아이템 구매 PG 특수 처리
        //10 뽑기 명성 획득
        //11 에너니 즉시 회복
        //12 스킬 포인트 구매
        //14 트로피 히어로 획득
        //16 기간제 스킬 포인트 구매
        //17 다른 메일 쪽 텍스트 사용
        //19 명예의 자리 순위 보상
        //7001 PG 2일 무료 생성석 보상
        //7002 30일 무료 생성석 보상

        #region MailBox
        if ( mailData.mail_tid == 0 )
        {
            // A mail_tid of 0 is rewritten to 999 on the stored MailData itself before the table
            // lookup.
            mailData.mail_tid = 999;
        }

        // This row supplies both the title format text and the sender icon path used further down.
        var data = TBL.Container<TBL.DataTable.MailBoxManager, TBL.DataTable.MailBox, int>.map[ mailData.mail_tid ];
        // A non-empty title from the mail takes precedence over every table-based format below.
        if ( string.IsNullOrEmpty( mailData.title ) == false )
        {
            title_name = mailData.title;
        }
        else
        {
            string goodsname = string.Empty;
            // When TextID is zero or less, goodsname stays empty and every format below starts
            // from an empty string.
            if ( data.TextID > 0 )
            {
                goodsname = TBL.Container<TBL.StringTable.MailBoxManager, TBL.StringTable.MailBox, int>.map[ data.TextID ].Text;
            }
            
            if(mailData.mail_tid == 5)
            {
            	// Here args holds a single integer, used as a string table id.
            	int _id = Int32.Parse(mailData.args);
            	title_name = Util.Format( goodsname, TableUtil.GetString( _id ) );
            }
            else if( mailData.mail_tid == 10 )
            {
                // Only the first comma field is used for 10; case 11 below also reads the second
                // field as the energy cost.
                string[] _args = mailData.args.Split( ',' );
                int _battleGradeID = Int32.Parse( _args[0] );
                TBL.MatchingTable.BattleGrade _gradeTable = GameUtil.GetBattleGrade( _battleGradeID );
                title_name = Util.Format( goodsname, TableUtil.GetString( _gradeTable.TextString ) );
            }
            else if( mailData.mail_tid == 11 )
            {
                string[] _args = mailData.args.Split( ',' );
                int _battleGradeID = Int32.Parse( _args[0] );
                int _energyRestoreCost = Int32.Parse( _args[1] );
                TBL.MatchingTable.BattleGrade _gradeTable = GameUtil.GetBattleGrade( _battleGradeID );
                title_name = Util.Format( goodsname, TableUtil.GetString( _gradeTable.TextString ), _energyRestoreCost );
            }
            else if( mailData.mail_tid == 12 || mailData.mail_tid == 16 )
            {
                string[] _args = mailData.args.Split( ',' );
                int _itemTID = Int32.Parse( _args[0] );
                TBL.StringTable.SkillAndItem _itemTable = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData( _itemTID );
                title_name = Util.Format( goodsname, _itemTable.Name );
            }
            else if( mailData.mail_tid == 13)
            {
                title_name = Util.Format( goodsname, mailData.args );
            }
            else if( mailData.mail_tid == 14)
            {
                string[] _args = mailData.args.Split( ',' );
                // The first field is zero-based, so "0,..." is shown as 1.
                int _postion = Int32.Parse( _args[0] )+1;
                title_name = Util.Format( goodsname, _postion );
            }
            else if( mailData.mail_tid == 17)
            {
                // Case 17 ignores goodsname and shows the mail-box string whose id is given in
                // args.
                int _id = Int32.Parse(mailData.args);
                title_name = TBL.Container<TBL.StringTable.MailBoxManager, TBL.StringTable.MailBox, int>.map[ _id ].Text;
            }
            else if( mailData.mail_tid == 19 )
            {
                string[] _args = mailData.args.Split( ',' );
                int _postion = Int32.Parse( _args[0] ) + 1;
                title_name = Util.Format( goodsname, _postion );
            }
            else if(mailData.mail_tid == 7001 || mailData.mail_tid ==7002)
            {
                // For 7001 and 7002 the mail_tid itself is used as the item id; the first arg is
                // the amount, which comes before the item name in the format.
                TBL.StringTable.SkillAndItem _itemTable = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData( mailData.mail_tid );
                string[] _args      = mailData.args.Split(',');
                int     _getAmount  = Int32.Parse( _args[0] );
                title_name = Util.Format( goodsname, _getAmount , _itemTable.Name );
            }
            else
            {
                // Any tid not handled above shows the table text without formatting.
                title_name = goodsname;
            }
        }
        #endregion


        m_icon.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.General_Icon, data.SenderIconPath );

        transform.FindChild<Text>( "Text/MailTitle_text" ).text = title_name;
        
        int new_item_tid = mailData.item_tid;

        // Items whose SectionType is 7 show the icon of their CardTID with 4007 as the second
        // argument; all other items use their own tid with 0.
        if( TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.map[ new_item_tid ].SectionType != 7 )
		{
            transform.FindChild<Image>("BasicSlot/AwardIconRoot/Icon").sprite = AssetBundleManager.Instance.GetSprite( AtlasType.Item_Icon, SoulzData.GetMailIconPath( new_item_tid, 0 ) );
        }
       	else
		{
            new_item_tid = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.map[ new_item_tid ].CardTID;
        	transform.FindChild<Image>("BasicSlot/AwardIconRoot/Icon").sprite = AssetBundleManager.Instance.GetSprite( AtlasType.Item_Icon, SoulzData.GetMailIconPath( new_item_tid, 4007 ) );
      }

        transform.FindChild<Text>( "Text/Award_amount" ).text = mailData.item_count.ToString();

        string TIME = TableUtil.GetString(1000000047);
        // expire_time is parsed with DateTime.Parse under the current culture.
        DateTime Time = DateTime.Parse( mailData.expire_time );
        // The day difference is truncated toward zero and made positive, so a past and a future
        // expiry show the same number; for example, 2.7 days ahead gives -2.7, cast to -2, shown
        // as 2.
        string TimeResult = string.Format( TIME, Mathf.Abs( (int)DateTime.Now.Subtract(Time).TotalDays ) );
        {
            // The formatted day text is then inserted into a second format string.
            string result = string.Format(TableUtil.GetString(1100000807),TimeResult);

            Text textObj = null;

            textObj = transform.FindChild<Text>("Text/Time_text");

            textObj.text = result;
        }
    }

    /// <summary>
    /// Passes this row, so the handler can read mailData from it.
    /// </summary>
    public void OnClick_Get()
    {
        onClick_Get(this);
    }
}
