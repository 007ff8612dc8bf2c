/*
 * A level-up popup. It shows the old and new grade icons and up to five options gained across the
 * levels in between. ShowUIHelper opens it, and in the lobby scene also asks for the
 * unlocked-content message. ShowUI fills in the icons and the option lines, then replays the
 * tweens. Closing only works once the close button's tween has finished, and hiding runs the end
 * action passed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.DataTable;

public class UIPopUp_UserLV_Up : UISystemPopupBase
{
    UITweenActivator m_tweenActivator;
    TweenMain m_closeBtnTween;
    List<Text> m_textList = new List<Text>();
    System.Action m_endAction;

    bool m_inited = false;

    public override void InitOnce()
    {
        if (m_inited)
        {
            return;
        }

        // essential
        m_tweenActivator = GetComponent<UITweenActivator>();
        m_tweenActivator.InitOnce();
        // Tweens must not start on enable; ShowUI resets them and plays them forward itself.
        m_tweenActivator.playOnEnable = false;
        m_tweenActivator.ResetToBeginningAll();

        // establish UI

        m_closeBtnTween = transform.FindChild<TweenMain>("Close_button");
        transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(OnClick_Close);

        // Five text slots, Option_text0 to Option_text4; ShowUI caps the collected options at this
        // same count.
        for (int i = 0; i < 5; i++)
        {
            m_textList.Add(transform.FindChild<Text>("NewOptions/Option_text" + i));
        }

        m_TitleTopPanel = CreateTitleTop(transform);
        // The title bar gets only its last callback, which closes the popup.
        m_TitleTopPanel.InitOnce(null, null, null, null, OnClick_Close);

        m_inited = true;
    }

    void OnClick_Close()
    {
        // Clicks before the close button's tween reaches its end are ignored.
        if(m_closeBtnTween.tweenFactor >= 1.0f)
            HideUISelf();
    }

    public static void ShowUIHelper(int _prevLevel, int _level, System.Action _endAction)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_UserLV_Up>(_prevLevel, _level, _endAction);

        if (SoulzMain.IsActiveScene(SceneName.lobby) == true)
        {
            ContentsManager.Instance.ShowUnlockedContentsMessage(() => { return; });
        }
    }

    public override void ShowUI(params object[] _params)
    {
        // InitOnce runs before base.ShowUI, so the tween activator exists before the base show.
        InitOnce();

        base.ShowUI(_params);

        int prevLevel = (int)_params[0];
        int level = (int)_params[1];
        m_endAction = (System.Action)_params[2];

        m_TitleTopPanel.SetData(eTitleMenuID.UserLvUp);

        SingletonDestroy<SoundManager>.Instance.PlaySound("sound_UI_LevelUp");

        var imgStr0 = TableUtil.GetPlayerGradeImagePath(prevLevel);
        transform.FindChild<Image>("PastLV").sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Grade_Icon, imgStr0);

        var imgStr1 = TableUtil.GetPlayerGradeImagePath(level);
        transform.FindChild<Image>("NewLV").sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Grade_Icon, imgStr1);

        // All slots are hidden first, so lines from an earlier show do not remain.
        var i = 0;
        for (i = 0; i < m_textList.Count; i++)
        {
            m_textList[i].gameObject.SetActive(false);
        }
        List<int> idList = new List<int>();

        // Scans each level after prevLevel up to the new level: from 3 to 5 it reads the grades
        // for 4 and 5.
        while (prevLevel < level)
        {
            prevLevel++;

            UserGrade grade = TableUtil.GetPlayerGrade(prevLevel);
            for (int i2 = 0; i2 < 5; i2++)
            {
                // After five options the inner loop stops at once; later levels still run, but
                // they add nothing.
                if (idList.Count >= 5)
                    break;
                // An option ID of 0 is an empty slot, and an ID already collected at a lower level
                // is not shown twice.
                if (grade.AddOption[i2] == 0)
                    continue;
                if (idList.Contains(grade.AddOption[i2]))
                    continue;
                idList.Add(grade.AddOption[i2]);
                // Slots fill in order, so the new option goes into slot count - 1.
                m_textList[idList.Count - 1].gameObject.SetActive(true);
                // The option text is formatted with the HeroTrainGrade of the level being scanned.
                m_textList[idList.Count - 1].text = string.Format(TableUtil.GetString(grade.AddOption[i2]), grade.HeroTrainGrade);
            }
        }

        if (m_tweenActivator != null)
        {
            m_tweenActivator.ResetToBeginningAll();
            m_tweenActivator.PlayForwardAll();
        }
    }

    public override void HideUI()
    {
        base.HideUI();

        // The end action runs after every hide, including hides triggered by the close button.
        if(m_endAction != null)
            m_endAction();
    }
}
