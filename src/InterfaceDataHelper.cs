/// <summary>
/// Static fields that carry the chosen test from the menu scene to the test scene.
/// </summary>
public static class InterfaceDataHelper {
    public static TestType type;
    public static string testID;
    public static int capIndex = 0;
    public static int questionIndex = 0;
    public static int textIndex;
    public static int setIndex;
    public static bool isNewBook;
}
