namespace NGUICustom
{
    /// <summary>
    /// The project's sprite type for board tiles.
    /// </summary>
    public class UISpriteCustom : UISprite
    {
    }
}
