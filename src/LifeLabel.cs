/*
 * Rewrites the label every frame as current life over the cap; for example, life 12 shows "12/35".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// ライフ数を表示するクラス
/// </summary>
public class LifeLabel : MonoBehaviour
{
    /// <summary>
    /// 残りライフ数
    /// </summary>
    [SerializeField]
    UILabel label;

    void Update()
    {
        label.text = MainManager.instance.life + "/" + Const.LifeMax;
    }
}
