/*
 * Reads and writes the player's progress per stage in the user_stage table through the
 * SimpleSQLManager assigned to dbManager. The first instance becomes the static instance and
 * persists across scenes, and any later one destroys its own GameObject. Rows are addressed by
 * stage_id and level together.
 */
using UnityEngine;
using SimpleSQL;
using System.Collections.Generic;

/// <summary>
/// Database
/// </summary>
public class ORMAccess : MonoBehaviour {

    //Databaseのバージョン
    private const int DBver = 1;

    private const string FileUnit = ".bytes";

    /// <summary>インスタンス</summary>
    public static ORMAccess instance = null;

    /// <summary>初期化</summary>
    void  Awake () {

        //既存のデータベースマネージャーインスタンスを浮かぶ
        if (!objCreated)
        {
            //インスタンス化
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            objCreated = true;
        }
        else
        {
            // instance keeps pointing to the first object; the duplicate is destroyed at the end
            // of the frame.
            Destroy(this.gameObject);
        }
        
	}

    //データベースマネージャ
    private static bool objCreated;
    public SimpleSQLManager dbManager;

    public User_Stage GetUserStage(int stage_id, int level)
    {
        // Parameters bind by position to the ? marks; the first matching row is returned, or null
        // when none matches.
        string sql = "SELECT * FROM user_stage where stage_id = ? and level = ?";

        //データの取り出し
        List<User_Stage> M_User_Stage = dbManager.Query<User_Stage>(sql, stage_id, level);

        if (M_User_Stage.Count >= 1)
        {
            return M_User_Stage[0];
        }
        return null;
    }

    public List<User_Stage> GetUserStageList_All()
    {
        string sql = " SELECT * FROM user_stage order by stage_id asc , level asc";

        //データの取り出し
        List<User_Stage> M_User_Stage = dbManager.Query<User_Stage>(sql);

        // An empty table gives null rather than an empty list, so callers must check for null.
        if (M_User_Stage.Count >= 1)
        {
            return M_User_Stage;
        }
        return null;
    }

    /// <summary>
    /// Counts cleared rows for one level across all categories, giving 0 when there are none.
    /// </summary>
    public int GetUserStageCrearCount_Category(int level)
    {
        string sql = " SELECT * FROM user_stage where clear = 1 and level = ?";

        //データの取り出し
        List<User_Stage> M_User_Stage = dbManager.Query<User_Stage>(sql, level);

        if (M_User_Stage.Count >= 1)
        {
            return M_User_Stage.Count;
        }
        return 0;
    }

    public int GetUserStageCrearCount_All()
    {
        string sql = "SELECT * FROM user_stage where clear = 1";

        //データの取り出し
        List<User_Stage> M_User_Stage = dbManager.Query<User_Stage>(sql);

        return M_User_Stage.Count;
    }

    public void UpdateUserStagePlayCount(int stage_id, int level , int playcount)
    {
        string sql = "Update user_stage set playcount = ? , progress = 2 where stage_id = ? and level = ?";

        // Also sets progress to 2; the rows that Query returns are discarded.
        dbManager.Query<User_Stage>(sql, playcount, stage_id, level);
    }

    public void UpdateUserStageProgress(int stage_id, int level, StageSelectManager.ProgressType progress, string str , int time, int steps, int hint1, int hint2)
    {
        string sql = "Update user_stage SET progress = ? , interruption_data = ?, time = ?, steps = ? ,hint1 = ? ,hint2 = ? where stage_id = ? and level = ?";

        // The enum is stored as its int value, and str goes into interruption_data.
        dbManager.Execute(sql, (int)progress, str, time, steps , hint1 , hint2 ,  stage_id, level);
    }

    public void UpdateClearUserStage(int stage_id, int level , int time, int steps, int hint1, int hint2)
    {
        // Arguments follow the order of the ? marks, with time and steps each bound twice for the
        // best checks. A best of 0 counts as unset, so best_time 0 with time 95 becomes 95, while
        // best_time 80 with time 95 stays 80.
        string sql = "Update user_stage SET progress = 3 , time = ? , steps = ? , hint1 = ? , hint2 = ? , clear = 1 " +
            ",best_time = (case when best_time = 0 or ? < best_time then ? else best_time end)" +
            ", best_steps = (case when best_steps = 0 or ? < best_steps then ? else best_steps end)" +
            "where stage_id = ? and level = ?";

        dbManager.Execute(sql, time, steps, hint1, hint2, time , time , steps , steps, stage_id, level);
    }

    public void InsertUserStage(int stage_id, int level, StageSelectManager.ProgressType progress , int count)
    {
        // New rows start with playcount 1 and time 0; only stage_id, level and progress are bound.
        string sql = "INSERT INTO user_stage (stage_id,level,progress,playcount,time) VALUES(?,?,?,1,0)";

        dbManager.Execute(sql, stage_id, level , (int)progress);
    }

}
