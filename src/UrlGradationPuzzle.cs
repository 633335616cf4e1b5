/// <summary>
/// Endpoint strings for the game server, used when building JsonController requests: user login and
/// logout, stage and action log inserts, and ranking update and fetch, all under the Main base
/// path.
/// </summary>
public class UrlGradationPuzzle
{
    public const string Application = "GradationPuzzle";
    public const string Main = "https://gradationpuzzle.example/GradationPuzzle";
    public const string LogIn = "https://gradationpuzzle.example/GradationPuzzle/GradationPuzzleUser/GameLogIn";
    public const string LogOut = "https://gradationpuzzle.example/GradationPuzzle/GradationPuzzleUser/GameLogOut";
    public const string InsertStage = "https://gradationpuzzle.example/GradationPuzzle/History/InsertLogStage";
    public const string InsertLogAction = "https://gradationpuzzle.example/GradationPuzzle/History/InsertLogAction";
    public const string RankingUpdate = "https://gradationpuzzle.example/GradationPuzzle/Ranking/RankingUpdate";
    public const string GetRanking = "https://gradationpuzzle.example/GradationPuzzle/Ranking/GetRanking";
}
