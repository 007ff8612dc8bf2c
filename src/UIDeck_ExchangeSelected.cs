/*
 * Runs a floating panel that shows a selected card over a deck slot with one action button and an
 * info button. InitOnce creates one card view per category under Card_root and wires the buttons.
 * ShowUI stores the card, the callback and the object to follow, then picks which button and card
 * view are visible. Update keeps the panel on the followed object each frame and hides it when a
 * press lands outside the card area, except while a tutorial is playing.
 */
using System;
using UnityEngine;
using static Net;
using TBL;
using TBL.DataTable;
using TBL.EventTable;

public class UIDeck_ExchangeSelected : MonoBehaviour {
    public enum eButtonType
    {
        Insert,
        Exclude,
        Arena,
        /// <summary>
        /// Remove has the same value as Exclude, so it shows the exclude button.
        /// </summary>
        Remove = Exclude,
    }
    [SerializeField] CardData m_data = null;
    public GameObject m_followObject = null;
    Action<CardData> m_clickData = null;
    GameObject m_insert = null;
    GameObject m_insert_Arena = null;
    GameObject m_exclude = null;

    UICardBase_N m_hero = null;
    UICardBase_N m_unit = null;
    UICardBase_N m_magic = null;
    RectTransform m_root = null;
    UISoulzButton m_insert_Area_btn_Area = null;

    bool m_init = false;
    public void InitOnce()
    {
        if (m_init)
            return;

        Transform root = transform.Find("Card_root");
        m_root = root.GetComponent<RectTransform>();
        m_hero = SoulzFactory.Instance.CreateUICardPrefab_Nx2(root, CardCategory.Hero);
        m_unit = SoulzFactory.Instance.CreateUICardPrefab_Nx2(root, CardCategory.Unit);
        m_magic = SoulzFactory.Instance.CreateUICardPrefab_Nx2(root, CardCategory.Magic);
        m_insert = transform.Find("InsertButton").gameObject;
        m_insert_Arena = transform.Find("InsertButton_Arena").gameObject;
        m_exclude = transform.Find("ExcludeButton").gameObject;

        m_insert_Area_btn_Area = transform.FindChild<UISoulzButton>("InsertButton/btn_Area");
        m_insert_Area_btn_Area.onClick.AddListener(OnClick_Insert);

        transform.FindChild<UISoulzButton>("InsertButton_Arena/btn_Area").onClick.AddListener(OnClick_Insert);
        // All three action buttons call OnClick_Insert, which only passes the card to the
        // callback, so the caller decides what each action means.
        transform.FindChild<UISoulzButton>("ExcludeButton/btn_Area").onClick.AddListener(OnClick_Insert);
        transform.FindChild<UISoulzButton>("InfoButton/btn_Area").onClick.AddListener(OnClick_Info);
        m_init = true;
    }

    public void ShowUI(GameObject _parant, CardData _cardData, eButtonType _buttonType, Action<CardData> _clickData)
    {
        InitOnce();

        m_data = _cardData;
        m_clickData = _clickData;
        m_followObject = _parant;

        // The fields are set before this check, so a null card clears m_data and the callback, and
        // the panel's visibility stays as it was.
        if (m_data == null)
            return;

        gameObject.SetActive(true);
        m_insert.SetActive(_buttonType == eButtonType.Insert);
        m_insert_Arena.SetActive(_buttonType == eButtonType.Arena);
        m_exclude.SetActive(_buttonType == eButtonType.Exclude);


        // A category outside these three leaves all card views hidden.
        CardCategory cardType = DefineValue.GetCardCategory(m_data.tid);
        m_hero.gameObject.SetActive(cardType == CardCategory.Hero);
        m_unit.gameObject.SetActive(cardType == CardCategory.Unit);
        m_magic.gameObject.SetActive(cardType == CardCategory.Magic);
        switch (cardType)
        {
            case CardCategory.Hero:
                m_hero.SetData(m_data);
                break;
            case CardCategory.Unit:
                m_unit.SetData(m_data);
                break;
            case CardCategory.Magic:
                m_magic.SetData(m_data);
                break;
        }
    }

    public CardData GetData()
    {
        return m_data;
    }
    public void OnClick_Insert()
    {
        if (m_data == null)
            return;

        //해당 함수의 기능은 선택내 용을 넘겨만 주면 된다.
        if (m_clickData != null)
            m_clickData(m_data);
    }

    public void OnClick_Info()
    {
        if (m_data == null)
            return;

        UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.DeckPanel,m_data.tid, m_data);
    }

    /// <summary>
    /// Returns the insert button's hit area cached by InitOnce, so it is null before InitOnce runs.
    /// </summary>
    public UISoulzButton GetInsertButton()
    {
        return m_insert_Area_btn_Area;
    }
   
	private void Update () {

        if (m_followObject != null)
        {
            transform.position = m_followObject.transform.position;
        }

        if (Util.GetPointDown() && m_root != null)
        {
            Camera cam = SoulzMain.Instance.GetUICamera();
            if (cam == null)
                return;

            // While a tutorial is playing, presses outside the card do not close the panel.
            if (TutorialManager.Instance.IsPlaying())
                return;


            Vector2 pos = Util.GetPointPosition();
            // The UI camera is used to test the screen point against Card_root. Any press outside
            // that rect hides the panel.
            if (RectTransformUtility.RectangleContainsScreenPoint(m_root, pos, cam) == false)
            {
                gameObject.SetActive(false);
            }
        }

    }

    
}
