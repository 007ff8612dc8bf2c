/*
 * Base for skill and item icons. InitOnce finds the optional level frame, glow and special marker
 * children and the required icon image, named Icon or icon. SetIcon loads the sprite from the
 * skill icon bundle by table row and toggles the frame and marker, and SetEmptyIcon clears icon
 * and marker.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL.DataTable;
using TBL.StringTable;
public abstract class UIIconBase : MonoBehaviour {

    private Image m_LevelFG;
    private Image m_LevelFG_glow;
    private Image m_Icon;
    private GameObject m_special;
    private bool m_Inited;

    public void InitOnce () {
        if ( m_Inited ) {
            return;
        }

        // Find component
        if ( transform.Find( "LevelFG" ) != null ) {
            m_LevelFG = transform.FindChild<Image>( "LevelFG" );
        }
        if ( transform.Find( "LevelFG_glow" ) != null ) {
            m_LevelFG_glow = transform.FindChild<Image>( "LevelFG_glow" );
        }


        var iconTrans = this.transform.Find( "Icon" );
        if ( iconTrans == null ) {
            iconTrans = this.transform.Find( "icon" );
        }

        // With neither Icon nor icon present iconTrans is null and this line throws.
        m_Icon = iconTrans.GetComponent<Image>();
        if (this.transform.Find( "Special" )) {
            m_special = this.transform.Find( "Special" ).gameObject;
        }

        m_Inited = true;
    }
    public void SetIcon ( int _tid, int _level = 0, bool _showLevelFg = false ) {
        this.InitOnce();

        Sprite foundIcon = null;

        var tblRes = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData( _tid );
        if ( tblRes != null ) {
            foundIcon = AssetBundleManager.Instance.Load<Sprite>( AssetBundleType.ui_skillicon, tblRes.Icon );
        }

        // A tid with no table row sets a null sprite, clearing any previous icon.
        m_Icon.sprite = foundIcon;

        if ( m_special != null ) {
            // The special marker shows only for table rows with SkillClass1 equal to 6.
            m_special.SetActive( tblRes != null && tblRes.SkillClass1 == 6 );
        }

        if ( _showLevelFg ) {
            // The frame and its glow get the same sprite, chosen from the level.
            Sprite gradeSprt = GameUtil.GetSkillGradeFg( _level );

            if ( m_LevelFG != null ) {
                m_LevelFG.gameObject.SetActive( true );
                m_LevelFG.sprite = gradeSprt;
            }

            if ( m_LevelFG_glow != null ) {
                m_LevelFG_glow.gameObject.SetActive( true );
                m_LevelFG_glow.sprite = gradeSprt;
            }
        }
        else {
            if ( m_LevelFG != null ) {
                m_LevelFG.gameObject.SetActive( false );
            }

            if ( m_LevelFG_glow != null ) {
                m_LevelFG_glow.gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Does not call InitOnce, so before the first SetIcon both fields are null and nothing
    /// changes; the level frames are left as they are.
    /// </summary>
    public void SetEmptyIcon () {
        if ( m_Icon != null ) {
            m_Icon.sprite = null;
        }

        if ( m_special != null ) {
            m_special.SetActive( false );
        }
    }
}
[System.Serializable]
public class UIImageDummy : Image {

}
