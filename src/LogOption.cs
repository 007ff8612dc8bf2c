/// <summary>
/// A flags enum with no named members, so every value comes from a cast or the default zero.
/// </summary>
[System.Flags]
public enum LogOption : int
{
}
