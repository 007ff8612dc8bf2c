/*
 * Keeps an Image's sprite in step with a localized image table row. The component registers with
 * UILocalizeManager for its lifetime and reapplies imageID on enable and start. SetImageLocalize
 * stores the id and loads the sprite from Resources under UI/LocalImage, or from the asset bundle
 * when the row names a bundle tag.
 */
using UnityEngine;
using UnityEngine.UI;

using TBL;
using TBL.StringTable;

// default image
[RequireComponent( typeof( Image ) )]
public class UIImageLocalize : MonoBehaviour {

    public Image imageComponent;
    public int imageID;

    void Awake () {
        UILocalizeManager.Instance.Add( this );
    }
    void OnDestroy () {
        UILocalizeManager.Instance.Remove( this );
    }

    void OnEnable () {
        ResetImageLocalize();
    }
    void Start () {
        ResetImageLocalize();
    }

    public void ResetImageLocalize () {
        this.SetImageLocalize( imageID );
    }

    public void SetImageLocalize ( int _imageID ) {
        imageID = _imageID;
        var tblRes = Container<ImageLocalManager, ImageLocal, int>.GetData( _imageID );
        // An id with no table row leaves the current sprite unchanged, though imageID is still
        // updated.
        if ( tblRes != null ) {
            if ( string.IsNullOrEmpty( tblRes.AssetBundleTag ) ) {
                this.GetImageComp().sprite = Resources.Load<Sprite>( "UI/LocalImage/" + tblRes.Image );
            }
            else {
                AssetBundleType imageBundleType = AssetBundleTypeUtil.FindAssetBundleTypeFromBundleTag( tblRes.AssetBundleTag );
                this.GetImageComp().sprite = AssetBundleManager.Instance.Load<Sprite>( imageBundleType, tblRes.Image );
            }
        }
    }

    public Image GetImageComp () {
        if ( imageComponent == null ) {
            imageComponent = gameObject.GetComponent<Image>();

        }
        if ( imageComponent == null ) {
            return null;
        }
        return imageComponent;
    }
}
