/*
 * Drives the main menu: level and season buttons unlocked from saved progress, three sliding
 * upgrade panels for bow, spear and shield, the coin display, the about panel and the exit prompt.
 * Weapon upgrades run as coroutines. Each checks the coin balance, opens a confirmation panel and
 * waits until a message button calls SetMessage, then spends coins and writes the new level and
 * stats to PlayerPrefs. Coin purchases go through InAppPurchaseController, whose consume-success
 * callback refreshes the coin text.
 */
using System.Collections;
using DG.Tweening;
using TapsellSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Selects the panel ListenToMessage opens; ShowAds has no case there, so it opens no panel.
/// </summary>
public enum MessageType
{
    BuyBow,
    BuySpear,
    BuyShield,
    NotEnoughCoin,
    MaxLevel,
    ShowAds
}

public class MenuController : MonoBehaviour
{
    public static MenuController Instance;

    public GameObject MenuPnl;
    public GameObject SelectLvlPnl;
    public GameObject UpgradePnl;
    public GameObject MessagePnlBuy;
    public GameObject MessagePnlNotCoin;
    public GameObject MessageMaxLevel;
    public GameObject UpgradeSpearPnl;
    public GameObject UpgradeShieldPnl;
    public GameObject SeasonPanel;
    public GameObject AboutPanel;
    public GameObject MessagePnlShieldBuy;
    public GameObject MessagePnlSpearBuy;
    public GameObject MessagePnlExit;
    public Sprite UnLockBtn;
    public Sprite LockBtn;
    public Sprite YellowBtn;

    public Button[] UpgradeBowLockImage;
    public Button[] UpgradeSpearLockImage;
    public Button[] UpgradeShieldLockImage;
    public Image[] SeasonsBtn;
    public GameObject[] SeasonsPanel;

    private readonly string TAPSELLKEY = "YOUR_TAPSELL_KEY";
    private readonly string ZoneId = "YOUR_TAPSELL_ZONE_ID";
    private readonly string ZoneId_Banner = "YOUR_TAPSELL_ZONE_ID";

    public BtnLevel[] Levels;

    public Text CoinText;
    public Text ShopCoinTxt;

    public GameObject[] Weapons;
    public Animator AboutAnimator;
    /// <summary>
    /// Local X targets for the upgrade panels' slide-in (moveUpgradePnlX) and slide-out
    /// (moveUpgradePnlOffX) tweens.
    /// </summary>
    public float moveUpgradePnlX;
    public float moveUpgradePnlOffX;

    /// <summary>
    /// ArrowPrices is also the price table for spear and shield upgrades, indexed by current level
    /// minus one.
    /// </summary>
    [Header("Prices")]
    public int[] ArrowPrices;
    public Color[] ShieldColors;
    public Material ShieldMat;
    public CoinKey[] CoinKeys;

    /// <summary>
    /// Last value passed to SetMessage; the upgrade coroutines go on to charge coins only when it
    /// is true.
    /// </summary>
    bool _messageState;
    /// <summary>
    /// Raised by SetMessage and polled by ListenToMessage, which clears it once the wait ends.
    /// </summary>
    bool _messageBtnPressed;

    /// <summary>
    /// Captured in Start; each upgrade toggle snaps the other two panels back to this position
    /// before hiding them.
    /// </summary>
    Vector3 _upgradePnlFirstPos;

    private static readonly int Show = Animator.StringToHash("Show");
    private static readonly int Hide = Animator.StringToHash("Hide");
    /// <summary>
    /// One cached 0.5-second wait, reused by every HideAboutPnl run instead of allocating a new
    /// one.
    /// </summary>
    private WaitForSeconds _waitForSeconds = new WaitForSeconds(0.5f);

    private TapsellAd _ad;
    private TapsellAd _adBanner;

    void Awake()
    {
        Instance = this;
        // -1 is SleepTimeout.NeverSleep, which keeps the screen on while the game runs.
        Screen.sleepTimeout = -1;
    }

    private void Start()
    {
        // 10 is used only for display when no Coin key is saved; the default is not written back.
        SetCoinTxt(PlayerPrefs.GetInt(Prefs.Coin.ToString(), 10));

        SetLevelIndex();

        CheckLevels();

        GoToMap();
        CheckBowUpgradeImg();
        CheckSpearUpgradeImg();
        CheckShieldUpgradeImg();

        SeasonPanel.SetActive(false);

        _upgradePnlFirstPos = UpgradePnl.transform.position;

        // Subscribed on each menu Start because InAppPurchaseController clears its callbacks on
        // every scene load.
        InAppPurchaseController.Instance.OnConsumeSuccess += () => SetCoinTxt(PlayerPrefs.GetInt(Prefs.Coin.ToString()));
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Unity also reports the Android back button as Escape.
            MessagePnlExit.SetActive(true);
        }
    }

    public void Exit()
    {
        Application.Quit();
    }

    void SuccessEvent()
    {
        Debug.Log("Success Init");
    }

    void ErrorEvent(int arg1, string arg2)
    {
        Debug.Log("Failed it");
    }

    void SetLevelIndex()
    {
        for (int i = 0; i < Levels.Length; i++)
        {
            // Passes i + 2 to each button, so the first button receives 2.
            Levels[i].Init(i + 2);
        }
    }

    public void UnLockAllLevel()
    {
        // With 18 saved, CheckLevels enables the first 18 buttons and selects the third season as
        // the current one.
        PlayerPrefs.SetInt(Prefs.Level.ToString(), 18);
        CheckLevels();
    }

    public void ShowAboutPanel()
    {
        // Cancels a pending hide, so reopening during the 0.5 s delay is not undone by the older
        // coroutine.
        StopCoroutine("HideAboutPnl");
        
        if (!AboutPanel.activeSelf)
        {
            AboutPanel.SetActive(true);
            AboutAnimator.SetTrigger(Show);
        }
        else
        {
            // The panel stays active while the Hide animation plays and is switched off by the
            // coroutine after the delay.
            StartCoroutine("HideAboutPnl");
            AboutAnimator.SetTrigger(Hide);
        }
       
    }

    public void DeactiveUpgradePanels()
    {
        UpgradePnl.SetActive(false);
        UpgradeShieldPnl.SetActive(false);
        UpgradeSpearPnl.SetActive(false);
    }

    IEnumerator HideAboutPnl()
    {
        yield return _waitForSeconds;

        AboutPanel.SetActive(false);
    }

    void CheckLevels()
    {
        var levelIndex = PlayerPrefs.GetInt(Prefs.Level.ToString());

        // A fresh save has no Level key, so the first level is unlocked and stored.
        if (levelIndex == 0)
        {
            levelIndex = 1;
            PlayerPrefs.SetInt(Prefs.Level.ToString(), levelIndex);
        }

        for (int i = 0; i < Levels.Length; i++)
        {
            var level = Levels[i].GetComponent<BtnLevel>();

            // Button i is enabled when i < levelIndex, so levelIndex 3 enables buttons 0 to 2.
            if (i < levelIndex)
            {
                level.ActiveLevel();
            }
            else
            {
                level.DeActiveLevel();
            }
        }

        var index = 0;

        // 1 to 6 gives season 0, 7 to 12 season 1, and 13 to 18 season 2. Above 18 it is also 2,
        // but every button is shown unlocked. The current season gets the yellow sprite.
        if (levelIndex < 7)
        {
            index = 0;

            SeasonsBtn[0].sprite = YellowBtn;
            SeasonsBtn[1].sprite = LockBtn;
            SeasonsBtn[2].sprite = LockBtn;
        }
        else if (levelIndex < 13)
        {
            index = 1;

            SeasonsBtn[0].sprite = UnLockBtn;
            SeasonsBtn[1].sprite = YellowBtn;
            SeasonsBtn[2].sprite = LockBtn;
        }
        else if (levelIndex <= 18)
        {
            index = 2;

            SeasonsBtn[0].sprite = UnLockBtn;
            SeasonsBtn[1].sprite = UnLockBtn;
            SeasonsBtn[2].sprite = YellowBtn;
        }
        else
        {
            index = 2;

            SeasonsBtn[0].sprite = UnLockBtn;
            SeasonsBtn[1].sprite = UnLockBtn;
            SeasonsBtn[2].sprite = UnLockBtn;
        }

        // The shield material tint follows the current season.
        ShieldMat.color = ShieldColors[index];

        // Every season up to and including the current one becomes clickable.
        for (int i = 0; i <= index; i++)
        {
            UnlockSeason(i);
        }
    }

    private void UnlockSeason(int index)
    {
        // Skips seasons whose panel slot is null; otherwise the season button starts receiving
        // clicks.
        if (SeasonsPanel.GetValue(index) == null)
        {
            return;
        }

        SeasonsBtn[index].raycastTarget = true;
    }

    void GoToMap()
    {
        // Map works as a one-shot flag: when it is 1 the menu opens straight on level select, and
        // resetting it means the next entry shows the normal menu.
        if (PlayerPrefs.GetInt(Prefs.Map.ToString()) != 1)
            return;

        PlayerPrefs.SetInt(Prefs.Map.ToString(), 0);

        MenuPnl.SetActive(false);
        SelectLvlPnl.SetActive(true);
    }

    public void OpenSeasonPanel(int index)
    {
        foreach (var panel in SeasonsPanel)
        {
            panel.SetActive(false);
        }

        SeasonPanel.SetActive(true);
        
        SeasonsPanel[index].SetActive(true);
        // Starts from zero scale so the DOTween grows the panel to full size over 0.5 s.
        SeasonsPanel[index].transform.localScale = Vector3.zero;
        SeasonsPanel[index].transform.DOScale(1, 0.5f);
    }
    
    public void CloseSeason()
    {
        SeasonPanel.SetActive(false);
    }

    public void SetLevel(BtnLevel lvl)
    {
        // Loading.CheckLevel reads this value to choose the scene it loads.
        PlayerPrefs.SetInt(Prefs.LoadLevel.ToString(), lvl.Level);
    }

    public void OpenLevel()
    {
        SceneManager.LoadScene(1);
    }

    public void OpenUpgradePanel()
    {
        // The upgrade openers are toggles. Each resets the other two panels to the Start position
        // and hides them. It then slides its own panel in, or, if it is already open, slides it
        // out and deactivates it when the tween completes.
        UpgradeSpearPnl.transform.position = UpgradeShieldPnl.transform.position = _upgradePnlFirstPos;

        UpgradeSpearPnl.SetActive(false);
        UpgradeShieldPnl.SetActive(false);

        if (!UpgradePnl.activeSelf)
        {
            UpgradePnl.SetActive(true);
            UpgradePnl.GetComponent<RectTransform>().DOLocalMoveX(moveUpgradePnlX, 0.5f);
        }
        else
        {
            UpgradePnl.GetComponent<RectTransform>().DOLocalMoveX(moveUpgradePnlOffX, 0.5f).OnComplete(() => UpgradePnl.SetActive(false));
        }

        // Shows the bow model (Weapons index 0); the spear opener shows index 1 and the shield
        // opener changes no model.
        ChangeWeapon(0);
    }

    public void OpenSpearUpgradePanel()
    {
        UpgradePnl.transform.position = UpgradeShieldPnl.transform.position = _upgradePnlFirstPos;

        UpgradePnl.SetActive(false);
        UpgradeShieldPnl.SetActive(false);

        if (!UpgradeSpearPnl.activeSelf)
        {
            UpgradeSpearPnl.SetActive(true);
            UpgradeSpearPnl.GetComponent<RectTransform>().DOLocalMoveX(moveUpgradePnlX, 0.5f);
        }
        else
        {
            UpgradeSpearPnl.GetComponent<RectTransform>().DOLocalMoveX(moveUpgradePnlOffX, 0.5f).OnComplete(() => UpgradeSpearPnl.SetActive(false));
        }

        ChangeWeapon(1);
    }

    public void OpenShieldUpgradePanel()
    {
        UpgradePnl.transform.position = UpgradeSpearPnl.transform.position = _upgradePnlFirstPos;

        UpgradePnl.SetActive(false);
        UpgradeSpearPnl.SetActive(false);

        if (!UpgradeShieldPnl.activeSelf)
        {
            UpgradeShieldPnl.SetActive(true);
            UpgradeShieldPnl.GetComponent<RectTransform>().DOLocalMoveX(moveUpgradePnlX, 0.5f);
        }
        else
        {
            UpgradeShieldPnl.GetComponent<RectTransform>().DOLocalMoveX(moveUpgradePnlOffX, 0.5f).OnComplete(() => UpgradeShieldPnl.SetActive(false));
        }

    }

    public void CloseAllUpgradePanel()
    {
        // Calls the toggle of the first open panel found, which slides that panel out; one panel
        // is closed per call.
        if (UpgradePnl.activeSelf)
        {
            OpenUpgradePanel();
        }
        else if (UpgradeSpearPnl.activeSelf)
        {
            OpenSpearUpgradePanel();
        }
        else if (UpgradeShieldPnl.activeSelf)
        {
            OpenShieldUpgradePanel();
        }
    }

    public void UpgradeBow(int lvl)
    {
        var maxLvl = PlayerPrefs.GetInt(Prefs.ArrowLevel.ToString(), 1) + 2;
        // With ArrowLevel 1 the limit is 3, so lvl 3 shows the max-level message and lvl 2 starts
        // the upgrade.
        if (maxLvl <= lvl)
        {
            StartCoroutine(ListenToMessage(MessageType.MaxLevel));
            return;
        }

        StartCoroutine(UpgradeBowSync());
    }

    public void UpgradeSpear(int lvl)
    {
        // lvl is ignored; the coroutine works from the saved SpearLevel.
        StartCoroutine(UpgradeSpearSync());
    }

    public void UpgradeShield(int lvl)
    {
        StartCoroutine(UpgradeShieldSync());
    }

    public void SetMessage(bool state)
    {
        // Called by the message panels' buttons: hides every message panel, stores the answer and
        // releases the coroutine waiting in ListenToMessage.
        MessagePnlBuy.SetActive(false);
        MessagePnlSpearBuy.SetActive(false);
        MessagePnlShieldBuy.SetActive(false);
        MessagePnlNotCoin.SetActive(false);
        MessageMaxLevel.SetActive(false);

        _messageBtnPressed = true;
        _messageState = state;
    }

    void CheckBowUpgradeImg()
    {
        {
            var arrowLvl = PlayerPrefs.GetInt(Prefs.ArrowLevel.ToString(), 1);

            // The first arrowLvl buttons stand for owned levels; each is made non-interactable and
            // has its child at index 1 hidden.
            for (int i = 0; i < arrowLvl; i++)
            {
                UpgradeBowLockImage[i].interactable = false;
                UpgradeBowLockImage[i].transform.GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    void CheckSpearUpgradeImg()
    {
        {
            var spearLvl = PlayerPrefs.GetInt(Prefs.SpearLevel.ToString(), 1);

            for (int i = 0; i < spearLvl; i++)
            {
                UpgradeSpearLockImage[i].interactable = false;
                UpgradeSpearLockImage[i].transform.GetChild(1)
                    .gameObject.SetActive(false);
            }
        }
    }

    void CheckShieldUpgradeImg()
    {
        {
            var shieldLvl = PlayerPrefs.GetInt(Prefs.ShieldLevel.ToString(), 1);

            for (int i = 0; i < shieldLvl; i++)
            {
                UpgradeShieldLockImage[i].interactable = false;
                UpgradeShieldLockImage[i].transform.GetChild(1)
                    .gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Flow shared by all three weapons. It stops at level 3 and shows the not-enough-coin message
    /// when the price exceeds the saved Coin. Otherwise it waits for the buy confirmation and, only
    /// if that is accepted, charges the price and stores the next level.
    /// </summary>
    IEnumerator UpgradeBowSync()
    {
        var arrowLvl = PlayerPrefs.GetInt(Prefs.ArrowLevel.ToString(), 1);

        if (arrowLvl >= 3)
            yield break;

        //Check if enough Coin needed
        if (CheckCoinNeeded(arrowLvl) > PlayerPrefs.GetInt(Prefs.Coin.ToString()))
        {
            yield return ListenToMessage(MessageType.NotEnoughCoin);
            yield break;
        }

        //wait for user to complete
        yield return ListenToMessage(MessageType.BuyBow);

        if (!_messageState)
        {
            yield break;
        }

        // The price is taken before the level is incremented. Example: at level 1 this charges
        // ArrowPrices[0], saves ArrowLevel 2, lowers FireRateLevel from 1 to 0.6 and raises
        // ShootForce from 100 to 120.
        ReduceCoin(CheckCoinNeeded(arrowLvl));

        PlayerPrefs.SetInt(Prefs.ArrowLevel.ToString(), ++arrowLvl);
        var rate = PlayerPrefs.GetFloat(Prefs.FireRateLevel.ToString(), 1);
        rate -= 0.4f;
        PlayerPrefs.SetFloat(Prefs.FireRateLevel.ToString(), rate);
        var force = PlayerPrefs.GetFloat(Prefs.ShootForce.ToString(), 100);
        PlayerPrefs.SetFloat(Prefs.ShootForce.ToString(), force + 20f);

        CheckBowUpgradeImg();
    }

    IEnumerator UpgradeSpearSync()
    {
        var spearLevel = PlayerPrefs.GetInt(Prefs.SpearLevel.ToString(), 1);

        if (spearLevel >= 3)
            yield break;
        //Check if enough Coin needed
        if (CheckCoinNeeded(spearLevel) > PlayerPrefs.GetInt(Prefs.Coin.ToString()))
        {
            yield return ListenToMessage(MessageType.NotEnoughCoin);
            yield break;
        }

        //wait for user to complete
        yield return ListenToMessage(MessageType.BuySpear);

        if (!_messageState)
        {
            yield break;
        }

        ReduceCoin(CheckCoinNeeded(spearLevel));

        // Each spear upgrade lowers SpearFireRate by 0.4 from a default of 1 and adds 10 to
        // SpearForce from a default of 70.
        PlayerPrefs.SetInt(Prefs.SpearLevel.ToString(), ++spearLevel);

        var rate = PlayerPrefs.GetFloat(Prefs.SpearFireRate.ToString(), 1);
        PlayerPrefs.SetFloat(Prefs.SpearFireRate.ToString(), rate - 0.4f);

        var force = PlayerPrefs.GetFloat(Prefs.SpearForce.ToString(), 70);
        PlayerPrefs.SetFloat(Prefs.SpearForce.ToString(), force + 10f);

        CheckSpearUpgradeImg();
    }

    IEnumerator UpgradeShieldSync()
    {
        var shieldLvl = PlayerPrefs.GetInt(Prefs.ShieldLevel.ToString(), 1);
        if (shieldLvl >= 3)
            yield break;
        //Check if enough Coin needed
        if (CheckCoinNeeded(shieldLvl) > PlayerPrefs.GetInt(Prefs.Coin.ToString()))
        {
            yield return ListenToMessage(MessageType.NotEnoughCoin);
            yield break;
        }

        //wait for user to complete
        yield return ListenToMessage(MessageType.BuyShield);

        if (!_messageState)
        {
            yield break;
        }

        ReduceCoin(CheckCoinNeeded(shieldLvl));

        // Shield upgrades only raise the level; PlayerHealthController maps it to 10, 15 or 20
        // shield points.
        PlayerPrefs.SetInt(Prefs.ShieldLevel.ToString(), ++shieldLvl);

        CheckShieldUpgradeImg();
    }

    void ChangeWeapon(int index)
    {
        foreach (var weapon in Weapons)
        {
            weapon.SetActive(false);
        }

        Weapons[index].SetActive(true);
    }

    void ReduceCoin(int amount)
    {
        var val = PlayerPrefs.GetInt(Prefs.Coin.ToString());

        val -= amount;

        PlayerPrefs.SetInt(Prefs.Coin.ToString(), val);

        // Refreshes both coin labels right after saving.
        SetCoinTxt(val);
    }

    public void AddCoin(int value)
    {
        var val = PlayerPrefs.GetInt(Prefs.Coin.ToString());

        val += value;

        PlayerPrefs.SetInt(Prefs.Coin.ToString(), val);

        SetCoinTxt(val);
    }

    public void PurchaseProduct(int id)
    {
        InAppPurchaseController.Instance.PurchaseItem(id);
    }

    void SetCoinTxt(int value)
    {
        CoinText.text = ShopCoinTxt.text = value.ToString();
    }

    int CheckCoinNeeded(int level)
    {
        // Levels 1 to 3 map to ArrowPrices 0 to 2; any other value uses the first price.
        switch (level)
        {
            case 1:
                return ArrowPrices[0];

            case 2:
                return ArrowPrices[1];

            case 3:
                return ArrowPrices[2];
            default:
                return ArrowPrices[0];
        }
    }

    IEnumerator ListenToMessage(MessageType messageType)
    {
        switch (messageType)
        {
            case MessageType.BuyBow:
                MessagePnlBuy.SetActive(true);
                break;

            case MessageType.NotEnoughCoin:
                MessagePnlNotCoin.SetActive(true);
                break;

            case MessageType.MaxLevel:
                MessageMaxLevel.SetActive(true);
                break;

            case MessageType.BuyShield:
                MessagePnlShieldBuy.SetActive(true);
                break;

            case MessageType.BuySpear:
                MessagePnlSpearBuy.SetActive(true);
                break;
        }

        // Polls once per frame until SetMessage sets the flag, then clears it so the next prompt
        // waits again.
        while (!_messageBtnPressed)
        {
            yield return null;
        }

        _messageBtnPressed = false;
    }
}
