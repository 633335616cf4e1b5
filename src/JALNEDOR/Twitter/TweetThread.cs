using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// ツイート用の呼び捨てマネージャ
/// </summary>
namespace JALNEDOR.Twitter
{
    /// <summary>
    /// ツイート用の呼び捨てマネージャ
    /// </summary>
    public class TweetThread : MonoBehaviour
    {
        #region プロパティー

        /// <summary>インスタンス</summary>
        public static TweetThread Instance
        {
            get
            {
                // The host object is created lazily and kept across scene loads, so coroutines
                // started on it are not stopped by a scene change.
                if (_instance == null)
                {
                    var parentObject = new GameObject("___CF.Twitter.TweetThread");
                    DontDestroyOnLoad(parentObject);
                    _instance = parentObject.AddComponent<TweetThread>();
                }

                return _instance;
            }
        }
        #endregion

        #region クラス変数
        protected static TweetThread _instance = default(TweetThread);
        #endregion

        #region コルーチン関連メソッド

        /// <summary>処理の遅延実行</summary>
        /// <param name="time">遅延時間(秒)</param>
        /// <param name="exe">執行関数</param>
        public static void DelayExecute(float time, Action exe)
        {
            Instance.StartCoroutine(DelayExecuteThread(time, exe));
        }

        protected static IEnumerator DelayExecuteThread(float time, Action exe)
        {
            // WaitForSeconds uses scaled time. exe never runs if the host is destroyed first.
            yield return new WaitForSeconds(time);

            if (exe != default(Action))
            {
                exe.Invoke();
            }
        }
        #endregion

        #region 共通メソッド

        /// <summary>スレッド停止・破棄</summary>
        public static void Destroy()
        {
            if (_instance == null)
            {
                return;
            }
            // Deactivating stops running coroutines at once, while Destroy only takes effect at
            // the end of the frame, so the host is forgotten here and the next Instance call
            // builds a new one.
            _instance.gameObject.SetActive(false);
            Destroy(_instance.gameObject);
            _instance = null;
        }
        #endregion
    }
}
