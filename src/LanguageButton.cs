/*
 * Swaps a sprite to its name plus "_p" while it is pressed, and restores the name read at press
 * time on release.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LanguageButton : MonoBehaviour
{
    public UISprite sprite;
    string spriteName = string.Empty;

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            spriteName = sprite.spriteName;
            sprite.spriteName = spriteName + "_p";
        }
        else
        {
            sprite.spriteName = spriteName;
        }
    }
}
