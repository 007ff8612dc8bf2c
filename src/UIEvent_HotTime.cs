/*
 * Hot-time event page: a recycling scroller lists SoulzData.hottime_list. ShowUI hides both the
 * list and the empty message, then asks the server for hot-time data. In the callback it shows
 * either the empty message or the list, sized to the received count. SetCellView reads the shared
 * list on every call, so cells reflect whatever the latest response stored.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UIEvent_HotTime : UIEventPageBase {
    private SoulzScrollerController m_scroler = null;

    private bool is_inited = false;

    private List<UICell_ReturnReward> cells = new List<UICell_ReturnReward>();

    public override void InitOnce() {
        if( is_inited == true ) {
            return;
        }

        // The dummy cell, created from the UICell_HotTimeEvent asset, is the template whose
        // LayoutElement.minHeight sets the row height; it must not be null here.
        var goCell_dummy = CreateCell( transform );

        var srcll_rect = transform.FindChild<ScrollRect>( "Contents" );
        m_scroler = srcll_rect.gameObject.AddComponent<SoulzScrollerController>();
        m_scroler.Set( 0, (int)goCell_dummy.GetComponent<LayoutElement>().minHeight, goCell_dummy.gameObject, SetCellView );

        is_inited = true;
    }

    UICell_HotTime CreateCell( Transform _parent ) {
        var obj = AssetBundleManager.Instance.CreateObject( AssetBundleType.ui, "UICell_HotTimeEvent" );
        if( obj == null ) {
            return null;
        }

        obj.SetActive( false );
        obj.transform.SetParent( _parent, false );
        var cell = obj.AddComponent<UICell_HotTime>();

        if( cell != null ) {
            cell.InitOnce();
        }

        return cell;
    }

    public override void ShowUI() {
        InitOnce();

        base.ShowUI();

        // The list and the empty message are both hidden until the response arrives, so content
        // from a previous show is not visible meanwhile.
        transform.Find( "Contents" ).gameObject.SetActive( false );

        var emptyObj = transform.Find( "EmptyEvent" );
        emptyObj.gameObject.SetActive( false );
        var emptyText = transform.Find( "EmptyEvent/NoEvent_text" );
        emptyText.gameObject.SetActive( false );

        Net.Instance.GetHottimeData( () => {

            var hottimeCells = SoulzData.hottime_list;
            // A null or empty list shows the no-event text, formatted from string 1100005022 with
            // string 1100005026.
            if (hottimeCells == null || hottimeCells.Count == 0) {
                transform.Find( "Contents" ).gameObject.SetActive( false );

                var emptyObjCallback = transform.Find( "EmptyEvent" );
                emptyObjCallback.gameObject.SetActive( true );
                var emptyTextCallback = transform.Find( "EmptyEvent/NoEvent_text" );
                emptyTextCallback.gameObject.SetActive( true );
                transform.FindChild<Text>( "EmptyEvent/NoEvent_text" ).text = Util.Format( TableUtil.GetString( 1100005022 ), TableUtil.GetString( 1100005026 ) );
            }
            else {
                transform.Find( "Contents" ).gameObject.SetActive( true );

                var emptyObjCallback = transform.Find( "EmptyEvent" );
                emptyObjCallback.gameObject.SetActive( false );
                var emptyTextCallback = transform.Find( "EmptyEvent/NoEvent_text" );
                emptyTextCallback.gameObject.SetActive( false );

                // The scroller is sized to the received count; any recycled row index beyond it is
                // hidden in SetCellView.
                m_scroler.SetCount( hottimeCells.Count );
            }
        } );


        
    }

    public override void HideUI() {
        base.HideUI();
    }

    void SetCellView( GameObject _Go, int _dataIndex ) {
        var hottimeCells = SoulzData.hottime_list;
        // Returns early without touching the object while the list is not loaded.
        if( _Go == null || hottimeCells == null ) {
            return;
        }

        // Indexes past the end of the current list hide their row.
        if( hottimeCells.Count <= _dataIndex ) {

            _Go.SetActive( false );
            return;
        }

        _Go.SetActive( true );
        var cell = _Go.GetComponent<UICell_HotTime>();

        cell.SetData( hottimeCells[_dataIndex] );
    }
}
