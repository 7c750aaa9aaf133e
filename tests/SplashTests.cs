using Xunit;

public class SplashTests : GameTest
{
    [Fact]
    public void SplashGoesToTitleAndTheDataLoadReachesTheWorld()
    {
        string output = Start();
        Assert.Contains("scene Title", output);
        Assert.Contains("scene WORLD", output);
        Assert.True(CharacterStats.isLoad);
    }
}
