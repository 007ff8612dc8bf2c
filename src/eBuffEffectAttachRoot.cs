/// <summary>
/// Three attach roots numbered 0 to 2, with Self as the default zero.
/// </summary>
public enum eBuffEffectAttachRoot : int
{
	Self,
	Squad,
	Hero,
}
