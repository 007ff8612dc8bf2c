/*
 * Displays single clan board entries as UI rows. Each subclass of UIClanMessage_Base finds and
 * caches its child Text and Image components once in InitOnce. SetUI then fills those components
 * from the inherited m_boardData record, so InitOnce must run before SetUI. Chat and notice rows
 * show the raw msg text. Donation and system rows instead build their text from a clan
 * string-table template chosen by tid, filled from the comma-separated args field. All rows except
 * system rows also show elapsed time, taken as server time minus created_at.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIClanMessage_Donation : UIClanMessage_Base
{
    
    private Image m_heroIllust;
    private Text m_name;

    private Text m_message;
    private Text m_time;

    private bool isInited = false;

    public override void InitOnce()
    {
        // The flag stops a repeated call from running base.InitOnce again and from searching for
        // the children again.
        if (isInited) return;

        base.InitOnce();

        m_name = transform.FindChild<Text>("UserID");
        m_message = transform.FindChild<Text>("Message");
        m_time = transform.FindChild<Text>("Time");
        m_heroIllust = transform.FindChild<Image>("Hero/HeroImage");

        isInited = true;
    }

    public override void SetUI()
    {
        var type = TBL.Container<TBL.StringTable.ClanManager, TBL.StringTable.Clan, int>.GetData(m_boardData.tid);
        // args must hold at least three comma-separated fields: nickname, hero card id and
        // quantity. For example, "Abc,101,3" shows the nickname Abc and the icon of card 101, and
        // the template receives that card's localized name as {0} and 3 as {1}.
        var args = m_boardData.args.Split(',');
        var nick = args[0];
        // Int32.Parse throws if a field is not a whole number.
        var hero_type_id = Int32.Parse(args[1]);
        var hero_quantity = Int32.Parse(args[2]);
        var hero = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(hero_type_id);
        m_heroIllust.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, hero.Illustration_icon); 
        m_message.text = string.Format(type.Text, TableLocalize.Text_Name(hero), hero_quantity);
        m_name.text = nick;
        // The elapsed time is in seconds. For example, server time 1000 and created_at 940 give
        // 60, which is converted to display text and inserted as the only argument of format
        // string 1000000068.
        var delta = SoulzData.ServerTimeSeconds - m_boardData.created_at;
        m_time.text = string.Format(TableUtil.GetString(1000000068), Util.ConvertSecondTimeToString(delta));
    }
}

public class UIClanMessage_MyMessage : UIClanMessage_Base
{
    private Text m_message;
    private Text m_time;

    private bool isInited = false;

    public override void InitOnce()
    {
        if (isInited) return;

        base.InitOnce();

        m_message = transform.FindChild<Text>("MessageBG/Message");
        m_time = transform.FindChild<Text>("MessageBG/Time");

        isInited = true;
    }

    public override void SetUI()
    {
        // Unlike the donation row, this row shows the message text only, with no nickname.
        m_message.text = m_boardData.msg;
        var delta = SoulzData.ServerTimeSeconds - m_boardData.created_at;
        m_time.text = string.Format(TableUtil.GetString(1000000068), Util.ConvertSecondTimeToString(delta));
    }
}

public class UIClanMessage_Notice : UIClanMessage_Base
{
    private Text m_message;
    private Text m_time;

    private bool isInited = false;

    public override void InitOnce()
    {
        if (isInited) return;

        base.InitOnce();

        m_message = transform.FindChild<Text>("MessageBG/Message");
        m_time = transform.FindChild<Text>("MessageBG/Time");

        isInited = true;
    }

    public override void SetUI()
    {
        m_message.text = m_boardData.msg;
        var delta = SoulzData.ServerTimeSeconds - m_boardData.created_at;
        m_time.text = string.Format(TableUtil.GetString(1000000068), Util.ConvertSecondTimeToString(delta));
    }
}

public class UIClanMessage_OtherMessage : UIClanMessage_Base
{
    private Text m_name;
    private Text m_message;
    private Text m_time;

    private bool isInited = false;

    public override void InitOnce()
    {
        if (isInited) return;

        base.InitOnce();

        // Unlike the other rows, these paths sit under MessageBG, as in the own-message and notice
        // rows.
        m_name = transform.FindChild<Text>("MessageBG/UserID");
        m_message = transform.FindChild<Text>("MessageBG/Message");
        m_time = transform.FindChild<Text>("MessageBG/Time");

        isInited = true;
    }

    public override void SetUI()
    {
        // The sender's nickname comes straight from the board record, not from args.
        m_name.text = m_boardData.nick;
        m_message.text = m_boardData.msg;
        var delta = SoulzData.ServerTimeSeconds - m_boardData.created_at;
        m_time.text = string.Format(TableUtil.GetString(1000000068), Util.ConvertSecondTimeToString(delta));
    }
}

public class UIClanMessage_System : UIClanMessage_Base
{
    private Image m_FG;
    private Image m_BG;

    private Text m_message;

    private bool isInited = false;

    public override void InitOnce()
    {
        if (isInited) return;

        base.InitOnce();

        // This row has no time label, so SetUI never computes an elapsed time.
        m_message = transform.FindChild<Text>("MessageBG/Message");
        m_FG = transform.FindChild<Image>("MessageBG/FG");
        m_BG = transform.FindChild<Image>("MessageBG/Shadow");

        isInited = true;
    }

    public override void SetUI()
    {
        var type = TBL.Container<TBL.StringTable.ClanManager, TBL.StringTable.Clan, int>.GetData(m_boardData.tid);
        var args = m_boardData.args.Split(',');

        // For tid 4 and tid 5, the third arg is read as a string-table id and replaced with that
        // entry's text, so the template shows text rather than a number.
        if (m_boardData.tid == 4)
        {
            var cardID = Int32.Parse(args[2]);
            args[2] = TableUtil.GetString(cardID);
        }
        else if (m_boardData.tid == 5)
        {
            var patID = Int32.Parse(args[2]);
            args[2] = TableUtil.GetString(patID);
        }

        if (args.Length == 0)
        {
            m_message.text = type.Text;
        }
        else
        {
            // The whole array is passed as format arguments, so {0}, {1} and {2} in the template
            // take the args in order.
            m_message.text = string.Format(type.Text, args);
        }
    }
}
