/// <summary>
/// Test numbers start at one (enum value plus one), and UsesRomanianTheme is true for every type
/// except MATE.
/// </summary>
public static class TestTypeUtility
{
    public static int GetTestNumber(this TestType type)
    {
        return (int)type + 1;
    }

    public static bool UsesRomanianTheme(TestType type)
    {
        return type != TestType.MATE;
    }
}
