/*
 * Shows a hero's grade icon: SetTier looks the tier up in the hero grade table and, when a row
 * exists and the image was found, sets the sprite from the general icon atlas.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroTier : MonoBehaviour {
    private Image m_GradeRoman;
    private bool m_Inited;

    public void InitOnce () {
        if ( m_Inited ) {
            return;
        }
        m_GradeRoman = transform.FindChild<Image>( "HeroGrade_roman" );

        m_Inited = true;
    }

    public void SetTier ( int _tier ) {
        this.InitOnce();

        var tblGrade = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData(_tier);
        if ( tblGrade == null ) {
            return;
        }

        if ( m_GradeRoman != null ) {
            m_GradeRoman.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.General_Icon, tblGrade.GradeIcon );
        }

    }
}
