/*
 * Runs the player's ranged attack, alternating between a bow and a spear. ChangeWeapon loads the
 * active weapon's damage, reload time and force from PlayerPrefs. Every frame, ShowFireRate grows
 * the reload gauge and, once it is full with nothing held, spawns the next projectile at the hand.
 * Attack aims along the camera and gives that projectile its velocity. The _hasArrow flag ties
 * these together: it is set on spawn and cleared on firing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShootArrow : MonoBehaviour
{

    #region Public Variables

    public float Force = 100f;
    public GameObject Arrow, Bow;
    public GameObject SpearPrefab;
    public Transform WeaponPos, SpearPos;

    public Image FireRateImage;

    public Sprite BowSprite, SpearSprite;
    public Image ChangeWeaponImg, ChangeWeaponImgLeft;
    public Material BowMat;
    public Color32[] BowColors;

    public Transform Aim;

    public AudioSource ShootSound;
    public AudioClip[] Clips;
    public LayerMask ShootLayer;

    #endregion

    #region Serialized Variables

    [SerializeField]
    private float FireRate = 0.3f;
    [SerializeField]
    private float MaxDistance = 50f;

    #endregion

    #region Private Variables

    private int _damage, _spearDamage;

    private bool _hasArrow;
    public GameObject _currentBullet;
    public GameObject _currentWeapon;
    private bool _isArrow;
    private Vector3 _target;
    private Vector3 _origin;
    private Camera _camera;
    #endregion

    private void Start()
    {
        _camera = Camera.main;

       

        CheckBowLevel();
        // _isArrow starts false, so this first toggle selects the bow.
        ChangeWeapon();
    }


    private void CheckBowLevel()
    {
        // Bow colour comes from the stored arrow level, 1 to 3.
        switch (PlayerPrefs.GetInt(Prefs.ArrowLevel.ToString(), 1))
        {
            // Levels outside 1 to 3 leave the material colour unchanged.
            case 1:
                BowMat.color = BowColors[0];

                break;
            case 2:
                BowMat.color = BowColors[1];

                break;
            case 3:
                BowMat.color = BowColors[2];

                break;
        }
    }

    public void ChangeWeapon()
    {
        _isArrow = !_isArrow;

        if (_isArrow)
        {
            _damage = PlayerPrefs.GetInt(Prefs.ArrowLevel.ToString(), 1);
            FireRate = PlayerPrefs.GetFloat(Prefs.FireRateLevel.ToString(), 1f);   //1f == level 1 fire rate
            Force = PlayerPrefs.GetFloat(Prefs.ShootForce.ToString(), 100);
            _currentWeapon = Arrow;
            // The held projectile is destroyed before the new weapon's one spawns, so only one
            // stays parented to the hand. While the fill reloads none is held, and a fired one flies
            // on: ShowFireRate spawns the new weapon's one when the fill is full.
            if (FireRateImage.fillAmount >= 1)
            {
                Destroy(_currentBullet);
                _currentBullet = InstantiateWeapon();
            }
            Bow.SetActive(true);
            ChangeWeaponImg.sprite = ChangeWeaponImgLeft.sprite = BowSprite;
        }
        else
        {
            // Spear damage is its stored level plus one, so level 1 deals 2.
            _damage = PlayerPrefs.GetInt(Prefs.SpearLevel.ToString(), 1) + 1;
            FireRate = PlayerPrefs.GetFloat(Prefs.SpearFireRate.ToString(), 1f);   //1f == level 1 fire rate
            Force = PlayerPrefs.GetFloat(Prefs.SpearForce.ToString(), 70);

            _currentWeapon = SpearPrefab;
            if (FireRateImage.fillAmount >= 1)
            {
                Destroy(_currentBullet);
                _currentBullet = InstantiateWeapon(_isArrow);
            }
            Bow.SetActive(false);
            ChangeWeaponImg.sprite = ChangeWeaponImgLeft.sprite = SpearSprite;
        }
    }

    private void Update()
    {
        ShowFireRate();

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Attack();
        }
    }

    public void Attack()
    {
        // Nothing is fired until ShowFireRate has spawned a projectile.
        if (!_hasArrow)
            return;

        // Emptying the gauge starts the reload that ShowFireRate fills.
        FireRateImage.fillAmount = 0;

        ShootSound.PlayOneShot(_isArrow ? Clips[0] : Clips[1]);

        // The origin is the lower centre of the screen; a z of 0 means zero distance in front of
        // the camera.
        _origin = _camera.ViewportToWorldPoint(new Vector3(.5f, .05f, 0));

        if (Physics.Raycast(_origin, _camera.transform.forward, out var hit, MaxDistance, ShootLayer))
        {
            _target = hit.point;

        }
        else
        {
            // With no hit on ShootLayer, the aim point is MaxDistance along the camera's view, so
            // the shot still has a direction.
            _target = _origin + _camera.transform.forward * MaxDistance;


        }

        // The direction runs from where the projectile sits now to the aim point and is scaled by
        // Force. The third argument tells Arrow whether the projectile is an arrow.
        var direction = (_target - _currentBullet.transform.position).normalized;
        if (_isArrow)
        {
            _currentBullet.GetComponent<Arrow>().Shoot(_damage, direction * Force, true);
        }
        else _currentBullet.GetComponent<Arrow>().Shoot(_damage, direction * Force, false);

        _hasArrow = false;
    }

    private void ShowFireRate()
    {
        var fillAmount = FireRateImage.fillAmount;
        // Each frame adds deltaTime divided by FireRate, so the gauge fills in FireRate seconds.
        // With FireRate 0.5 at 60 frames per second, that takes about 30 frames.
        fillAmount += Time.deltaTime / FireRate;

        FireRateImage.fillAmount = fillAmount;

        if (fillAmount < 1 || _hasArrow)
            return;

        _currentBullet = InstantiateWeapon(_isArrow);
    }

    /// <summary>
    /// Marks a projectile as held, then spawns the current weapon's prefab as a child: arrows under
    /// WeaponPos, spears under SpearPos. A call with no argument spawns under WeaponPos.
    /// </summary>
    private GameObject InstantiateWeapon(bool arrow = true)
    {
        _hasArrow = true;

        if (arrow)
        {
            return Instantiate(_currentWeapon, WeaponPos);
        }
        return Instantiate(_currentWeapon, SpearPos);
    }

}
