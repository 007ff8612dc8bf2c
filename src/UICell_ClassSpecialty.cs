/*
 * Builds one selectable class-specialty cell: Create spawns the cell object through the factory,
 * reparents it under the given slot, adds this component and calls InitOnce to cache the icon and
 * selection mark and attach the click callback. SetIcon then loads a sprite from the card atlas,
 * and SetSelect toggles the mark.
 */
using TBL;
using TBL.DataTable;
using TBL.StringTable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 직업 별 지원 클래스 아이템
/// </summary>
public class UICell_ClassSpecialty : MonoBehaviour
{
  private Image m_icon;
  private GameObject m_selectMark;

  private bool m_inited;

  public void InitOnce(UnityAction _clickAction)
  {
    // Guards against adding the same click listener a second time if InitOnce is called again.
    if (this.m_inited)
    {
      return;
    }

    this.m_icon = this.transform.FindChild<Image>("Icon/icon");
    this.m_selectMark = this.transform.Find("Selected").gameObject;
    this.m_selectMark.SetActive(false);

    this.transform.FindChild<UISoulzButton>("btn_area").onClick.AddListener(_clickAction);

    this.m_inited = true;
  }

  public void SetIcon(string _icon)
  {
    this.m_icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, _icon);
  }

  public void SetSelect(bool _active)
  {
    this.m_selectMark.SetActive(_active);
  }

  public static UICell_ClassSpecialty Create(Transform trans, UnityAction _clickAction)
  {
    GameObject go = SoulzFactory.Instance.CreateUIcellObject(trans.parent, "UICell_ClassSpecialty");
    go.SetActive(true);
    // Passing false keeps the object's local position and scale relative to the slot transform
    // instead of preserving its world placement.
    go.transform.SetParent(trans, false);
    UICell_ClassSpecialty cell = go.AddComponent<UICell_ClassSpecialty>();
    cell.InitOnce(_clickAction);

    return cell;
  }
}
