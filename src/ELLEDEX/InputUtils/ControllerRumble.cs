/*
 * A single shared instance drives rumble. Starting one sets motor 0 to the left level and motor 1
 * to the right for the given duration and returns a handle. Stopping by handle stops all vibration
 * on that handle's player, not only that one rumble.
 */
using Rewired;

namespace ELLEDEX.InputUtils
{
    /// <summary>Vibrates a player's controller motors.</summary>
    public class ControllerRumble
    {
        public static ControllerRumble Instance { get; } = new ControllerRumble();

        public RumbleRuntimeData StartControllerRumble(int _iPlayerId, RumbleData _rumbleData)
        {
            Player player = ReInput.players.GetPlayer(_iPlayerId);
            // A missing player or rumble data gives a null handle, which StopRumble accepts and
            // ignores.
            if (player == null || _rumbleData == null)
            {
                return null;
            }

            player.SetVibration(0, _rumbleData.fLeftMotor, _rumbleData.fDuration);
            player.SetVibration(1, _rumbleData.fRightMotor, _rumbleData.fDuration);
            return new RumbleRuntimeData(_iPlayerId, _rumbleData);
        }

        public void StopRumble(RumbleRuntimeData _rumble)
        {
            if (_rumble == null)
            {
                return;
            }

            ReInput.players.GetPlayer(_rumble.m_iPlayerId)?.StopVibration();
        }
    }
}
