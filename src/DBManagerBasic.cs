/*
 * Keeps a single GameObject of this kind alive across scene loads: the first Awake marks it
 * DontDestroyOnLoad, and each later instance destroys its own GameObject.
 */
using UnityEngine;

/// <summary>
/// DBManager
/// </summary>
public class DBManagerBasic : MonoBehaviour {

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

    /// <summary>
    /// Nothing resets this flag, so the first instance stays the only one kept.
    /// </summary>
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
