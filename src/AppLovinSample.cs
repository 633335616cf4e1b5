/// <summary>
/// Initializes AppLovin at start. On a reward, it logs a marker and puts the current ad view's type
/// name, followed by the concatenated argument strings, at the front of _temp.
/// </summary>
public class AppLovinSample : AdMainSample
{
    void Start()
    {
        AppLovin.InitializeSdk();
    }

    public override void OnAdRewarded(object[] args)
    {
        UnityEngine.Debug.Log("########## OnAdRewarded");
        string log = string.Empty;
        if (args != null)
        {
            for (int i = 0, imax = args.Length; i < imax; i++)
            {
                log += args[i].ToString();
            }
        }
        _temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdRewarded " + log + "\n" + _temp;
    }
}
