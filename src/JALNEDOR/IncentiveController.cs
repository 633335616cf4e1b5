/*
 * Scene component that judges its serialized spot against the shared DefaultIncentive, either on
 * demand or on each enable when _onEnable is set. It passes the outcome to its serialized event
 * components. The chosen entry is kept in IncentiveDto, so Last and OpenUrl act on the most recent
 * judgment. While the default list is absent or empty, Judge returns false and leaves both
 * properties unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALNEDOR
{
    public class IncentiveController : MonoBehaviour
    {
        public Incentive Incentive
        {
            get { return _incentive; }
            private set { _incentive = value; }
        }

        public IncentiveDto IncentiveDto
        {
            get { return _incentiveDto; }
            private set { _incentiveDto = value; }
        }

        [SerializeField]
        int _spot;

        [SerializeField]
        bool _onEnable;

        [SerializeField]
        Incentive _incentive;

        [SerializeField]
        IncentiveDto _incentiveDto;

        [SerializeField]
        List<IncentiveEventBase> _incentiveEventList = new List<IncentiveEventBase>();

        void OnEnable()
        {
            if(_onEnable)
            {
                Judge();
            }
        }

        public bool Judge()
        {
            if(Incentive.DefaultIncentive == null
                || Incentive.DefaultIncentive.IncentiveDtoList == null
                || Incentive.DefaultIncentive.IncentiveDtoList.Count == 0
            )

            {
                return false;
            }

            this.IncentiveDto = null;
            this.Incentive = Incentive.DefaultIncentive;

            // The backing field is passed as the out argument, so the chosen entry, or null, lands
            // directly in IncentiveDto.
            return this.Incentive.Judge(_spot, out _incentiveDto, _incentiveEventList, this);
        }

        public void Last()
        {
            this.Incentive.Last(this.IncentiveDto);
        }

        public void OpenUrl()
        {
            Application.OpenURL(this.IncentiveDto.url);
        }
    }
}
