/*
 * Chooses between a cutscene and normal play when the scene starts. Awake hides both Controllers
 * and TimeLine. It shows TimeLine when the saved level equals CutSceneLevel or testTimeLine is
 * set, and records that this level's cutscene has been seen; otherwise it enables Controllers at
 * once.
 */
using UnityEngine;
using UnityEngine.Playables;

public class CheckTimeLine : MonoBehaviour
{
    public int CutSceneLevel = 2;

    public GameObject Controllers;

    public GameObject TimeLine;

    public bool HasTimeLine;

    public bool testTimeLine;

    public GameObject SkipButton;

    public PlayableDirector PlayableDirector;

    private void Awake()
    {
        Controllers.SetActive(false);
        TimeLine.SetActive(false);
        var lvlLoad = PlayerPrefs.GetInt(Prefs.LoadLevel.ToString());
        // Checked before the seen flag is written below, so the skip button appears only from the
        // second viewing onward.
        CheckSkipButton(lvlLoad);
        HasTimeLine = lvlLoad == CutSceneLevel;
        if (HasTimeLine || testTimeLine)
        {
            Controllers.SetActive(false);
            TimeLine.SetActive(true);
            PlayerPrefs.SetInt($"{lvlLoad}" + Prefs.TimeLine.ToString(), 1);

        }
        else
        {
            EnableGameController();
        }

    }

    public void EnableGameController()
    {
        Controllers.SetActive(true);
        TimeLine.SetActive(false);
    }

    public void SkipTimeline()
    {
        // Setting the director's time to the asset's duration jumps playback to its end.
        PlayableDirector.time = PlayableDirector.playableAsset.duration;
    }

    private void CheckSkipButton(int lvlWithTimeline)
    {
        // The key is the level number followed by the Prefs.TimeLine name; a missing key reads as
        // 0, so the button stays hidden.
        bool hasSeenThisTimeline = (PlayerPrefs.GetInt($"{lvlWithTimeline}" + Prefs.TimeLine.ToString(), 0) == 1);
        if (SkipButton && hasSeenThisTimeline)
        {
            SkipButton.SetActive(true);
        }
    }
}
