// Stand-in for LibUsbDotNet (v2 API), which no package registry here serves.
// It holds only the members MelretixSt calls. It has no USB backend, so OpenUsbDevice finds no device and
// answers null, as the real library does when no device matches the finder. On a machine with the hardware,
// a reference to the real LibUsbDotNet replaces this project.
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    public abstract class UsbDevice
    {
        /// <summary>
        /// Opens the first device that the finder matches, or answers null when none does.
        /// </summary>
        public static UsbDevice OpenUsbDevice(UsbDeviceFinder usbDeviceFinder)
        {
            return null;
        }

        public static void Exit()
        {
        }

        public abstract bool IsOpen { get; }

        public abstract bool Close();

        public abstract UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID);

        public abstract UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID);
    }

    public interface IUsbDevice
    {
        bool SetConfiguration(byte config);

        bool ClaimInterface(int interfaceID);

        bool ReleaseInterface(int interfaceID);
    }

    public abstract class UsbEndpointReader
    {
        public abstract bool DataReceivedEnabled { get; set; }

        public abstract ErrorCode Read(byte[] buffer, int timeout, out int transferLength);

        public abstract void Dispose();
    }

    public abstract class UsbEndpointWriter
    {
        public abstract ErrorCode Write(byte[] buffer, int offset, int count, int timeout, out int transferLength);

        public abstract bool Abort();

        public abstract void Dispose();
    }
}

namespace LibUsbDotNet.Main
{
    public class UsbDeviceFinder
    {
        readonly int vid;
        readonly int pid;

        public UsbDeviceFinder(int vid, int pid)
        {
            this.vid = vid;
            this.pid = pid;
        }
    }

    public enum ReadEndpointID
    {
        Ep01 = 0x81
    }

    public enum WriteEndpointID
    {
        Ep01 = 0x01
    }

    public enum ErrorCode
    {
        None = 0
    }
}
