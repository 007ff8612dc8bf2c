/*
 * Shows one icon for a table id, choosing among a skill-book view, an equipment view and a plain
 * item image. SetData looks up the SkillAndItem row, picks the view by the row's kind and loads
 * the sprite through GetItemSprite. The three Set methods can also be called directly with a
 * sprite. Any child part may be missing from the prefab, so InitOnce records only the parts it
 * finds, and the skill and equipment views fall back to the plain image when their root is
 * missing.
 */
using static Net;
using TBL;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DataTable = TBL.DataTable;

public class UISkillEquipItemIconPack : MonoBehaviour
{
    int m_tid;

    GameObject m_EquipRoot; //장비류
    Image m_equipImage;

    Image m_ItemImage;

    GameObject m_SkillRoot; //스킬북
    Image m_SkillImage;
    GameObject m_SkillSpecial;

    GameObject m_Detail_button;


    bool is_inited = false;
    /// <summary>
    /// Every lookup is optional. Missing children stay null, and later steps skip them.
    /// </summary>
    public void InitOnce()
    {
        if (is_inited)
            return;

        if(transform.Find("Equipment") != null)
        {
            m_EquipRoot = transform.Find("Equipment").gameObject;
            m_equipImage = transform.FindChild<Image>("Equipment/ItemImage");
        }

        if(transform.Find("Detail_button") != null)
        {
            m_Detail_button = transform.Find("Detail_button").gameObject;
        }

        if(transform.Find("ItemImage") != null)
        {
            m_ItemImage = transform.FindChild<Image>("ItemImage");            
        }

        if (transform.Find("SkillBook") != null)
        {
            m_SkillRoot = transform.Find("SkillBook").gameObject;
            m_SkillImage = transform.FindChild<Image>("SkillBook/Skill_icon");

            if(transform.Find("SkillBook/Special") != null)
            {
                m_SkillSpecial = transform.Find("SkillBook/Special").gameObject;
            }            
        }


        is_inited = true;
    }

    /// <summary>
    /// An unknown tid returns before InitOnce and leaves the icon as it was. Skill rows with
    /// SkillClass1 equal to 6 also show the Special marker.
    /// </summary>
    public void SetData(int _tid)
    {
        m_tid = _tid;

        TBL.DataTable.SkillAndItem tbl = Container<DataTable.SkillAndItemManager, DataTable.SkillAndItem, int>.GetData(m_tid);
        if (tbl == null)
            return;

        InitOnce();

        if (tbl.IsSkillTid())
        {
            SetSkillImage(GetItemSprite(tbl), tbl.SkillClass1 == 6);
        }
        else if (tbl.IsItemTid())
        {
            SetEquipImage(GetItemSprite(tbl));
        }
        else
        {
            SetItemImage(GetItemSprite(tbl));
        }

    }

    /// <summary>
    /// Plain item view; without an ItemImage child nothing changes. The detail button is shown here
    /// and in the skill view but hidden in the equipment view.
    /// </summary>
    public void SetItemImage(Sprite _sprite)
    {
        InitOnce();

        if( m_ItemImage == null)
        {
            return;
        }
            

        if (m_SkillRoot != null)
        {
            m_SkillRoot.SetActive(false);
        }

        if (m_EquipRoot != null)
        {
            m_EquipRoot.SetActive(false);
        }

        if(m_Detail_button != null)
        {
            m_Detail_button.SetActive(true);
        }

        m_ItemImage.gameObject.SetActive(true);
        m_ItemImage.sprite = _sprite;
        
    }

    /// <summary>
    /// _isLegend toggles the Special marker when that child exists.
    /// </summary>
    public void SetSkillImage(Sprite _sprite, bool _isLegend)
    {
        InitOnce();

        if (m_SkillRoot == null)
        {
            SetItemImage(_sprite);
            return;
        }            

        if (m_EquipRoot != null)
        {
            m_EquipRoot.SetActive(false);
        }

        if (m_Detail_button != null)
        {
            m_Detail_button.SetActive(true);
        }

        if (m_ItemImage != null)
        {
            m_ItemImage.gameObject.SetActive(false);
        }

        m_SkillRoot.SetActive(true);
        m_SkillImage.sprite = _sprite;

        if (m_SkillSpecial != null)
        {
            m_SkillSpecial.SetActive(_isLegend);
        }
            
    }

    public void SetEquipImage(Sprite _sprite)
    {
        InitOnce();

        if (m_EquipRoot == null)
        {
            SetItemImage(_sprite);
            return;
        }

        if (m_SkillRoot != null)
        {
            m_SkillRoot.SetActive(false);
        }

        if (m_ItemImage != null)
        {
            m_ItemImage.gameObject.SetActive(false);
        }

        m_EquipRoot.SetActive(true);

        if (m_Detail_button != null)
        {
            m_Detail_button.SetActive(false);
        }

        m_equipImage.sprite = _sprite;
    }

    /// <summary>
    /// Skill icons load from the skill icon asset bundle and everything else from the item atlas.
    /// The method is static and needs no instance.
    /// </summary>
    public static Sprite GetItemSprite(TBL.DataTable.SkillAndItem _tbl)
    {
        Sprite sprite = null;
        if (_tbl.IsSkillTid())
        {
            sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, _tbl.Icon);
        }
        else
        {
            sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, _tbl.Icon);
        }
        return sprite;
    }
}
