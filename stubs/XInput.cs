/*
 * Stand-in for the XInputDotNetPure gamepad library: no pad is driven; the last motor values
 * set for each player are kept, so a run can show the rumble.
 */
using System.Collections.Generic;

namespace XInputDotNetPure
{
    public enum PlayerIndex { One }

    public static class GamePad
    {
        /// <summary>The last (left, right) motor values set for each player.</summary>
        public static Dictionary<PlayerIndex, (float left, float right)> vibration = new Dictionary<PlayerIndex, (float, float)>();

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            vibration[playerIndex] = (leftMotor, rightMotor);
        }

        internal static void Reset() { vibration.Clear(); }
    }
}
