using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>The `show` command: what is on screen, and what the stand-ins recorded.</summary>
    static class Show
    {
        public static string Text()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Scene: " + SceneManager.GetActiveScene().name);
            foreach (var root in Engine.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy))
                Tree(sb, root, 1);
            var windows = Engine.Objects.Select(g => g.GetComponent<Window>()).Where(w => w != null && w.window != null && w.window.activeInHierarchy).Select(w => w.name).ToList();
            sb.AppendLine("Windows open: " + (windows.Count == 0 ? "none" : string.Join(", ", windows)));
            var board = Board();
            if (board != null) sb.Append(board);
            sb.AppendLine("Ads on screen: " + (!AdScreen.OnScreen.Any() ? "none" : string.Join(", ", AdScreen.OnScreen)));
            sb.AppendLine("Notifications: " + (Phone.Notifications.Count == 0 ? "none" : string.Join("; ", Phone.Notifications)));
            sb.AppendLine("Opened URLs: " + (Application.OpenedUrls.Count == 0 ? "none" : string.Join(" ", Application.OpenedUrls)));
            sb.AppendLine("Analytics: " + string.Join("; ", Firebase.Analytics.FirebaseAnalytics.Log.Concat(AppsFlyer.Log)));
            return sb.ToString();
        }

        static void Tree(StringBuilder sb, GameObject go, int depth)
        {
            var parts = new StringBuilder();
            foreach (var c in go.GetComponents<Component>())
            {
                if (c is UILabel l) parts.Append(" \"" + l.text.Replace("\n", "\\n") + "\"");
                else if (c is UISprite s) parts.Append(" sprite=" + s.spriteName + " color=" + s.color);
                else if (c is Animator a && a.LastTrigger != null) parts.Append(" animator=" + a.LastTrigger);
                else if (c is AudioSource au && au.isPlaying) parts.Append(" playing");
                else if (c is Camera cam) parts.Append(" rect=" + cam.rect);
                else if (c is UnityEngine.UI.InputField input) parts.Append(" \"" + input.text + "\"");
                else if (c is UIInput uiInput) parts.Append(" \"" + uiInput.value + "\"");
                else if (c is UnityEngine.UI.Text t) parts.Append(" \"" + t.text.Replace("\n", "\\n") + "\"");
            }
            var p = go.transform.localPosition;
            var at = p == Vector3.zero ? "" : " at (" + p.x.ToString("0") + "," + p.y.ToString("0") + ")";
            var r = go.transform.localRotation;
            if (r.z != 0) at += " turned " + (System.Math.Atan2(2 * r.w * r.z, 1 - 2 * r.z * r.z) * 180 / System.Math.PI).ToString("0") + "°";
            sb.AppendLine(new string(' ', depth * 2) + go.name + at + parts);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeInHierarchy) Tree(sb, child.gameObject, depth + 1);
        }

        static Block[] Blocks()
        {
            return Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Block>()).Where(b => b != null).ToArray();
        }

        /// <summary>The board as a grid of the tile number in each cell; fixed tiles are marked with *.</summary>
        static string Board()
        {
            var blocks = Blocks();
            if (blocks.Length == 0) return null;
            var sb = new StringBuilder("Board:\n");
            int width = blocks.Max(b => b.blockX), height = blocks.Max(b => b.blockY);
            for (var y = 0; y <= height; y++)
            {
                sb.Append(" ");
                for (var x = 0; x <= width; x++)
                {
                    var b = blocks.FirstOrDefault(k => k.blockX == x && k.blockY == y);
                    sb.Append(b == null ? "   ." : (b.blockNum + (b.dontMove ? "*" : "")).PadLeft(4));
                }
                sb.Append("\n");
            }
            return sb.ToString();
        }

        /// <summary>Where the tile in cell (x, y) rests, in world space.</summary>
        public static Vector3 CellPosition(GameManager game, int x, int y)
        {
            var b = Blocks().First(k => k.blockX == x && k.blockY == y);
            return b.transform.position;
        }
    }
}
