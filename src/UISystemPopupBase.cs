/// <summary>
/// Abstract marker base; GetUIRootType maps its subclasses to the SystemPopup root and tests it
/// before the others.
/// </summary>
public abstract class UISystemPopupBase : UIBase
{
}
