using UnityEngine;

/// <summary>
/// All callbacks are empty, so trigger contacts with this object have no effect here.
/// </summary>
public class AttackSword : MonoBehaviour
{
    public GameObject defaultPoint;
    public GameObject TriggerPoint;
    public EnemyController mpSoldier;
    public GameObject Tir;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
    }

    private void OnTriggerStay(Collider other)
    {
    }
}
