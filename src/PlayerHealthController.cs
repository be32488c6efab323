/*
 * Tracks the player's shield and health. Each hit goes to the shield while it is above zero, and
 * to health otherwise. The game ends through GameController's OnGameOver when health reaches zero.
 * The shield's starting value comes from the saved ShieldLevel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealthController : MonoBehaviour
{
    public static PlayerHealthController Instance;

    public float Health = 5;
    public float Shield = 10;

    public AudioSource HeartBeat;

    float _fillAmountUnit;
    float _shieldFillAmountUnit;

    [Header("UI")]
    public Image HealthImage;

    public Image SheildImage;
    public Image BorderHealth;

    bool _heartBeating;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        SetShield();
        // Units are taken after SetShield so the shield bar scales to the upgraded capacity: at
        // level 2 Shield is 15, and a 3-point hit leaves a fill of 12/15 = 0.8.
        _fillAmountUnit = 1 / Health;
        _shieldFillAmountUnit = 1 / Shield;
    }

    private void SetShield()
    {
        var shieldLvl = PlayerPrefs.GetInt(Prefs.ShieldLevel.ToString(), 1);

        switch (shieldLvl)
        {
            case 1:
                Shield = 10f;
                break;
            case 2:
                Shield = 15f;
                break;
            case 3:
                Shield = 20f;
                break;
            default:
                Shield = 10f;
                break;
        }
    }

    public void TakeDamage(float damage)
    {
        AlterBorderHealth();

        // A hit that takes the shield below zero is not carried over to health; the next hit is
        // the first to reach health.
        if (Shield > 0)
        {
            TakeShieldDamage(damage);
            return;
        }

        PlayHeartBeat();

        Health -= damage;
        // With Health 5 the unit is 0.2, so after one 1-point hit the bar reads 0.8.
        HealthImage.fillAmount = _fillAmountUnit * Health;

        if (Health <= 0)
        {
            Patterns.Singleton<GameController>.Instance.OnGameOver.Invoke();
        }
    }

    void TakeShieldDamage(float damage)
    {
        Shield -= damage;
        SheildImage.fillAmount = _shieldFillAmountUnit * Shield;

        if (Shield <= 0)
        {
            Debug.Log("shield is over!");
        }
    }

    void PlayHeartBeat()
    {
        // The flag is never cleared in this class, so the heartbeat starts at most once per
        // instance.
        if (_heartBeating) return;
        _heartBeating = true;
        HeartBeat.Play();
    }

    void AlterBorderHealth()
    {
        BorderHealth.DOFade(.3f, .3f).OnComplete(() => BorderHealth.DOFade(.0f, .3f));
    }
}
