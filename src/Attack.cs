using UnityEngine;

/// <summary>
/// Start and Update have empty bodies, so this holds references only.
/// </summary>
public class Attack : MonoBehaviour
{
    public GameObject defaultPoint;
    public GameObject TriggerPoint;
    public EnemyController mpSoldier;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (TriggerPoint != null)
        {
        }
    }
}
