using Xunit;

/// <summary>
/// Start-up: the two splashes, then the title's data load that leads to the world map.
/// </summary>
public class SplashTests : GameTest
{
    [Fact]
    public void SplashesFadeInTurnThenTheTitleLoads()
    {
        string o = Start(false) + Play("show");
        Assert.Contains("GoogleSplash [splash_google]", o);
        o = Play("wait 1.6", "show");
        Assert.DoesNotContain("GoogleSplash", o);
        Assert.Matches("StudioSplash \\[splash_studio\\] alpha=0\\.\\d", o);
        Assert.DoesNotContain("scene Title", o);
        Assert.Contains("scene Title", Play("wait 2"));
    }

    [Fact]
    public void TitleLoadsTheTablesThenTheMap()
    {
        // A table saved in the data folder winning over the shipped one: ServiceTests' table export.
        string o = Start(false) + Play("wait 3.35", "show Title");
        Assert.Contains("scene Title", o);
        Assert.DoesNotContain("scene WORLD", o);
        Assert.Matches("LoadingBar value=0\\.\\d", o);
        Assert.Contains("scene WORLD", Play("wait 4"));
        Assert.True(CharacterStats.isLoad && SkillDataStats.isLoad && EnemyStats.isLoad && RespawnData.isLoad && WeaponData.isLoad && RewardStats.isLoad);
        Assert.Equal(100, RespawnData.dataWaves.Count);
    }
}
