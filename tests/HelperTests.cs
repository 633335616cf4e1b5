/*
 * Two groups of checks. PhoneDemoTests run sample scenes through PlayerRun and read snapshots,
 * opened mail links, /collect hits and the prefs file. ScreenHelperTests run inside the test
 * process under RuleTests.InProcess and call the helpers directly: files and device ids, object
 * cloning, capture, aspect fitting, scroll paging and pressed sprites. They share the "Engine"
 * xUnit collection, so none of them runs alongside another; this matters because Screen resolution
 * and engine state are static.
 */
using System;
using System.IO;
using System.Linq;
using JALNEDOR;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PhoneDemoTests
    {
        [Fact]
        public void Reminders_are_set_the_newest_cancelled_and_then_all()
        {
            using (var run = new PlayerRun())
            {
                // Three Sets make #1 to #3 and RemoveLast drops #3, so the first snapshot lists
                // only #1 and #2.
                var output = run.Start("scene LocalNotificationSample", "send LocalNotificationSample Set", "send LocalNotificationSample Set",
                    "send LocalNotificationSample Set", "send LocalNotificationSample RemoveLast", "show", "send LocalNotificationSample RemoveAll", "show");
                Assert.Contains("Notifications: #1 'title : 1' 'text : 1' in 5s; #2 'title : 2' 'text : 2' in 5s\n", PlayerRun.Shown(output, 1));
                Assert.Contains("Notifications: none", PlayerRun.Shown(output, 2));
                // RemoveAll must also drop the stored id list from the saved prefs.
                Assert.DoesNotContain("JALNEDOR.LocalNotification.IdsKey", File.ReadAllText(Path.Combine(run.SaveFolder, "PlayerPrefs.json")));
            }
        }

        [Fact]
        public void The_contact_form_checks_the_address_and_opens_the_mail_with_category_and_device()
        {
            using (var run = new PlayerRun())
            {
                var output = run.Start("scene ContactManagerUGUISample", "show", "tap Send", "show", "wait 2", "show",
                    "set MailInput text 例:etc@gmail.com", "tap Send", "set MailInput text @example.com", "tap Send",
                    "wait 2", "set Dropdown value 1", "tap ChangeCategory", "set MailInput text taro@yahoo.co.jp", "tap Send", "show",
                    "set ContactManagerUGUISample _dropdown none", "set MailInput text hanako", "tap Send");
                Assert.Contains("Caption \"バグ報告\"", PlayerRun.Shown(output, 1));
                Assert.Contains("Error \"Gmailアドレスを入力してください！\"", PlayerRun.Shown(output, 2));
                Assert.DoesNotContain("Error \"", PlayerRun.Shown(output, 3));
                Assert.Contains("MailInput \"taro@gmail.com\"", PlayerRun.Shown(output, 4));
                // Only lines printed as [OpenURL] mailto: count, so exactly two sends reached the
                // mail app.
                var mail = output.Split('\n').Where(l => l.StartsWith("[OpenURL] mailto:")).ToList();
                Assert.Equal(2, mail.Count);
                Assert.Contains("subject=GradationPuzzle&body=" + Environment.NewLine + Environment.NewLine, Uri.UnescapeDataString(mail[1]));
                Assert.Contains("Gmail    : hanako@gmail.com", Uri.UnescapeDataString(mail[1]));
                var url = Uri.UnescapeDataString(mail[0]);
                Assert.StartsWith("[OpenURL] mailto:your.mail@gmail.com?subject=GradationPuzzle 【その他】&body=ご自由に入力してください。", url);
                Assert.Contains("Gmail    : taro@gmail.com", url);
                Assert.Contains("Device   : Stand-in Phone", url);
            }
        }

        [Fact]
        public void Analytics_hits_reach_the_collect_address_with_the_tracking_id()
        {
            using (var run = new PlayerRun())
            {
                run.Start("scene GoogleAnalyticsScreen", "scene GoogleAnalyticsEvent", "send GoogleAnalyticsEvent OnClick");
                var hits = run.Server.Requests.Where(r => r.Path == "/collect").ToList();
                // These are Measurement Protocol fields: t is the hit type, tid the tracking id,
                // cd the screen name and ec the event category.
                Assert.Equal(new[] { "appview", "event" }, hits.Select(h => h.Form["t"]));
                Assert.All(hits, h => Assert.Equal("UA-00000000-1", h.Form["tid"]));
                Assert.Equal("Title", hits[0].Form["cd"]);
                Assert.Equal("Click", hits[1].Form["ec"]);
            }
        }
    }

    [Collection("Engine")]
    public class ScreenHelperTests
    {
        [Fact]
        public void Files_device_ids_and_objects_go_through_the_phone()
        {
            using (RuleTests.InProcess())
            {
                // The text lands under the app's folder on external storage, with .txt added to
                // the name.
                FileExtensions.WriteTextFile("notes/hello", "こんにちは");
                Assert.Equal("こんにちは", FileExtensions.ReadTextFile("notes/hello"));
                Assert.True(File.Exists(Path.Combine(Phone.ExternalStorage, "obveza", "com.obveza.gradationpuzzle", "notes", "hello.txt")));

                // Setting GenerateId also writes GenerateId.txt at the storage root, and reading
                // it back gives the value that was set.
                Utility.GenerateId = "abc";
                Assert.Equal("abc", Utility.GenerateId);
                Assert.True(File.Exists(Phone.ExternalStorage + "/GenerateId.txt"));
                Assert.Equal(SystemInfo.deviceUniqueIdentifier, Utility.DeviceId);
                Assert.Equal(Phone.AdvertisingId, Utility.AdvertisingId);
                Assert.Equal("Stand-in Phone", Utility.DeviceModel);
                Assert.Equal("JP", Utility.CountryCodeSimOrLanguage);
                Assert.Equal(Application.version, Utility.VersionName);

                var source = new GameObject("Source");
                new GameObject("Child").transform.SetParent(source.transform, false);
                // Clone(false) keeps the name without "(Clone)", copies children and leaves the
                // copy inactive.
                var copy = source.Clone(false);
                Assert.Equal("Source", copy.name);
                Assert.False(copy.activeSelf);
                Assert.Equal("Child", copy.transform.GetChild(0).gameObject.name);
                // Destroy takes effect on the next engine step; after it the copy compares equal
                // to null while the source stays alive.
                copy.Destroy();
                Engine.Step();
                Assert.True(copy == null);
                Assert.True(source != null);
            }
        }

        [Theory]
        [InlineData(Capture.Format.PNG, ".png")]
        [InlineData(Capture.Format.JPG, ".jpg")]
        public void A_capture_is_an_image_file_of_the_camera_size(Capture.Format format, string extension)
        {
            using (RuleTests.InProcess())
            {
                var go = new GameObject("Capture");
                var camera = go.AddComponent<Camera>();
                // A rect of height 0.5 on the 1080 by 1920 screen gives the expected 1080 by 960
                // image.
                camera.rect = new Rect(0, 0.25f, 1, 0.5f);
                var path = Path.Combine(Path.GetTempPath(), "gp-capture-" + Guid.NewGuid().ToString("N"));
                go.AddComponent<Capture>().Take(camera, path, format == Capture.Format.PNG, format);
                var bytes = File.ReadAllBytes(path + extension);
                // A PNG is checked for its size; a JPEG only for its FF D8 start-of-image marker.
                if (format == Capture.Format.PNG)
                {
                    // PNG width and height are big-endian at bytes 16 to 23, after the 8-byte
                    // signature and the IHDR length and type.
                    Assert.Equal(1080, (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19]);
                    Assert.Equal(960, (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23]);
                }
                else Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.Take(2));
            }
        }

        /// <summary>
        /// At 1080 by 2400 the screen is taller than 9:16, so height is 0.45 / 0.5625 = 0.8,
        /// centred at y 0.1. At 1536 by 2048 it is wider, so width is 0.5625 / 0.75 = 0.75 at x
        /// 0.125. At 2400 by 1080, width is 0.5625 / 2.222 ≈ 0.253 at x ≈ 0.373.
        /// </summary>
        [Theory]
        [InlineData(1080, 1920, 0, 0, 1, 1)]
        [InlineData(1080, 2400, 0, 0.1, 1, 0.8)]
        [InlineData(1536, 2048, 0.125, 0, 0.75, 1)]
        [InlineData(2400, 1080, 0.373, 0, 0.253, 1)]
        public void The_camera_viewport_keeps_the_9_by_16_design(int screenWidth, int screenHeight, double x, double y, double width, double height)
        {
            using (RuleTests.InProcess())
            {
                Screen.SetResolution(screenWidth, screenHeight, true);
                try
                {
                    var adjust = new GameObject("Adjust").AddComponent<Camera>();
                    AdjustAspect.Adjust(adjust, 9, 16);
                    var demo = new GameObject("Demo");
                    var camera = demo.AddComponent<Camera>();
                    demo.SetActive(false);
                    var aspect = demo.AddComponent<DemoCameraAspect>();
                    // The private camera field is set while the object is inactive, so it is in
                    // place before activation starts the component.
                    typeof(DemoCameraAspect).GetField("camera", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(aspect, camera);
                    demo.SetActive(true);
                    foreach (var rect in new[] { adjust.rect, camera.rect })
                    {
                        // The directly adjusted camera and the demo's camera must both match to
                        // three decimals.
                        Assert.Equal(new[] { x, y, width, height }, new double[] { rect.x, rect.y, rect.width, rect.height }.Select(v => Math.Round(v, 3)));
                    }
                }
                finally
                {
                    // Restores 1080 by 1920, the size that the capture test's expected 1080 by 960
                    // image depends on.
                    Screen.SetResolution(1080, 1920, true);
                }
            }
        }

        /// <summary>
        /// Each earlier release settles for 120 frames first, so later ones start from the page it
        /// reached. For example, -100 then -520 ends at -903, while -1300 from the start stops at
        /// -453, one page over, and -40 springs back to 0.
        /// </summary>
        [Theory]
        [InlineData(new float[0], -100f, -453f)]
        [InlineData(new float[0], -40f, 0f)]
        [InlineData(new float[0], -1300f, -453f)]
        [InlineData(new[] { -100f }, -520f, -903f)]
        [InlineData(new[] { -100f }, -420f, -453f)]
        [InlineData(new[] { -100f }, -380f, -3f)]
        [InlineData(new[] { -100f, -520f }, -840f, -453f)]
        public void A_released_scroll_view_springs_to_the_nearest_page_one_page_at_most(float[] before, float releasedAt, float restsAt)
        {
            using (RuleTests.InProcess())
            {
                var view = new GameObject("Pages").AddComponent<UIScrollViewCustom>();
                view.pageMax = 3;
                foreach (var x in before.Concat(new[] { releasedAt }))
                {
                    view.transform.localPosition = new Vector3(x, 0, 0);
                    view.Press(false);
                    Engine.Run(120);
                }
                // Precision 0 rounds both values to whole numbers before comparing.
                Assert.Equal(restsAt, view.transform.localPosition.x, 0);
            }
        }

        [Fact]
        public void A_pressed_language_button_shows_its_pressed_sprite_until_released()
        {
            using (RuleTests.InProcess())
            {
                var go = new GameObject("LanguageButton");
                var button = go.AddComponent<LanguageButton>();
                button.sprite = go.AddComponent<UISprite>();
                button.sprite.spriteName = "button_jp";
                // Pressing appends _p to the sprite name, and releasing restores the original.
                go.SendMessage("OnPress", true);
                Assert.Equal("button_jp_p", button.sprite.spriteName);
                go.SendMessage("OnPress", false);
                Assert.Equal("button_jp", button.sprite.spriteName);
            }
        }
    }
}
