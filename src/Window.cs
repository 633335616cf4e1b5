/*
 * Reusable dialog that plays its open or close sound through MainManager and drives an optional
 * animator. The open and close flags stop repeated calls from replaying the sound or retriggering
 * the animation. Close hides the window object directly only when no animator is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Window : MonoBehaviour
{
    public GameObject window;

    public Animator animator;
    public UILabel label;
    public UILabel label2;
    public UILabel label3;

    /// <summary>
    /// Both flags start false, so Close on a window that was never opened still runs once.
    /// </summary>
    bool open = false;
    bool close;
    public MainManager.SoundType soundOpen = MainManager.SoundType.DialogOpen;
    public MainManager.SoundType soundClose = MainManager.SoundType.DialogClose;

    void Update()
    {
        if(close)
        {
        }
    }

    public void Open()
    {
        if (!open)
        {
            MainManager.instance.PlaySound(soundOpen);
            window.SetActive(true);
            if (animator)
            {
                animator.SetTrigger("Open");
            }
            open =true;
            close=false;
        }
    }

    public void Close()
    {
        if (!close)
        {
            MainManager.instance.PlaySound(soundClose);
            if (animator)
            {
                animator.SetTrigger("Close");
            }
            else
            {
                window.SetActive(false);
            }
            open = false;
            close =true;
        }
    }
}
