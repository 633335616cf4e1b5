/*
 * Row type for the mst_stage table as mapped by SimpleSQL; the PrimaryKey attribute applies to id,
 * the first property after it.
 */
using UnityEngine;
using SimpleSQL;
/// <summary>
/// Mst_Stage
/// </summary>
public class Mst_Stage
{
    //プライマリキー(データベースの接続するためのキー)
    [PrimaryKey]

    //
    //プロパティ (getter && setter) 
    //
    public int id { get; set; }
    public int category_id { get; set; }
    public int sort_no { get; set; }
    public int lock_type { get; set; }
    public int lock_value { get; set; }
    public string texture_name { get; set; }
}
