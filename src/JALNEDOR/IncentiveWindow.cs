using UnityEngine;

namespace JALNEDOR
{
    /// <summary>
    /// Shows the judged incentive entry: its title, message and buttons. Yes makes the entry its
    /// last and opens its URL.
    /// </summary>
    public class IncentiveWindow : IncentiveEventBase
    {
        [SerializeField]
        Window window;
        [SerializeField]
        UILabel okLabel;
        [SerializeField]
        UILabel ngLabel;

        public override void OnJudge(bool judge, IncentiveController incentiveController)
        {
            base.OnJudge(judge, incentiveController);
            if (!judge || incentiveController.IncentiveDto == null)
            {
                return;
            }
            var dto = incentiveController.IncentiveDto;
            window.label.text = dto.title;
            window.label2.text = dto.message;
            okLabel.text = dto.textOk;
            ngLabel.text = dto.textNg;
            window.Open();
        }

        void Yes()
        {
            Last();
            IncentiveController.OpenUrl();
            window.Close();
        }

        void No()
        {
            window.Close();
        }
    }
}
