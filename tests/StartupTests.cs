/*
 * Drives the startup sequence through a test host, then checks the loading progress, the loading
 * UI, and the main menu's coins, logo, tip sprite and music.
 */
using Xunit;

public class StartupTests
{
    [Fact]
    public void LoadingBarFillsThenMainMenuShowsCoinsLogoTipAndMusic()
    {
        using var host = new HostRun();
        // The assertions expect one block per wait, in script order.
        string[] blocks = host.Screens("wait 0.7; wait 0.6; wait 3");
        Assert.Contains("slider: LoadingScreen/slider = 0.4", blocks[0]);
        Assert.Contains("ui: LoadingUI", blocks[1]);
        Assert.Contains("ui: MainUI", blocks[2]);
        Assert.Contains("label: MainMenuUI/Coin/DiamondLabel = 901280120", blocks[2]);
        Assert.Contains("object: MainMenuUI/LogoObj", blocks[2]);
        Assert.Contains("sprite: MainMenuUI/CharacterObj/TipsFlag", blocks[2]);
        Assert.Contains("music: bgm_main", blocks[2]);
    }
}
