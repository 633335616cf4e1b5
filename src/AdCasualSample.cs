/// <summary>
/// Initializes the AppLovin SDK when the component starts.
/// </summary>
public class AdCasualSample : AdMainSample
{
    void Start()
    {
        AppLovin.InitializeSdk();
    }
}
