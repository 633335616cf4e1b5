using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The ranking's name field: its submit keeps the player's name, sends the ranking data and
/// shows the ranking again.
/// </summary>
public class RankingNameInput : MonoBehaviour
{
    [SerializeField]
    UIInput input;

    void Submit()
    {
        string userName = input.value.Trim();
        if (userName == string.Empty)
        {
            return;
        }
        PlayerPrefs.SetString("userNameKey", userName);
        PlayerPrefs.Save();
        MainManager.instance.UpdataRankingData();
        SceneManager.LoadSceneAsync("Ranking");
    }
}
