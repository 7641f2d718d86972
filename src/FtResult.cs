using System.Runtime.InteropServices;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Status of an adapter call, numbered as FTDI's status codes: 0 is success, 3 means no device was opened.
    /// </summary>
    public enum FtResult
    {
        Ok = 0,
        DeviceNotOpened = 3
    }

    /// <summary>
    /// I2C clock rates for I2C_InitChannel, in Hz.
    /// </summary>
    public enum I2C_ClockRate_t
    {
        I2C_CLOCK_STANDARD_MODE = 100000
    }

    /// <summary>
    /// Channel settings passed by ref to the native I2C_InitChannel, in the order it reads them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FtChannelConfig
    {
        public I2C_ClockRate_t ClockRate;
        public byte LatencyTimer;
        public uint Options;
    }
}
