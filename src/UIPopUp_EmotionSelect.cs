/*
 * Emoticon picker used during a battle, which also displays emoticons sent by either player.
 * ResetUI rebuilds six cells from the user's selected emoticon set, combining the server record
 * (which slots are usable) with the table (icon and background colour), and leaves the grid
 * hidden. Toggle shows or hides the grid with fade tweens. Picking a usable cell closes the grid
 * and sends its 1-based slot to the battle server, while UseEmoticon shows a received emoticon on
 * the sender's side and a timed Invoke clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_EmotionSelect : UIPanelBase
{
    bool m_Inited;
    TBL.DataTable.Emotion tbl;
    List<GameObject> emoticonList = new List<GameObject>();
    private Transform emoticonGrid;
    private Transform Emotion_root;
    private bool toggle;

    public override void InitOnce()
    {
        if (m_Inited)
            return;

        m_Inited = true;

        transform.FindChild<UISoulzButton>("Emotion_Grid/EmotionClose/btnArea").onClick.AddListener(() =>
        {
            Toggle();
        });

        ResetUI();
    }

    public override void ResetUI()
    {
        base.ResetUI();

        // Old cells are destroyed before rebuilding so repeated resets don't stack extra cells in
        // the grid.
        emoticonList.ClearAndDestroy();

		//서버 
		Net.Emoticon serverdata = SoulzData.mainData.t_emoticon[SoulzData.mainData.t_user.select_emoticon];
		//TBL
        tbl = TBL.Container<TBL.DataTable.EmotionManager, TBL.DataTable.Emotion, int>.map[SoulzData.mainData.t_user.select_emoticon];
        emoticonGrid = transform.Find("Emotion_Grid");
		int[] serverDataList = new int[]{
			serverdata.slot1, serverdata.slot2, serverdata.slot3,
			serverdata.slot4, serverdata.slot5, serverdata.slot6 };
        string[] tblIconNameList = new string[]{
			tbl.Emotion01, tbl.Emotion02, tbl.Emotion03,
			tbl.Emotion04, tbl.Emotion05, tbl.Emotion06 };
        string[] tblBGColorList = new string[]{
				tbl.BGColor01, tbl.BGColor02, tbl.BGColor03,
			tbl.BGColor04, tbl.BGColor05, tbl.BGColor06 };

        for (int i = 0; i < 6; i++)
        {
            GameObject node = SoulzFactory.Instance.CreateUIcellObject(emoticonGrid, "UICell_Emotion");
            node.SetActive(true);
            node.transform.FindChild<Image>("Image_root/Emotion_Image").sprite =
				AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_heroillust, tblIconNameList[i]);
            node.transform.FindChild<Image>("BG").color =  Util.GetColor(tblBGColorList[i]);
			// Slots with a server value of 0 or less get the Block overlay and no click listener.
			if(serverDataList[i] > 0)
			{
				// Copying the loop counter gives each listener its own value. Capturing i directly
				// would make every button use the value i holds after the loop ends.
				int index = i;
				node.transform.FindChild<UISoulzButton>("btn_Area").onClick.AddListener(() =>
				{
					// Slots are sent numbered from 1, so the third cell (i = 2) sends 3.
					SelectEmoticon(index + 1);
				});
			}
			else
			{
				node.transform.Find("Block").gameObject.SetActive(true);	// Lock
			}
            emoticonList.Add(node);
        }
        emoticonGrid.gameObject.SetActive(false);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);
    }

    private void SelectEmoticon(int index)
    {
        Toggle();
        BattleNet.Instance.UseEmoticonReq(index);
    }

    public void UseEmoticon(int select_emoticon, int emoticon_team, int emoticon_index)
    {
        tbl = TBL.Container<TBL.DataTable.EmotionManager, TBL.DataTable.Emotion, int>.map[select_emoticon];
        // Entry 0 is empty so that emoticon_index lines up with 1-based slot numbers: index 1
        // picks Emotion01Prefab and index 7 picks Emotion07Prefab. Any index of 8 or above returns
        // before anything is shown.
        string[] prefabNames = new string[] { string.Empty, tbl.Emotion01Prefab, tbl.Emotion02Prefab, tbl.Emotion03Prefab, tbl.Emotion04Prefab, tbl.Emotion05Prefab, tbl.Emotion06Prefab, tbl.Emotion07Prefab };

        if (prefabNames.Length <= emoticon_index) return;

        string parentName = "pk";
        // Emoticons from the local player's team go to the A root, and all others go to the B
        // root.
        if (BattlenetController.Instance.m_myUser.Team == emoticon_team)
        {
            parentName = "PlayerA_Emotion_root";
        }
        else
        {
            parentName = "PlayerB_Emotion_root";
        }
        Emotion_root = transform.Find(parentName);
        // Clearing first means a new emoticon replaces the one still showing on that side.
        UIBase.RemoveChildren(Emotion_root);

        GameObject go = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui_Emotion, prefabNames[emoticon_index]);
        go.transform.SetParent(Emotion_root, false);

        UnityEngine.UI.TweenCGAlpha tccga = transform.FindChild<UnityEngine.UI.TweenCGAlpha>(parentName);
        tccga.delay = tbl.DurationLimit; //지속 시간
        tccga.ResetToBeginning();
        tccga.PlayForward();

        // The emoticon is removed once the fade has had time to finish. For example, with a
        // DurationLimit of 2 and a tween duration of 0.5, OffPreview runs 2.5 seconds later.
        // Cancelling first lets the latest emoticon restart the timer.
        float off = tbl.DurationLimit + tccga.duration;
        this.CancelInvoke("OffPreview");
        this.Invoke("OffPreview", off);
    }

    private void OffPreview()
    {
        // Emotion_root is set to null after removal, so a second call does nothing.
        if (Emotion_root == null) return;

        UIBase.RemoveChildren(Emotion_root);
        Emotion_root = null;
    }

    public void Toggle()
    {
        Toggle(!toggle);
    }

    public void Toggle(bool _active)
    {
        toggle = _active;


		// 해당 오브젝트들에 어니매이션들 처리들을 시켜준다.
		emoticonGrid.gameObject.SetActive(toggle);
		UnityEngine.UI.TweenCGAlpha[] cgalpha = emoticonGrid.GetComponentsInChildren<UnityEngine.UI.TweenCGAlpha>();
		foreach(UnityEngine.UI.TweenCGAlpha cg in cgalpha)
		{
			cg.ResetToBeginning();
			cg.PlayForward();
		}
    }

    public bool isActiveEmoticonList()
    {
        return emoticonGrid.gameObject.activeSelf;
    }

    public bool GetPointOverEmotionCard(Vector2 _point)
    {
        // Only checked while the grid is open. The UI camera is used to test the screen point
        // against each cell's rect.
        if (!isActiveEmoticonList()) return false;

        Camera cam = SoulzMain.Instance.GetUICamera();
        foreach(GameObject go in emoticonList)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(XExtentions.GetRectTransform(go), _point, cam))
            {
                return true;
            }

        }
        return false;
    }

    public override void OnEscapeKeyPress()
    {
    }

    /// <summary>
    /// Escape handling is switched off for this panel, and OnEscapeKeyPress does nothing.
    /// </summary>
    public override bool CanEscapeKeyPress()
    {
        return false;
    }

}
