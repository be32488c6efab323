/*
 * Shows one sprite from SpriteSoldier on this object's Image. Next and Previous step the index,
 * and RefreshValue wraps it around both ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListSoldier : MonoBehaviour
{
    [SerializeField]
    public Sprite[] SpriteSoldier;
    public int CurrentSoldier;
    public Image img;
    public int a;
    // Start is called before the first frame update
    void Start()
    {
        // Replaces any Image assigned in the inspector with the one on this object.
        img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void RefreshValue()
    {
        // Wraps the index around, so with 3 sprites index 3 becomes 0 and index -1 becomes 2.
        if (CurrentSoldier >= SpriteSoldier.Length)
        {
            CurrentSoldier = 0;
        }

        if (CurrentSoldier < 0)
        {
            CurrentSoldier = SpriteSoldier.Length - 1;
        }
        img.sprite = SpriteSoldier[CurrentSoldier];
    }

    public void NextSoldier()
    {
        CurrentSoldier++;
        RefreshValue();
    }
    public void PreviousSoldier()
    {
        CurrentSoldier--;
        RefreshValue();
    }
}
