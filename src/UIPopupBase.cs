/// <summary>
/// Abstract marker base; GetUIRootType maps its subclasses to the Popup root.
/// </summary>
public abstract class UIPopupBase : UIBase
{
}
