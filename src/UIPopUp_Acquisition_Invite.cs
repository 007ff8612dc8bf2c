/*
 * Shows an invite popup whose layout depends on the share type passed as the first ShowUI
 * parameter: a QR-code image, or a text link. InitOnce caches the child widgets and wires the
 * buttons on first use. ShowUIHelper opens the popup through UIManager, which passes the type on
 * to ShowUI. ShowUI then chooses which image, text and button roots are visible.
 */
using static Net;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

using NLib;

//---------------------------------------------------
public class UIPopUp_Acquisition_Invite : UIPopupBase
{
    //
    eHiveAcquisitionShareType m_type;

    byte[] m_qrcodeBytes;

    //
    Image m_QRCodeImage;
    Text m_inviteCommonLinkText;

    //
    GameObject m_saveBtnRoot;
    GameObject m_shareBtnRoot;

    //
    bool m_inited = false;

    public UIPopUp_Acquisition_Invite() { }

    public override void InitOnce()
    {
        // ShowUI calls InitOnce on every open, so this guard keeps each button from getting
        // another listener on every open.
        if (m_inited == true) return;

        //
        m_QRCodeImage = transform.FindChild<Image>("QRCodeImage");
        m_inviteCommonLinkText = transform.FindChild<Text>("InviteCommonLink/Text");
        m_inviteCommonLinkText.text = string.Empty;
        transform.FindChild<Text>("InviteHivemsgLink/Text").gameObject.SetActive(false);

        //
        transform.FindChild<UISoulzButton>("BlockButton").onClick.AddListener(OnClick_Block);

        //
        m_saveBtnRoot = transform.Find("Buttons/SaveButton").gameObject;
        transform.FindChild<UISoulzButton>("Buttons/SaveButton/btn_Area").onClick.AddListener(OnClick_Save);

        //
        m_shareBtnRoot = transform.Find("Buttons/ShareButton").gameObject;
        transform.FindChild<UISoulzButton>("Buttons/ShareButton/btn_Area").onClick.AddListener(OnClick_Share);

        //
        m_inited = true;
    }

    public static void ShowUIHelper(eHiveAcquisitionShareType _type)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_Acquisition_Invite>(_type);
    }

    public override void ShowUI(params object[] _params)
	{
        InitOnce();

        //
		base.ShowUI(_params);

        //
        m_type = (eHiveAcquisitionShareType)_params[0];
        // qrcodeSave and LINE show the QR image with only the Share button. Every other type shows
        // the text link with both Save and Share.
        if(m_type == eHiveAcquisitionShareType.qrcodeSave ||
            m_type == eHiveAcquisitionShareType.LINE)
        {
            m_QRCodeImage.gameObject.SetActive(true);
            m_inviteCommonLinkText.gameObject.SetActive(false);

            m_saveBtnRoot.SetActive(false);
            m_shareBtnRoot.SetActive(true);
        }
        else
        {
            m_QRCodeImage.gameObject.SetActive(false);
            m_inviteCommonLinkText.gameObject.SetActive(true);

            m_saveBtnRoot.SetActive(true);
            m_shareBtnRoot.SetActive(true);
        }
    }

    void SetQRCode(byte[] _hexToBytes)
    {
        // Null input clears the sprite, so an earlier code does not stay on screen.
        if(_hexToBytes == null)
        {
            m_QRCodeImage.sprite = null;
            return;
        }

        // LoadImage resizes the 1x1 placeholder to the decoded image's size, so the rect below
        // covers the whole image.
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(_hexToBytes);
        texture.Apply();
        Sprite code = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2((texture.width / 2), (texture.height / 2)), 100);
        m_QRCodeImage.sprite = code;
    }

    void OnClick_Block()
    {
        HideUISelf();
    }

    void OnClick_Save()
    {
    }

    void OnClick_Share()
    {
    }
}
