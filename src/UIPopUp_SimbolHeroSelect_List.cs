/*
 * Shows one emoticon set's slots in a popup, marking owned slots and slots whose value differs
 * from the player's saved record, and lets the player make that set current. ShowUIHelper passes
 * its arguments in the order ShowUI casts them from _params. The stored callback is answered true
 * after a successful change, or false when HideUI runs while it is still pending. Tapping a slot
 * plays its preview, which hides itself on a timer.
 */
using System;
using TBL;
using TBL.DataTable;
using TBL.StringTable;
using UnityEngine;
using UnityEngine.UI;
using ContainerEmotion = TBL.Container<TBL.DataTable.EmotionManager, TBL.DataTable.Emotion, int>;
using ContainerCard = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>;

public class UIPopUp_SimbolHeroSelect_List : UIPopupBase
{
    Net.Emoticon newEmo;
    int slot_index, gold_get, medal_get;
    System.Action<bool> callback;

    bool m_inited = false;
    /// <summary>
    /// Runs once; Close and Confirm both just hide the popup.
    /// </summary>
    public override void InitOnce()
    {
        if (m_inited)
            return;

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Close_button/btnArea").onClick.AddListener(HideUI_Process);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "MenuGrid/Cconfirm/btnArea").onClick.AddListener(HideUI_Process);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "MenuGrid/Change/btnArea").onClick.AddListener(OnChange);

        m_inited = true;
    }

    public static void ShowUIHelper(Net.Emoticon emo, int slot_index, int gold_get, int medal_get, Action<bool> _callback)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_SimbolHeroSelect_List>(emo, slot_index, gold_get, medal_get, _callback);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);
        newEmo = (Net.Emoticon)_params[0];
        slot_index = (int)_params[1];
        gold_get = (int)_params[2];
        medal_get = (int)_params[3];
        callback = (System.Action<bool>)_params[4];

        // A set with no saved record is compared against a freshly constructed record.
        Net.Emoticon oldEmo = null;
        if (SoulzData.mainData.t_emoticon.ContainsKey(newEmo.tid))
        {
            oldEmo = SoulzData.mainData.t_emoticon[newEmo.tid];
        }
        else
        {
            oldEmo = new Net.Emoticon();
        }

        // Index 0 is padding so slot numbers 1 to 6 index the arrays directly.
        int[] isGeted = new int[] { 0, newEmo.slot1, newEmo.slot2, newEmo.slot3, newEmo.slot4, newEmo.slot5, newEmo.slot6 };
        int[] prevGeted = new int[] { 0, oldEmo.slot1, oldEmo.slot2, oldEmo.slot3, oldEmo.slot4, oldEmo.slot5, oldEmo.slot6 };

        var emo = ContainerEmotion.map[newEmo.tid];

        Transform cellRoot = transform.Find("EmotionCell_grid");
        RemoveChildren(cellRoot);
        int count = 0;

        // count adds each slot's stored value; gold and medal amounts go only to the cell whose
        // number equals slot_index, so passing 0 gives every cell zero.
        for (int i = 1; i <= emo.TotalCount; i++)
        {
            count += isGeted[i];

            var cell = SoulzFactory.Instance.CreateUICell_Emotion_Lobby(cellRoot);
            cell.SetData(newEmo.tid, i, (isGeted[i] > 0), isGeted[i] != prevGeted[i], 
                (slot_index != i) ? 0 : gold_get, (slot_index != i) ? 0 : medal_get);
            cell.m_OnClick_Event = OnPreview;
        }

        SoulzUnityExtention.FindChild<Text>(transform, "HeroName_text").text = ContainerCard.map[emo.NameTID].Name;
        SoulzUnityExtention.FindChild<Text>(transform, "CurrentCount_num").text = count + " / " + 6;

        // Change is offered only when the summed slot values are above zero.
        transform.Find("MenuGrid/Change").gameObject.SetActive(count > 0);
    }

    void OnChange()
    {
        // Re-choosing the current set makes no server call.
        if (newEmo.tid == SoulzData.mainData.t_user.select_emoticon)
        {
            HideUI_Process();
        }
        else
        {
            Net.Instance.ChangeEmoticon(newEmo.tid, () =>
            {
                if (callback != null)
                {
                    // Nulled after answering true so HideUI cannot answer false for the same
                    // showing.
                    callback(true);
                    callback = null;
                }

                HideUI_Process();
            });
        }
    }

    void OnPreview(int tid, int slot_index)
    {
        Emotion emo = ContainerEmotion.map[tid];
        // Index 0 is padding so slot numbers map directly onto the seven prefab names.
        string[] prefabNames = new string[] { string.Empty, emo.Emotion01Prefab, emo.Emotion02Prefab, emo.Emotion03Prefab, emo.Emotion04Prefab, emo.Emotion05Prefab, emo.Emotion06Prefab, emo.Emotion07Prefab};

        transform.Find("Preview").gameObject.SetActive(true);

        Transform emotionRoot = transform.Find("Preview/Emotion_root");
        RemoveChildren(emotionRoot);
        GameObject emoObj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui_Emotion, prefabNames[slot_index]);
        emoObj.transform.SetParent(emotionRoot, false);

        // Cancels a pending hide from an earlier preview so it cannot close this one early.
        CancelInvoke("OffPreview");

        var tween = SoulzUnityExtention.FindChild<TweenCGAlpha>(transform, "Preview");
        tween.delay = emo.DurationLimit;
        tween.ResetToBeginning();
        tween.PlayForward();

        // The hide waits for the fade's DurationLimit delay plus its duration; for example 2 and
        // 0.5 hide the preview after 2.5 seconds.
        float delay = emo.DurationLimit + tween.duration;
        Invoke("OffPreview", delay);
    }

    void OffPreview()
    {
        transform.Find("Preview").gameObject.SetActive(false);
    }

    private void HideUI_Process()
    {
        base.HideUISelf();
    }

    /// <summary>
    /// Stops and hides any preview, answers a still pending callback with false, then deactivates
    /// the popup.
    /// </summary>
    public override void HideUI()
    {
        CancelInvoke("OffPreview");
        OffPreview();

        if (callback != null)
        {
            callback(false);
            callback = null;
        }

        gameObject.SetActive(false);
    }
}
