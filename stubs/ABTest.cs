// Stands in for the A/B-test service's client: the group comes from the ABTEST_GROUP environment variable.
using System;
using System.Threading.Tasks;

public static class ABTest
{
    public static Task<bool> IsB() => Task.FromResult(Environment.GetEnvironmentVariable("ABTEST_GROUP") == "B");
}
