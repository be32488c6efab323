/*
 * Runs one level as a singleton. Awake loads the level's defence time, spawn delay range and
 * difficulty percent from the saved level and shows the stored coins. Each frame, Update counts
 * the timer down and fills the power meter, and LateUpdate shows the timer and declares a win once
 * time is out and no EnemyController remains. Winning scores stars from arrow accuracy and pays
 * coins once per level, and KillAll spends coins to fire power arrows at up to five living
 * enemies. Coins and level progress live in PlayerPrefs, and panels pause play through
 * Time.timeScale.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using TapsellSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UPersian.Components;

[Serializable]
public class Product
{
    public string sku;
    public int coin;
}

public class GameController : Patterns.Singleton<GameController>
{
    public bool TouchInvert;

    private int _kill;
    private int _reward = 50;
    private string _zoneKey = "YOUR_TAPSELL_ZONE_ID";


    private float _timerUnit = 0;
    private bool _powerTime = false;

    public LevelDifficulty[] LevelDifficulties;
    public int DifficultyPercent;

    [Header("UI")]
    public GameObject GameOverPnl;
    public RtlText KillTxt;
    public RtlText CoinTxt;
    public RtlText rewardTxt;
    public GameObject WinPnl;
    public GameObject PausePnl;
    public GameObject ArrowPoint;
    public GameObject RightHand;
    public GameObject LeftHand;
    public GameObject NotEnoughCoinPnl;
    public Toggle InvertTouchToggle;
    public Toggle ArrowPointToggle;
    public Toggle LeftHandToggle;
    public Image TopHalfTimer;
    public Image ButomHalfTimer;
    public Image[] PowerImage;
    public Image[] Stars;

    public Action OnGameOver;

    public Text CurrentCoinTxt;
    public Text ShopCoinTxt;

    public Image KillAllPowerBorder;

    public AudioSource winLoseAudioSource;
    public AudioSource MusicAudioSource;
    public AudioClip loseClip;
    public AudioClip KillPowerClip;
    public AudioClip HeydarClip;

    public Text timerTxt;
    public int CurrentLevl;

    public RangedFloat Delay { get; set; }

    public int ShotArrow { get; set; }
    public int HitArrow { get; set; }

    public FakeArrow[] FakeArrows;
    public Arrow PowerArrow;
    public Transform PowerArrowPos;
    public float PowerArrowForce;
    EnemyController[] PowerTargets;

    public float PowerRate = 5;
    public float RemindedTime { get; private set; }

    public bool CanRotate { get; set; }

    public int Kill
    {
        get
        {
            print("kill");
            return _kill;
        }
        set
        {
            // Other scripts call Kill++, which reads and writes through this property, so the
            // label updates with every kill.
            _kill = value;
            KillTxt.text = string.Format("کشته : {0}", _kill);
        }
    }

    [SerializeField]
    private GameObject ShopPnl;
    private bool _win;
    private bool _gameOver;
    TapsellAd _ad = null;

    void Awake()
    {
        // Invoking OnGameOver from anywhere now runs GameOver.
        OnGameOver += GameOver;

        SetDifficulty();

        CurrentLevl = PlayerPrefs.GetInt(Prefs.LoadLevel.ToString());
        SetCoinTxt(PlayerPrefs.GetInt(Prefs.Coin.ToString()));
    }

    private void Start()
    {
        // Added in Start, after the purchase controller clears its handlers on sceneLoaded.
        InAppPurchaseController.Instance.OnConsumeSuccess += () => SetCoinTxt(PlayerPrefs.GetInt(Prefs.Coin.ToString()));
        InAppPurchaseController.Instance.OnPurchaseSuccess += () => ShowShop(false);
    }

    private void SetDifficulty()
    {
        var currentLevel = PlayerPrefs.GetInt(Prefs.LoadLevel.ToString(), 2);
        // A missing level reads as 2. Level L uses LevelDifficulties[L-2], and levels 0 and 1 both
        // use entry 0, so level 5 reads entry 3.
        currentLevel = (currentLevel > 1) ? currentLevel - 2 : 0;

        RemindedTime = LevelDifficulties[currentLevel].DefenceTime;
        Delay = LevelDifficulties[currentLevel].Delay;
        DifficultyPercent = LevelDifficulties[currentLevel].DifficultyPercent;
    }

    void Update()
    {
        // After a win or a loss, the timer and the power meter stop.
        if (_win || _gameOver)
            return;

        CalculateTime();
        if (!_powerTime)
            ShowPowerFillAmount();

    }

    private void LateUpdate()
    {
        CheckWin();
    }

    private void CheckWin()
    {
        if (_win)
            return;
        TimeSpan t = TimeSpan.FromSeconds(RemindedTime);
        // Shown as minutes and seconds, so 75.4 seconds reads 01:15.
        timerTxt.text = t.ToString(@"mm\:ss");
        if (RemindedTime <= 0)
        {
            // A win waits until every enemy in the scene is gone, including dying ones that Kill
            // destroys two seconds later.
            if (FindObjectsOfType<EnemyController>().Length == 0)
            {
                Win();
            }
        }

    }

    private void CalculateTime()
    {
        // Decrements only while positive, so the timer can end up slightly below zero after the
        // last frame but goes no further.
        if(RemindedTime > 0)
        {
            RemindedTime -= Time.deltaTime;
        }
    }

    private void CalculateShootAccuracy()
    {
        if (ShotArrow == 0)
        {
            SetStar(1);
            return;
        }

        // Integer percent: 7 hits from 8 shots gives 87, which is two stars.
        var per = (HitArrow * 100) / ShotArrow;
        if (per >= 90)
        {
            SetStar(3);
            return;
        }
        if (per >= 60)
        {
            SetStar(2);
            return;
        }
        // Below 60 percent, one star.
        SetStar(1);
    }

    private void SetStar(int count)
    {
        switch (count)
        {
            case 1:
                // Stars past the earned count are dimmed to half alpha: with one star every image
                // after the first is dimmed, and with three none are.
                Stars.Skip(1).ToList().ForEach((i) =>
                {
                    var c = i.color;
                    c.a = 0.5f;
                    i.color = c;
                });
                _reward = 50;
                break;
            case 2:
                Stars.Skip(2).ToList().ForEach((i) =>
                {
                    var c = i.color;
                    c.a = 0.5f;
                    i.color = c;
                });
                _reward = 100;
                break;
            case 3:
                _reward = 200;
                break;
        }
    }

    private void GameOver()
    {
        GameOverPnl.SetActive(true);
        MusicAudioSource.Stop();
        winLoseAudioSource.PlayOneShot(loseClip);
        _gameOver = true;
        // A timeScale of 0 freezes scaled time and physics until Retry, BackToMenu or BackToMap
        // sets it back to 1.
        Time.timeScale = 0f;
    }

    /// <summary>
    /// CalculateShootAccuracy sets _reward before CoinTxt shows it.
    /// </summary>
    private void Win()
    {
        WinPnl.SetActive(true);
        CalculateShootAccuracy();
        CoinTxt.text = string.Format("{0} +", _reward);
        UnLockNextLevel();
        // Set last; from then on CheckWin and Update return early, so Win runs only once.
        _win = true;
    }

    private void UnLockNextLevel()
    {
        var currentLvl = PlayerPrefs.GetInt(Prefs.LoadLevel.ToString());

        // Per-level flag stored under the level number followed by "Level". Once it is set,
        // replays pay no coins and do not raise the unlocked level count, though the reward is
        // still shown.
        if (PlayerPrefs.GetInt($"{currentLvl}" + "Level", 0) == 1)
            return;

        AddCoin(_reward);

        PlayerPrefs.SetInt($"{currentLvl}" + "Level", 1);
        var curLvl = PlayerPrefs.GetInt(Prefs.Level.ToString()) + 1;
        PlayerPrefs.SetInt(Prefs.Level.ToString(), curLvl);

    }

    #region Power

    private void KillAllPower()
    {
        winLoseAudioSource.PlayOneShot(KillPowerClip, 0.8f);
        winLoseAudioSource.PlayOneShot(HeydarClip, 1f);
        // Chained fades flash the border: up to 0.4 alpha in 0.25 s, down, up to 0.3, then down
        // again.
        KillAllPowerBorder.DOFade(0.4f, 0.25f).OnComplete(() =>
        {
            KillAllPowerBorder.DOFade(0, 0.2f).OnComplete(() =>
            {
                KillAllPowerBorder.DOFade(0.3f, 0.25f).OnComplete(() =>
                {
                    KillAllPowerBorder.DOFade(0, 0.2f);
                });
            });
        });

        PowerTargets = FindObjectsOfType<EnemyController>();

        var count = 0;
        // Walks backward from the end of the found enemies and shoots at most five that still have
        // health; each arrow is spawned under PowerArrowPos and aimed one unit above its enemy.
        for (var i = PowerTargets.Length - 1; i >= 0; i--)
        {
            if (count == 5)
            {
                break;
            }
            EnemyController enemy = PowerTargets[i];
            if (enemy.Health > 0)
            {
                Arrow arrow = Instantiate(PowerArrow, PowerArrowPos);
                var dir = ((enemy.transform.position + Vector3.up) - arrow.transform.position);
                arrow.Init();
                arrow.Shoot(100, dir.normalized * PowerArrowForce, true);
                arrow.transform.LookAt(enemy.transform);
                count++;
            }
        }

        // The kills themselves happen a second later in KillEnemyDelay.
        StartCoroutine(KillEnemyDelay());
    }

    IEnumerator KillEnemyDelay()
    {
        // WaitForSeconds uses scaled time, so a pause also delays the kills.
        yield return new WaitForSeconds(1);

        var decNum = 5;

        // The same array is walked again, and, as when shooting, only living entries count toward
        // the 5.
        for (var i = PowerTargets.Length - 1; i >= 0; i--)
        {
            if (decNum == 0)
            {
                break;
            }
            EnemyController enemy = PowerTargets[i];
            if (enemy.Health > 0)
            {
                enemy.Kill();
                decNum--;
            }
        }
    }

    #endregion

    #region Coin System

    private void AddCoin(int reward)
    {
        var curCoin = PlayerPrefs.GetInt(Prefs.Coin.ToString());
        curCoin += reward;
        SetCoinTxt(curCoin);
        PlayerPrefs.SetInt(Prefs.Coin.ToString(), curCoin);
    }

    private void SetCoinTxt(int coin)
    {
        CurrentCoinTxt.text = ShopCoinTxt.text = coin.ToString();
    }

    private bool ReduceCoin(int value)
    {
        var currCoin = PlayerPrefs.GetInt(Prefs.Coin.ToString());
        // With 120 coins and a cost of 150, nothing is spent; the not-enough panel opens and play
        // stays paused until CloseNotEnoughCoinPnl.
        if (currCoin >= value)
        {
            currCoin -= value;
            PlayerPrefs.SetInt(Prefs.Coin.ToString(), currCoin);
            SetCoinTxt(currCoin);
            return true;
        }
        Debug.Log("You dont have enough coin");
        NotEnoughCoinPnl.SetActive(true);
        Time.timeScale = 0;
        return false;
    }

    public void CloseNotEnoughCoinPnl()
    {
        Time.timeScale = 1;
        NotEnoughCoinPnl.SetActive(false);
    }

    #endregion

    private void ShowPowerFillAmount()
    {
        var fill = PowerImage[0].fillAmount;

        // Adding deltaTime divided by PowerRate fills the meter from empty to full in PowerRate
        // seconds of scaled time, five by default. The first image's fill is the shared value that
        // gets written to all of them.
        fill += Time.deltaTime / PowerRate;

        foreach (Image img in PowerImage)
        {
            img.fillAmount = fill;

        }

        if (fill >= 1)
        {
            // Once the meter is full, Update stops calling this until KillAll empties it.
            _powerTime = true;
        }
    }


    #region ButtonEvents

    public void Retry()
    {
        // Reloads scene index 1 and restores time, since a pause or game over may have left
        // timeScale at 0.
        SceneManager.LoadScene(1);
        Time.timeScale = 1;
    }

    public void BackToMenu()
    {
        PlayerPrefs.SetInt(Prefs.LoadLevel.ToString(), 0);
        SceneManager.LoadScene(1);
        Time.timeScale = 1;
    }

    public void BackToMap()
    {
        PlayerPrefs.SetInt(Prefs.LoadLevel.ToString(), 0);
        PlayerPrefs.SetInt(Prefs.Map.ToString(), 1);
        SceneManager.LoadScene(1);
        Time.timeScale = 1;
    }

    public void ShowShop(bool state)
    {
        ShopPnl.SetActive(state);
        // The shop pauses play while open and resumes it when closed.
        Time.timeScale = (state) ? 0 : 1;
    }


    public void BuyCoin(int id)
    {
        InAppPurchaseController.Instance.PurchaseItem(id);
    }

    public void Pause()
    {
        PausePnl.SetActive(true);
        Time.timeScale = 0;
    }

    public void Resume()
    {
        PausePnl.SetActive(false);
        ShopPnl.SetActive(false);
        Time.timeScale = 1;
    }

    public void InvertTouch()
    {
        // CameraController reads this flag every frame to flip the drag direction.
        TouchInvert = InvertTouchToggle.isOn;
    }

    public void SetPoint()
    {
        ArrowPoint.SetActive(ArrowPointToggle.isOn);
    }

    public void SetLeftHand()
    {
        // Exactly one of the two hand objects is active, following the toggle.
        LeftHand.SetActive(LeftHandToggle.isOn);
        RightHand.SetActive(!LeftHandToggle.isOn);
    }

    public void KillAll(int value)
    {
        // Needs a full meter and enough coins. Coins are checked second, so a refusal leaves the
        // meter full.
        if (!_powerTime)
            return;
        if (!ReduceCoin(value))
            return;
        KillAllPower();

        // Emptying the meter and clearing the flag lets Update start filling it again.
        _powerTime = false;

        foreach (Image img in PowerImage)
        {
            img.fillAmount = 0;
        }
    }

    #endregion
}
