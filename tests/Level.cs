/*
 * Plays levels through the harness and checks the game's rules: a one-time reward for winning,
 * stars from shot accuracy, bought weapon and shield upgrades, enemy attacks down to game over,
 * the paid kill-all power, the menus and scene changes, and turning the camera by touch. Helpers
 * list living enemies, wait for a matching enemy, and play to the win panel by shooting only when
 * an enemy stands in line.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class Level : Play
{
    static GameController Game => Get<GameController>("GameController");

    /// <summary>
    /// An enemy counts as living while its Health is above zero, whether or not its object still
    /// exists.
    /// </summary>
    static EnemyController[] Living => Object.FindObjectsOfType<EnemyController>().Where(e => e.Health > 0).ToArray();

    /// <summary>
    /// Steps one frame at a time for at most 3000 frames, and gives null when no enemy has matched
    /// by then.
    /// </summary>
    static EnemyController WaitFor(Func<EnemyController, bool> match)
    {
        EnemyController found = null;
        for (var i = 0; i < 3000 && found == null; i++)
        {
            Do("frames 1");
            found = Object.FindObjectsOfType<EnemyController>().FirstOrDefault(match);
        }
        return found;
    }

    /// <summary>
    /// Plays until the win panel shows: every 45 frames, shoots if a living enemy walks in the line of
    /// fire (a press in the very frame a new arrow appears is dropped, as ShootArrow says).
    /// </summary>
    static void PlayToWin()
    {
        // Shoots only on iterations 0, 45, 90 and so on, and only when a living enemy is within
        // 0.4 of x 0 and before z 25; otherwise it steps one frame, for up to 4000 steps.
        for (var i = 0; i < 4000 && !Go("WinPnl").activeSelf; i++)
            Do(i % 45 == 0 && Living.Any(e => Math.Abs(e.transform.position.x) < 0.4f && e.transform.position.z < 25) ? "key Space" : "frames 1");
    }

    [Fact]
    public void PlayingALevelToTheEndWinsStarsAndCoinsOnceAndUnlocksTheNextLevel()
    {
        StartLevel(1);
        Do("seconds 12.5");
        Assert.Equal("00:19", Get<Text>("Timer").text);
        PlayToWin();
        Assert.True(Game.Kill > 0);
        Assert.All(Game.Stars, s => Assert.Equal(1, s.color.a));
        Assert.Equal("200 +", Game.CoinTxt.BaseText);
        Assert.Equal(200, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));

        // A second win of the same level, after a retry and a skipped cutscene, leaves the coins
        // at 200 and the level at 2, so the reward and the unlock are given once.
        Do("call GameController Retry", "frames 10", "call CheckTimeLine SkipTimeline", "frames 2");
        PlayToWin();
        Assert.Equal(200, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
    }

    [Theory]
    [InlineData(10, 9, 3, 200)]
    [InlineData(10, 6, 2, 100)]
    [InlineData(10, 5, 1, 50)]
    [InlineData(10, 2, 1, 50)]
    public void StarsAndRewardFollowTheShotAccuracy(int shots, int hits, int stars, int reward)
    {
        StartLevel(2);
        // Enemies are killed each second, and the shot and hit counts are overwritten after each
        // wait, so the win is scored with the given ratio: 9 of 10 gives three stars, 6 gives two,
        // and 5 or even 2 gives one.
        for (var i = 0; i < 40 && !Go("WinPnl").activeSelf; i++)
        {
            foreach (var enemy in Living)
                enemy.Kill();
            Do("seconds 1");
            Game.ShotArrow = shots;
            Game.HitArrow = hits;
        }
        Assert.Equal(stars, Game.Stars.Count(s => s.color.a == 1));
        Assert.Equal($"{reward} +", Game.CoinTxt.BaseText);
        Assert.Equal(reward, PlayerPrefs.GetInt("Coin"));
    }

    [Fact]
    public void ShotsReloadAtTheWeaponsRateAndHitEnemiesWithTheBoughtWeapons()
    {
        // Upgrades are stored before the level starts; with ArrowLevel 2 the test expects
        // BowColors[1] on the bow and damage 2 on each shot.
        PlayerPrefs.SetInt("ArrowLevel", 2);
        PlayerPrefs.SetFloat("FireRateLevel", 0.6f);
        PlayerPrefs.SetFloat("ShootForce", 120);
        PlayerPrefs.SetFloat("SpearForce", 80);
        StartLevel(2);
        var shoot = Get<ShootArrow>("Player");
        Assert.Equal(shoot.BowColors[1], shoot.BowMat.color);
        Do("seconds 8");
        var arrow = shoot._currentBullet;
        Do("key Space");
        Assert.Equal(120, arrow.GetComponent<Rigidbody>().velocity.magnitude, 0);
        Assert.Equal(2, arrow.GetComponent<Arrow>().Damage);
        Do("seconds 0.3");
        // 0.3 seconds after the shot the reload meter reads 0.5, which matches 0.3 over the
        // FireRateLevel of 0.6; launch speeds match the stored forces of 120 and 80.
        Assert.Equal(0.5f, shoot.FireRateImage.fillAmount, 1);
        Assert.Equal(1, Game.ShotArrow);
        Assert.Equal(1, Game.HitArrow);
        Assert.Equal(1, Game.Kill);

        Do("call Player ChangeWeapon", "seconds 1");
        Assert.Equal("Spear", shoot.ChangeWeaponImg.sprite.name);
        Assert.False(shoot.Bow.activeSelf);
        var spear = shoot._currentBullet;
        Do("key Space");
        Assert.Equal(80, spear.GetComponent<Rigidbody>().velocity.magnitude, 0);
        Assert.Equal(2, spear.GetComponent<Arrow>().Damage);
        // Switching weapons one frame after the spear is thrown leaves that spear alive and still
        // the current bullet.
        Do("call Player ChangeWeapon", "frames 1");
        Assert.True(spear);
        Assert.Equal(spear, shoot._currentBullet);
    }

    [Fact]
    public void EnemiesAttackTheWallAndTheirHitsTakeShieldThenHealthToGameOver()
    {
        StartLevel(2);
        var enemy = WaitFor(e => e.GetComponent<Animator>().GetInteger("State") == 1 && !e.IsBowEnemy);
        Assert.Equal(4, enemy.transform.position.z, 1);
        var health = Get<PlayerHealthController>("Player");
        // Ten hits empty the shield and bring health down to 5; five more end the game, stop the
        // music and freeze time.
        for (var i = 0; i < 10; i++)
            enemy.gameObject.SendMessage("HitPlayer");
        Assert.Equal(0, health.Shield);
        Assert.Equal(5, health.Health);
        for (var i = 0; i < 5; i++)
            enemy.gameObject.SendMessage("HitPlayer");
        Assert.True(Go("GameOverPnl").activeSelf);
        Assert.False(Get<AudioSource>("Music").isPlaying);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AnArchersArrowHurtsThePlayer()
    {
        StartLevel(2);
        var archer = WaitFor(e => e.IsBowEnemy);
        Do("seconds 1");
        // The archer shoots by message a second after it is found, and the second wait gives its
        // arrow time to reach the player.
        archer.gameObject.SendMessage("ShootArrow");
        Do("seconds 1");
        Assert.Equal(9, Get<PlayerHealthController>("Player").Shield);
    }

    [Theory]
    [InlineData(1, 10)]
    [InlineData(2, 15)]
    [InlineData(3, 20)]
    [InlineData(4, 10)]
    public void TheShieldFollowsItsLevel(int level, float shield)
    {
        // Shield levels 1 to 3 give 10, 15 and 20, and level 4 falls back to 10.
        PlayerPrefs.SetInt("ShieldLevel", level);
        StartLevel(2);
        Assert.Equal(shield, Get<PlayerHealthController>("Player").Shield);
    }

    [Fact]
    public void KillAllNeedsAFullMeterAndCoinsThenKillsUpToFiveAfterASecond()
    {
        StartLevel(2);
        // At 4 seconds the meter is not yet full, so KillAll with a cost of 100 does nothing, not
        // even showing the coin panel; at 5.1 seconds the meter is full but the coins are short.
        Do("seconds 4", "call GameController KillAll 100");
        Assert.False(Go("NotEnoughCoinPnl").activeSelf);
        Do("seconds 1.1", "call GameController KillAll 100");
        Assert.True(Go("NotEnoughCoinPnl").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Do("call GameController CloseNotEnoughCoinPnl");
        Assert.Equal(1, Time.timeScale);
        PlayerPrefs.SetInt("Coin", 150);
        Do("seconds 10");
        Assert.True(Living.Length > 1);
        Do("call GameController KillAll 100");
        // With 150 coins the same call takes 100 and empties the meter, and the kills land about a
        // second later.
        Assert.Equal(50, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(0, Game.PowerImage[0].fillAmount);
        Do("seconds 1.1");
        Assert.Empty(Living);
    }

    [Fact]
    public void PauseShopSettingsRetryAndTheWayBack()
    {
        StartLevel(2);
        Do("call GameController Pause");
        Assert.True(Go("PausePnl").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Do("call GameController ShowShop true", "call GameController Resume");
        Assert.False(Go("ShopPnl").activeSelf);
        Assert.Equal(1, Time.timeScale);
        Do("call GameController Pause", "toggle InvertTouch on", "toggle ArrowPointToggle off", "toggle LeftHandToggle on", "call GameController Resume");
        Assert.True(Game.TouchInvert);
        Assert.False(Go("ArrowPoint").activeSelf);
        Assert.True(Go("LeftHand").activeSelf);
        Assert.False(Go("RightHand").activeSelf);
        Do("call GameController Retry", "frames 10");
        Assert.Equal("Season1", Engine.SceneName);
        Do("call GameController BackToMap", "frames 10");
        Assert.Equal("Menu", Engine.SceneName);
        Assert.True(Go("SelectLvlPnl").activeSelf);
    }

    [Fact]
    public void TheCameraTurnsOnlyWhileTheTouchAreaIsHeldInvertedWhenSetWithinItsBorders()
    {
        StartLevel(2);
        var camera = Go("MainCamera").transform;
        // Touches turn the camera only between pointer down and pointer up on TouchArea; inverted
        // turning goes the other way, and a long drag stops at 315, which is 45 degrees below 360
        // because eulerAngles wraps.
        Do("touch 5 0 10");
        Assert.Equal(0, camera.eulerAngles.y);
        Do("pointer TouchArea down", "touch 2 0 10");
        var turned = camera.eulerAngles.y;
        Assert.InRange(turned, 1, 20);
        Do("call GameController Pause", "toggle InvertTouch on", "call GameController Resume", "touch 1 0 10");
        Assert.True(camera.eulerAngles.y < turned);
        Do("touch 10 0 200");
        Assert.Equal(315, camera.eulerAngles.y, 0);
        Do("pointer TouchArea up", "touch -10 0 100");
        Assert.Equal(315, camera.eulerAngles.y, 0);
    }

    [Fact]
    public void AboveLevelElevenTheCameraStartsFurtherAlong()
    {
        StartLevel(13);
        Assert.Equal(30, Go("MainCamera").transform.position.z);
        Assert.Equal(40, Go("AimTarget").transform.position.z);
    }

    [Fact]
    public void AFakeArrowFliesAndReturnsAfterFourSecondsOrOnTheGround()
    {
        StartLevel(2);
        var fake = Go("FakeArrow").transform;
        var rest = fake.position;
        // After 3.5 seconds the arrow flies free and above y 10, and by 4.1 seconds it is back at
        // its rest position, which fits the four-second return.
        Do("call FakeArrow Shoot 0.3,100,0.5", "seconds 3.5");
        Assert.Null(fake.parent);
        Assert.True(fake.position.y > 10);
        Do("seconds 0.6");
        Assert.Equal(rest, fake.position);

        // A shot with small values comes back within 0.6 seconds, well before four, so landing
        // also returns it; the third shot shows that the arrow can fly again.
        Do("call FakeArrow Shoot 0,1.3,30", "seconds 0.6");
        Assert.Equal(rest, fake.position);
        Do("seconds 2.4", "call FakeArrow Shoot 0.3,100,0.5", "seconds 1.5");
        Assert.Null(fake.parent);
    }
}
