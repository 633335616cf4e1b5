/*
 * Supplies the concrete texts for the contact form base. These are two categories, each pairing a
 * dropdown label with a mail body template, plus fixed ID strings and the title, description,
 * error, example-address and caution texts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContactManagerUGUISample : JALNEDOR.ContactManagerUGUIBase
{
    protected override KeyValuePair<string, string>[] Category
    {
        get
        {
            // Each key becomes a dropdown option, and its value is the body template OpenMailer
            // starts from when that caption is selected.
            return new KeyValuePair<string, string>[]
            {
                new KeyValuePair<string, string>("バグ報告", "どのようなバグですか？\n・\n\nどのタイミングで発生しましたか？\n・\n\nその他ご自由に入力してください。\n・"),
                new KeyValuePair<string, string>("その他", "ご自由に入力してください。\n・"),
            };
        }
    }

    protected override string GenerateId
    {
        get
        {
            // This fixed literal is written on the body's UserID line.
            return "GenerateId";
        }
    }

    protected override string PublicId
    {
        get
        {
            // Being non-empty, this literal appears as is on the ID line instead of "null ".
            return "PublicId";
        }
    }

    protected override string TitleText
    {
        get
        {
            return "お問い合わせ";
        }
    }

    protected override string DescriptionText
    {
        get
        {
            return "※未反映商品のお客様は\n購入した商品の再タップをお試しください。";
        }
    }

    protected override string ErrorText
    {
        get
        {
            return "Gmailアドレスを入力してください！";
        }
    }

    protected override string ExampleMailAddress
    {
        get
        {
            // Input equal to this example text is rejected by OpenMailer.
            return "例:etc@gmail.com";
        }
    }

    protected override string Caution
    {
        get {
            // Placed between the category template and the device details in the mail body.
            return "--------- 以下の内容はそのままで ---------";
        }
    }
}
