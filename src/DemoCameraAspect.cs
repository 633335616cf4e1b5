/*
 * Fits the camera's viewport to a fixed width:height aspect, leaving the rest of the screen empty
 * on two sides. It recalculates on enable and, since it runs in edit mode, whenever an inspector
 * value changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// カメラアスペクト比設定
/// </summary>
[ExecuteInEditMode]
public class DemoCameraAspect : MonoBehaviour
{
    [SerializeField]
    Camera camera;

    Vector2 oldScreenSize;

    /// <summary>
    /// アスペクト比幅
    /// </summary>
    [SerializeField]
    float width = 9;

    /// <summary>
    /// アスペクト比高さ
    /// </summary>
    [SerializeField]
    float height = 16;

    /// <summary>
    /// デフォルトResolution幅（％で指定 0 - 1）
    /// </summary>
    [SerializeField]
    float defaultWidth = 1f;

    /// <summary>
    /// デフォルトResolution高さ（％で指定 0 - 1）
    /// </summary>
    [SerializeField]
    float defaultHeight = 1f;

    /// <summary>
    /// 表示X（０はどアップ。１はデフォルト）
    /// </summary>
    [SerializeField]
    float displayX = 1;

    /// <summary>
    /// 表示Y（０はどアップ。１はデフォルト）
    /// </summary>
    [SerializeField]
    float displayY = 1;

    void OnEnable()
    {
        AspectSet();
    }

    void OnValidate()
    {
        AspectSet();
    }

    void Update()
    {
    }

    void AspectSet()
    {
        Vector3 screen = Vector3.zero;
        // The z component holds the short side over the long side, so the target and the device
        // are compared as ratios no greater than 1.
        if (width > height) screen.Set(width, height, height / width);
        else  screen.Set(width, height, width / height);

        Vector3 device = Vector3.zero;
        if (Screen.width > Screen.height)device.Set(Screen.width, Screen.height, Screen.height / (float)Screen.width);
        else device.Set(Screen.width, Screen.height, Screen.width / (float)Screen.height);

        Vector2 sc = Vector2.zero;
        // Example: a 9:16 target on a 1080x2160 portrait screen compares 0.5625 against 0.5, so sc
        // becomes (1, 120 * 16/2160 ≈ 0.889) and about 0.056 of the height is left empty at the
        // top and bottom.
        if (screen.z > device.z) //　デバイスの比率より、画面の比率が縦に長い場合（iphone5以前）
        {
            if (device.x > device.y) sc.Set((device.y / screen.y) * (screen.x / device.x), 1);
            else sc.Set(1, (device.x / screen.x) * (screen.y / device.y));
        }
        else if (screen.x > screen.y)//　デバイスの比率より、画面の比率が横に長い場合（SC-02E。GALAXY S5相当）
        {
            sc.Set(1, (device.x / screen.x) * (screen.y / device.y));
        }
        else if (screen.x < screen.y)//　デバイスの比率より、画面の比率が縦に長い場合（SC-02F）
        {
            sc.Set((device.y / screen.y) * (screen.x / device.x), 1);
        }

        if (sc.x > sc.y)
        {
            sc.x = defaultWidth;
            sc.y = sc.y * defaultHeight;
        }
        else
        {
            sc.x = sc.x * defaultWidth;
            sc.y = defaultHeight;
        }

        // displayX and displayY scale only the centring offset; the viewport's width and height
        // stay sc.x and sc.y.
        camera.rect = new Rect((1 - (displayX * sc.x)) * 0.5f, (1 - (displayY * sc.y)) * 0.5f, sc.x, sc.y);
    }
}
