/*
 * Follows the same single persistent GameObject rule as DBManagerBasic but keeps its own static
 * flag, so one object of each class can survive scene loads.
 */
using UnityEngine;

/// <summary>
/// DBManager
/// </summary>
public class DBManagerBasicMst : MonoBehaviour {

    /// <summary>初期化</summary>
    void  Awake () {
        //既存のデータベースマネージャーインスタンスを浮かぶ
        if (!objCreated)
        {
            DontDestroyOnLoad(this.gameObject);
            objCreated = true;
        }
        else
        {
            Destroy(this.gameObject);
        }

	}
    private static bool objCreated = false;

    /// <summary>開始時に呼び出されます</summary>
    void  Start () {
	}

    /// <summary>フレーム呼び出し更新</summary>
    void Update()
    {
    }

    /// <summary>終了イベント宣言</summary>
    void OnApplicationQuit()
    {
    }
}
