/*
 * Sends a login request on start. When the server reports a login bonus, it resets the reward
 * counters, tops up life and opens the bonus window.
 */
using JALNEDOR;
using JALNEDOR.Json2;
using UnityEngine;

public class LoginBonus : MonoBehaviour
{
    public Window window;
    
    /// <summary>
    /// Static, so it outlasts scene loads: requests made before the first response send login 0,
    /// and later ones send 1.
    /// </summary>
    static bool login = false;
    
    [System.Serializable]
    public class GradationPuzzleUserJson : JsonBase
    {
        public bool login_bonus;
    }

    void Start()
    {
        System.Action<GradationPuzzleUserJson> GameLogInCallback = (json) =>
        { 
            CheckLoginBonus(json.login_bonus);
        };
        new JsonController(
            UrlGradationPuzzle.LogIn
            , new object[]
            {
                "generate_id", MainManager.instance.user.GenerateId,
                "login", login ? 1 : 0
            }).Start(GameLogInCallback);
    }
    
    void CheckLoginBonus(bool login_bonus)
    {
        login = true;
        // ログインボーナス
        if (login_bonus)
        {
            MainManager.instance.RewardLifeCount = Const.RewardAddLife.Length;
            MainManager.instance.RewardReplayCount = 3;

            // ライフが足りなければリワードライフを与える
            if (MainManager.instance.life < Const.LifeMax)
            {
                // Adds 10 and then clamps to 35, so life 30 becomes 35; life already at 35 is left
                // unchanged, but the window still opens.
                MainManager.instance.life += Const.LoginBonusLife;
                if (MainManager.instance.life > Const.LifeMax)
                {
                    MainManager.instance.life = Const.LifeMax;
                }
            }
            window.Open();
        }
    }
}
