/*
 * Drives a character-select screen. PlayerSelect picks which of two player images is being edited.
 * SelectPlayer saves the chosen type for that slot in PlayerPrefs and swaps its sprites.
 * SwitchPlayer flips a two-way soldier choice and its gauge sprite. PlayerSelect must run before
 * SelectPlayer, which works on whatever image it last chose.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeSoldier : MonoBehaviour
{
    public Soldier SoldierChange;
    public Soldier[] SelectedSoldier;
    public Image GaugetxtSoldier;
    public Sprite[] SpriteSoldier;

    public Image SelectedPlayer;

    public Image ImageTextPlayer;
    public Image[] AllImagePlayer;
    public Sprite[] AllSpritePlayer;

    public Sprite[] SpriteTextPlayer;

    public Image[] ImageTextPlayer2;

    public enum Soldier
    { 
        bow,
        Arrow
    }

    // Start is called before the first frame update
    void Start()
    {
        SoldierChange = Soldier.bow;
    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Toggles between the two enum values: Arrow shows SpriteSoldier[1], bow shows
    /// SpriteSoldier[0].
    /// </summary>
    public void SwitchPlayer()
    {
       

        if (SoldierChange == Soldier.bow)
        {
            SoldierChange = Soldier.Arrow;
            GaugetxtSoldier.sprite = SpriteSoldier[1];
        }
        else
        {
            SoldierChange = Soldier.bow;
            GaugetxtSoldier.sprite = SpriteSoldier[0];
        }
    }
    public void SelectPlayer()
    {
        // The sprite's name becomes both the tag and the saved value, so it must be a tag defined
        // in the project or Unity rejects the assignment.
        SelectedPlayer.gameObject.tag = ImageTextPlayer.sprite.name;

        // Only an image named exactly "Player1" saves under key Player1; any other name saves
        // under Player2.
        if (SelectedPlayer.name == "Player1")
        {
            PlayerPrefs.SetString("Player1", SelectedPlayer.gameObject.tag);
            print(SelectedPlayer.name);

            // The tag "Sword" picks index 1 of both sprite arrays; any other tag picks index 0.
            if (SelectedPlayer.gameObject.tag == "Sword")
            {
                ImageTextPlayer2[0].sprite = SpriteTextPlayer[1];

               
                SelectedPlayer.sprite = AllSpritePlayer[1];
            }
            else
            {
                ImageTextPlayer2[0].sprite = SpriteTextPlayer[0];
               
                SelectedPlayer.sprite = AllSpritePlayer[0];
            }
        }
        else
        {
            PlayerPrefs.SetString("Player2", SelectedPlayer.gameObject.tag);
            print(SelectedPlayer.name);

            if (SelectedPlayer.gameObject.tag == "Sword")
            {
                ImageTextPlayer2[1].sprite = SpriteTextPlayer[1];


                SelectedPlayer.sprite = AllSpritePlayer[1];
            }
            else
            {
                 SelectedPlayer.sprite = AllSpritePlayer[0];
                ImageTextPlayer2[1].sprite = SpriteTextPlayer[0];

            }
        }
    }

    public void PlayerSelect(string s)
    {
        if (s == "SelectPlayer1")
        {
            // Any string other than "SelectPlayer1" selects the second image.
            SelectedPlayer = AllImagePlayer[0];
        }
        else
        { 
           SelectedPlayer = AllImagePlayer[1];
        }
       
        
        
       
    }
}
