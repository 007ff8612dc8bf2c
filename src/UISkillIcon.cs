/// <summary>
/// Adds no members of its own; all behavior comes from UIIconBase.
/// </summary>
public class UISkillIcon : UIIconBase
{    
}
