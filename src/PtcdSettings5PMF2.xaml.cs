/*
 * Provides a window for reading and writing a sensor's offset, gain and filter settings over the
 * shared USB link, and for calibrating the offset until a raw reading reaches a target. Every set
 * path first sends a one-byte settings-mode command, then a three-byte message of command, low
 * byte and high byte. Every get path sends a one-byte command and then reads a reply, accepting it
 * only when buf[0] equals the two's-complement checksum of the data bytes. All of them overwrite
 * the shared sensor.Command before writing. The calibration handler chains GetOffset, GetRawData
 * and SetOffset in a loop, stepping the offset one unit per pass.
 */
#pragma warning disable CS1591
#pragma warning disable CS0618 // Veraltet
#pragma warning disable CS0219 // Variable ist zugewiesen, aber ihr Wert wird niemals verwendet
using LibUsbDotNet;
using LibUsbDotNet.Main;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;



namespace Wpf.CartesianChart.ConstantChanges
{
    public partial class PtcdSettings5PMF2 : Window
    {
        public object Maf
        {
            get;
            set;
        }

        /// <summary>
        /// Being dynamic, Write and Read are bound at run time, so a wrong member name or argument
        /// type fails with an exception at the call rather than at compile time.
        /// </summary>
        private dynamic maf;
        private UsbComms usbDevice;

        private ushort I2C_ADDRESS1 = 0x50;
        private int Sensorspecifictype;

        public int Selectedadress
        {
            get;
            set;
        }

        private FtResult status;

        /// <summary>
        /// Command is overwritten before each write and copied into buf[0]; Address is the target
        /// of every Write and Read in this window.
        /// </summary>
        public SensorProtocol sensor;

        ConstantChangesChart sensormodel;

        public PtcdSettings5PMF2()
        {
            InitializeComponent();
            usbDevice = UsbComms.Instance;
            maf = usbDevice.GetUsb();

            sensor = new SensorPmf();
            // Hides the offset, zero-raw, gain and filter inputs so that only the label below is
            // visible when the window opens.
            Offset1.Visibility = Visibility.Hidden;
            ZeroRaw1.Visibility = Visibility.Hidden;
            Gain1.Visibility = Visibility.Hidden;
            Filter1.Visibility = Visibility.Hidden;
            Label5PMF2.Visibility = Visibility.Visible;
            Label5PMF2.Content = "     No available settings";

        }


        /// <summary>
        /// Each of these codes is sent as byte 0 of a message.
        /// </summary>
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

        /// <summary>
        /// The PGA and voltage index names point at the same positions 1 and 2, so the set messages
        /// use them interchangeably for low and high byte.
        /// </summary>
        private const int I2C_PGA_IDX = 1;
        private const int I2C_PGA_2ND_BYTE_IDX = 2;
        private const int I2C_PGA_2ND_BYTE_VAL = 0x00;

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
        /// Scales a decimal value onto a 12-bit range over a full scale of 5: (4095) / 5 gives 819
        /// by integer division, then 819 × hv is truncated; for example, hv = 2.5 gives 2047.
        /// </summary>
        private int calculateHeaterVoltageVal(decimal hv)
        {

            int resolution = 12;

            int fsr = (int)Math.Ceiling(5.0);

            int maxval = (int)(Math.Pow(2, resolution) - 1) / fsr;
            maxval = (int)((decimal)maxval * hv);

            return maxval;
        }

        private void BtnSetOffset_Click(object sender, RoutedEventArgs e)
        {

            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal targetOffset = 0;

            byte offsetHigh = 0x00;
            byte offsetLow = 0x00;


            // An empty box skips parsing and leaves targetOffset at 0, so the offset written is 0.
            if (txtOffset.Text != "")
            {
                // The Math.Abs bound keeps the later (int) cast in range; that cast truncates
                // toward zero, so 12.9 becomes 12.
                if (!decimal.TryParse(txtOffset.Text, NumberStyles.Number, new CultureInfo("en-US"), out targetOffset) || Math.Abs(targetOffset) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }


            // offsetHigh holds bits 8-15 and offsetLow holds bits 0-7. For example, 300 = 0x012C
            // gives buf[1] = 0x2C and buf[2] = 0x01, which is the order btnGetOffset_Click reads
            // back as (buf[2] << 8) | buf[1].
            offsetHigh = (byte)((((int)targetOffset) & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            offsetLow = (byte)(((int)targetOffset) & MASK_LOW_BYTE);

            // set enter setting mode command
            sensor.Command = CMD_SETTINGS_MODE;

            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            // Length 1 sends only buf[0], the mode command, before the offset message.
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            // Create I2C msg
            sensor.Command = CMD_SETTINGS_OFFSET;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            buf[I2C_PGA_IDX] = offsetLow;
            buf[I2C_PGA_2ND_BYTE_IDX] = offsetHigh;


            // Bytes sent are [command, low, high]; a value above 0xFFFF loses its upper bits, and
            // -1 is sent as 0xFF, 0xFF.
            maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);
        }

        /// <summary>
        /// Validates the combined text of the box that receives the input, since txtGain and
        /// txtFilter both use this handler.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {

            string proposedText = ((TextBox)sender).Text + e.Text;

            Regex reg = new Regex(REGEX_DECIMAL_ONLY);
            // The pattern allows digits only, so typing '-' or '.' is rejected and these boxes
            // accept non-negative whole numbers from typed input; an empty string also matches.
            e.Handled = !reg.IsMatch(proposedText);
        }

        private void BtnSetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal hv = -1;
            int iVal = 0;
            byte hb = 0x00;
            byte lb = 0x00;



            // An empty box, or text that is not a number, is refused before settings mode.
            if (!decimal.TryParse(txtGain.Text, NumberStyles.Number, new CultureInfo("en-US"), out hv) || Math.Abs(hv) > int.MaxValue)
            {
                MessageBox.Show("Please enter a number", "Message");
                return;
            }

            // Change to setting mode
            sensor.Command = CMD_SETTINGS_MODE;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            // Packs the gain the same way as the offset: 1000 = 0x03E8 gives lb = 0xE8 and hb =
            // 0x03.
            iVal = (int)hv;
            hb = (byte)((iVal & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            lb = (byte)(iVal & MASK_LOW_BYTE);

            // Create I2C msg
            sensor.Command = CMD_SETTINGS_GAIN;
            buf[I2C_VOLTAGE_LOW_IDX] = lb;
            buf[I2C_VOLTAGE_HIGH_IDX] = hb;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);
        }

        private void btnGetOffset_Click(object sender, RoutedEventArgs e)
        {

            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];


            // set get offset command
            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            // buf is replaced by the reply; only bytes 0 to 2 are read from it.
            buf = maf.Read(sensor.Address);

            // The checksum is the two's complement of buf[1] + buf[2] in one byte; for buf[1] =
            // 0x2C and buf[2] = 0x01 the sum is 0x2D, so buf[0] must be 0xD3.
            int checksum = (MASK_LOW_BYTE - (buf[2] + buf[1]) + 1) & MASK_LOW_BYTE;



            int offset = (buf[2] << SHIFT_ONE_BYTE) | buf[1];

            if (checksum == buf[0])
            {
                // BeginInvoke queues the text update on the window's dispatcher, so it runs after
                // this handler returns.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtOffset.Text = offset.ToString();
                }));
            }

        }

        private void btnGetGain_Click(object sender, RoutedEventArgs e)
        {


            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];


            // set get gain command
            sensor.Command = CMD_SETTINGS_GET_GAIN;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            buf = maf.Read(sensor.Address);

            // checksum check
            int checksum = (MASK_LOW_BYTE - (buf[2] + buf[1]) + 1) & MASK_LOW_BYTE;

            // Same little-endian layout and checksum as the offset reply.
            int gain = (buf[2] << SHIFT_ONE_BYTE) | buf[1];

            if (checksum == buf[0])
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtGain.Text = gain.ToString();
                }));
            }
        }

        private void txtGain_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private async void BtnSetZeroRaw_Click(object sender, RoutedEventArgs e)
        {

            // Reads the current offset from the device; -1 means the reply's checksum did not
            // match.
            int tmpOffset = GetOffset();
            int ZeroRaw = GetZeroRaw();
            // The window is ±2 % of the target, truncated: ZeroRaw = 1000 gives 980 to 1020, and a
            // target of 0 gives the single value 0.
            int ZeroRawMax = ZeroRaw + (int)(ZeroRaw * 0.02);//Offset setting range
            int ZeroRawMin = ZeroRaw - (int)(ZeroRaw * 0.02);//Offset setting range
            // Both values are checked before any write, so a bad reply or an unparsable target
            // aborts without touching the device.
            if (tmpOffset < 0 || ZeroRaw < 0)
            {
                MessageBox.Show("Please check the offset reply and the ZeroRaw value", "Message");
                return;
            }
            // This first reading may be -1; the loop condition then re-reads it on the first pass.
            int tmpRawData = GetRawData();
            MessageBox.Show("Please wait a moment！", "Message");
            int i = 0;
            // Each pass waits about 200 ms before reading and 150 ms before writing, so the
            // 150-pass limit bounds the loop to roughly 150 × 350 ms ≈ 52 s. The waits do not
            // block the UI thread, and the window is disabled meanwhile.
            IsEnabled = false;
            // Repeats until the reading falls inside the window; each pass moves the offset by at
            // most one unit.
            while (tmpRawData < ZeroRawMin || tmpRawData > ZeroRawMax)
            {
                await Task.Delay(200);
                tmpRawData = GetRawData();
                i++;
                if (i == 150)
                {
                    // After 150 passes the loop gives up, shows the last offset and reading, and
                    // re-enables the window.
                    await Task.Delay(300);
                    txtOffset.Text = tmpOffset.ToString();
                    txtZeroRaw.Text = tmpRawData.ToString();
                    IsEnabled = true;
                    MessageBox.Show("Unable to adjust to the target value, please reset or adjust", "Message");
                    return;
                }
                // A reading whose checksum failed steers nothing.
                if (tmpRawData < 0)
                {
                    continue;
                }

                // A reading above the window lowers the offset, one below raises it; for example,
                // 1030 against 980 to 1020 decrements it.
                if (tmpRawData > ZeroRawMax)
                {
                    tmpOffset--;
                    await Task.Delay(150);
                    SetOffset(tmpOffset);

                }

                else if (tmpRawData < ZeroRawMin)
                {
                    tmpOffset++;
                    await Task.Delay(150);
                    SetOffset(tmpOffset);
                }
                // The continuation after await resumes on the UI thread, so the text boxes can be
                // updated directly on each pass.
                txtOffset.Text = tmpOffset.ToString();
                txtZeroRaw.Text = tmpRawData.ToString();
            }
            IsEnabled = true;
        }

        private void btnGetZeroRaw_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_RAWDATA_SETTING_MSG_LEN];


            // set get raw data command
            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            buf = maf.Read(sensor.Address);

            // The sum covers buf[1], buf[2], buf[4] and buf[5] plus the constant 0xFF, and buf[3]
            // is not included; with 0x03, 0xE8, 0, 0 the sum is 0x1EA, so buf[0] must be 0x16.
            int Check = (MASK_LOW_BYTE - (buf[5] + buf[4] + 0xFF + buf[2] + buf[1]) + 1) & MASK_LOW_BYTE;



            // Unlike the offset reply, the raw value is big-endian, with buf[1] as the high byte.
            int ZeroRaw = (buf[1] << SHIFT_ONE_BYTE) | buf[2];

            if (Check == buf[0])
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtZeroRaw.Text = ZeroRaw.ToString();
                }));
            }

        }
        /// <summary>
        /// Sends the same two messages as BtnSetOffset_Click, but from an int; the calibration loop
        /// calls it on each step.
        /// </summary>
        private void SetOffset(int OffsetTemp)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            byte offsetHigh = 0x00;
            byte offsetLow = 0x00;
            offsetHigh = (byte)((OffsetTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            offsetLow = (byte)(OffsetTemp & MASK_LOW_BYTE);
            // set enter setting mode command
            sensor.Command = CMD_SETTINGS_MODE;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            // Create I2C msg
            sensor.Command = CMD_SETTINGS_OFFSET;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            buf[I2C_PGA_IDX] = offsetLow;
            buf[I2C_PGA_2ND_BYTE_IDX] = offsetHigh;

            maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);

        }
        private int GetRawData()
        {
            byte[] buf = new byte[I2C_RAWDATA_SETTING_MSG_LEN];

            // set get raw data command
            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            buf = maf.Read(sensor.Address);

            // Check is computed the same way as in btnGetZeroRaw_Click; a corrupt reply gives -1.
            int Check = (MASK_LOW_BYTE - (buf[5] + buf[4] + 0xFF + buf[2] + buf[1]) + 1) & MASK_LOW_BYTE;



            int ZeroRaw = (buf[1] << SHIFT_ONE_BYTE) | buf[2];

            // A checksum mismatch returns -1, which the calibration loop skips.
            return Check == buf[0] ? ZeroRaw : -1;

        }
        private int GetOffset()
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];


            // set get offset command
            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            buf = maf.Read(sensor.Address);

            // Check is computed and compared as in btnGetOffset_Click; a corrupt reply gives -1.
            int Check = (MASK_LOW_BYTE - (buf[2] + buf[1]) + 1) & MASK_LOW_BYTE;

            int targetOffset = (buf[2] << SHIFT_ONE_BYTE) | buf[1];

            return Check == buf[0] ? targetOffset : -1;

        }
        /// <summary>
        /// Reads the target from the text box, not the device: empty text gives 0, unparsable text
        /// gives -1.
        /// </summary>
        private int GetZeroRaw()
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal targetZeroRaw = 0;

            if (txtZeroRaw.Text != "")
            {
                if (!decimal.TryParse(txtZeroRaw.Text, NumberStyles.Number, new CultureInfo("en-US"), out targetZeroRaw) || Math.Abs(targetZeroRaw) > int.MaxValue)
                {
                    return -1;
                }
            }


            return (int)targetZeroRaw;
        }
        private void BtnSetFilter_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal filter = -1;
            int filterTemp;
            byte HighByte = 0x00;
            byte LowByte = 0x00;
            // An empty box leaves filter at -1, which then falls to the range message below.
            if (txtFilter.Text != "")
            {
                if (!decimal.TryParse(txtFilter.Text, NumberStyles.Number, new CultureInfo("en-US"), out filter) || Math.Abs(filter) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }
            // The mode command is sent before the range check, so it goes out even when the value
            // is then rejected.
            sensor.Command = CMD_SETTINGS_MODE;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            // Thread.Sleep blocks the UI thread for 100 ms between the mode command and the filter
            // message.
            Thread.Sleep(100);

            filterTemp = (int)filter;
            // Only codes 0 to 7 are written, so HighByte is always 0 here.
            if (filterTemp >= 0 && filterTemp < 8)
            {
                HighByte = (byte)((filterTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
                LowByte = (byte)(filterTemp & MASK_LOW_BYTE);
                Console.WriteLine("setFilter:");
                Console.WriteLine("{0}", filterTemp);
                Console.WriteLine("{0}", LowByte);

                sensor.Command = Commands.WRITE_EMA_NBR; //pmf2 address of data filtering configurations
                buf[I2C_CMD_MSG_IDX] = sensor.Command;
                buf[I2C_VOLTAGE_LOW_IDX] = LowByte;
                buf[I2C_VOLTAGE_HIGH_IDX] = HighByte;
                maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);
            }
            else
            {
                // Shows the list of accepted codes when the value is out of range.
                System.Windows.MessageBox.Show("Please reset \n\r FILTERED_F1 = 0;          \n\r FILTERED_F2 = 1;           \n\r FILTERED_F4 = 2;           \n\r FILTERED_F8 = 3;            \n\r FILTERED_F16 =4;           \n\r FILTERED_F32 = 5;          \n\r FILTERED_F64 = 6;          \n\r FILTERED_F128 = 7;", "Message");
            }

        }

        private void btnGetFilter_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];


            // set get filter command
            sensor.Command = Commands.READ_EMA_NBR;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            buf = maf.Read(sensor.Address);

            // The checksum covers buf[1] and buf[2] as in the offset reply.
            int checksum = (MASK_LOW_BYTE - (buf[2] + buf[1]) + 1) & MASK_LOW_BYTE;

            // Only the low three bits are kept, giving 0 to 7, the same range the set handler
            // accepts.
            int FILTERED = (buf[1] & 7);

            if (checksum == buf[0])
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtFilter.Text = FILTERED.ToString();
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // "FN" is shown in place of a value when the checksum does not match.
                    txtFilter.Text = "FN";
                }));

            }


        }
    }
}
