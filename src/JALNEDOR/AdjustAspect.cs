/*
 * Letterboxes or pillarboxes a Camera so that its viewport keeps a target aspect, 9 by 16 unless
 * set otherwise, by setting camera.rect to a centred part of the screen. The instance methods take
 * the Camera from the same GameObject when none is set, then call the static Adjust with the
 * inspector width and height. The static overloads let other code adjust any camera and fall back
 * to the Width and Height constants. A missing camera or Camera component is logged and ignored.
 */
using UnityEngine;

/// <summary>
/// カメラの表示領域の調整
/// </summary>
namespace JALNEDOR
{
    /// <summary>
    /// OnEnable and OnValidate also run in the editor, so the viewport follows inspector edits
    /// without entering play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class AdjustAspect : MonoBehaviour
    {
        #region クラス変数
        // 表示領域
        public float width = 9f;
        public float height = 16f;
        public const float Width = 9f;
        public const float Height = 16f;

        // 調整したいカメラ
        public Camera target = null;

        Vector2 oldScreenSize;
        #endregion

        #region Unity標準メソッド

        /// <summary>
        /// The rect is recomputed only on enable and on inspector edits, since Update does nothing.
        /// </summary>
        private void OnEnable()
        {
            Reset();
        }

        private void OnValidate()
        {
            Reset();
        }

        void Update()
        {
        }
        #endregion

        #region クラスメソッド

        /// <summary>
        /// カメラの表示領域調整
        /// </summary>
        public void Reset()
        {
            // Reset is also the name of Unity's editor message, so adding or resetting the
            // component runs this too; an unset target is filled from this GameObject.
            if (target == null)
            {
                target = gameObject.GetComponent<Camera>();
            }
            Adjust(target, width, height);
        }
        #endregion

        #region 共通メソッド

        public static void Adjust(Camera camera, float width, float height)
        {
            // 例外処理
            if (camera == null)
            {
                Debug.Log("cameraが設定されていません。");
                return;
            }

            // Viewの基本サイズを作成
            var viewBase = Vector3.zero;
            {
                if (width > height)
                {
                    viewBase.Set(width, height, height / width);
                }
                else
                {
                    viewBase.Set(width, height, width / height);
                }
            }


            var viewReal = Vector3.zero;
            {
                if (Screen.width > Screen.height)
                {
                    viewReal.Set(Screen.width, Screen.height, (float)Screen.height / Screen.width);
                }
                else
                {
                    viewReal.Set(Screen.width, Screen.height, (float)Screen.width / Screen.height);
                }
            }

            var viewUV = Vector2.zero;
            // For both vectors z is the short side over the long side, so shapes compare
            // regardless of orientation. For a 9 by 16 target, a 1080x2400 screen has z 0.45,
            // below 0.5625, and gets (1, 0.8), a rect starting at y 0.1. A 1536x2048 screen has z
            // 0.75 and takes the last branch, giving width 0.75 from x 0.125. A 1080x1920 screen
            // gives (1, 1).
            if (viewBase.z > viewReal.z) // 現実のViewが狭かったら
            {
                if (viewReal.x > viewReal.y) // 横に広い
                {
                    viewUV.Set((viewReal.y / viewBase.y) * viewBase.x / viewReal.x, 1f);
                }
                else// 縦に広い
                {
                    viewUV.Set(1f, (viewReal.x / viewBase.x) * viewBase.y / viewReal.y);
                }
            }
            else if (viewBase.x > viewBase.y) // 横に広い
            {
                viewUV.Set(1f, (viewReal.x / viewBase.x) * viewBase.y / viewReal.y);
            }
            else if (viewBase.x < viewBase.y) // 縦に広い
            {
                viewUV.Set((viewReal.y / viewBase.y) * viewBase.x / viewReal.x, 1f);
            }

            // カメラにRect情報を適用
            camera.rect = new Rect((1f - viewUV.x) * 0.5f, (1f - viewUV.y) * 0.5f, viewUV.x, viewUV.y);
        }

        public static void Adjust(Camera camera)
        {
            if (camera == null)
            {
                Debug.Log("cameraが設定されていません。");
                return;
            }
            Adjust(camera, Width, Height);
        }

        public static void Adjust(GameObject camera)
        {
            if (camera == null)
            {
                Debug.Log("cameraが設定されていません。");
                return;
            }
            Camera camera_ = camera.GetComponent<Camera>();
            if (camera_ == null)
            {
                Debug.Log("gameObjectにCameraのComponentが付いていません。");
                return;
            }
            // The GameObject is passed on, so the overload that takes sizes fetches the Camera
            // again.
            Adjust(camera, Width, Height);
        }

        public static void Adjust(GameObject camera, float width, float height)
        {
            if (camera == null)
            {
                Debug.Log("cameraが設定されていません。");
                return;
            }
            Camera camera_ = camera.GetComponent<Camera>();
            if (camera_ == null)
            {
                Debug.Log("gameObjectにCameraのComponentが付いていません。");
                return;
            }
            Adjust(camera_, width, height);
        }
        #endregion
    }
}
