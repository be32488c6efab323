/*
 * Level button that shows a number and can be locked or unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BtnLevel : MonoBehaviour
{
    public Text LevelText;
    public GameObject lockObject;
    public Image LvlImage;
    public int Level;

    public void Init(int lvl)
    {
        Level = lvl;
        // The displayed number is one less than Level, so Init(3) shows "2".
        LevelText.text = (Level - 1).ToString();
    }

    public void DeActiveLevel()
    {
        // With raycastTarget off, the image no longer receives clicks.
        LvlImage.raycastTarget = false;
        lockObject.SetActive(true);
        LevelText.enabled = false;
    }

    public void ActiveLevel()
    {
        LvlImage.raycastTarget = true;
        lockObject.SetActive(false);
        LevelText.enabled = true;
    }
}
