/*
 * Fills a progress image in steps, then loads the scene at build index 1 asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class LoadingUI : MonoBehaviour
{

    public Image ImgLoad;

    // Use this for initialization
    void Start()
    {
        ImgLoad.fillAmount = 0;
    }

    public void StartLoading()
    {
        StartCoroutine("Loading");
    }
    /// <summary>
    /// Each run adds 0.01 after waiting 0.01 seconds, and at most one run happens per frame. About
    /// a hundred runs reach a full bar, and each unfinished run starts the next one.
    /// </summary>
    IEnumerator Loading()
    {
        yield return new WaitForSeconds(0.01f);
        
       
            ImgLoad.fillAmount += 0.01f;

            if (ImgLoad.fillAmount == 1)
            {
                Application.LoadLevelAsync(1);
            }
            else
            {
                StartCoroutine("Loading");
            }
        

    }

    bool isScene_CurrentlyLoaded(string sceneName_no_extention)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
            if (SceneManager.GetSceneAt(i).name == sceneName_no_extention)
                return true;
        return false;
    }
}
