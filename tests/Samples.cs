/*
 * Checks the sample scenes: soldier selection in the menu, and scene 5's right-to-left text,
 * wheel, fire, decal and pickup. These tests read sprite names, PlayerPrefs, material values and
 * console output captured by Play. Each test runs Host.Start first, and the later tests use load 5
 * to enter the sample scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UPersian.Utils;
using Xunit;

public class Samples : Play
{
    [Fact]
    public void SoldierChoiceWrapsSwitchesAndSavesEachPlayersChoice()
    {
        Host.Start();
        // From the start of the list, Previous gives Sword and Next gives Bow back. SwitchPlayer
        // flips the gauge between Sword and Bow on each call.
        Do("frames 1", "call ListSoldier PreviousSoldier");
        Assert.Equal("Sword", Get<Image>("ListSoldier").sprite.name);
        Do("call ListSoldier NextSoldier");
        Assert.Equal("Bow", Get<Image>("ListSoldier").sprite.name);
        Do("call ChangeSoldier SwitchPlayer");
        Assert.Equal("GaugeSword", Get<Image>("Gauge").sprite.name);
        Do("call ChangeSoldier SwitchPlayer");
        Assert.Equal("GaugeBow", Get<Image>("Gauge").sprite.name);

        // PlayerSelect picks whose slot is saved. With the list at Bow, Next gives Sword for
        // player 2, and a further Next gives Bow for player 1.
        Do("call ChangeSoldier PlayerSelect SelectPlayer2", "call ListSoldier NextSoldier", "call ChangeSoldier SelectPlayer");
        Assert.Equal("Sword", PlayerPrefs.GetString("Player2"));
        Assert.Equal("PlayerSword", Get<Image>("Player2").sprite.name);
        Assert.Equal("TextSword", Get<Image>("Player2Text").sprite.name);
        Do("call ChangeSoldier PlayerSelect SelectPlayer1", "call ListSoldier NextSoldier", "call ChangeSoldier SelectPlayer");
        Assert.Equal("Bow", PlayerPrefs.GetString("Player1"));
        Assert.Equal("TextBow", Get<Image>("Player1Text").sprite.name);
    }

    [Fact]
    public void PersianTextShowsShapedWithItsBaseText()
    {
        Host.Start();
        Do("load 5");
        var text = "سلام بدون نیاز به تغییر متن!";
        var shaped = UPersianUtils.RtlFix(text);
        Assert.NotEqual(text, shaped);
        // The output holds the shaped text, then the base text, then the shaped text again.
        // Carriage returns are removed so the check passes with either line ending.
        Assert.Contains($"{shaped}\n{text}\n{shaped}\n", Output.ToString().Replace("\r", ""));
    }

    [Fact]
    public void TheWheelSpinsTheFireGoesOutTheDecalAndThePickUpGo()
    {
        Host.Start();
        // The decal is still present at 4.9 seconds and gone 0.2 seconds later.
        Do("load 5", "frames 1", "seconds 4.9");
        Assert.NotNull(Go("Decal"));
        Do("seconds 0.2");
        Assert.Null(Go("Decal"));

        Do("key UpArrow 20");
        // Twenty frames of UpArrow give an angular velocity of -20 on x and a motion amount of
        // 0.2. After 90 more frames the amount reads 0.25.
        Assert.Equal(-20, Get<Rigidbody>("Wheel").angularVelocity.x, 3);
        Assert.Equal(0.2f, Get<Renderer>("Wheel").material.GetFloat(Shader.PropertyToID("_MotionAmount")), 3);
        Do("key UpArrow 90");
        Assert.Equal(0.25f, Get<Renderer>("Wheel").material.GetFloat(Shader.PropertyToID("_MotionAmount")), 3);

        Do("send Hose OnParticleCollision Fire");
        Assert.False(Get<ParticleSystem>("Fire").isPlaying);
        Do("send PickUp OnTriggerEnter Player", "frames 1");
        Assert.Null(Go("PickUp"));
    }
}
