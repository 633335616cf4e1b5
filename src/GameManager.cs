/*
 * Start reads the stage's size, life cost and four corner colours, builds a grid of tiles whose
 * colours blend between those corners, and shuffles the free tiles with a seeded shuffle. It then
 * restores a saved board, asks for lives, or charges lives. Update turns a press, drag and release
 * into a swap of two cells. Each swap is kept both in the cells grid and in each tile's blockX and
 * blockY. Clear runs once every tile's AnswerCheck passes. SaveProgress writes the board as a
 * comma list in row order, and Restore reads that list back as indices into blocks.
 */
using System.Collections.Generic;
using JALNEDOR.Json2;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one stage: builds the board of tiles from StageData, charges its lives, takes the finger
/// moves that swap tiles, and records the clear or the interrupted board.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>The board's width in tiles.</summary>
    public int stageX;
    /// <summary>
    /// Board height in tiles. It is set in Start with stageX before CreateBoard, because BlockWidth
    /// and BlockHeight divide by these two.
    /// </summary>
    int stageY;

    /// <summary>
    /// Prototype tile that CreateBoard copies once per cell.
    /// </summary>
    [SerializeField]
    Block block;
    [SerializeField]
    Transform board;
    [SerializeField]
    Camera cam;
    [SerializeField]
    UILabel stageLabel;
    [SerializeField]
    UILabel timeLabel;
    [SerializeField]
    UILabel stepLabel;
    [SerializeField]
    Window lifeWindow;
    [SerializeField]
    GameObject videoButton;
    [SerializeField]
    Window clearWindow;
    [SerializeField]
    GameObject nextButton;
    [SerializeField]
    TutorialWindow tutorialWindow;

    /// <summary>Size of the board in local units.</summary>
    [SerializeField]
    float boardWidth = 640;
    [SerializeField]
    float boardHeight = 960;

    int stageNumber;
    int level;
    int lifeCost;
    /// <summary>
    /// cells[x, y] is the tile now in that cell. Place and Release keep it in step with each tile's
    /// blockX and blockY, and BlockAt reads it.
    /// </summary>
    Block[,] cells;
    /// <summary>
    /// Tiles in creation order, so index x + y * stageX is the tile first made at that cell.
    /// Restore's saved numbers index this list.
    /// </summary>
    readonly List<Block> blocks = new List<Block>();
    /// <summary>
    /// The tile held between press and release, and null otherwise. A clear is only checked while
    /// it is null.
    /// </summary>
    Block grabbed;
    /// <summary>
    /// Stays false until Restore or Charge runs, so a stage without enough lives takes no input and
    /// its time does not run.
    /// </summary>
    bool playing;
    /// <summary>
    /// Set by Clear so that SaveProgress no longer writes a board after the clear.
    /// </summary>
    bool cleared;
    float time;
    int steps;

    /// <summary>
    /// Size of one cell; for example, a width of 640 over 4 tiles gives 160.
    /// </summary>
    float BlockWidth { get { return boardWidth / stageX; } }
    float BlockHeight { get { return boardHeight / stageY; } }

    void Start()
    {
        MainManager.instance.SetBGM(MainManager.BgmType.Game);
        stageNumber = StageData.stageNumber;
        level = StageData.stageLevel;
        // The Vertical entry gives the tile count along x and the Row entry the count along y.
        stageX = int.Parse(StageData.Get(stageNumber, StageData.DataOffset.Vertical));
        stageY = int.Parse(StageData.Get(stageNumber, StageData.DataOffset.Row));
        lifeCost = int.Parse(StageData.Get(stageNumber, StageData.DataOffset.Life));
        stageLabel.text = "Lv." + level + " - " + stageNumber;

        // The board is built and shuffled before the saved board is checked, so Restore only moves
        // tiles that already exist and overrides the shuffle.
        CreateBoard();
        Shuffle(int.Parse(StageData.Get(stageNumber, StageData.DataOffset.Pattern)));

        // A board left in the middle is put back as it was, without a new charge.
        User_Stage userStage = ORMAccess.instance.GetUserStage(stageNumber, level);
        // A restore needs Challenge progress and non-empty data. Charge stores empty data, so a
        // fresh start never restores.
        if (userStage != null && userStage.progress == (int)StageSelectManager.ProgressType.Challenge && !string.IsNullOrEmpty(userStage.interruption_data))
        {
            Restore(userStage);
            playing = true;
        }
        else if (MainManager.instance.life < lifeCost)
        {
            // Too few lives: playing stays false until RewardLife charges.
            OpenLifeWindow();
        }
        else
        {
            Charge(userStage);
        }

        // The flag is cleared here so the tutorial opens only once.
        if (StartManager.tutorial)
        {
            StartManager.tutorial = false;
            tutorialWindow.Open();
        }
        UpdateLabels();
    }

    void CreateBoard()
    {
        Color[] corner = new Color[4];
        for (int i = 0; i < 4; i++)
        {
            // Reads Color_1 to Color_4 by adding i to the first offset, which relies on those
            // offsets being consecutive.
            ColorUtility.TryParseHtmlString(StageData.Get(stageNumber, StageData.DataOffset.Color_1 + i), out corner[i]);
        }
        cells = new Block[stageX, stageY];
        for (int y = 0; y < stageY; y++)
        {
            for (int x = 0; x < stageX; x++)
            {
                // Colour_1 and Colour_2 are the top corners, Colour_3 and Colour_4 the bottom ones.
                float u = stageX > 1 ? (float)x / (stageX - 1) : 0;
                // A board one tile wide or high uses 0 to avoid dividing by zero. With stageX 5,
                // tile x 2 gives u = 0.5.
                float v = stageY > 1 ? (float)y / (stageY - 1) : 0;
                // Blends the top pair and the bottom pair by u, then blends those two by v. The
                // centre tile of a 3x3 board is the average of all four corners.
                Color color = Color.Lerp(Color.Lerp(corner[0], corner[1], u), Color.Lerp(corner[2], corner[3], u), v);

                Block newBlock = Instantiate(block.gameObject).GetComponent<Block>();
                newBlock.transform.parent = board;
                newBlock.transform.localScale = Vector3.one;
                newBlock.manager = this;
                newBlock.Init(x + y * stageX, x, y, BlockWidth, BlockHeight, color);
                // Only the four corner tiles are fixed. On a board one tile wide, every tile in
                // the top and bottom rows counts as fixed.
                newBlock.dontMove = (x == 0 || x == stageX - 1) && (y == 0 || y == stageY - 1);
                newBlock.lockobj.gameObject.SetActive(newBlock.dontMove);
                // Each tile is first sent to its own cell; Shuffle then moves the free ones on.
                newBlock.ShuffleMove(CellPosition(x, y));
                newBlock.gameObject.SetActive(true);
                cells[x, y] = newBlock;
                blocks.Add(newBlock);
            }
        }
    }

    /// <summary>
    /// Moves every tile but the fixed corners into another cell; the stage's pattern seeds the
    /// order, so a stage always starts the same way.
    /// </summary>
    void Shuffle(int pattern)
    {
        List<Block> movable = blocks.FindAll(b => !b.dontMove);
        List<Vector2Int> places = movable.ConvertAll(b => new Vector2Int(b.blockX, b.blockY));
        System.Random random = new System.Random(pattern);
        // A Fisher–Yates shuffle: each i, counting down from the end, swaps with a random j in
        // 0..i.
        for (int i = places.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            Vector2Int swap = places[i];
            places[i] = places[j];
            places[j] = swap;
        }
        // This pass needs at least two free tiles; a single free tile keeps its cell. For example,
        // if places[2] equals movable[2]'s own cell, it trades with places[3].
        for (int i = 0; i < places.Count && places.Count > 1; i++)
        {
            // A tile left on its own cell trades places with the next one.
            if (places[i].x == movable[i].blockX && places[i].y == movable[i].blockY)
            {
                // At the last index, j wraps to 0.
                int j = (i + 1) % places.Count;
                Vector2Int swap = places[i];
                places[i] = places[j];
                places[j] = swap;
            }
        }
        for (int i = 0; i < movable.Count; i++)
        {
            // places holds exactly the free tiles' cells in a new order, so every free cell is
            // written once and the fixed corners keep their entries.
            Place(movable[i], places[i].x, places[i].y);
            movable[i].Shuffle();
        }
    }

    /// <summary>
    /// Sets a tile's cell in the data and sends it there. It does not clear the tile's old cell, so
    /// callers must refill every cell they vacate.
    /// </summary>
    void Place(Block target, int x, int y)
    {
        target.blockX = x;
        target.blockY = y;
        cells[x, y] = target;
        target.ShuffleMove(CellPosition(x, y));
    }

    /// <summary>
    /// Returns the centre of cell (x, y) in board-local units, with the board's middle at 0 and y
    /// growing downward. On a 640x960 board with 4x6 tiles, cell (0, 0) is at (-240, 400).
    /// </summary>
    Vector3 CellPosition(int x, int y)
    {
        return new Vector3(-boardWidth / 2 + BlockWidth * (x + 0.5f), boardHeight / 2 - BlockHeight * (y + 0.5f), 0);
    }

    /// <summary>
    /// Takes lives without checking them, so it is called only after the check in Start or
    /// RewardLife. A first play inserts a record with play count 1; later plays add 1 to the count.
    /// </summary>
    void Charge(User_Stage userStage)
    {
        MainManager.instance.life -= lifeCost;
        if (userStage == null)
        {
            ORMAccess.instance.InsertUserStage(stageNumber, level, StageSelectManager.ProgressType.Challenge, 1);
        }
        else
        {
            ORMAccess.instance.UpdateUserStagePlayCount(stageNumber, level, userStage.playcount + 1);
        }
        // A fresh start keeps no board from an earlier play.
        ORMAccess.instance.UpdateUserStageProgress(stageNumber, level, StageSelectManager.ProgressType.Challenge, string.Empty, 0, 0, 0, 0);
        playing = true;
    }

    /// <summary>
    /// Saved values are indices into blocks, laid out in the row order of cells. With stageX 4,
    /// entry 5 goes to cell (1, 1). Only as many entries as there are tiles are read.
    /// </summary>
    void Restore(User_Stage userStage)
    {
        string[] data = userStage.interruption_data.Split(',');
        for (int i = 0; i < data.Length && i < blocks.Count; i++)
        {
            Place(blocks[int.Parse(data[i])], i % stageX, i / stageX);
        }
        // Time is stored as text; text that does not parse gives 0 seconds.
        int.TryParse(userStage.time, out int seconds);
        time = seconds;
        steps = userStage.steps;
    }

    void OpenLifeWindow()
    {
        // The video button shows only while reward views remain.
        videoButton.SetActive(MainManager.instance.RewardLifeCount > 0);
        lifeWindow.Open();
    }

    /// <summary>The no-lives window's video button.</summary>
    void ShowVideo()
    {
        // With no ad object, nothing happens.
        if (AdVideo.instance != null)
        {
            AdVideo.instance.ShowAd(RewardLife);
        }
    }

    void RewardLife()
    {
        MainManager main = MainManager.instance;
        if (main.RewardLifeCount <= 0)
        {
            return;
        }
        // Rewards are taken from RewardAddLife in order as the count falls. With 3 entries, a
        // count of 3 reads index 0, then 1, then 2. The total is capped at LifeMax.
        main.life = Mathf.Min(main.life + Const.RewardAddLife[Const.RewardAddLife.Length - main.RewardLifeCount], Const.LifeMax);
        main.RewardLifeCount -= 1;
        main.RewardCount();
        lifeWindow.Close();
        // If lives are still short after the reward, the window opens again for another video.
        if (main.life >= lifeCost)
        {
            Charge(ORMAccess.instance.GetUserStage(stageNumber, level));
        }
        else
        {
            OpenLifeWindow();
        }
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        // Time counts only while playing, so it stops after Clear.
        time += Time.deltaTime;

        if (Input.GetMouseButtonDown(0))
        {
            // A press on a fixed tile or outside the board grabs nothing.
            Block target = BlockAt(Input.mousePosition);
            if (target != null && !target.dontMove)
            {
                grabbed = target;
                grabbed.Chach();
                MainManager.instance.PlaySound(MainManager.SoundType.ColorHold);
            }
        }
        if (grabbed != null && Input.GetMouseButton(0))
        {
            // While dragging, only the sprite follows the pointer; the tile's cell does not change
            // until release.
            grabbed.sprite.transform.position = cam.ScreenToWorldPoint(Input.mousePosition);
        }
        if (grabbed != null && Input.GetMouseButtonUp(0))
        {
            Release(BlockAt(Input.mousePosition));
        }

        // Clear sets playing to false, so this check fires only once.
        if (grabbed == null && blocks.TrueForAll(b => b.AnswerCheck()))
        {
            Clear();
        }
        UpdateLabels();
    }

    /// <summary>
    /// The inverse of CellPosition. A local point (-250, 390) on a 640x960 board with 4x6 tiles
    /// gives x = floor(70/160) = 0 and y = floor(90/160) = 0. Points outside the board give null.
    /// </summary>
    Block BlockAt(Vector3 screenPosition)
    {
        Vector3 local = board.InverseTransformPoint(cam.ScreenToWorldPoint(screenPosition));
        int x = Mathf.FloorToInt((local.x + boardWidth / 2) / BlockWidth);
        int y = Mathf.FloorToInt((boardHeight / 2 - local.y) / BlockHeight);
        if (x < 0 || x >= stageX || y < 0 || y >= stageY)
        {
            return null;
        }
        return cells[x, y];
    }

    void Release(Block target)
    {
        Block moved = grabbed;
        grabbed = null;
        moved.Relese();
        // Releasing off the board, on the same tile or on a fixed tile sends the tile back and
        // counts no step.
        if (target == null || target == moved || target.dontMove)
        {
            // Back to its own cell.
            moved.Move(CellPosition(moved.blockX, moved.blockY));
            return;
        }
        // The old cell is kept first because moved's coordinates are overwritten before target's
        // are set.
        int x = moved.blockX;
        int y = moved.blockY;
        moved.Move(CellPosition(target.blockX, target.blockY));
        target.Move(CellPosition(x, y));
        cells[target.blockX, target.blockY] = moved;
        cells[x, y] = target;
        moved.blockX = target.blockX;
        moved.blockY = target.blockY;
        target.blockX = x;
        target.blockY = y;
        // Only real swaps count as steps.
        steps++;
        MainManager.instance.PlaySound(MainManager.SoundType.ColorPut);
    }

    void UpdateLabels()
    {
        timeLabel.text = TimeString((int)time);
        stepLabel.text = steps.ToString();
    }

    /// <summary>
    /// Minutes and two-digit seconds; 125 gives "2:05".
    /// </summary>
    static string TimeString(int seconds)
    {
        return (seconds / 60) + ":" + (seconds % 60).ToString("00");
    }

    void Clear()
    {
        playing = false;
        cleared = true;
        int seconds = (int)time;
        // Writes the clear before the record is read back below, so the window shows the stored
        // best time.
        ORMAccess.instance.UpdateClearUserStage(stageNumber, level, seconds, steps, 0, 0);
        MainManager.instance.PlaySound(MainManager.SoundType.Clear);
        foreach (Block b in blocks)
        {
            b.SetClose();
        }

        // The record is read after UpdateClearUserStage, so best_time is the value stored after
        // this clear.
        User_Stage userStage = ORMAccess.instance.GetUserStage(stageNumber, level);
        clearWindow.label.text = TimeString(seconds);
        clearWindow.label2.text = steps.ToString();
        clearWindow.label3.text = TimeString(userStage.best_time);
        // Next is offered only while higher-numbered stages remain.
        nextButton.SetActive(stageNumber < StageData.stageTotal);
        clearWindow.Open();

        MainManager.instance.UpdataRankingData();
        new JsonController(UrlGradationPuzzle.InsertStage,
            "generate_id", MainManager.instance.user.GenerateId,
            "stage_id", stageNumber.ToString(),
            "level", level.ToString(),
            "time", seconds.ToString(),
            "steps", steps.ToString()).Start();

        MainManager.instance.evaluation.OpenWindow();

        // Interstitials start once the total clears reach InterstitalEnabled, then come every
        // InterstitalCount clears.
        int total = ORMAccess.instance.GetUserStageCrearCount_All();
        // With InterstitalEnabled 10 and InterstitalCount 3, ads show at 10, 13, 16 and so on. A
        // count of 0 never shows one and avoids a modulo by zero.
        if (total >= GeneralController.InterstitalEnabled && GeneralController.InterstitalCount > 0
            && (total - GeneralController.InterstitalEnabled) % GeneralController.InterstitalCount == 0)
        {
            MainManager.instance.stageClearInterstirial.Show();
        }
    }

    /// <summary>Keeps a board left before its clear: the tile in each cell, the time and the swaps.</summary>
    void SaveProgress()
    {
        // Nothing is written before play starts or after a clear.
        if (!playing || cleared)
        {
            return;
        }
        string[] data = new string[stageX * stageY];
        for (int y = 0; y < stageY; y++)
        {
            for (int x = 0; x < stageX; x++)
            {
                // Uses the same row order that Restore reads.
                data[x + y * stageX] = cells[x, y].blockNum.ToString();
            }
        }
        ORMAccess.instance.UpdateUserStageProgress(stageNumber, level, StageSelectManager.ProgressType.Challenge, string.Join(",", data), (int)time, steps, 0, 0);
    }

    /// <summary>
    /// The board is saved when the app goes to the background.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveProgress();
        }
    }

    void Next()
    {
        if (stageNumber < StageData.stageTotal)
        {
            StageData.stageNumber = stageNumber + 1;
            SceneManager.LoadSceneAsync("Game");
        }
    }

    /// <summary>
    /// Reloads the same stage, since StageData still holds its number; the board is not saved
    /// first.
    /// </summary>
    void Replay()
    {
        MainManager.instance.stageReplayInterstirial.Show();
        SceneManager.LoadSceneAsync("Game");
    }

    /// <summary>
    /// The board is saved before leaving, so returning to the stage restores it.
    /// </summary>
    void Back()
    {
        SaveProgress();
        MainManager.instance.stageOutInterstirial.Show();
        SceneManager.LoadSceneAsync("StageSelect");
    }
}
