/*
 * Holds the game's shared tuning values: the window close delay, the starting life, the life cap,
 * the login bonus and the reward table.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// LoginBonus uses RewardAddLife.Length, which is 3, as the reward life count.
/// </summary>
public class Const
{
    /// <summary>終了ウインドウ閉じる時のディレイ、アニメーション時間に合わせる。s</summary>
    public const float WindowClose = 0.5f;
    /// <summary>ライフの初期値</summary>
    public const int LifeinitialValue = 10;
    /// <summary>ライフの最大値</summary>
    public const int LifeMax = 35;
    /// <summary>ログインボーナスライフ</summary>
    public const int LoginBonusLife = 10;

    /// <summary>ライフ広告やオファーをクリアした時にAddLifeする回数。３回広告を見たら３Ｌ、６回広告を見たら３＋６Ｌを回復する</summary>
    public static int[] RewardAddLife = { 3, 6, 6 };
}
