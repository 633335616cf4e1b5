// Stand-in for the iTween plug-in: MoveTo over time on the (local) position, then the
// "oncomplete" message to "oncompletetarget".
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    Vector3 from, to;
    bool local;
    float time, elapsed;
    GameObject completeTarget;
    string complete;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (var i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    /// <summary>
    /// Reads only x, y, z, time, islocal, oncomplete and oncompletetarget, and always moves
    /// linearly, while iTween also honours keys such as delay and easetype, whose default is
    /// easeOutExpo.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        var t = target.AddComponent<iTween>();
        t.local = args["islocal"] is bool b && b;
        t.from = t.local ? target.transform.localPosition : target.transform.position;
        t.to = new Vector3(args.ContainsKey("x") ? System.Convert.ToSingle(args["x"]) : t.from.x,
            args.ContainsKey("y") ? System.Convert.ToSingle(args["y"]) : t.from.y,
            args.ContainsKey("z") ? System.Convert.ToSingle(args["z"]) : t.from.z);
        t.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        t.completeTarget = args["oncompletetarget"] as GameObject ?? target;
        t.complete = args["oncomplete"] as string;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        var p = Vector3.Lerp(from, to, time <= 0 ? 1 : elapsed / time);
        if (local) transform.localPosition = p; else transform.position = p;
        if (elapsed + 1e-5f < time) return;
        Destroy(this);
        enabled = false;
        if (!string.IsNullOrEmpty(complete) && completeTarget) completeTarget.SendMessage(complete, null, SendMessageOptions.DontRequireReceiver);
    }
}
