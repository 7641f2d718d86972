/*
 * Reads and writes a sensor's offset, gain, filter index and raw zero reading over the shared
 * USB-to-I2C link. Every exchange goes through the dynamic handle from UsbComms.Instance and
 * through the Address and Command of one SensorC1 object. Setting offset, gain or filter first
 * sends the one-byte settings-mode command, then a three-byte command holding the value low byte
 * first. Readers send a one-byte command, read the reply and test a checksum in buf[0] before
 * showing or returning the value. BtnSetZeroRaw_Click combines GetOffset, GetZeroRaw, GetRawData
 * and SetOffset in a polling loop that steps the offset until the raw reading falls near the
 * target.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using Ellipse = System.Windows.Shapes.Ellipse;
using Combobox = System.Windows.Controls.ComboBox;
using System.Text.RegularExpressions;
using LiveCharts;
using LiveCharts.Wpf;

namespace Wpf.CartesianChart.ConstantChanges
{
   public partial class PtcdSettings3PAV : Window
    {
        /// <summary>
        /// Bound at run time: the code calls Write(address, buffer, length) and Read(address) on it
        /// and indexes Read's result as bytes.
        /// </summary>
        dynamic maf;
        UsbComms usbDevice;
        int Sensorspecifictype=0;
        FtResult status;
        /// <summary>
        /// Its Command is overwritten before every exchange and then copied into buf[0], so each
        /// handler sets it fresh rather than relying on an earlier value.
        /// </summary>
        public SensorProtocol sensor;
        private ConstantChangesChart sensormodel;
        public PtcdSettings3PAV()
        {
            InitializeComponent();
            usbDevice = UsbComms.Instance;
            maf = usbDevice.GetUsb();
            sensor = new SensorC1();
            // The offset, zero, gain and filter panels start hidden and the label says no settings
            // are available.
            Offset1.Visibility = Visibility.Hidden;
            ZeroRaw1.Visibility = Visibility.Hidden;
            Gain1.Visibility = Visibility.Hidden;
            Filter1.Visibility = Visibility.Hidden;

            Label3PAV.Visibility = Visibility.Visible;

            Label3PAV.Content= ("     No available settings");
        }
        public object Maf { get; set; }

        public int Selectedadress { get; set; }
        private ushort I2C_ADDRESS1 = 80;

        public const byte CMD_SETTINGS_MODE = 0xF0;
        private const byte CMD_SETTINGS_OFFSET = 0xE2;
        private const byte CMD_SETTINGS_GAIN = 0xE3;
        private const byte CMD_SETTINGS_GET_OFFSET = 0xD3;
        private const byte CMD_SETTINGS_GET_GAIN = 0xD4;
        private const int I2C_CMD_MSG_LEN = 1;
        private const int I2C_VOLTAGE_SETTING_MSG_LEN = 3;
        private const int I2C_PGA_SETTING_MSG_LEN = 3;
        private const int I2C_CMD_MSG_IDX = 0;
        private const int I2C_VOLTAGE_LOW_IDX = 1;
        private const int I2C_VOLTAGE_HIGH_IDX = 2;
        private const int I2C_PGA_IDX = 1;
        private const int I2C_PGA_2ND_BYTE_IDX = 2;
        private const int I2C_PGA_2ND_BYTE_VAL = 0;
        private const int I2C_RAWDATA_SETTING_MSG_LEN = 6;
        private const int SHIFT_ONE_BYTE = 8;
        private const int MASK_HIGH_BYTE = 0xFF00;
        private const int MASK_LOW_BYTE = 0x00FF;
        private const int VOLTAGE_LOW_VAL = 0;
        private const int VOLTAGE_HIGH_VAL = 4;
        private const string MSG_RESTART_DEV = "Settings changed. Please power cycle the sensor for settings to take effect.";
        private const string MSG_SENSOR_NOT_FOUND = "Sensor not found.";
        private const string MSG_VOLTAGE_BOUNDS = "Voltage must be between 0 and 4 Volts.";
        private const string MSG_CAPTION_SETTINGS = "Settings";
        private const string MSG_CAPTION_ERROR = "Error";
        private const string REGEX_DECIMAL_ONLY = "^[0-9]*$";

        /// <summary>
        /// Counts per volt come from a 12-bit range over 5 V with integer division: 4095 / 5 = 819.
        /// For hv = 2.5 this gives 819 * 2.5 = 2047.5, truncated to 2047.
        /// </summary>
        private int calculateHeaterVoltageVal(decimal hv)   
        {
            int resolution = 12;
            int maxV = 5;// 5V FullScale
            int DACmax = (int)(Math.Pow(2, resolution) - 1) / maxV; // Bits per Volt
            DACmax = (int)((decimal)DACmax * hv);
            return DACmax;
        }

        private void BtnSetOffset_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal offset;
            byte offsetDataHigh = 0;
            byte offsetDataLow = 0;
            offset = 0;
            // An empty box leaves offset at 0, so zero is written.
            if (txtOffset.Text != "")
            {
                // The int bound keeps the later (int) cast from overflowing; the en-US culture
                // fixes '.' as the decimal point.
                if (!decimal.TryParse(txtOffset.Text, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out offset) || Math.Abs(offset) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }
            // The value is truncated toward zero and only its low 16 bits are sent. For example,
            // 300 gives high 0x01 and low 0x2C, and -1 gives 0xFF for both bytes.
            offsetDataHigh = (byte)(((int)offset & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            offsetDataLow = (byte)((int)offset & MASK_LOW_BYTE);
            sensor.Command = CMD_SETTINGS_MODE;
            buf[0] =sensor.Command; //CMD_SETTINGS_MODE;
            // Only buf[0] is sent here because the length is 1, even though buf holds three bytes.
            maf.Write(sensor.Address,buf, I2C_CMD_MSG_LEN);//Settings Mode
            sensor.Command = CMD_SETTINGS_OFFSET;
            buf[0] = sensor.Command;
            buf[1] = offsetDataLow;
            buf[2] = offsetDataHigh;
            maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);
        }
      
        /// <summary>
        /// Tests the box's current text with the typed characters appended against a digits-only
        /// pattern. It therefore rejects '-' and '.', and assumes typing happens at the end of the
        /// text. If the sender is not a TextBox, the gain box's text is used.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            TextBox box = sender as TextBox;
            string input = (box != null ? box.Text : txtGain.Text) + e.Text;
            Regex regex = new Regex(REGEX_DECIMAL_ONLY);  
            e.Handled = !(regex.IsMatch(input));          
        }
      
        private void BtnSetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_PGA_SETTING_MSG_LEN];
            // An empty box, or text that is not a number, is refused before settings mode.
            decimal PGA = -1;
            int PGAVal;
            byte PGA2ndByteVal;
            byte PGA1stByteVal;
            // Unlike offset and filter, gain has no empty-box default: TryParse fails on "" and
            // nothing is written.
            if (!decimal.TryParse(txtGain.Text, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out PGA) || Math.Abs(PGA) > int.MaxValue)
            {
                MessageBox.Show("Please enter a number", "Message");
                return;
            }

            sensor.Command = CMD_SETTINGS_MODE;
            buf[0] = sensor.Command; //CMD_SETTINGS_MODE;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);//Settings Mode

            // The split matches the offset path: truncated, masked to 16 bits, low byte in buf[1]
            // and high byte in buf[2].
            PGAVal = (int)PGA;
            PGA2ndByteVal = (byte)((PGAVal & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            PGA1stByteVal = (byte)(PGAVal & MASK_LOW_BYTE);
            sensor.Command = CMD_SETTINGS_GAIN;
            buf[0] = sensor.Command; 
            buf[1] = PGA1stByteVal;
            buf[2] = PGA2ndByteVal;
            maf.Write(sensor.Address, buf, I2C_PGA_SETTING_MSG_LEN);
        }

       
        /// <summary>
        /// The reply layout is buf[0] checksum, buf[1] low byte, buf[2] high byte. On a checksum
        /// mismatch the text box is left unchanged.
        /// </summary>
        private void btnGetOffset_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            buf[0] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);

            // Because + binds tighter than &, this is (256 - sum) mod 256. For buf[1] = 0x2C and
            // buf[2] = 0x01 the sum is 45, giving 211 (0xD3).
            int calculatedChecksum = (MASK_LOW_BYTE - (buf[2] + buf[1])) + 1 & MASK_LOW_BYTE;
            // The value is read back unsigned (0..65535), so an offset written as -1 shows as
            // 65535.
            int offset = (buf[2] << SHIFT_ONE_BYTE) | (buf[1]);

            if (calculatedChecksum == buf[0])
            {
                // The update is queued to the dispatcher, so the box changes after this handler
                // returns.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtOffset.Text = offset.ToString();
                }));

            }
        }

        /// <summary>
        /// Uses the same reply layout and checksum as the offset read.
        /// </summary>
        private void btnGetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            sensor.Command = CMD_SETTINGS_GET_GAIN;
            buf[0] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);

            int calculatedChecksum = (MASK_LOW_BYTE - (buf[2] + buf[1])) + 1 & MASK_LOW_BYTE;
            int gain = (buf[2] << SHIFT_ONE_BYTE) | (buf[1]);

            if (calculatedChecksum == buf[0])
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtGain.Text = gain.ToString();
                }));
            }
        }

       
        private void txtGain_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// The target is taken from txtZeroRaw, and the window around it is ±2% truncated. For a
        /// target of 10000 that is ±200, so 9800..10200; an empty box gives 0..0.
        /// </summary>
        private async void BtnSetZeroRaw_Click(object sender, RoutedEventArgs e)
        {
            
            
            int OffsetTemp =GetOffset();
            int ZeroRawTemp =GetZeroRaw();
            
            int zeroRawHigh = ZeroRawTemp + (int)(ZeroRawTemp * 0.020d);
            int zeroRawLow = ZeroRawTemp - (int)(ZeroRawTemp * 0.020d);
            // Both helpers return -1 on a bad reply or bad entry, which stops the adjustment
            // before anything is written.
            if (OffsetTemp < 0 || ZeroRawTemp < 0)
            {
                MessageBox.Show("Please check the offset reply and the ZeroRaw value", "Message");
                return;
            }
            // A failed first read returns -1, which is below any window, so the loop is entered
            // and keeps polling.
            int RawDataTemp = GetRawData();

            MessageBox.Show("Please wait a moment！", "Message");
            int times = 0;
            // This loop waits without blocking the UI thread, so text box updates inside it are
            // shown; the window is disabled until it finishes.
            IsEnabled = false;
            while (RawDataTemp < zeroRawLow || RawDataTemp > zeroRawHigh)
            {
                await Task.Delay(200);
                RawDataTemp = GetRawData();
                times++;
                // After 150 polls of at least 200 ms each, so at least 30 s, the loop gives up,
                // shows the last offset and reading, and re-enables the window.
                if (times == 150)
                {
                    await Task.Delay(300);
                    txtOffset.Text = OffsetTemp.ToString(); 
                    txtZeroRaw.Text = RawDataTemp.ToString(); 
                    IsEnabled = true;
                    MessageBox.Show("Unable to adjust to the target value, please reset or adjust", "Message");
                    return;
                }
                // A reading whose checksum failed steers nothing.
                if (RawDataTemp < 0)
                {
                    continue;
                }
                // The offset moves one count per pass: down when the reading is too high, up when
                // it is too low.
                if (RawDataTemp > zeroRawHigh)
                {
                    OffsetTemp--;
                    await Task.Delay(150);
                    SetOffset(OffsetTemp);
                }
                else if (RawDataTemp < zeroRawLow)
                {
                    OffsetTemp++;
                    await Task.Delay(150);
                    SetOffset(OffsetTemp);
                }
                // The target was captured in ZeroRawTemp before the loop, so overwriting
                // txtZeroRaw with the live reading does not move the window.
                txtOffset.Text = OffsetTemp.ToString(); 
                txtZeroRaw.Text = RawDataTemp.ToString(); 
                
            }
            IsEnabled = true;
        }

        /// <summary>
        /// This reply is six bytes with the value big-endian in buf[1] (high) and buf[2] (low), the
        /// reverse of the offset and gain replies.
        /// </summary>
        private void btnGetZeroRaw_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_RAWDATA_SETTING_MSG_LEN];
            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            buf[0] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);

            // The checksum sums buf[1], buf[2], buf[4], buf[5] and the constant 0xFF, then takes
            // the same two's complement as the other readers.
            int calculatedChecksum = (MASK_LOW_BYTE - (buf[5] + buf[4] + MASK_LOW_BYTE + buf[2] + buf[1])) + 1 & MASK_LOW_BYTE;
            int ZeroRaw = (buf[1] << SHIFT_ONE_BYTE) | buf[2];

            if (calculatedChecksum == buf[0])
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtZeroRaw.Text = ZeroRaw.ToString();
                }));
            }
            
        }

        /// <summary>
        /// Uses the same encoding and command order as BtnSetOffset_Click but takes an int with no
        /// validation; the zero-adjust loop calls it once per step.
        /// </summary>
        private void SetOffset(int OffsetTemp)
        {

            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            byte offsetDataHigh = 0;
            byte offsetDataLow = 0;

            offsetDataHigh = (byte)((OffsetTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            offsetDataLow = (byte)(OffsetTemp & MASK_LOW_BYTE);

            sensor.Command = CMD_SETTINGS_MODE;
            buf[0] = sensor.Command; //CMD_SETTINGS_MODE;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);//Settings Mode
            sensor.Command = CMD_SETTINGS_OFFSET;
            buf[0] = sensor.Command;
            buf[1] = offsetDataLow;
            buf[2] = offsetDataHigh;
            maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);
        }

        /// <summary>
        /// The value is 16 bits (0..65535), so -1 cannot be mistaken for a real reading.
        /// </summary>
        private int GetRawData()
        {
            byte[] buf = new byte[I2C_RAWDATA_SETTING_MSG_LEN];

            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            buf[0] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);

            // A corrupt reply, whose checksum does not match buf[0], gives -1.
            int calculatedChecksum = (MASK_LOW_BYTE - (buf[5] + buf[4] + MASK_LOW_BYTE + buf[2] + buf[1])) + 1 & MASK_LOW_BYTE;
            int RawData = (buf[1] << SHIFT_ONE_BYTE) | buf[2];

            return calculatedChecksum == buf[0] ? RawData : -1;
        }

        /// <summary>
        /// Returns the 16-bit offset or -1, using the same reply layout as btnGetOffset_Click.
        /// </summary>
        private int GetOffset()
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
        
            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            buf[0] =sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);

            // A corrupt reply, whose checksum does not match buf[0], gives -1.
            int calculatedChecksum = (MASK_LOW_BYTE - (buf[2] + buf[1])) + 1 & MASK_LOW_BYTE;
            int offset = (buf[2] << SHIFT_ONE_BYTE) | (buf[1]);
            return calculatedChecksum == buf[0] ? offset : -1;
           
        }

       /// <summary>
       /// Returns 0 for an empty box and -1 for text that is not a number or is beyond the int
       /// range. A negative entry also comes back negative, and the caller then stops. Fractions
       /// are truncated.
       /// </summary>
       private int  GetZeroRaw()
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

            decimal ZeroRaw;
            ZeroRaw = 0;
            if (txtZeroRaw.Text != "")
            {
                if (!decimal.TryParse(txtZeroRaw.Text, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out ZeroRaw) || Math.Abs(ZeroRaw) > int.MaxValue)
                {
                    return -1;
                }
            }

            return (int)ZeroRaw;
        }

        private void BtnSetFilter_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            // If the box is empty, FILTERED stays -1. That value fails the range check below, but
            // only after settings mode has already been sent.
            decimal FILTERED = -1;
            int FILTEREDTemp;
            byte FILTEREDDataHigh;
            byte FILTEREDDataLow;
            if (txtFilter.Text != "")
            {
                if (!decimal.TryParse(txtFilter.Text, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out FILTERED) || Math.Abs(FILTERED) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }
            sensor.Command = CMD_SETTINGS_MODE;
            buf[0] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            
            // This blocks the UI thread for 100 ms between the settings-mode command and the
            // filter write.
            Thread.Sleep(100);
            FILTEREDTemp = (int)FILTERED;
            // Only indices 0..7 are written, so the high byte is always 0.
            if (FILTEREDTemp >= 0 && FILTEREDTemp<8)
            {
                FILTEREDDataHigh = (byte)((FILTEREDTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
                FILTEREDDataLow = (byte)(FILTEREDTemp & MASK_LOW_BYTE);

                Console.WriteLine("setFilter:");
                Console.WriteLine("{0}", FILTEREDTemp);
                Console.WriteLine("{0}", FILTEREDDataLow);
                sensor.Command = Commands.WRITE_EMA_NBR;
                buf[0] = sensor.Command;
                buf[1] = FILTEREDDataLow;
                buf[2] = FILTEREDDataHigh;
                maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);
            }
            else
            {
                // The message lists the name that goes with each accepted index 0..7.
                MessageBox.Show("Please reset \n\r FILTERED_F1 = 0;          \n\r FILTERED_F2 = 1;           \n\r FILTERED_F4 = 2;           \n\r FILTERED_F8 = 3;            \n\r FILTERED_F16 =4;           \n\r FILTERED_F32 = 5;          \n\r FILTERED_F64 = 6;          \n\r FILTERED_F128 = 7;", "Message");
            }
        }

        /// <summary>
        /// Uses the same three-byte reply and checksum as the offset read.
        /// </summary>
        private void btnGetFilter_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            sensor.Command = Commands.READ_EMA_NBR;
            buf[0] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);
            int calculatedChecksum = (MASK_LOW_BYTE - (buf[2] + buf[1])) + 1 & MASK_LOW_BYTE;
            // Only the low three bits of buf[1] are kept, so the shown index is always 0..7.
            int FILTERED = buf[1]&0x07;

            if (calculatedChecksum == buf[0])
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtFilter.Text = FILTERED.ToString();
                }));
            }
            else
            {
                // On a checksum mismatch the box shows "FN" instead of keeping its old text,
                // unlike the other readers.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtFilter.Text = "FN";
                }));
            }
        }
    }

}
