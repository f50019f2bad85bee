// Stand-in for Unity Test Tools' IntegrationTest (the Pass call src/Tests makes), recording passes for a test to read.
public static class IntegrationTest
{
    /// <summary>Stand-in only: how many times Pass was called; a test sets it to 0 before it runs.</summary>
    public static int PassCount;

    public static void Pass()
    {
        PassCount++;
    }
}
