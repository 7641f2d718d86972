/*
 * Talks to the sensor over an FTDI MPSSE I2C channel through P/Invoke calls into libMPSSE. Open
 * initialises the library, counts the channels, then opens and configures the last one. Read then
 * pulls one frame from the fixed address 0x50, and Close releases the channel handle. The handle
 * and config fields carry state between these calls, so Open must succeed before Read or Close use
 * the handle. Library init and cleanup are reference counted across all instances through one
 * static counter.
 */
using System;
using System.Runtime.InteropServices;
using Dln;
using FTD2XX_NET;

namespace Wpf.CartesianChart.ConstantChanges
{
    class MafFtdi
    {

        // libMPSSE.dll 다운로드 http://ftdichip.com/Support/SoftwareExamples/MPSSE/LibMPSSE.htm
        // Pinpoint가 반드시 64-bit 이여야 한다.

        // const
        public const string DllName = "libMPSSE.dll";
        /// <summary>
        /// Bus address passed to every I2C_DeviceRead. It matches the Address the sensor classes
        /// set.
        /// </summary>
        public const byte MAF_Address = 0x50;

        // dll imports

        [DllImport(DllName, EntryPoint = "I2C_DeviceRead", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern FtResult I2C_DeviceRead(IntPtr handle, byte deviceAddress, uint sizeToTransfer, byte[] buffer,
                                             out uint sizeTransfered, uint options);

        [DllImport(DllName, EntryPoint = "I2C_OpenChannel", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern FtResult I2C_OpenChannel(int index, out IntPtr handle);

        [DllImport(DllName, EntryPoint = "I2C_CloseChannel", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern FtResult I2C_CloseChannel(IntPtr handle);

        [DllImport(DllName, EntryPoint = "I2C_GetNumChannels", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern FtResult I2C_GetNumChannels(out int numChannels);

        [DllImport(DllName, EntryPoint = "I2C_InitChannel", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern FtResult I2C_InitChannel(IntPtr handle, ref FtChannelConfig config);

        [DllImport(DllName, EntryPoint = "Init_libMPSSE", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern void Init_libMPSSE();

        [DllImport(DllName, EntryPoint = "Cleanup_libMPSSE", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern void Cleanup_libMPSSE();

        

        //--- Fields ---
        private IntPtr ftHandle;  // lpdwHandle
        private FtChannelConfig config;
        private int channels;
        private FtResult status;
        //--- Methods ---

        private static int _initializations;

        /// <summary>
        /// Only the call that raises the counter from 0 to 1 initialises libMPSSE; later calls just
        /// count.
        /// </summary>
        public static void Init()
        {
            if (System.Threading.Interlocked.Increment(ref _initializations) == 1) Init_libMPSSE();
        }

        /// <summary>
        /// Cleanup_libMPSSE runs only when the counter drops back to 0, so each Init needs one
        /// matching Cleanup.
        /// </summary>
        public static void Cleanup()
        {
            if (System.Threading.Interlocked.Decrement(ref _initializations) == 0) Cleanup_libMPSSE();
        }

        private FTD2XX_NET.FTDI myFtdiDevice = new FTD2XX_NET.FTDI();

        public FtResult Open()
        {
            Init();
            this.config.ClockRate = I2C_ClockRate_t.I2C_CLOCK_STANDARD_MODE;
            this.config.LatencyTimer = 255;
            // 성공하면 0, 채널이 없으면 3
           status = I2C_GetNumChannels(out this.channels);
            // A failed query or no channel opens nothing, and the first failure is returned.
            if (status == FtResult.Ok && this.channels == 0)
            {
                status = FtResult.DeviceNotOpened;
            }
    
            // 성공하면 0 
            if (status == FtResult.Ok)
            {
                // Opens the highest-numbered channel: with two channels found, index 1 is opened.
                status = I2C_OpenChannel(this.channels - 1, out this.ftHandle);
            }

            if (status == FtResult.Ok)
            {
                // The clock rate and latency timer set above reach the hardware only here, after
                // the channel has opened.
                status = I2C_InitChannel(this.ftHandle, ref this.config);
            }
           
            return status;
        }

        /// <summary>
        /// Closes the channel held in ftHandle and passes the library status back unchanged.
        /// </summary>
        public FtResult Close()
        {
            // 성공하면 0 
            return I2C_CloseChannel(this.ftHandle);
        }

        public byte[] Read()
        {
            FtResult ftResult;
            UInt32 sizeToTransfer = 0, sizeTransfered;
            // The array has six slots but only five bytes are requested below, so data[5] is
            // always left 0.
            byte[] data = new byte[6];

            UInt32 options = 1;

            sizeToTransfer = 0x5;
            sizeTransfered = 0;
            ftResult = I2C_DeviceRead(this.ftHandle, MAF_Address, sizeToTransfer, data, out sizeTransfered, options);        
            if (ftResult != FtResult.Ok)
            {
                // A failed transfer yields null. The sensor parsers skip null input and keep their
                // previous values.
                return null;
            }
            return data;
        }
    }
}
