/*
 * Main window that shows the version in its title and keeps the UsbComms singleton told which USB
 * bridge is attached. On load it hooks the window's message procedure and scans once. Each
 * WM_DEVICECHANGE then starts a background task that scans again. A scan reads
 * Win32_USBControllerDevice through WMI, matches the VID and PID in each Dependent string, and
 * passes "DLN", "LANRITO" or "NONE" to SetUsbDevice.
 */
using System;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for GraphWindow.xaml
    /// </summary>
    public partial class Graph : Window
    {
        private UsbComms usb;

        /// <summary>
        /// 537 is 0x0219, the Windows message sent when devices are added or removed.
        /// </summary>
        private const int WM_DEVICECHANGE = 537;
        private const string USB_DLN_PID = "PID_2013";
        private const string USB_DLN_VID = "VID_A257";

        private const string USB_LANRITO_PID = "PID_03E8";
        private const string USB_LANRITO_VID = "VID_05EB";
        public static string SwVersion = "2.11";
        Task _handleUsbDeviceTask = null;

        ConstantChangesChart usbflag;

        public Graph()
        {
            this.InitializeComponent();
            Console.WriteLine("debug_newline0");
            Title = "SensorDiagnostic v" + SwVersion;
            usb = UsbComms.Instance;
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // The window handle exists once Loaded fires, so the hook is added here and not in the
            // constructor.
            var hs = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            hs.AddHook(WndProc);

            HandleUsbDevices();
        }

        protected IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            switch (msg)
            {
                default:
                    break;
                case WM_DEVICECHANGE:
                    // The WMI scan runs on a task so it does not block the message loop; the field
                    // is cleared when the scan finishes.
                    _handleUsbDeviceTask = new Task(() =>
                    {
                        HandleUsbDevices();
                        _handleUsbDeviceTask = null;
                    });
                    _handleUsbDeviceTask.Start();
                    
                    break;
            }

            // handled stays false, so the message still reaches normal processing.
            return IntPtr.Zero;
        }

        private void HandleUsbDevices()
        {
            string device = "NONE";
            ManagementObjectSearcher mgmtObjSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_USBControllerDevice");
            // Inside the loop, usb is the WMI object, not the field; a later match overwrites an
            // earlier one, and no match leaves "NONE".
            foreach (ManagementObject usb in mgmtObjSearcher.Get())
            {
                string pnpId = (string)usb.GetPropertyValue("Dependent");
                if (pnpId.Contains(USB_DLN_PID) && pnpId.Contains(USB_DLN_VID))
                {
                    Console.WriteLine("[DEVICE] DLN!");
                    device = "DLN";
                }
                else if (pnpId.Contains(USB_LANRITO_PID) && pnpId.Contains(USB_LANRITO_VID))
                {
                    Console.WriteLine("[DEVICE] LANRITO");
                    device = "LANRITO";
                }
            }

            // This is called on every scan, so unplugging the bridge resets the device to "NONE".
            usb.SetUsbDevice(device);
        }

        private void chart_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
