/*
 * Abstract base with no members; GetUIRootType maps its subclasses to the Main root.
 */
using Edelweiss.Coroutine;

public abstract class UIPanelBase : UIBase
{



}
