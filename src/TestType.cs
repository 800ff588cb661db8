/// <summary>
/// Quiz disciplines; the order gives the test number, so ROMANA is "Test1".
/// </summary>
public enum TestType
{
    ROMANA,
    SCRIS,
    MATE
}
