/// <summary>
/// A single effect entry, whose value is 0, the default.
/// </summary>
public enum eEffectTable : int
{
	EFT_CrossBowCounterLanding,
}
