using UnityEngine;

/// <summary>
/// The exit dialog. Its Yes button sends EndGame to MainManager and its No button closes the
/// window; the server may replace its title and text.
/// </summary>
public class ExitWindow : MonoBehaviour
{
    [SerializeField]
    private Window window;

    public void OpenWindow()
    {
        window.Open();
    }

    public void Set(bool enabled, string title, string text)
    {
        if (!enabled)
        {
            return;
        }
        window.label.text = title;
        window.label2.text = text;
    }
}
