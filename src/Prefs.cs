/// <summary>
/// The PlayerPrefs keys, used by their names.
/// </summary>
public enum Prefs
{
    LoadLevel,
    Coin,
    Level,
    Map,
    ArrowLevel,
    FireRateLevel,
    ShootForce,
    SpearLevel,
    SpearFireRate,
    SpearForce,
    ShieldLevel,
    TimeLine
}
