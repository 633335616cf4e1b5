/*
 * Sets up one level button as locked or open, colouring its background and filling its labels. On
 * click it plays the button sound and asks the level select manager to move to the stored level.
 */
using UnityEngine;

public class LevelBase : MonoBehaviour {
	[SerializeField]
	private LevelSelect manager;
	[SerializeField]
	private UISprite backGround;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private UILabel starLabel;
	[SerializeField]
	private GameObject lockObj;


	private int level = 1;


	public void Init(Color backColor, int level, int star, bool lockflag){
		if (lockflag) {
			backGround.color = backColor;
			backGround.spriteName = "frame_3";
			levelLabel.gameObject.SetActive (false);
			lockObj.SetActive (true);
			// Level is 1-based, so level 1 reads element 0 of LevelSelect.levelLock.
			starLabel.text = LevelSelect.levelLock [level - 1].ToString ();
		} else {
			backGround.color = backColor;
			levelLabel.gameObject.SetActive (true);
			lockObj.SetActive (false);
			starLabel.text = star + "/" + StageData.GetstageTotal (level);
		}
		this.level =level;
		levelLabel.text = "Lv." + level;
	}

	private void OnClick(){
		MainManager.instance.PlaySound (MainManager.SoundType.Button);
		manager.MoveStageSelect (level);

	}
}
