/*
 * Configures a sensor over I2C through a USB handle from this window: it reads and writes its
 * offset (labelled DAC voltage), gain and filter setting, and tunes the offset until a raw reading
 * lands near a target. Each write sends the settings-mode command alone and then a command byte
 * with two data bytes, low byte first. Each read sends a single command byte, then takes the reply
 * from the handle and accepts it only if byte 0 matches a checksum over the data bytes. Every
 * transfer goes through the shared `maf` handle and the shared `sensor` object, whose `Command` is
 * overwritten before each write. The zero-raw tuning loop combines the same offset read, raw-data
 * read and offset write used by the buttons.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for PtcdSettings6PAH0.xaml
    /// </summary>
    public partial class PtcdSettings6PAH0 : Window
    {
        /// <summary>
        /// Late-bound handle from the USB singleton, so `Write(address, buffer, count)` and
        /// `Read(address)` are resolved only at run time. `Read` returns a new array that replaces
        /// the caller's local buffer.
        /// </summary>
        private dynamic maf;
        private UsbComms usbDevice;
        private int Sensorspecifictype;
        private FtResult status;
        private ushort I2C_ADDRESS1 = 80;

        /// <summary>
        /// Each transfer copies `Command` into byte 0 of the outgoing buffer and sends to
        /// `Address`.
        /// </summary>
        public SensorProtocol sensor;

        ConstantChangesChart sensormodel;

        public PtcdSettings6PAH0()
        {
            InitializeComponent();
            usbDevice = UsbComms.Instance;
            maf = usbDevice.GetUsb();
            sensor = new SensorC1();
            Offset1.Visibility = Visibility.Visible;
            ZeroRaw1.Visibility = Visibility.Visible;
            Gain1.Visibility = Visibility.Visible;
            Filter1.Visibility = Visibility.Visible;
            Offset.Content = "DAC Voltage";
            ZeroRaw.Content = "DAC voltage default = 2500";
            Gain.Content = "Gain";
            Filter.Content = "Filter default = 16";
            // These six zero-raw and filter controls start hidden, so their click handlers cannot
            // be reached until the controls are made visible again.
            txtZeroRaw.Visibility = Visibility.Hidden;
            btnGetZeroRaw.Visibility = Visibility.Hidden;
            btnSetZeroRaw.Visibility = Visibility.Hidden;
            txtFilter.Visibility = Visibility.Hidden;
            btnGetFilter.Visibility = Visibility.Hidden;
            btnSetFilter.Visibility = Visibility.Hidden;
        }
        public object Maf { get; set; }
        public int Selectedadress { get; set; }
        public const byte CMD_SETTINGS_MODE = 0xF0;

        /// <summary>
        /// Write commands that carry two data bytes, sent only after `CMD_SETTINGS_MODE`.
        /// </summary>
        private const byte CMD_SETTINGS_OFFSET = 0xE2;
        private const byte CMD_SETTINGS_GAIN = 0xE3;

        /// <summary>
        /// Read commands are sent as a lone byte, and the reply has a checksum at index 0 followed
        /// by the value, low byte first.
        /// </summary>
        private const byte CMD_SETTINGS_GET_OFFSET = 0xD3;
        private const byte CMD_SETTINGS_GET_GAIN = 0xD4;

        /// <summary>
        /// The raw-data reply is six bytes long and, unlike the offset and gain replies, puts the
        /// value's high byte first.
        /// </summary>
        private const byte CMD_RAWDATA_READ = 0xD0;
        private const byte CMD_FILTER_WRITE = 0xE7;
        private const byte CMD_FILTER_READ = 0xD7;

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
        /// <summary>
        /// Used to split a value into two bytes, so only bits 0 to 15 reach the sensor and anything
        /// higher is dropped.
        /// </summary>
        private const int SHIFT_ONE_BYTE = 8;
        private const int MASK_HIGH_BYTE = 0xFF00;
        private const int MASK_LOW_BYTE = 0xFF;

        private const int VOLTAGE_LOW_VAL = 0;
        private const int VOLTAGE_HIGH_VAL = 4;

        private const string MSG_RESTART_DEV = "Settings changed. Please power cycle the sensor for settings to take effect.";
        private const string MSG_SENSOR_NOT_FOUND = "Sensor not found.";
        private const string MSG_VOLTAGE_BOUNDS = "Voltage must be between 0 and 4 Volts.";

        private const string MSG_CAPTION_SETTINGS = "Settings";
        private const string MSG_CAPTION_ERROR = "Error";

        private const string REGEX_DECIMAL_ONLY = "^[0-9]*$";

        /// <summary>
        /// Maps a voltage to a 12-bit DAC code. With integer division, 4095 / 5 gives exactly 819
        /// counts per volt, and the product is truncated: 2.5 V gives 2047.5, which becomes 2047.
        /// </summary>
        private int calculateHeaterVoltageVal(Decimal hv)
        {
            // The DAC has a 12-bit resolution, meaning it can 
            // index 0 - 4095 (2^12 - 1) and has an output range of 0 - 5Vdc. 
            int RESOLUTION_BIT = 12;
            int OUTPUT_VOLTAGE = 5;
            int RESOLUTION = ((int)Math.Pow(2, RESOLUTION_BIT) - 1) / OUTPUT_VOLTAGE;
            int value = (int)((decimal)RESOLUTION * hv);

            return value;
        }

        private void BtnSetOffset_Click(object sender, RoutedEventArgs e)
        {
            byte[] OffsetMsg = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal dacVoltage = new decimal(0.0);
            byte hibyte = 0;
            byte lowbyte = 0;

            // An empty box skips parsing and leaves `dacVoltage` at 0, so 0 is written to the
            // sensor.
            if (txtOffset.Text != "")
            {
                // Parsing uses en-US so '.' is the decimal separator regardless of the user's
                // locale. Non-numeric text is refused here, before anything is written to the sensor.
                if (!decimal.TryParse(txtOffset.Text, NumberStyles.Number, new CultureInfo("en-US"), out dacVoltage) || Math.Abs(dacVoltage) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }
            // The fraction is truncated before splitting. For example, 2500 is 0x09C4, which gives
            // a high byte of 0x09 and a low byte of 0xC4. A negative value such as -1 becomes
            // 0xFF, 0xFF.
            hibyte = (byte)(((int)dacVoltage & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            lowbyte = (byte)((int)dacVoltage & MASK_LOW_BYTE);

            //switch to setting mode
            sensor.Command = CMD_SETTINGS_MODE;
            OffsetMsg[I2C_CMD_MSG_IDX] = sensor.Command;
            // Only the first byte goes out here. The same buffer is then refilled for the
            // three-byte offset message.
            maf.Write(sensor.Address, OffsetMsg, I2C_CMD_MSG_LEN);
            
            //send reset offset command(0xE2)w/two byte of data.
            sensor.Command = CMD_SETTINGS_OFFSET;
            OffsetMsg[I2C_CMD_MSG_IDX] = sensor.Command;
            OffsetMsg[I2C_VOLTAGE_LOW_IDX] = lowbyte;
            OffsetMsg[I2C_VOLTAGE_HIGH_IDX] = hibyte;
            maf.Write(sensor.Address, OffsetMsg, I2C_VOLTAGE_SETTING_MSG_LEN);
        }

        /// <summary>
        /// Rejects a keystroke unless the box text, with the new input appended at its end, is
        /// digits only. This blocks '.', '-' and spaces in any box wired to this handler.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            string pendingText = ((System.Windows.Controls.TextBox)sender).Text + e.Text;

            Regex regex = new Regex(REGEX_DECIMAL_ONLY);

            e.Handled = !regex.IsMatch(pendingText);
        }

        private void BtnSetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] GainMsg = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            // An empty box, or text that is not a number, is refused before settings mode.
            decimal Gain = -1;
            int GainTemp = 0;
            byte hibyte = 0;
            byte lowbyte = 0;

            if (!decimal.TryParse(txtGain.Text, NumberStyles.Number, new CultureInfo("en-US"), out Gain) || Math.Abs(Gain) > int.MaxValue)
            {
                MessageBox.Show("Please enter a number", "Message");
                return;
            }
            //switch to setting mode
            sensor.Command = CMD_SETTINGS_MODE;
            GainMsg[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, GainMsg, I2C_CMD_MSG_LEN);
            //send gain command(0xE3)w/two byte of data.

            GainTemp = (int)Gain;
            // Same two-byte, low-byte-first encoding as the offset. A value above 65535 keeps only
            // its low 16 bits.
            hibyte = (byte)((GainTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            lowbyte = (byte)(GainTemp & MASK_LOW_BYTE);

            sensor.Command = CMD_SETTINGS_GAIN;
            GainMsg[I2C_CMD_MSG_IDX] = sensor.Command;
            GainMsg[I2C_VOLTAGE_LOW_IDX] = lowbyte;
            GainMsg[I2C_VOLTAGE_HIGH_IDX] = hibyte;
            maf.Write(sensor.Address, GainMsg, I2C_VOLTAGE_SETTING_MSG_LEN);
        }

        private void btnGetOffset_Click(object sender, RoutedEventArgs e)
        {
            Byte[] Datas = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            Datas[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, Datas, I2C_CMD_MSG_LEN);
            Datas = maf.Read(sensor.Address);
            // Byte 0 must equal 256 minus the sum of bytes 1 and 2, taken modulo 256, so all three
            // bytes add up to a multiple of 256. For bytes 0xC4 and 0x09 the sum is 205, so the
            // expected checksum is 51.
            int sum = (MASK_LOW_BYTE - (Datas[2] + Datas[1]) + 1) & MASK_LOW_BYTE;
            // Reassembled low byte first, matching the write order: 0x09 << 8 | 0xC4 = 2500.
            int offset = Datas[2] << SHIFT_ONE_BYTE | Datas[1];
            // On a checksum mismatch the box keeps its old text and nothing is reported. The
            // update is queued to the dispatcher, so it runs after this handler returns.
            if (sum == Datas[0])
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.txtOffset.Text = offset.ToString();
                }));
        }

        private void btnGetGain_Click(object sender, RoutedEventArgs e)
        {
            Byte[] Datas = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

            sensor.Command = CMD_SETTINGS_GET_GAIN;
            Datas[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, Datas, I2C_CMD_MSG_LEN);

            Datas = maf.Read(sensor.Address);
            // Same checksum and low-byte-first layout as the offset reply.
            int sum = (MASK_LOW_BYTE - (Datas[2] + Datas[1]) + 1) & MASK_LOW_BYTE;
            int gain = Datas[2] << SHIFT_ONE_BYTE | Datas[1];
            if (sum == Datas[0])
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.txtGain.Text = gain.ToString();
                }));
        }

        private void txtGain_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Reads the current offset from the sensor and takes the target from the zero-raw box. It
        /// then moves the offset one step at a time until the raw reading lies within 2% of the
        /// target. `await` keeps the UI thread free between steps.
        /// </summary>
        private async void BtnSetZeroRaw_Click(object sender, RoutedEventArgs e)
        {

            int Offset = GetOffset();
            int ZeroRaw = GetZeroRaw();

            // The tolerance is truncated to an integer. A target of 2500 gives 50, so the band is
            // 2450 to 2550. A target of 0 gives a band of exactly 0.
            int TargetRawOffsetUp = ZeroRaw + (int)(ZeroRaw * 0.02);
            int TargetRawOffsetDown = ZeroRaw - (int)(ZeroRaw * 0.02);
            if (Offset < 0 || ZeroRaw < 0)
            {
                MessageBox.Show("Please check the offset reply and the ZeroRaw value", "Message");
                return;
            }
            int RawData = GetRawData();
            // The loop waits without blocking the UI thread, so text assigned inside it repaints;
            // the window is disabled until it ends.
            MessageBox.Show("Please wait a moment！", "Message");
            int count = 0;
            // Disabling the window blocks re-entry and other sensor traffic while the loop runs.
            // The window is re-enabled after the loop, whether it stopped by reaching the band or
            // by hitting the step cap.
            IsEnabled = false;
            // A failed raw read returns -1, which is below any lower bound of 0 or more, so it
            // keeps the loop running. If the first reading is already inside the band, the loop
            // body never runs.
            while (RawData < TargetRawOffsetDown || RawData > TargetRawOffsetUp)
            {
                await Task.Delay(200);
                RawData = GetRawData();
                count++;
                // Gives up after 150 passes, which is at least 30 seconds of 200 ms waits, and
                // shows the last offset and reading.
                if (count == 150)
                {
                    await Task.Delay(300);
                    txtOffset.Text = Offset.ToString();
                    txtZeroRaw.Text = RawData.ToString();
                    MessageBox.Show("Unable to adjust to the target value, please reset or adjust", "Message");
                    break;
                }
                // A reading whose checksum failed steers nothing.
                else if (RawData >= 0)
                {
                    // A reading above the band lowers the offset by one and a reading below raises
                    // it. Each change is written with `SetOffset` after a 150 ms pause.
                    if (RawData > TargetRawOffsetUp)
                    {
                        Offset--;
                        await Task.Delay(150);
                        SetOffset(Offset);
                    }
                    else if (RawData < TargetRawOffsetDown)
                    {
                        Offset++;
                        await Task.Delay(150);
                        SetOffset(Offset);
                    }
                    txtOffset.Text = Offset.ToString();
                    txtZeroRaw.Text = RawData.ToString();
                }

            }
            IsEnabled = true;
        }

        private void btnGetZeroRaw_Click(object sender, RoutedEventArgs e)
        {
            Byte[] Datas = new byte[I2C_RAWDATA_SETTING_MSG_LEN];
            sensor.Command = CMD_RAWDATA_READ;
            Datas[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, Datas, I2C_CMD_MSG_LEN);
            Datas = maf.Read(sensor.Address);
            // Byte 0 must equal 256 minus the sum of bytes 1, 2, 4 and 5 plus a fixed 0xFF, modulo
            // 256; byte 3 is not read. With bytes 1 and 2 at 0x09 and 0xC4 and bytes 4 and 5 at 0,
            // the sum is 460, so the expected checksum is 52.
            int sum = (MASK_LOW_BYTE - (Datas[5] + Datas[4] + MASK_LOW_BYTE + Datas[2] + Datas[1]) + 1) & MASK_LOW_BYTE;
            // High byte first, the reverse of the offset reply: 0x09, 0xC4 gives 2500.
            int ZeroRaw = Datas[1] << SHIFT_ONE_BYTE | Datas[2];
            if (sum == Datas[0])
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.txtZeroRaw.Text = ZeroRaw.ToString();
                }));
        }

        /// <summary>
        /// Performs the same two writes as the Set Offset button, but takes an integer instead of
        /// box text. Each call enters settings mode again before sending the offset.
        /// </summary>
        private void SetOffset(int OffsetTemp)
        {

            byte[] OffsetMsg = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            byte hibyte = 0;
            byte lowbyte = 0;
            hibyte = (byte)((OffsetTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            lowbyte = (byte)(OffsetTemp & MASK_LOW_BYTE);

            //switch to setting mode
            sensor.Command = CMD_SETTINGS_MODE;
            OffsetMsg[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, OffsetMsg, I2C_CMD_MSG_LEN);
            //send reset offset command(0xE2)w/two byte of data.
            sensor.Command = CMD_SETTINGS_OFFSET;
            OffsetMsg[I2C_CMD_MSG_IDX] = sensor.Command;
            OffsetMsg[I2C_VOLTAGE_LOW_IDX] = lowbyte;
            OffsetMsg[I2C_VOLTAGE_HIGH_IDX] = hibyte;
            maf.Write(sensor.Address, OffsetMsg, I2C_VOLTAGE_SETTING_MSG_LEN);
        }

        private int GetRawData()
        {
            Byte[] Datas = new byte[I2C_RAWDATA_SETTING_MSG_LEN];
            sensor.Command = CMD_RAWDATA_READ;
            Datas[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, Datas, I2C_CMD_MSG_LEN);
            Datas = maf.Read(sensor.Address);
            // A reading whose checksum does not match byte 0 gives -1, which the tuning loop skips.
            int sum = (MASK_LOW_BYTE - (Datas[5] + Datas[4] + MASK_LOW_BYTE + Datas[2] + Datas[1]) + 1) & MASK_LOW_BYTE;
            int ZeroRaw = Datas[1] << SHIFT_ONE_BYTE | Datas[2];
            return sum == Datas[0] ? ZeroRaw : -1;
        }

        private int GetOffset()
        {
            Byte[] Datas = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            Datas[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, Datas, I2C_CMD_MSG_LEN);
            Datas = maf.Read(sensor.Address);
            int sum = (MASK_LOW_BYTE - (Datas[2] + Datas[1]) + 1) & MASK_LOW_BYTE;
            int Offset = Datas[2] << SHIFT_ONE_BYTE | Datas[1];
            // A reply whose checksum does not match byte 0 gives -1.
            return sum == Datas[0] ? Offset : -1;
        }

        private int GetZeroRaw()
        {
            Byte[] Datas = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal ZeroRaw;
            ZeroRaw = new decimal(0.0);
            // An empty box leaves the target at 0.
            if (txtZeroRaw.Text != "")
            {
                if (!decimal.TryParse(txtZeroRaw.Text, NumberStyles.Number, new CultureInfo("en-US"), out ZeroRaw) || Math.Abs(ZeroRaw) > int.MaxValue)
                {
                    return -1;
                }
            }
            // The tuning target comes from the text box, not the sensor, and the text is parsed
            // with en-US rules so '.' is the decimal point whatever the system culture. A fraction
            // is truncated, and text that is not a number gives -1.
            return (int)ZeroRaw;
        }

        /// <summary>
        /// Writes a filter code from 0 to 7. An empty box leaves `Filter` at -1, so it falls
        /// through to the range message.
        /// </summary>
        private void BtnSetFilter_Click(object sender, RoutedEventArgs e)
        {
            byte[] FilterMsg = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal Filter = -1;
            int FilterTemp = 0;
            byte hibyte = 0;
            byte lowbyte = 0;

            if (txtFilter.Text != "")
            {
                if (!decimal.TryParse(txtFilter.Text, NumberStyles.Number, new CultureInfo("en-US"), out Filter) || Math.Abs(Filter) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }
            //switch to setting mode
            sensor.Command = CMD_SETTINGS_MODE;
            FilterMsg[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, FilterMsg, I2C_CMD_MSG_LEN);
            // Blocks the UI thread for 100 ms between the settings-mode command and the filter
            // command. The settings-mode command is sent even when the range check below then
            // refuses the value.
            Thread.Sleep(100);

            //send filter command(0xE7)w/two byte of data.

            FilterTemp = (int)Filter;
            // Only codes 0 to 7 are written, so the high byte is always 0. Any other value,
            // including the -1 from an empty box, gets the message listing codes 0 to 7 and no
            // filter write.
            if (FilterTemp >= 0 && FilterTemp < 8)
            {
                hibyte = (byte)((FilterTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
                lowbyte = (byte)(FilterTemp & MASK_LOW_BYTE);
                Console.WriteLine("setFilter:");
                Console.WriteLine("{0}", FilterTemp);
                Console.WriteLine("{0}", lowbyte);

                sensor.Command = CMD_FILTER_WRITE;
                FilterMsg[I2C_CMD_MSG_IDX] = sensor.Command;
                FilterMsg[I2C_VOLTAGE_LOW_IDX] = lowbyte;
                FilterMsg[I2C_VOLTAGE_HIGH_IDX] = hibyte;
                maf.Write(sensor.Address, FilterMsg, I2C_VOLTAGE_SETTING_MSG_LEN);
            }
            else
                MessageBox.Show("Please reset \n\r FILTERED_F1 = 0;          \n\r FILTERED_F2 = 1;           \n\r FILTERED_F4 = 2;           \n\r FILTERED_F8 = 3;            \n\r FILTERED_F16 =4;           \n\r FILTERED_F32 = 5;          \n\r FILTERED_F64 = 6;          \n\r FILTERED_F128 = 7;", "Message");
        }

        private void btnGetFilter_Click(object sender, RoutedEventArgs e)
        {
            Byte[] Datas = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

            sensor.Command = CMD_FILTER_READ;
            Datas[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, Datas, I2C_CMD_MSG_LEN);
            Datas = maf.Read(sensor.Address);
            int sum = (MASK_LOW_BYTE - (Datas[2] + Datas[1]) + 1) & MASK_LOW_BYTE;
            // Keeps only the low three bits of byte 1, which limits the result to 0 to 7, the same
            // range that Set Filter accepts.
            int FILTERED = Datas[1] & 7;
            if (sum == Datas[0])
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.txtFilter.Text = FILTERED.ToString();
                }));
            else
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A checksum mismatch is shown as the text "FN" in place of a number.
                    this.txtFilter.Text = "FN";
                }));
        }
    }
}
