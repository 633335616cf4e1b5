using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Owner of the five rank buttons; a rank opens once the player's total clears reach its lock.
/// </summary>
public class LevelSelect : MonoBehaviour
{
    /// <summary>
    /// One colour per rank and two more: a rank's stages shade from its colour toward the one two
    /// places on.
    /// </summary>
    public static Color[] levelColor =
    {
        new Color(0.82f, 0f, 0.09f),
        new Color(1f, 0.55f, 0f),
        new Color(1f, 0.95f, 0f),
        new Color(0.1f, 0.7f, 0.3f),
        new Color(0f, 0.45f, 0.85f),
        new Color(0.45f, 0.2f, 0.7f),
        new Color(0.9f, 0.4f, 0.7f),
    };

    /// <summary>Total clears needed to open each rank.</summary>
    public static int[] levelLock = { 0, 5, 15, 30, 50 };

    [SerializeField]
    private LevelBase[] levels;

    void Start()
    {
        int total = ORMAccess.instance.GetUserStageCrearCount_All();
        for (int i = 0; i < levels.Length; i++)
        {
            int level = i + 1;
            levels[i].Init(levelColor[i], level, ORMAccess.instance.GetUserStageCrearCount_Category(level), total < levelLock[i]);
        }
    }

    public void MoveStageSelect(int level)
    {
        if (ORMAccess.instance.GetUserStageCrearCount_All() < levelLock[level - 1])
        {
            return;
        }
        StageData.stageLevel = level;
        SceneManager.LoadSceneAsync("StageSelect");
    }
}
