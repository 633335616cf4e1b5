/*
 * Builds a support mail. Subclasses supply the texts, the categories (dropdown label plus body
 * template) and the IDs, and the base fills the UI on every enable. OpenMailer validates the typed
 * address and turns it into a Gmail address. It builds a subject from the product name and the
 * chosen category, and a body from the template, Caution and device details. It then escapes both
 * and opens a mailto link to MailAddress. ChangeDropDown saves the dropdown choice in
 * _dropDownIndex, and SetDropDown restores it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace JALNEDOR
{
    /// <summary>
    /// お問い合わせ用ベースクラス
    /// </summary>
    public abstract class ContactManagerUGUIBase : MonoBehaviour
    {
        [SerializeField] protected Dropdown _dropdown;
        [SerializeField] protected InputField _gmailInputField;
        [SerializeField] protected Text _titleText;
        [SerializeField] protected Text _descriptionText;
        [SerializeField] protected Text _exampleMailAddressText;
        [SerializeField] protected Text _errorText;
        protected int _nowSelectToggleIndex = 0;
        /// <summary>
        /// The selection to restore when the dropdown is rebuilt. It must be a valid index into
        /// Category when SetDropDown runs.
        /// </summary>
        protected int _dropDownIndex = 0;

        protected abstract string TitleText { get; }
        protected abstract string DescriptionText { get; }
        protected abstract string ErrorText { get; }
        protected abstract string ExampleMailAddress { get; }
        protected abstract string GenerateId { get; }
        protected abstract string PublicId { get; }
        protected abstract string Caution { get; }
        protected abstract KeyValuePair<string, string>[] Category { get; }

        /// <summary>
        /// The recipient used while nothing is stored in PlayerPrefs.
        /// </summary>
        [SerializeField] protected string _mailAddressDfault = "your.mail@gmail.com";
        /// <summary>
        /// The key includes the concrete type name, so each subclass keeps its own recipient, e.g.
        /// "ContactManagerUGUISample.MailAddressKey".
        /// </summary>
        protected virtual string MailAddressKey { get {return GetType().Name + ".MailAddressKey";} }
        public virtual string MailAddress
        {
            get 
            {
                // This is the mailto recipient, not the address the player types.
                return PlayerPrefs.GetString(MailAddressKey, _mailAddressDfault);
            }
            set
            {
                PlayerPrefs.SetString(MailAddressKey, value);
            }
        }

        public virtual void Initialize()
        {
            if (_titleText != null)
            {
                _titleText.text = TitleText;
            }
            if (_descriptionText != null)
            {
                _descriptionText.text = DescriptionText;
            }
            if (_exampleMailAddressText != null)
            {
                _exampleMailAddressText.text = ExampleMailAddress;
            }
            if (_errorText != null)
            {
                _errorText.text = ErrorText;
                // The error text starts hidden and is shown only by ErrorGmail.
                _errorText.gameObject.SetActive(false);
            }
            SetDropDown(Category);
        }

        protected virtual void OnEnable()
        {
            // Runs on every enable, so the texts and dropdown options are rebuilt each time the
            // form is shown.
            Initialize();
        }
        
        protected virtual void ErrorGmail()
        {
            // Returning while the message is visible keeps repeated taps from starting more hide
            // timers.
            if (_errorText == null || _errorText.gameObject.activeSelf)
            {
                return;
            }
            _errorText.gameObject.SetActive(true);
            // Hides the message again after two seconds, using a coroutine on this component.
            DelayProcess(2.0f, ()=>
                {
                    _errorText.gameObject.SetActive(false);
                });
        }

        /// <summary>
        /// 遅延実行
        /// </summary>
        /// <param name="seconds">遅延時間(秒)</param>
        /// <param name="action">実行処理</param>
        protected virtual void DelayProcess(float seconds, System.Action action)
        {
            StartCoroutine(DelayProcessThread(seconds, action));
        }
        protected virtual IEnumerator DelayProcessThread(float seconds, System.Action action)
        {
            // A null action ends at once without waiting.
            if (action == null)
            {
                yield break;
            }
            yield return new WaitForSeconds(seconds);
            action();
        }

        /// <summary>
        /// メーラ立ち上げ
        /// </summary>
        public virtual void OpenMailer()
        {
            // Rejects missing references, an empty entry, or text that still equals the example
            // address shown in the hint.
            if (_gmailInputField == null || _exampleMailAddressText == null || _gmailInputField.text == _exampleMailAddressText.text || string.IsNullOrEmpty(_gmailInputField.text))
            {
                ErrorGmail();
                return;
            }
            //From先メールアドレス
            int atindex = _gmailInputField.text.IndexOf("@");
            if (atindex > 0)
            {
                // The normalized address is written back into the field before the body reads it.
                _gmailInputField.text = _gmailInputField.text.Substring(0, atindex);
                _gmailInputField.text += "@gmail.com";
            }
            else if (atindex == 0)
            {
                ErrorGmail();
                return;
            }
            else
            {
                _gmailInputField.text += "@gmail.com";
            }
            //タイトル
            string subject = Application.productName;
            if (_dropdown != null)
            {
                // For example, product "Game" with caption "X" gives the subject "Game 【X】".
                subject += " 【" + _dropdown.captionText.text + "】";
            }
            //端末名
            string model = SystemInfo.deviceModel;
            //本文
            string body = string.Empty;
            // The body starts with the template of the selected category, when there is a dropdown.
            for (int i = 0, imax = Category.Length; i < imax; i++)
            {
                // Matching is by caption text, and the first category whose key equals it supplies
                // the template. Without a dropdown or a match, the body starts empty.
                if (_dropdown != null && Category[i].Key == _dropdown.captionText.text)
                {
                    body = Category[i].Value;
                    break;
                }
            }
            body += System.Environment.NewLine + System.Environment.NewLine + Caution + System.Environment.NewLine + System.Environment.NewLine;
            if (_gmailInputField != null)
            {
                body += "Gmail    : " + _gmailInputField.text + System.Environment.NewLine;
            }
            // An empty PublicId is written as the literal "null ".
            body += "ID       : " + (string.IsNullOrEmpty(PublicId) ? "null " : PublicId) + System.Environment.NewLine;
            body += "UserID   : " + GenerateId + System.Environment.NewLine;
            body += "Ver      : " + Application.version + System.Environment.NewLine;
            body += "OS       : " + SystemInfo.operatingSystem + System.Environment.NewLine;
            body += "Device   : " + model + System.Environment.NewLine;
            body += "Language : " + Application.systemLanguage.ToString() + System.Environment.NewLine;

            //端末名を含め文章をエンコード
            body = System.Uri.EscapeDataString(body);
            // Both parts are percent-escaped, so newlines, spaces and non-ASCII text survive
            // inside the mailto URL.
            subject = System.Uri.EscapeDataString(subject);

            // With no recipient, no mailer opens, although the input field has already been
            // rewritten.
            if (string.IsNullOrEmpty(MailAddress))
            {
                return;
            }
            Application.OpenURL("mailto:" + MailAddress + "?subject=" + (string.IsNullOrEmpty(subject) ? string.Empty : subject ) + "&body=" + (string.IsNullOrEmpty(body) ? string.Empty : body));
        }

        /// <summary>
        /// ドロップダウン変更
        /// </summary>
        public virtual void OnValueChangedDropDown(int result)
        {
        }

        /// <summary>
        /// 入力フィールド変更
        /// </summary>
        public virtual void OnValueChangedInputField(string result)
        {
        }

        /// <summary>
        /// ボタンのON/OFF変更
        /// </summary>
        public void OnValueChengeToggle(int index)
        {
            // Stored only; nothing in the mail uses it.
            _nowSelectToggleIndex = index;
        }

        /// <summary>
        /// ドロップダウン初期化
        /// </summary>
        public virtual void SetDropDown()
        {
            SetDropDown(Category);
        }

        /// <summary>
        /// ドロップダウンを作る
        /// </summary>
        /// <param name="category">カテゴリ/説明文</param>
        protected virtual void SetDropDown(params KeyValuePair<string, string>[] category)
        {
            if (_dropdown == null)
            {
                return;
            }
            // Clearing first keeps repeated calls from appending duplicate options.
            _dropdown.options.Clear();
            for (int i = 0; i < category.Length; i++)
            {
                _dropdown.options.Add(new Dropdown.OptionData(category[i].Key));
            }
            // Restores the remembered selection and sets the caption explicitly from that same
            // entry.
            _dropdown.value = _dropDownIndex;
            _dropdown.captionText.text = category[_dropdown.value].Key;
        }

        /// <summary>
        /// ドロップダウンの選択を保持する
        /// </summary>
        public virtual void ChangeDropDown()
        {
            if (_dropdown == null)
            {
                return;
            }
            // Remembers the current choice so that the rebuild on the next enable restores it.
            _dropDownIndex = _dropdown.value;
        }
    }
}
