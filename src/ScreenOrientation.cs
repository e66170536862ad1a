/// <summary>
/// Screen layout choice, either crosswise or vertical.
/// </summary>
public enum ScreenOrientation
{
    CrossScreen,
    VerticalScreen,
}
