/*
 * Holds the four labels of one ranking row for RankingManager to fill.
 */
using UnityEngine;

public class RankingIndex : MonoBehaviour {
 public UILabel playerName;
 public UILabel rank;
 public UILabel date;
 public UILabel point;
}
