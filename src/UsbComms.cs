namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Single shared holder of the active adapter; usb is dynamic because MafDln and MelretixSt share no
    /// common type.
    /// </summary>
    internal class UsbComms
    {
        private static readonly UsbComms instance = new UsbComms();
        public dynamic usb = null;
        public int deviceflag = 0;

        public static UsbComms Instance
        {
            get { return instance; }
        }

        public void SetUsbDevice(string device)
        {
            if (device == "DLN")
            {
                deviceflag = 0; ///usb device가 dln이라는 것.
                // The previously setup USB device is closed before it is replaced.
                if (usb != null)
                {
                    usb.Close();
                }
                usb = new MafDln();
                // A failed open is only logged; usb stays set to the unopened device.
                FtResult result = usb.Open();
                if (result != FtResult.Ok)
                {
                    System.Console.WriteLine("[DEVICE] DLN failed to open.");
                }
            }
            else if (device == "LANRITO")
            {
                // deviceflag 0 means DLN, 1 means the other adapter; callers read it through
                // GetDeviceFlag.
                deviceflag = 1;
                if (usb != null)
                {
                    usb.Close();
                }
                usb = new MelretixSt();
                if (usb.Open() == false)
                {
                    System.Console.WriteLine("[DEVICE] Lanrito failed to open.");
                }
            }
            else
            {
                // Remove the previously setup USB device
                if (usb != null)
                {
                    usb.Close();
                }
                usb = null;
            }
        }

        public object GetUsb() { return usb; }
   
        public int GetDeviceFlag()
        {
            return deviceflag;
        }
    }
}
