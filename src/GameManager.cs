using UnityEngine;

/// <summary>
/// Runs one stage of the board.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>The board's width in tiles.</summary>
    public int stageX;
}
