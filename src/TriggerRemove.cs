using UnityEngine;
public class TriggerRemove : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }
  
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Removes this object the first time a collider tagged Player enters its trigger.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        Destroy(gameObject);
    }
}
