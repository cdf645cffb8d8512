namespace ELLEDEX.InputUtils
{
    /// <summary>A running rumble: whose controller, with which settings.</summary>
    public class RumbleRuntimeData
    {
        public readonly int m_iPlayerId;
        public readonly RumbleData m_rumbleData;

        public RumbleRuntimeData(int _iPlayerId, RumbleData _rumbleData)
        {
            m_iPlayerId = _iPlayerId;
            m_rumbleData = _rumbleData;
        }
    }
}
