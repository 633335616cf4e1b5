/*
 * Startup scene script: it selects the main menu music, then loads the LevelSelect scene
 * asynchronously.
 */
using UnityEngine;
using JALNEDOR;
using JALNEDOR.Json2;
using UnityEngine.SceneManagement;
public class StartManager : MonoBehaviour
{
    string firstLoginKey
    {
        get
        {
            return "firstLoginKey";
        }
    }
    void Start () {
        MainManager.instance.SetBGM(MainManager.BgmType.Main);
        SceneManager.LoadSceneAsync("LevelSelect");
    }

    public static bool tutorial = true;
}
