/*
 * Runs the menu and loading scenes through the host's text commands, then checks saved
 * PlayerPrefs, UI state and the current scene name. Each test starts from a reset engine and runs
 * Host.Start plus one frame, so the menu's setup is done before any call. Unlocked treats a level
 * button as open when its lock object is hidden and its image takes raycasts.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Menu : Play
{
    /// <summary>
    /// Both conditions must hold, so a button that hides its lock but ignores clicks still counts
    /// as locked.
    /// </summary>
    static bool Unlocked(int button) => !Get<BtnLevel>("Level" + button).lockObject.activeSelf && Get<Image>("Level" + button).raycastTarget;

    [Fact]
    public void LoadingUIFillsItsBarInAHundredStepsThenLoadsTheLoadingScene()
    {
        Host.Start();
        Do("frames 1", "call LoadingUI StartLoading", "frames 99");
        // Ninety-nine frames after StartLoading the bar is just short of full and the scene is
        // still Menu; five more frames are enough to switch to Loading.
        Assert.InRange(Get<Image>("LoadingUIBar").fillAmount, 0.98f, 0.9999f);
        Assert.Equal("Menu", Engine.SceneName);
        Do("frames 5");
        Assert.Equal("Loading", Engine.SceneName);
    }

    [Fact]
    public void MenuOpensWithCoinsAndTheSavedProgressAndBackToMapShowsTheMap()
    {
        // Saved level 8 with Map set to 1 opens the level-select panel instead of the main panel,
        // and Map is cleared back to 0.
        PlayerPrefs.SetInt("Level", 8);
        PlayerPrefs.SetInt("Map", 1);
        Host.Start();
        Do("frames 1");
        var menu = Get<MenuController>("MenuController");
        Assert.Equal("10", menu.CoinText.text);
        Assert.True(Unlocked(8));
        Assert.False(Unlocked(9));
        // At level 8 the season buttons read unlocked, yellow and locked, and the shield takes
        // colour index 1.
        Assert.Equal(new[] { "UnLockBtn", "YellowBtn", "LockBtn" }, menu.SeasonsBtn.Select(s => s.sprite.name));
        Assert.Equal(menu.ShieldColors[1], menu.ShieldMat.color);
        Assert.True(menu.SelectLvlPnl.activeSelf);
        Assert.False(menu.MenuPnl.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Map"));
    }

    [Fact]
    public void AFreshMenuUnlocksTheFirstLevelOnlyAndUnLockAllLevelUnlocksEvery()
    {
        Host.Start();
        Do("frames 1");
        Assert.True(Unlocked(1));
        Assert.False(Unlocked(2));
        Do("call MenuController UnLockAllLevel");
        // Unlocking all opens every button from 1 to 18 and saves 18 as the reached level.
        Assert.True(Enumerable.Range(1, 18).All(Unlocked));
        Assert.Equal(18, PlayerPrefs.GetInt("Level"));
    }

    [Fact]
    public void ChoosingALevelLoadsTheLoadingSceneAndThenTheLevelsSeason()
    {
        Host.Start();
        // Button Level3 ends up stored as LoadLevel 4, and the loading bar fills before the season
        // loads.
        Do("frames 1", "call MenuController SetLevel Level3", "call MenuController OpenLevel", "frames 1");
        Assert.Equal("Loading", Engine.SceneName);
        Do("frames 2");
        Assert.True(Get<Image>("LoadingBar").fillAmount > 0);
        Do("frames 2");
        Assert.Equal("Season1", Engine.SceneName);
        Assert.Equal(4, PlayerPrefs.GetInt("LoadLevel"));
    }

    /// <summary>
    /// The cases sit on both sides of each boundary: 7 and 8 split Season1 from Season2, 13 and 14
    /// split Season2 from Season3, and 0 returns to the menu.
    /// </summary>
    [Theory]
    [InlineData(7, "Season1")]
    [InlineData(8, "Season2")]
    [InlineData(13, "Season2")]
    [InlineData(14, "Season3")]
    [InlineData(0, "Menu")]
    public void TheLoadingSceneMapsLevelsToSeasons(int level, string scene)
    {
        PlayerPrefs.SetInt("LoadLevel", level);
        Engine.Load(1);
        Do("frames 6");
        Assert.Equal(scene, Engine.SceneName);
    }

    [Fact]
    public void ABowUpgradeConfirmedPaysAndRaisesLevelRateAndForce()
    {
        Host.Start();
        // With 1000 coins the level 1 bow upgrade only opens the buy panel, and nothing is paid
        // until SetMessage true confirms it.
        Do("frames 1", "call MenuController AddCoin 1000", "call MenuController UpgradeBow 1", "frames 1");
        Assert.True(Go("MessagePnlBuy").activeSelf);
        Do("call MenuController SetMessage true", "frames 1");
        // The upgrade costs 100, so 1000 becomes 900 both in PlayerPrefs and on the coin text.
        Assert.Equal(900, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("900", Get<Text>("CoinText").text);
        Assert.Equal(2, PlayerPrefs.GetInt("ArrowLevel"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("FireRateLevel"), 3);
        Assert.Equal(120f, PlayerPrefs.GetFloat("ShootForce"));
        // The bought step's button locks and the next one opens.
        Assert.False(Get<Button>("BowLock2").interactable);
        Assert.True(Get<Button>("BowLock3").interactable);
        Do("call MenuController UpgradeSpear 1", "call MenuController SetMessage true", "frames 1");
        Assert.Equal(2, PlayerPrefs.GetInt("SpearLevel"));
        Assert.Equal(80f, PlayerPrefs.GetFloat("SpearForce"));
    }

    [Fact]
    public void UpgradeMessagesForShortCoinsTheTopLevelAndACancel()
    {
        Host.Start();
        Do("frames 1", "call MenuController UpgradeShield 1");
        Assert.True(Go("MessagePnlNotCoin").activeSelf);
        // Without added coins the shield upgrade shows the not-enough-coins message, and bow level
        // 3 shows the top-level message.
        Do("call MenuController SetMessage false", "frames 1", "call MenuController UpgradeBow 3");
        Assert.True(Go("MessageMaxLevel").activeSelf);
        Do("call MenuController SetMessage false", "call MenuController AddCoin 500", "call MenuController UpgradeShield 1", "frames 1");
        Assert.True(Go("MessagePnlShieldBuy").activeSelf);
        // SetMessage false cancels, so coins, shield level and ShieldLock2 stay as they were;
        // GetInt's default of 1 also covers a level that was never saved.
        Do("call MenuController SetMessage false", "frames 1");
        Assert.Equal(500, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("ShieldLevel", 1));
        Assert.True(Get<Button>("ShieldLock2").interactable);
    }

    [Fact]
    public void PanelsSlideShowAndClose()
    {
        Host.Start();
        // Each slide gets 0.6 seconds: an open panel rests at x 0, and closing it moves it to x
        // -800 and hides it.
        Do("frames 1", "call MenuController OpenUpgradePanel", "seconds 0.6");
        Assert.Equal(0, Go("UpgradeBowPnl").transform.localPosition.x);
        Do("call MenuController OpenSpearUpgradePanel", "seconds 0.6");
        Assert.False(Go("UpgradeBowPnl").activeSelf);
        Assert.True(Go("SpearModel").activeSelf);
        Do("call MenuController CloseAllUpgradePanel", "seconds 0.6");
        Assert.False(Go("UpgradeSpearPnl").activeSelf);
        Assert.Equal(-800, Go("UpgradeSpearPnl").transform.localPosition.x);

        Do("call MenuController ShowAboutPanel");
        Assert.True(Go("AboutPanel").activeSelf);
        Assert.True(Get<Animator>("AboutPanel").GetBool("Show"));
        // The second ShowAboutPanel call hides the panel again after its slide.
        Do("call MenuController ShowAboutPanel", "seconds 0.6");
        Assert.False(Go("AboutPanel").activeSelf);

        // Season index 1 opens Season2Pnl and scales it fully to 1.
        Do("call MenuController OpenSeasonPanel 1", "seconds 0.6");
        Assert.True(Go("Season2Pnl").activeInHierarchy);
        Assert.Equal(1, Go("Season2Pnl").transform.localScale.x, 3);
        Do("call MenuController CloseSeason");
        Assert.False(Go("SeasonPanel").activeSelf);
    }

    [Fact]
    public void EscapeShowsTheExitPanelAndExitEndsTheProgram()
    {
        Host.Start();
        // Escape opens the exit message, and Exit then marks the engine as quitting.
        Do("frames 1", "key Escape");
        Assert.True(Go("MessagePnlExit").activeSelf);
        Do("call MenuController Exit");
        Assert.True(Engine.Quitting);
    }
}
