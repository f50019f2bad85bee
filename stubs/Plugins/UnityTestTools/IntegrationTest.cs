// Stand-in for Unity Test Tools' IntegrationTest (the Pass call src/Tests makes), recording passes for a test to read.
public static class IntegrationTest
{
    /// <summary>Stand-in only: how many times Pass was called since the last EngineLoop.Reset.</summary>
    public static int PassCount;

    static IntegrationTest()
    {
        UnityEngine.EngineLoop.Resetting += () => PassCount = 0;
    }

    public static void Pass()
    {
        PassCount++;
    }
}
