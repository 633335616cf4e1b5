using UnityEngine;

/// <summary>
/// One stage button of the stage select: number, colour, clear mark, progress and best time.
/// </summary>
public class StageBase : MonoBehaviour
{
    [SerializeField]
    private StageSelectManager manager;
    [SerializeField]
    private UISprite backGround;
    [SerializeField]
    private UILabel numberLabel;
    [SerializeField]
    private UILabel progressLabel;
    [SerializeField]
    private UILabel timeLabel;
    [SerializeField]
    private GameObject clearObj;

    private int stageNumber;
    private bool open;

    public void Init(int stageNumber, Color color, bool open, bool clear, StageSelectManager.ProgressType progress, int bestTime)
    {
        this.stageNumber = stageNumber;
        this.open = open;
        numberLabel.text = stageNumber.ToString();
        backGround.color = color;
        clearObj.SetActive(clear);
        progressLabel.text = progress == StageSelectManager.ProgressType.None ? string.Empty : progress.ToString();
        // A best time of 0 means the stage was never cleared.
        timeLabel.text = bestTime > 0 ? (bestTime / 60) + ":" + (bestTime % 60).ToString("00") : string.Empty;
    }

    private void OnClick()
    {
        if (!open || manager.next)
        {
            return;
        }
        MainManager.instance.PlaySound(MainManager.SoundType.Button);
        StageData.stageNumber = stageNumber;
        manager.Next();
    }
}
