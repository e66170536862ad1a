// Stand-in for the ApplicationChrome plugin, which sets Android's status and navigation bars: it
// keeps the values the scripts set.
public static class ApplicationChrome
{
    public enum States
    {
        Visible,
        VisibleOverContent,
        TranslucentOverContent,
        Hidden
    }

    public static bool dimmed;
    public static uint statusBarColor;
    public static uint navigationBarColor;
    public static States statusBarState;
    public static States navigationBarState;
}
