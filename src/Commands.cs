/*
 * Holds the sensor protocol's command codes and transfer lengths as constants. Get and read codes
 * sit in the 0xD0 range, set and write codes in the 0xE0 range, and 0xF0 and 0xF1 switch modes.
 * The Calibration window uses CMD_SETTINGS_MODE from here and keeps its own calibration codes,
 * which have the same values.
 */
namespace Wpf.CartesianChart.ConstantChanges
{
    class Commands
    {
        // Send the command to read the raw data
        public const int CMD_PRIMARY_RAW_READ = 0xD0;
        public const int CMD_PRIMARY_RAW_LENGTH = 6;

        // Send the command to read the second valid data
        public const int CMD_SECONDARY_READ = 0xD6;
        public const int CMD_SECONDARY_LENGTH = 5;

        // Read FW ver
        public const int CMD_FIRMWARE_VER_READ = 0xD5;
        public const int CMD_FIRMWARE_VER_LENGTH = 3;

        //EMA nbr
        public const int READ_EMA_NBR = 0xD7;
        public const int WRITE_EMA_NBR = 0xE7;
        // Sensor settings
        public const byte CMD_SETTINGS_MODE = 0xF0;

        public const byte CMD_SETTINGS_OFFSET = 0xE2;

        public const byte CMD_SETTINGS_GAIN = 0xE3;

        public const byte CMD_SETTINGS_GET_OFFSET = 0xD3;
        public const byte CMD_SETTINGS_GET_OFFSET_LENGTH = 3;

        public const byte CMD_SETTINGS_GET_GAIN = 0xD4;
        public const byte CMD_SETTINGS_GET_GAIN_LENGTH = 3;

        // Sensor command
        public const byte CMD_NORMAL_MODE = 0xF1;

        // Calibration commands
        public const byte CMD_CALIBRATE_SET_X0_14 = 0xE0;
        /// <summary>
        /// Thirty bytes is 15 pairs of 2 bytes, which matches the 30 table bytes written after the
        /// command byte.
        /// </summary>
        public const byte CMD_CALIBRATE_SET_X_LENGTH = 30;
        public const byte CMD_CALIBRATE_SET_Y0_14 = 0xE1;
        public const byte CMD_CALIBRATE_SET_Y_LENGTH = 30;

        public const byte CMD_CALIBRATE_GET_X0_14 = 0xD1;
        /// <summary>
        /// Thirty-two matches NUM_RX_CALIBRATE, the read size used by the Calibration window.
        /// </summary>
        public const byte CMD_CALIBRATE_GET_X_LENGTH = 32;

        public const byte CMD_CALIBRATE_GET_Y0_14 = 0xD2;
        public const byte CMD_CALIBRATE_GET_Y_LENGTH = 32;
    }
}
