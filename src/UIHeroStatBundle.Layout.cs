/*
 * Holds one stat row's two labels; SetText finds them lazily, activates the row and fills
 * whichever of the two labels exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroStatBundle : MonoBehaviour {
    private Text m_Current_num;
    private Text m_UpData_Up_num;

    private bool m_inited;

    public void InitOnce () {
        if ( m_inited ) {
            return;
        }

        // Each label is optional: a missing child leaves its field null and SetText skips it.
        if ( this.transform.Find( "Current_num" ) != null ) {
            m_Current_num = transform.FindChild<Text>( "Current_num" );
        }

        if ( this.transform.Find( "UpData/Up_num" ) != null ) {
            m_UpData_Up_num = transform.FindChild<Text>( "UpData/Up_num" );
        }

        m_inited = true;
    }

    public void SetText ( string _cur, string _next ) {
        this.InitOnce();

        base.gameObject.SetActive( true );

        if ( m_Current_num != null ) {
            m_Current_num.text = _cur;
        }

        if ( m_UpData_Up_num != null ) {
            m_UpData_Up_num.text = _next;
        }
    }
}
