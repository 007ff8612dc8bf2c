/// <summary>
/// Holds a coupon result: an integer code, zero by default, and a message, empty by default.
/// </summary>
public class HiveEngagementCoupon
{
	public int code;
	public string message = string.Empty;
}
