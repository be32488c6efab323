/*
 * Checks level 1's opening cutscene through the test harness: the timeline handing control to the
 * game at its end or on a skip, the typed and shaped caption with its sound, and the soldiers'
 * walk, melee and arrow kills.
 */
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class Cutscene : Play
{
    [Fact]
    public void TheFirstLevelPlaysItsTimelineAndItsEndOrTheSkipEnablesTheGame()
    {
        StartLevel(1);
        Assert.False(Go("Controllers").activeSelf);
        Assert.True(Go("TimeLine").activeSelf);
        Assert.False(Go("SkipButton").activeSelf);
        Do("seconds 12");
        Assert.True(Go("Controllers").activeSelf);
        Assert.False(Go("TimeLine").activeSelf);

        // After Retry the skip button becomes visible, and skipping enables the controllers within
        // one frame instead of waiting out the timeline.
        Do("call GameController Retry", "frames 10");
        Assert.True(Go("SkipButton").activeInHierarchy);
        Do("call CheckTimeLine SkipTimeline", "frames 1");
        Assert.True(Go("Controllers").activeSelf);
    }

    [Fact]
    public void TheTextIsTypedShapedLetterByLetterWithItsSound()
    {
        StartLevel(1);
        var typed = Get<TextMeshProUGUI>("CutsceneText");
        Do("seconds 0.35");
        // After 0.35 seconds three or four letters are shown; the range absorbs where the frame
        // boundaries fall.
        Assert.InRange(typed.text.Length, 3, 4);
        Assert.True(Get<AudioSource>("CutsceneText").isPlaying);
        Do("seconds 2");
        // The shaper's output is reversed before comparing, and the character from the
        // presentation-forms block shows that the caption holds shaped glyphs, not the bare
        // letters.
        var shaped = new string(PersianShaper.Fix("از ایران دفاع کنید").Reverse().ToArray());
        Assert.Equal(shaped, typed.text);
        Assert.Contains('\uFE8D', typed.text);
        Assert.False(Get<AudioSource>("CutsceneText").isPlaying);
    }

    [Fact]
    public void SoldiersWalkFightAndGoOnAndTheirSwordAndArrowKill()
    {
        StartLevel(1);
        var soldier = Get<MoveToPoint>("Soldier1");
        var agent = Get<NavMeshAgent>("Soldier1");
        Do("seconds 4.4");
        Assert.Equal(30, agent.destination.z);
        Assert.True(agent.speed > 0);
        Do("send Soldier1 OnTriggerEnter CutsceneEnemy");
        Assert.Equal(0, agent.speed);
        Assert.True(soldier.AttackEnemy);
        Do("send Soldier1 OnTriggerExit CutsceneEnemy");
        // Leaving the fight restores speed 5 and changes the target from z 30 to z 20.
        Assert.Equal(5, agent.speed);
        Assert.Equal(20, agent.destination.z);

        Do("seconds 4");
        Assert.Null(Go("Sword"));
        Assert.False(Get<EnemyController>("CutsceneEnemy").enabled);
        Assert.True(Get<Animator>("CutsceneEnemy").GetBool("die"));

        Do("call Soldier1 GoToPossition", "seconds 8", "call GameController Retry", "frames 10");
        var archer = Go("Soldier2").transform;
        Do("seconds 1");
        Assert.Equal(5, archer.position.z);
        Do("call Soldier2 GotoNextPoint", "seconds 2");
        Assert.Equal(10, archer.position.z, 0);
        Do("call Soldier2 Tirandazi", "frames 1");
        Assert.True(Get<Rigidbody>("CutsceneArrow(Clone)").velocity.z > 5);
        Do("send CutsceneArrow(Clone) OnTriggerEnter CutsceneEnemy", "frames 1");
        Assert.Null(Go("CutsceneArrow(Clone)"));
        Assert.False(Get<NavMeshAgent>("CutsceneEnemy").enabled);
        Assert.True(Get<Animator>("CutsceneEnemy").GetBool("die"));
        // Moving the first waypoint afterwards still steers the archer there, so GotoNextPoint
        // reads the point's position at the time of the call.
        Get<MoveToPoint1>("Soldier2").points[0].position = new Vector3(-2, 1, 15);
        Do("call Soldier2 GotoNextPoint", "seconds 2");
        Assert.Equal(15, archer.position.z, 0);
    }
}
