/// <summary>
/// Two-state values, first or second, for the beauty and frog settings.
/// </summary>
public enum BeautyStatus
{
    BeautyFirst,
    BeautySecond,
}
public enum FrogStatus
{
    FrogFirst,
    FrogSecond,
}
