/*
 * Renders a camera into a temporary screen-sized render texture, copies the camera's viewport
 * rectangle into a new texture, and restores the camera's target and the active render texture. It
 * then encodes the copy as PNG or JPG and writes it to disk.
 */
using UnityEngine;
using System.IO;

public class Capture : MonoBehaviour
{
  public enum Format
  {
    PNG,
    JPG,
  };

  public void Take( Camera targetCamera, string filePath, bool alpha, Format format = Format.JPG )
  {
    var leftBottom = (Vector2)targetCamera.ViewportToScreenPoint( Vector2.zero );
    var rightTop = (Vector2)targetCamera.ViewportToScreenPoint( Vector2.one );
    // The viewport corners in screen pixels give the capture size, rounded up, so a camera
    // covering a whole 1280x720 screen yields 1280x720.
    var captureSize = new Vector2Int( Mathf.CeilToInt( rightTop.x - leftBottom.x ), Mathf.CeilToInt( rightTop.y - leftBottom.y ) );
    var capturePosition = new Vector2Int( Mathf.FloorToInt( leftBottom.x ), Screen.height - Mathf.FloorToInt( leftBottom.y + captureSize.y ) );

    TextureFormat textureFormat;
    if (alpha) {
      textureFormat = TextureFormat.RGBA32;
    } else {
      textureFormat = TextureFormat.RGB24;
    }
    RenderTexture rt = RenderTexture.GetTemporary( Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32 );
    var backUpTargetTexture = targetCamera.targetTexture;
    var backupRenderTexture = RenderTexture.active;
    targetCamera.targetTexture = rt;
    targetCamera.Render();
    // ReadPixels copies from the active render texture, so rt must be made active before the read.
    RenderTexture.active = rt;
    var texture2D = new Texture2D( captureSize.x, captureSize.y, textureFormat, false );
    texture2D.ReadPixels( new Rect( leftBottom.x, leftBottom.y, captureSize.x, captureSize.y ), 0, 0 );
    texture2D.Apply();

    RenderTexture.active = backupRenderTexture;
    targetCamera.targetTexture = backUpTargetTexture;
    RenderTexture.ReleaseTemporary( rt );

    // The extension is appended here, so callers pass a path without one.
    if (format == Format.PNG) {
      filePath += ".png";
      File.WriteAllBytes( filePath, texture2D.EncodeToPNG() );
    } else {
      filePath += ".jpg";
      File.WriteAllBytes( filePath, texture2D.EncodeToJPG() );
    }
    Destroy( texture2D );
  }
}
