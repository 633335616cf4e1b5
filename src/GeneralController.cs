/*
 * Fetches the server's general settings once and routes each entry by id. The announce entry may
 * open an update window, other entries configure the exit and rating popups, and the interstitial
 * entry overwrites two static counters. Texts are chosen between Japanese and other-language
 * strings using MainManager's language flag. The request is skipped when Shown is already true, so
 * an instance with Shown set in the inspector keeps the defaults.
 */
using JALNEDOR;
using JALNEDOR.Ad;
using UnityEngine;

// 共通ゲームController
// バージョンチェック
// お知らせ表示
// 終了ポップアップ表示
// 評価ポップアップ表示
public class GeneralController : MonoBehaviour
{
    public bool Shown;
    public ExitWindow exitWindow;
    public EvaluationWindow evaluationWindow;

    public UILabel titleLabel;
    public UILabel textLabel;
    public GameObject yesButton;
    public GameObject lateButton;
    public Window updatewindow;

    /// <summary>
    /// Static, so values written by the server's interstitial entry stay for the rest of the
    /// session across scenes.
    /// </summary>
    public static int InterstitalEnabled = 10;
    public static int InterstitalCount = 2;

    void Start()
    {
        // アウトゲーム以外はサーバーから取得しない
        if (Shown) return;
        Shown = true;

        var general = new JALNEDOR.General();
        general.GetGeneralList(
            (json) =>
            {
                // A null or empty list changes nothing, leaving every window unset and the static
                // defaults in place.
                if (json.generalList == null || json.generalList.Count == 0)
                {
                    return;
                }
                for (int i = 0; i < json.generalList.Count; i++)
                {
                    var data = json.generalList[i];
                    // Ids not handled in this switch are ignored.
                    switch (data.id)
                    {
                        case (int)GeneralDto.GeneralId.Announce:
                            // バージョンチェック・お知らせ
                            DataSet(data.string1, data.string2, data.string3, data.string4, data.string5, data.int1, data.int3, data.int4);
                            break;
                        case (int)GeneralDto.GeneralId.Exit:
                            // 終了ポップアップ
                            exitWindow.Set(
                                data.int1 == 1,
                                MainManager.set_Language_Japanese ? data.string1 : data.string2,
                                MainManager.set_Language_Japanese ? data.string3 : data.string4);
                            break;
                        // string5 is passed before string4 for both rating popups, so the argument
                        // order differs from the field numbering.
                        case (int)GeneralDto.GeneralId.Evaluation_J:
                            // 評価ポップアップ
                            evaluationWindow.SetJapaneseEvaluation(
                                data.int1,
                                data.int2,
                                data.string1,
                                data.string2,
                                data.string3,
                                data.string5,
                                data.string4);
                            break;
                        case (int)GeneralDto.GeneralId.Evaluation_E:
                            // 評価ポップアップ
                            evaluationWindow.SetEnglishEvaluation(
                                data.int1,
                                data.int2,
                                data.string1,
                                data.string2,
                                data.string3,
                                data.string5,
                                data.string4);
                            break;
                        case (int)GeneralDto.GeneralId.Interstitial:
                            // インタースティシャル表示設定
                            InterstitalEnabled = data.int1;
                            InterstitalCount = data.int2;
                            break;
                    }
                }
            });
    }

    public void DataSet(string string1, string string2, string string3, string string4, string string5, int int1, int int3, int int4)
    {
        //　バージョンが大きければお知らせなし
        if (int1 == 1 && ApplicationExtensions.CompareVersion(string1, Application.version) == 1)
        {
            // 日本語か判定
            textLabel.text = MainManager.set_Language_Japanese ? string2 : string3;
            titleLabel.text = MainManager.set_Language_Japanese ? string4 : string5;

            // With int4 equal to 1, the later button is hidden and the yes button moves to x 0, y
            // -90, leaving a single choice.
            if (int4 == 1)
            {
                yesButton.transform.localPosition = new Vector3(0, -90);
                lateButton.SetActive(false);
            }
            updatewindow.Open();
        }
    }
}
