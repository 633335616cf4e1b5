/*
 * Builds the stage grid from a template StageBase, two per row, and colours and initialises each
 * copy from the user's stored stage records. Update then reveals the copies block by block. Back
 * and Next fire an animator trigger and load the LevelSelect or Game scene once the shared timer
 * passes half a second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageSelectManager : MonoBehaviour {
	[SerializeField]
	private StageBase stagebase;
	[SerializeField]
	private UILabel starNumLabel;
	[SerializeField]
	private Animator animator;

	private StageBase[,] stageList;


	private bool init;
	private bool back;
	public bool next;
	private float animationTimer = 1f;
	private float animationTimerX;
	private float animationTimerY;
	private int animationNumX;
	private int animationNumY;
	private float timer;


	private int spanX = 210;
	private int spanY = 110;
	public enum ProgressType{
		None,
		Open,
		Challenge,
		Clear
	}



	public void Start () {
		MainManager.instance.SetBGM (MainManager.BgmType.Main);


		// The grid is indexed [column, row], and stage i sits at column i % 2 and row i / 2.
		stageList = new StageBase[2, StageData.stageTotal / 2];
		int star = ORMAccess.instance.GetUserStageCrearCount_All();

		starNumLabel.text = star.ToString ();


		for (int i = 0; i < StageData.stageTotal; i++) {
			StageBase newstage = GameObject.Instantiate (stagebase.gameObject).GetComponent<StageBase>();
			newstage.transform.parent = stagebase.transform.parent;
			newstage.transform.localScale = Vector3.one;
			Vector3 newPosition = stagebase.transform.localPosition;
			// For i = 3 this gives row 1, column 1, shifted 210 right and 110 down from the
			// template.
			newPosition.y += -spanY * (i / 2);
			newPosition.x += spanX * (i % 2);
			newstage.transform.localPosition = newPosition;

			Color c = LevelSelect.levelColor[StageData.stageLevel - 1];
			Color plus = LevelSelect.levelColor [StageData.stageLevel + 1];
			// Each stage's colour moves from levelColor[stageLevel - 1] toward
			// levelColor[stageLevel + 1] in steps of 1/stageTotal, so stage 1 (i = 0) uses the
			// first colour unchanged.
			Color newColor = new Color (c.r + (plus.r - c.r) / StageData.stageTotal * i, c.g + (plus.g - c.g) / StageData.stageTotal * i, c.b + (plus.b - c.b) / StageData.stageTotal * i);


			User_Stage userStage = ORMAccess.instance.GetUserStage (i + 1, StageData.stageLevel);
			bool clearFlag = false;
			if (userStage != null) {
				clearFlag = userStage.clear == 1;
				newstage.Init (i + 1, newColor, (StageData.stageTotal > i), clearFlag, (StageSelectManager.ProgressType)userStage.progress, userStage.best_time);
			} else {
				newstage.Init (i + 1, newColor, (StageData.stageTotal > i), clearFlag,StageSelectManager.ProgressType.None, 0);
			}

			stageList [i % 2, i / 2] = newstage;
		}
		init = true;
	}

	public void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (SceneManager.GetActiveScene ().name == "StageSelect") {
				Back ();
			}
		}

		InitAnimation ();
		BackAnimation ();
		NextAnimation ();
	}

	public void InitAnimation(){
		if (init) {
			animationTimerX += Time.deltaTime;
			animationTimerY += Time.deltaTime;
			// Columns appear every 0.2 s up to 2, and rows every 1/6 s up to stageTotal / 2. The
			// loop below activates the top-left block of that size, and the reveal stops once the
			// whole grid is shown.
			if (animationTimerX > animationTimer / 5) {
				animationNumX += 1;
				animationTimerX = 0;
				if (animationNumX > 2) {
					animationNumX = 2;
				}
			}
			if (animationTimerY > animationTimer / 6) {
				animationNumY += 1;
				animationTimerY = 0;
				if (animationNumY > StageData.stageTotal / 2) {
					animationNumY = StageData.stageTotal / 2;
				}
			}
			if (animationNumX == 2 && animationNumY == StageData.stageTotal / 2) {
				init = false;
			}

			for (int i = 0; i < animationNumX; i++) {
				for (int j = 0; j < animationNumY; j++) {
					stageList [i, j].gameObject.SetActive (true);
				}
			}
		}
	}


	public void Back(){
		back = true;
		animator.SetTrigger ("Back");
	}

	public void BackAnimation(){
		// timer is shared with NextAnimation and is not reset in this class, so the half-second
		// counts from whichever transition starts first.
		if (back) {
			timer += Time.deltaTime;

			if (timer > 0.5f) {
				SceneManager.LoadSceneAsync ("LevelSelect");
				back = false;
			}
		}
	}


	public void Next(){
		next = true;
		animator.SetTrigger ("Next");
	}

	public void NextAnimation(){
		if (next) {
			timer += Time.deltaTime;

			if (timer > 0.5f) {
				SceneManager.LoadSceneAsync ("Game");
				next = false;
			}
		}
	}

}
