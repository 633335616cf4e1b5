// Stand-in for the NGUI plug-in (UIWidget, UILabel, UISprite, UIScrollView, SpringPanel): plain
// holders of what the scripts set, and SpringPanel moving a panel to its target.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
    public void SetDimensions(int w, int h) { width = w; height = h; }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UIScrollView : MonoBehaviour
{
    public bool isDragging { get; private set; }
    public void Press(bool pressed) { isDragging = pressed; }
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    /// <summary>Moves the object's local position to pos, easing in with the given strength.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        var t = transform.localPosition;
        var next = Vector3.Lerp(t, target, Time.deltaTime * strength);
        if (Vector3.Distance(next, target) < 0.5f) { next = target; enabled = false; }
        transform.localPosition = next;
    }
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}
