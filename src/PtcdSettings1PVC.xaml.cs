/*
 * A WPF window that reads and writes a sensor's offset, gain and filter settings over I2C through
 * the device object from UsbComms.Instance.GetUsb(), always sending to sensor.Address. Each
 * offset, gain or filter write first sends the settings-mode command as a one-byte frame, then a
 * three-byte frame of command, low byte and high byte. Each read sends one command byte, reads the
 * reply and accepts it only when byte 0 matches a two's-complement checksum of the data bytes it
 * covers. The zero-raw button combines these calls: it reads the offset and the raw data, then
 * steps the offset by one until the raw reading falls within 2% of the target typed by the user.
 * Replies that fail the checksum are ignored, shown as "FN" or returned as -1, depending on the
 * method.
 */
namespace Wpf.CartesianChart.ConstantChanges
{
    using System;
    using System.Globalization;
    using System.IO.Ports;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using LibUsbDotNet;
    using LibUsbDotNet.Main;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Interaction logic for PtcdSettings1PVC.xaml
    /// </summary>
    public partial class PtcdSettings1PVC : Window
    {
        /// <summary>
        /// Typed as dynamic, so the Write and Read calls on it are bound at run time; a Read result
        /// that cannot become byte[] throws when it is assigned, not at compile time.
        /// </summary>
        private dynamic maf;
        private UsbComms usbDevice;
        private int Sensorspecifictype;
        private FtResult status;
        public SensorProtocol sensor;
        public dynamic Maf { get; set; }
        private ConstantChangesChart sensormodel;

        /// <summary>
        /// Sent alone, as a one-byte frame, before every offset, gain and filter write in this
        /// window.
        /// </summary>
        public const byte CMD_SETTINGS_MODE = 0xF0;
        //pga
        private const byte CMD_SETTINGS_OFFSET = 0xE2;
        private const byte CMD_SETTINGS_GAIN  = 0xE3;
        //fetch
        private const byte CMD_SETTINGS_GET_OFFSET = 0xD3;
        private const byte CMD_SETTINGS_GET_GAIN  = 0xD4;
        /// <summary>
        /// Length passed to Write; a length of 1 sends only elements[0], the command byte, even
        /// when the buffer is larger.
        /// </summary>
        private const int I2C_CMD_MSG_LEN = 1;
        private const int I2C_VOLTAGE_SETTING_MSG_LEN = 3;
        private const int I2C_PGA_SETTING_MSG_LEN = 3;
        private const int I2C_CMD_MSG_IDX = 0;
        private const int I2C_VOLTAGE_LOW_IDX = 1;
        private const int I2C_VOLTAGE_HIGH_IDX = 2;

        private const int I2C_PGA_IDX = 1;
        private const int I2C_PGA_2ND_BYTE_IDX = 2;
        private const int I2C_PGA_2ND_BYTE_VAL = 0;
        ushort I2C_ADDRESS1  = 0x50;
        private const int I2C_RAWDATA_SETTING_MSG_LEN = 6;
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
        /// <summary>
        /// Matches only ASCII digits, and the empty string; signs, decimal points and separators
        /// fail it.
        /// </summary>
        private const string REGEX_DECIMAL_ONLY = "^[0-9]*$";


        public int Selectedadress { get; set; }
        /// <summary>
        /// Takes the shared UsbComms instance and its device object, and creates the sensor
        /// protocol whose Address every command here goes to. Only the offset and gain rows start
        /// visible, with their labels replaced.
        /// </summary>
        public PtcdSettings1PVC()
        {
            InitializeComponent();
            usbDevice = UsbComms.Instance;
            maf = usbDevice.GetUsb();
            sensor = new SensorC1();

            Offset1.Visibility = Visibility.Visible;
            ZeroRaw1.Visibility = Visibility.Hidden;
            Gain1.Visibility = Visibility.Visible;
            Filter1.Visibility = Visibility.Hidden;

            Offset.Content="ATMTempCoeff";
            Gain.Content="Room Temp REF";

        }
        /// <summary>
        /// Scales a voltage to a 12-bit ADC count with a 5 V reference: 4095 / 5 gives 819 by
        /// integer division, and 819 × hv is truncated, so 2.5 V gives 2047 and 5 V gives 4095.
        /// </summary>
        private int calculateHeaterVoltageVal(decimal hv)
		{
			int numOfBitsIn5V12bitAdc = 12;
			int maxVoltageReference = 5;
			int heaterVoltageAdcDivider = ((int)Math.Pow(2, numOfBitsIn5V12bitAdc) - 1) / maxVoltageReference;

			heaterVoltageAdcDivider = (int)(heaterVoltageAdcDivider * hv);
			return heaterVoltageAdcDivider;
		}

        private void BtnSetOffset_Click(object sender, RoutedEventArgs e)
		{
			byte[] elements = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

			decimal OffsetSet = 0;
			byte OffsetSetLowByte = 0;
			byte OffsetSetHighByte = 0;


            // An empty box skips parsing and writes an offset of 0. Parsing uses en-US, so '.' is
            // the decimal point, and the bound on the absolute value keeps the int cast below from
            // overflowing.
            if (txtOffset.Text != "")
            {
                if (!decimal.TryParse(txtOffset.Text, NumberStyles.Number, new CultureInfo("en-US"), out OffsetSet) || Math.Abs(OffsetSet) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }
            // The value is truncated to int and only its low 16 bits are sent, low byte first: 300
            // is 0x012C, sent as 0x2C then 0x01, and -1 is sent as 0xFF, 0xFF.
            OffsetSetHighByte = (byte)((((int)OffsetSet) & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            OffsetSetLowByte = (byte)(((int)OffsetSet) & MASK_LOW_BYTE);

            // Settings mode goes out as its own one-byte write first; the offset frame then reuses
            // the same buffer, overwriting byte 0.
            sensor.Command = CMD_SETTINGS_MODE;
            elements[0] = sensor.Command;
            maf.Write(sensor.Address, elements, I2C_CMD_MSG_LEN);
            sensor.Command = CMD_SETTINGS_OFFSET;
            elements[0] = sensor.Command;
            elements[1] = OffsetSetLowByte;
            elements[2] = OffsetSetHighByte;
            maf.Write(sensor.Address, elements, I2C_VOLTAGE_SETTING_MSG_LEN);

        }
        /// <summary>
        /// Checks the box's current text with the typed characters appended at the end, ignoring
        /// caret position and selection, and marks the event handled when the result would hold
        /// anything but digits.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)

        {
            string proposedText = ((TextBox)sender).Text + e.Text;
            Regex re = new Regex(REGEX_DECIMAL_ONLY);
            e.Handled = !re.IsMatch(proposedText);

        }

        private void BtnSetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] elements = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            // An empty box is refused below.
            decimal GainSet = -1;

            int Gainval = 0;
            byte GainLowByte= 0;
            byte GainHighByte= 0;

            if (!decimal.TryParse(txtGain.Text, NumberStyles.Number, new CultureInfo("en-US"), out GainSet) || Math.Abs(GainSet) > int.MaxValue)
            {
                MessageBox.Show("Please enter a number", "Message");
                return;
            }
            // Settings mode is entered before the value is converted; the gain frame is then built
            // like the offset frame, low byte first, from the low 16 bits of the truncated value.
            sensor.Command = CMD_SETTINGS_MODE;
            elements[0] = sensor.Command;
            maf.Write(sensor.Address, elements, I2C_CMD_MSG_LEN);
            Gainval = (int)GainSet;
            GainHighByte = (byte)((Gainval & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            GainLowByte = (byte)(Gainval & MASK_LOW_BYTE);
            sensor.Command = CMD_SETTINGS_GAIN;
            elements[0] = sensor.Command;
            elements[1] = GainLowByte;
            elements[2] = GainHighByte;
            maf.Write(sensor.Address, elements, I2C_VOLTAGE_SETTING_MSG_LEN);
        }
        
        private void btnGetOffset_Click(object sender, RoutedEventArgs e)
        {
            byte[] elements = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];


            // Sends the one-byte fetch command and reads the reply, in which byte 0 is the
            // checksum and bytes 1 and 2 hold the offset, low byte first.
            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            elements[0] = sensor.Command;
            maf.Write(sensor.Address, elements, I2C_CMD_MSG_LEN);
            elements = maf.Read(sensor.Address);
            // The checksum is the two's complement of the low byte of byte1 + byte2: bytes 0x34
            // and 0x12 sum to 0x46, and 0xFF - 0x46 + 1 = 0xBA, so all three bytes sum to 0x100,
            // zero modulo 256.
            byte Check = (byte)((MASK_LOW_BYTE - (byte)(elements[2] + elements[1]) + 1) & MASK_LOW_BYTE);
            int Offset = elements[2] << SHIFT_ONE_BYTE | elements[1];
            // On a mismatch nothing is shown and the box keeps its old text; a match queues the
            // update on the window's dispatcher.
            if (Check == elements[0])
            {

                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    txtOffset.Text = Offset.ToString();
                }));
            }
        }
        private void btnGetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] elements = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];


            // Same exchange and checksum as the offset fetch, with the gain command; the value
            // comes back low byte first.
            sensor.Command = CMD_SETTINGS_GET_GAIN;
            elements[0] = sensor.Command;
            maf.Write(sensor.Address, elements, I2C_CMD_MSG_LEN);
            elements = maf.Read(sensor.Address);
            byte Check = (byte)((MASK_LOW_BYTE - (byte)(elements[2] + elements[1]) + 1) & MASK_LOW_BYTE);
            int Gain = elements[2] << SHIFT_ONE_BYTE | elements[1];
            if (Check == elements[0])
            {

                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    txtGain.Text = Gain.ToString();
                }));
            }

        }

        private void txtGain_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Steers the sensor's offset until its raw reading lies within 2% of the target in
        /// txtZeroRaw. The margin is truncated: a target of 1000 gives 20, so readings from 980 to
        /// 1020 end the loop, while any target below 50 gives a margin of 0 and needs an exact
        /// match.
        /// </summary>
        private async void BtnSetZeroRaw_Click(object sender, RoutedEventArgs e)
        {
            int offset;
            offset = GetOffset();
            int ZeroRaw = GetZeroRaw();
            int zeroRawHigh = ZeroRaw + (int)(ZeroRaw * 0.020d);
            int zeroRawLow = ZeroRaw - (int)(ZeroRaw * 0.020d);
            // A failed offset checksum or an unparsable target gives -1 and stops here, before
            // anything is written.
            if (offset < 0 || ZeroRaw < 0)
            {
                MessageBox.Show("Please check the offset reply and the ZeroRaw value", "Message");
                return;
            }
            int RawData = GetRawData();
            // The reading taken before this dialog decides whether the loop runs at all; if it
            // already lies inside the band, nothing is written and the boxes are not updated.
            MessageBox.Show("Please wait a moment！", "Message");
            int count = 0;

            // Each pass waits 200 ms, plus 150 ms when the offset is changed. After 150 passes the
            // loop gives up, so it runs for at least about 30 seconds before failing. The waits
            // let the window redraw, and it is disabled meanwhile.
            IsEnabled = false;
            while (RawData < zeroRawLow || RawData > zeroRawHigh)
            {
                await Task.Delay(200);
                RawData = GetRawData();
                count = count + 1;
                // On giving up, the boxes show the last offset tried and the last reading, which
                // is -1 if that reading failed its checksum.
                if (count == 150)
                {
                    await Task.Delay(300);
                    txtOffset.Text = offset.ToString();
                    txtZeroRaw.Text = RawData.ToString();
                    IsEnabled = true;
                    MessageBox.Show("Unable to adjust to the target value, please reset or adjust", "Message");
                    return;
                }
                // A reading whose checksum failed steers nothing.
                if (RawData < 0)
                {
                    continue;
                }
                // A reading above the band lowers the offset by one and a reading below raises it,
                // so the code steers as though raw data rises with the offset; each step rewrites
                // the offset through SetOffset, which re-sends the settings-mode command.
                if (RawData > zeroRawHigh)
                {
                    offset = offset - 1;

                    await Task.Delay(150);
                    SetOffset(offset);
                }
                else if (RawData < zeroRawLow)
                {
                    offset = offset + 1;

                    await Task.Delay(150);
                    SetOffset(offset);
                }
                // These are updated on every pass, so on leaving the loop normally they show the
                // reading that landed in the band.
                txtOffset.Text = offset.ToString();
                txtZeroRaw.Text = RawData.ToString();
            }
            IsEnabled = true;
        }
        private void btnGetZeroRaw_Click(object sender, RoutedEventArgs e)
        {
            byte[] elements = new byte[I2C_RAWDATA_SETTING_MSG_LEN];


            // Reads a six-byte reply to the primary raw read command: byte 0 is the checksum and
            // bytes 1 and 2 hold the raw value, high byte first, unlike the offset reply.
            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            elements[0] = sensor.Command;
            maf.Write(sensor.Address, elements, I2C_CMD_MSG_LEN);
            elements = maf.Read(sensor.Address);
            // The checksum covers bytes 1, 2, 4 and 5 plus a fixed 0xFF in place of byte 3; with
            // those four bytes all 0 the sum's low byte is 0xFF, and the expected byte 0 is 0x01.
            byte Check = (byte)((MASK_LOW_BYTE - (byte)(elements[5] + elements[4] + 0xFF + elements[2] + elements[1]) + 1) & MASK_LOW_BYTE);
            int ZeroRaw = elements[1] << SHIFT_ONE_BYTE | elements[2];
            if (Check == elements[0])
            {
                

                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    txtZeroRaw.Text = ZeroRaw.ToString();
                }));
            }
            
        }
        /// <summary>
        /// Writes an offset the same way the offset button does, but from an int with no parsing,
        /// so the zero-raw loop can call it on every step; only the low 16 bits are sent.
        /// </summary>
        private void SetOffset(int OffsetTemp)
        {

            byte[] elements = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

            byte OffsetSetLowByte = 0;
            byte OffsetSetHighByte = 0;
            OffsetSetHighByte = (byte)((OffsetTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            OffsetSetLowByte = (byte)(OffsetTemp & MASK_LOW_BYTE);
            sensor.Command = CMD_SETTINGS_MODE;
            elements[0] = sensor.Command;           //打开设置模式允许写值
            maf.Write(sensor.Address, elements, I2C_CMD_MSG_LEN);
            sensor.Command = CMD_SETTINGS_OFFSET;
            elements[0] = sensor.Command;
            elements[1] = OffsetSetLowByte;
            elements[2] = OffsetSetHighByte;
            maf.Write(sensor.Address, elements, I2C_VOLTAGE_SETTING_MSG_LEN);
        }
        /// <summary>
        /// Same exchange and checksum as btnGetZeroRaw, returning the value instead of showing it.
        /// </summary>
        private int GetRawData()
        {


            byte[] elements = new byte[I2C_RAWDATA_SETTING_MSG_LEN];

            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            elements[0] = sensor.Command;
            maf.Write(sensor.Address, elements, I2C_CMD_MSG_LEN);
            elements = maf.Read(sensor.Address);
            byte Check = (byte)((MASK_LOW_BYTE - (byte)(elements[5] + elements[4] + 0xFF + elements[2] + elements[1]) + 1) & MASK_LOW_BYTE);
            int RawData = elements[1] << SHIFT_ONE_BYTE | elements[2];
            // A reply whose checksum does not match byte 0 gives -1.
            return Check == elements[0] ? RawData : -1;
        }
        /// <summary>
        /// Same exchange as btnGetOffset; a valid offset is 0 to 65535, so the -1 returned for a
        /// bad checksum cannot be mistaken for a reading.
        /// </summary>
        private int GetOffset()
        {
            byte[] elements = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            elements[0] = sensor.Command; //发送获取偏移值命令
            maf.Write(sensor.Address, elements, I2C_CMD_MSG_LEN);
            elements = maf.Read(sensor.Address);
            byte Check = (byte)((MASK_LOW_BYTE - (byte)(elements[2] + elements[1]) + 1) & MASK_LOW_BYTE);
            int Offset = elements[2] << SHIFT_ONE_BYTE | elements[1];
            // A reply whose checksum does not match byte 0 gives -1.
            return Check == elements[0] ? Offset : -1;
        }
        /// <summary>
        /// The target zero value is taken from the text box. An empty box gives 0, text that is
        /// not a number gives -1, and fractions are truncated.
        /// </summary>
        private int GetZeroRaw()
        {
            byte[] elements = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal ZeroRaw = 0;
            if (txtZeroRaw.Text != "")
            {
                if (!decimal.TryParse(txtZeroRaw.Text, NumberStyles.Number, new CultureInfo("en-US"), out ZeroRaw) || Math.Abs(ZeroRaw) > int.MaxValue)
                {
                    return -1;
                }
            }
            return (int)ZeroRaw;
        }


        /// <summary>
        /// An empty box leaves FilterSet at -1 and reaches the range check below, which refuses it.
        /// </summary>
        private void BtnSetFilter_Click(object sender, RoutedEventArgs e)
        {

            byte[] elements = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal FilterSet = -1;

            int FilterSetValue = 0;
            byte FilterSetLowByte = 0;
            byte FilterSetHighByte = 0;
            if (txtFilter.Text != "")
            {
                if (!decimal.TryParse(txtFilter.Text, NumberStyles.Number, new CultureInfo("en-US"), out FilterSet) || Math.Abs(FilterSet) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }
            // Settings mode is sent, and the UI thread blocked for 100 ms, before the value is
            // range-checked, so an out-of-range entry still sends the settings-mode command.
            sensor.Command = CMD_SETTINGS_MODE;
            elements[0] = sensor.Command;
            maf.Write(sensor.Address, elements, I2C_CMD_MSG_LEN);
            Thread.Sleep(100);
            FilterSetValue = (int)FilterSet;
            // Only filter codes 0..7 are written; larger values bring up the list of codes
            // instead. An empty box leaves -1, which is refused here.
            if (FilterSetValue >= 0 && FilterSetValue < 8)
            {
                // For codes 0 to 7 the high byte is always 0 and the low byte is the code itself.
                FilterSetHighByte = (byte)((FilterSetValue & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
                FilterSetLowByte = (byte)(FilterSetValue & MASK_LOW_BYTE);
                Console.WriteLine("setFilter:");
                Console.WriteLine("{0}", FilterSetValue);
                Console.WriteLine("{0}", FilterSetLowByte);
                sensor.Command = Commands.WRITE_EMA_NBR;
                elements[0] = sensor.Command;
                elements[1] = FilterSetLowByte;
                elements[2] = FilterSetHighByte;
                maf.Write(sensor.Address, elements, I2C_VOLTAGE_SETTING_MSG_LEN);
            }
            else
            {
                MessageBox.Show("Please reset \n\r FILTERED_F1 = 0;          \n\r FILTERED_F2 = 1;           \n\r FILTERED_F4 = 2;           \n\r FILTERED_F8 = 3;            \n\r FILTERED_F16 =4;           \n\r FILTERED_F32 = 5;          \n\r FILTERED_F64 = 6;          \n\r FILTERED_F128 = 7;", "Message");
            }

        }
        /// <summary>
        /// Reads the filter setting with the same three-byte reply and checksum as the offset
        /// fetch, but shows "FN" when the checksum fails instead of leaving the box unchanged.
        /// </summary>
        private void btnGetFilter_Click(object sender, RoutedEventArgs e)
        {
            byte[] elements = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];


            sensor.Command = Commands.READ_EMA_NBR;
            elements[0] = sensor.Command;
            maf.Write(sensor.Address, elements, I2C_CMD_MSG_LEN);
            elements = maf.Read(sensor.Address);
            byte Check = (byte)((MASK_LOW_BYTE - (byte)(elements[2] + elements[1]) + 1) & MASK_LOW_BYTE);
            // Only the low three bits of byte 1 are kept, so a valid reply always shows a code
            // from 0 to 7.
            int FILTERED = elements[1] & 0x07;
            if (Check == elements[0])
            {

                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    txtFilter.Text = FILTERED.ToString();
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    txtFilter.Text = "FN";
                }));
            }
            
        }
    }
}
