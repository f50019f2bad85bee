// Stand-in for Unity Test Tools' IntegrationTest (the Pass call src/Tests makes): logs the pass, as Unity's does.
public static class IntegrationTest
{
    public static void Pass()
    {
        UnityEngine.Debug.Log("IntegrationTest Pass");
    }
}
