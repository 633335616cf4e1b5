// Stand-in for the AppsFlyer Unity plug-in: records and prints what it is told.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
    public static readonly List<string> Log = new List<string>();
    static void Record(string s) { Log.Add(s); System.Console.WriteLine("[AppsFlyer] " + s); }
    public static void setAppID(string appleAppId) { Record("app id " + appleAppId); }
    public static void init(string devKey, string callbackObject) { Record("init " + devKey + " -> " + callbackObject); }
}
