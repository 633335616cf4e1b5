/*
 * Row type for user_stage as mapped by SimpleSQL; the PrimaryKey attribute lands on stage_id
 * alone, though ORMAccess selects and updates rows by stage_id and level together.
 */
using UnityEngine;
using SimpleSQL;
/// <summary>
/// User_Stage
/// </summary>
public class User_Stage
{
    //プライマリキー(データベースの接続するためのキー)
    [PrimaryKey]

    //
    //プロパティ (getter && setter) 
    //
    public int stage_id { get; set; }
    public int level { get; set; }
    public int clear { get; set; }
    public int progress { get; set; }
    public int playcount { get; set; }
    public string time { get; set; }
    public int steps { get; set; }
    public int hint1 { get; set; }
    public int hint2 { get; set; }
    public string interruption_data { get; set; }
    public int best_time { get; set; }
    public int best_steps { get; set; }

}
