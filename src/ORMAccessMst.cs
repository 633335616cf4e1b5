/*
 * Reads stage definitions from the mst_stage table through dbManager. On Awake it replaces the
 * database file on disk with the bundled TextAsset when the stored version is older. The first
 * instance becomes the static instance and persists across scenes; later ones destroy their own
 * GameObject.
 */
using UnityEngine;
using SimpleSQL;
using System.Collections.Generic;

/// <summary>
/// Database
/// </summary>
public class ORMAccessMst : MonoBehaviour {

    //Databaseのバージョン
    private const int DBver = 5;

    private const string FileUnit = ".bytes";

    /// <summary>インスタンス</summary>
    public static ORMAccessMst instance = null;

    /// <summary>初期化</summary>
    void Awake() {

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
            // The version check below runs on every Awake, duplicates included, but finds DBVer
            // already current after a successful copy.
            Destroy(this.gameObject);
        }

        // The bundled database overwrites the on-disk file once whenever the stored "DBVer" is
        // below DBver. A missing key counts as 1.
        if (PlayerPrefs.GetInt("DBVer", 1) < DBver)
        {
            // Every occurrence of "files" in persistentDataPath becomes "DB", and the file name is
            // the TextAsset name plus ".bytes"; the directory must already exist, or FileCopy
            // fails and returns false.
            string dbPath = Application.persistentDataPath.Replace("files", "DB");
            string path = dbPath + "/" + database.name + FileUnit;
            if (FileCopy(path, database.bytes))
            {
                PlayerPrefs.SetInt("DBVer", DBver);
            }
        }


    }

    //データベースマネージャ
    public TextAsset database;
    private static bool objCreated;
    public SimpleSQLManager dbManager;

    public Mst_Stage GetMstStage(int stageId)
    {
        // Returns the first row with this id, or null.
        string sql = "SELECT * FROM mst_stage where id = ?";

        //データの取り出し
        List<Mst_Stage> M_Mst_Stage = dbManager.Query<Mst_Stage>(sql,stageId);

        if (M_Mst_Stage.Count >= 1)
        {
            return M_Mst_Stage[0];
        }
        return null;
    }

    public List<Mst_Stage> GetMstStageList_Category(int categorytype)
    {
        // A category of 0 or below means all stages, sorted by sort_no and then category_id.
        if (categorytype > 0)
        {
            string sql = "SELECT * FROM mst_stage where category_id = ? order by sort_no asc";

            //データの取り出し
            List<Mst_Stage> Mst_Stages = dbManager.Query<Mst_Stage>(sql,categorytype);

            if (Mst_Stages.Count >= 1)
            {
                return Mst_Stages;
            }
            else
            {
                // As in the other queries, no rows give null rather than an empty list.
                return null;
            }
        }
        else
        {
            return GetMstStageList_All();
        }
    }

    public List<Mst_Stage> GetMstStageList_All()
    {
        string sql = " SELECT * FROM mst_stage order by sort_no asc , category_id asc";

        //データの取り出し
        List<Mst_Stage> Mst_Stages = dbManager.Query<Mst_Stage>(sql);

        if (Mst_Stages.Count >= 1)
        {
            return Mst_Stages;
        }
        return null;
    }

    public bool FileCopy(string path, byte[] bytes)
    {
        try
        {
            // FileMode.Create truncates an existing file. A failed copy is logged and answered
            // false, so the caller tries again on the next start.
            System.IO.FileStream file = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            file.Write(bytes, 0, bytes.Length);
            file.Close();
            return true;

        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            Debug.Log("データベース読み込み失敗");
            return false;
        }
    }
}
