/*
 * Pairs an input action id with its hold settings and caches the hold duration once at
 * construction, so later changes to the settings do not reach m_fHoldDuration.
 */
using ELLEDEX.InputUtils;

namespace ELLEDEX.UI.Core
{
    public struct RuntimeUiHoldInputData
    {
        public readonly int m_iInputAction;
        public readonly UIHoldInputData m_holdInputData;
        public readonly float m_fHoldDuration;

        public RuntimeUiHoldInputData(int iInputAction, UIHoldInputData holdInputData)
        {
            m_iInputAction = iInputAction;
            m_holdInputData = holdInputData;
            m_fHoldDuration = m_holdInputData.fGetHoldInputDuration();
        }
    }
}
