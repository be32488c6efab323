/*
 * Reads the saved LoadLevel, maps it to a build index and loads that scene asynchronously while an
 * image's fill amount follows the load progress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour {
    public Image ImgLoad;

    private void Start() {
        ImgLoad.fillAmount = 0;

        StartCoroutine (LoadAsync());
    }

    private IEnumerator LoadAsync() {
        var index = CheckLevel();
        
        //operation
        var asyncLoad = SceneManager.LoadSceneAsync(index);
        
        //Wait Till Load
        while (!asyncLoad.isDone) {
            ImgLoad.fillAmount = asyncLoad.progress;

            yield return null;
        }
    }

    private int CheckLevel()
    {
        var level = PlayerPrefs.GetInt(Prefs.LoadLevel.ToString());
        print(level);

        // Examples: 0 gives build index 0, 5 gives 2, 13 gives 3, 19 gives 4, and 20 or more falls
        // back to 0.
        if (level == 0)
        {
            return 0;
        }

        if (level <= 7)
        {
            return 2;
        }
            
        if (level <= 13)
        {
            return 3;
        }
            
        if (level <= 19)
        {
            return 4;
        }

        return 0;
    }

}
