/*
 * Forwards a click on this object to a configurable list of target objects, then optionally starts
 * loading another scene and plays a sound. OnClick walks sendObjects in order. It activates each
 * inactive target when sendObjectActivate is set, then sends it methodName with stringParam as the
 * single argument.
 */
using UnityEngine;
using System.Collections.Generic;
using Cross;

/// <summary>
/// スクリプトを付けたオブジェクトにタッチすると、指定のゲームオブジェクトへメッセージを送信する
/// </summary>
public class TouchMessage : MonoBehaviour
{
	/// <summary>
	/// sendObjectに指定の非表示オブジェクトを表示するかどうか
	/// </summary>
	public bool sendObjectActivate = true;

	public List<SendObject> sendObjects;

	[System.Serializable]
	public class SendObject
	{
		public GameObject sendObject;

		/// <summary>
		/// sendObjectへ送信するメソッド
		/// </summary>
		public string methodName;

		/// <summary>
		/// string型の引数で送信
		/// </summary>
		public string stringParam;

		public SendObject( GameObject sendObject, string methodName, string stringParam ) {
			this.sendObject = sendObject;
			this.methodName = methodName;
			this.stringParam = stringParam;
		}
		public SendObject() {
		}
	}

	public string nextSceneName;

	public bool nextSceneSame;

	// おと
	public bool playSound = true;
	public MainManager.SoundType sound;

	public bool onClickFlag = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Invoked by message on click. Setting onClickFlag to false turns off the whole handler,
	/// including scene loading and sound.
	/// </summary>
	void OnClick( ) {
		if ( !onClickFlag ) {
			return;
		}

		for ( var i = 0; i < sendObjects.Count; i++ )
		{
			// 送信オブジェクトが設定されているなら
			if ( sendObjects [ i ].sendObject != null )
			{
				// 送信オブジェクトが非アクティブの場合は
				// sendObjectActivateがtrueならアクティブへ
				if ( sendObjectActivate && !sendObjects [ i ].sendObject.activeSelf )
				{
					sendObjects [ i ].sendObject.SetActive ( true );
				}

				// 送信オブジェクトへメソッドを送信
				try {
					// DontRequireReceiver lets a target without the method be skipped silently.
					// The empty catch keeps one failing receiver from stopping the rest of the
					// loop.
					sendObjects [ i ].sendObject.SendMessage( sendObjects [ i ].methodName, sendObjects [ i ].stringParam, SendMessageOptions.DontRequireReceiver );
				} catch {
				}
			}
		}

		if ( !string.IsNullOrEmpty( nextSceneName ) ) {
			// Loading is asynchronous, so the sound below is still requested while the current
			// scene is active.
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync ( nextSceneName );
		}

		// おと
		if ( playSound ) {
			MainManager.instance.PlaySound ( sound );
		}
	}
}
