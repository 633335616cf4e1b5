/*
 * Base for listener components on an IncentiveController. OnJudge remembers the controller that
 * last judged, and Last forwards to it. Last does nothing until some judgment has reached this
 * component.
 */
using System;
using UnityEngine;

namespace JALNEDOR
{
    [Serializable]
    public abstract class IncentiveEventBase : MonoBehaviour, IIncentiveEvent
    {
        public IncentiveController IncentiveController { get; private set; }

        public virtual void OnJudge(bool judge, IncentiveController incentiveController)
        {
            IncentiveController = incentiveController;
        }

        public virtual void Last()
        {
            if (IncentiveController == null)
            {
                return;
            }

            IncentiveController.Last();
        }
    }
}
