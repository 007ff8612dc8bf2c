/*
 * Each time it is enabled, this object destroys the two cards it made last time and builds fresh
 * card UI under two fixed child roots, using the card IDs set on its fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorial_010 : MonoBehaviour
{
    public int m_card_1_tid;
    public int m_card_2_tid;

    Transform m_card_1_root;
    Transform m_card_2_root;
    UICardBase_N m_card_1;
    UICardBase_N m_card_2;

    bool m_inited;

    void InitOnce()
    {
        if (m_inited)
        {
            return;
        }

        // cache UI object
        m_card_1_root = transform.FindChild<Transform>("Object/Archer/Card_Unit_comp_NX2");
        m_card_2_root = transform.FindChild<Transform>("Object/Archer/Card_Hero_comp_NX2");

        m_inited = true;
    }


    void OnEnable()
    {
        ShowUI();
    }

    void ShowUI()
    {
        InitOnce();
        
        // Old cards are destroyed first, so repeated enables do not stack copies under the roots.
        if (m_card_1 != null)
        {
            m_card_1.DestoryGameObject();
        }

        if (m_card_2 != null)
        {
            m_card_2.DestoryGameObject();
        }

        // A slot whose ID is 0 or below ends up null and stays empty.
        m_card_1 = CreateCard(m_card_1_root, m_card_1_tid);
        m_card_2 = CreateCard(m_card_2_root, m_card_2_tid);
        
    }

    static UICardBase_N CreateCard(Transform _attach_root, int _card_tid)
    {
        if (_card_tid <= 0)
        {
            return null;
        }
        var cardData = SoulzFactory.Instance.CreateCardDataFromClientTable(_card_tid, 1);
        var ui = SoulzFactory.Instance.CreateUICard_Nx2(_attach_root, cardData);
        
        if (ui != null)
        {
            // The new card is forced visible with its deactive and in-deck covers hidden.
            ui.gameObject.SetActive(true);
            ui.m_deactiveCover.SetActive(false);
            ui.m_inDeckCover.SetActive(false);
        }
        return ui;
    }

}
