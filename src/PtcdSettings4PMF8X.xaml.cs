/*
 * Reads and writes a sensor's offset, gain and digital filter code over the shared USB adapter,
 * and can step the offset until the sensor's raw reading lands near a typed target. Each setting
 * write sends a one-byte settings-mode command to sensor.Address, then a three-byte message of
 * command, low byte and high byte. Each read sends a one-byte command and takes a reply whose
 * first byte is a checksum over the data bytes. Replies that fail the checksum leave the text
 * boxes unchanged, or show "FN" for the filter, while the helper getters return -1 so the zero-raw
 * loop can skip them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Windows.Markup;



namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// PtcdSettings4PMF8X.xaml 的交互逻辑
    /// </summary>
    public partial class PtcdSettings4PMF8X : Window
    {
        ushort I2C_ADDRESS1 = 0x50;
        /// <summary>
        /// Declared dynamic, so Write and Read are bound at run time; it is taken from
        /// UsbComms.Instance.GetUsb() in the constructor and carries every transfer in this window.
        /// </summary>
        private dynamic maf;
        private UsbComms usbDevice;
        public object Maf { get; set; }
        private int Sensorspecifictype;
        public int Selectedadress { get; set; }

        private FtResult status;
        /// <summary>
        /// Created as SensorC1 in the constructor; each transfer goes to its Address, and its
        /// Command is overwritten before every message, so it holds only the last command sent.
        /// </summary>
        public SensorProtocol sensor;
        private ConstantChangesChart sensormodel;



        //*******************设定模式下的命令**************/
        public const byte CMD_SETTINGS_MODE = 0xF0;		//设定模式命令
        private const byte CMD_SETTINGS_OFFSET = 0xE2;
        private const byte CMD_SETTINGS_GAIN = 0xE3;
        private const byte CMD_SETTINGS_GET_OFFSET = 0xD3;
        private const byte CMD_SETTINGS_GET_GAIN = 0xD4;
        /// <summary>
        /// Length passed to Write for a bare command, so only the buffer's first byte goes out even
        /// when the buffer is three or six bytes long.
        /// </summary>
        private const int I2C_CMD_MSG_LEN = 1;
        private const int I2C_VOLTAGE_SETTING_MSG_LEN = 3;
        private const int I2C_PGA_SETTING_MSG_LEN = 3;
        /// <summary>
        /// Layout of a three-byte setting message: command at 0, low byte at 1, high byte at 2; the
        /// methods use literal indexes that match it.
        /// </summary>
        private const int I2C_CMD_MSG_IDX = 0;
        private const int I2C_VOLTAGE_LOW_IDX = 1;
        private const int I2C_VOLTAGE_HIGH_IDX = 2;

        private const int I2C_PGA_IDX = 1;
        private const int I2C_PGA_2ND_BYTE_IDX = 2;
        private const int I2C_PGA_2ND_BYTE_VAL = 0;

        /// <summary>
        /// Raw-read reply length: checksum at 0, raw value high byte at 1 and low byte at 2, the
        /// reverse of the offset reply order, with bytes 4 and 5 also counted in the checksum.
        /// </summary>
        private const int I2C_RAWDATA_SETTING_MSG_LEN = 6;

        // Constants
        private const int SHIFT_ONE_BYTE = 8;
        private const int MASK_HIGH_BYTE = 0xFF00;
        private const int MASK_LOW_BYTE = 0xFF;
        private const int VOLTAGE_LOW_VAL = 0;
        private const int VOLTAGE_HIGH_VAL = 4;
        // For Dialog Prompt
        private const string MSG_RESTART_DEV = "Settings changed. Please power cycle the sensor for settings to take effect.";
        private const string MSG_SENSOR_NOT_FOUND = "Sensor not found.";
        private const string MSG_VOLTAGE_BOUNDS = "Voltage must be between 0 and 4 Volts.";
        private const string MSG_CAPTION_SETTINGS = "Settings";
        private const string MSG_CAPTION_ERROR = "Error";
        // Regular Expression
        private const string REGEX_DECIMAL_ONLY = "^[0-9]*$"; // Allows for whole number floats

        /// <summary>
        /// Takes the adapter singleton before creating the sensor, hides the offset, zero-raw and
        /// gain panels, and shows the filter panel with a label listing gain values and filter
        /// codes 0 to 7.
        /// </summary>
        public PtcdSettings4PMF8X()
        {
            this.InitializeComponent();
            usbDevice = UsbComms.Instance;
            this.maf = usbDevice.GetUsb();


            sensor = new SensorC1();

            Offset1.Visibility = Visibility.Hidden;

            ZeroRaw1.Visibility = Visibility.Hidden;

            Gain1.Visibility = Visibility.Hidden;

            Filter1.Visibility = Visibility.Visible;
           
            PMF8X.Visibility = Visibility.Visible;
            PMF8X.Content = "Gain: 1, 2, 4, 8, 16, \n\r" +
                                     "Filter: 0 = F1, 1 = F2, 2 = F4, 3 = F8, 4 = F16,  \n\r5 = F32, 6 = F64, 7 = F128(default = 7)" ;
        }
        /// <summary>
        /// Scales volts to counts: (2^12 − 1) / 5 is 4095 / 5 = 819 by integer division, then it is
        /// multiplied by hv and truncated, so hv = 2.5 gives 819 × 2.5 = 2047.5, returned as 2047.
        /// </summary>
        private int calculateHeaterVoltageVal(decimal hv)
        {
            int I2C_ADC_BITS = 12; // 12-bit mode (hardware settings)
            int REF_VOLTAGE = 5; // Controlled reference voltage
            int heaterVoltage = ((int)Math.Pow(2, I2C_ADC_BITS) - 1) / REF_VOLTAGE;
            heaterVoltage = (int)(heaterVoltage * hv);
            return heaterVoltage;
        }
        private void BtnSetOffset_Click(object sender, RoutedEventArgs e)
        {
            byte[] data = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal Offset = 0;
            byte High = 0;
            byte Low = 0;
            if (txtOffset.Text != "")
            {
                // The en-US culture makes "." the decimal separator whatever the machine's locale,
                // and the Math.Abs bound keeps the later (int) cast in range; a blank box skips
                // parsing and leaves Offset at 0, so offset 0 is written.
                if (!decimal.TryParse(txtOffset.Text, NumberStyles.Number, new CultureInfo("en-US"), out Offset) || Math.Abs(Offset) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }
            // The decimal is truncated to int, then split into two bytes. Values outside 0..65535
            // lose their upper bits, and a non-numeric entry is refused above.
            High = (byte)(((int)Offset & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE); 
            Low = (byte)((int)Offset & MASK_LOW_BYTE);

            // The mode command goes out as its own one-byte message first; for offset 300 = 0x012C
            // the second message is E2 2C 01, low byte before high.
            sensor.Command = CMD_SETTINGS_MODE;
            data[0] = sensor.Command;        // puts sensor into settings mode
            maf.Write(sensor.Address, data, I2C_CMD_MSG_LEN);
            sensor.Command = CMD_SETTINGS_OFFSET;
            data[0] = sensor.Command;
            data[1] = Low;
            data[2] = High;
            maf.Write(sensor.Address, data, I2C_VOLTAGE_SETTING_MSG_LEN);
        }
        // Input Sanitization – ONLY allow numeric values
        /// <summary>
        /// Event handler - fires when keyboard input occurs
        /// </summary>
        /// <param name="sender">the textbox that received the input</param>
        /// <param name="e">the event's data</param>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The check reads the box that receives the input, since txtGain and txtFilter share
            // this handler.
            String textBefore = ((TextBox)sender).Text;
            // The typed text is appended to the end of the existing text, whatever the caret
            // position, and the whole must be digits only, so minus signs and decimal points are
            // refused; setting Handled to true drops the keystroke.
            String TextInput = textBefore + e.Text;

            Regex rx = new Regex(REGEX_DECIMAL_ONLY);
            e.Handled = !rx.IsMatch(TextInput);
        }
        private void BtnSetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] data = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal Gain = -1;
            int GainTemp = 0;
            byte High = 0;
            byte Low = 0;
            if (!decimal.TryParse(txtGain.Text, NumberStyles.Number, new CultureInfo("en-US"), out Gain) || Math.Abs(Gain) > int.MaxValue)
            {
                MessageBox.Show("Please enter a number", "Message");
                return;
            }
            
            // The mode command is sent only after the parse succeeds, so a refused entry causes no
            // bus traffic.
            sensor.Command = CMD_SETTINGS_MODE;
            data[0] = sensor.Command;        // puts sensor into settings mode
            maf.Write(sensor.Address, data, I2C_CMD_MSG_LEN);
            // An empty Gain box is refused above.
            GainTemp = (int)(Gain);
            // For gain 16 the bytes are Low 0x10 and High 0x00, so the message is E3 10 00.
            High = (byte)((GainTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            Low = (byte)(GainTemp & MASK_LOW_BYTE); 
            sensor.Command = CMD_SETTINGS_GAIN; 
            data[0] = sensor.Command;
            data[1] = Low;
            data[2] = High;
            maf.Write(sensor.Address, data, I2C_VOLTAGE_SETTING_MSG_LEN);
        }
        private void btnGetOffset_Click(object sender, RoutedEventArgs e)
        {
            byte[] data = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            data[0] = sensor.Command;
            maf.Write(sensor.Address, data, I2C_CMD_MSG_LEN);
            // The reply is read as checksum, low byte, high byte.
            data = maf.Read(sensor.Address);
            // The checksum is the two's complement of the low byte of data[1] + data[2]: for 0x2C
            // and 0x01 the sum is 0x2D, and 0xFF − 0x2D + 1 = 0xD3, so data[0] must be 0xD3 for
            // offset 300 to be shown.
            int CheckofReceiver = (MASK_LOW_BYTE - (data[2] + data[1]) + 0x1) & MASK_LOW_BYTE;
            int Offset = data[2] << SHIFT_ONE_BYTE | data[1];
            if (CheckofReceiver == data[0])
            {
                // The update is queued on the window's dispatcher; on a checksum mismatch the box
                // keeps its old text and no message is shown.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtOffset.Text = Offset.ToString();
                }));
            }
        }
        private void btnGetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] data = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            sensor.Command = CMD_SETTINGS_GET_GAIN;
            data[0] = sensor.Command; //value for GT_GAIN
            maf.Write(sensor.Address, data, I2C_CMD_MSG_LEN);
            data = maf.Read(sensor.Address);
            // Same checksum and low-then-high byte order as the offset read.
            int CheckofReceiver = (MASK_LOW_BYTE - (data[2] + data[1]) + 0x1) & MASK_LOW_BYTE;
            int Gain = data[2] << SHIFT_ONE_BYTE | data[1];
            if (CheckofReceiver == data[0])
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtGain.Text = Gain.ToString();
                }));
            }
        }

        private void txtGain_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reads the current offset from the sensor and the target from txtZeroRaw, then nudges the
        /// offset one count at a time while polling the raw reading.
        /// </summary>
        private async void BtnSetZeroRaw_Click(object sender, RoutedEventArgs e)
        {
            int OffsetTemp = GetOffset();
            int ZeroRawTarget = GetZeroRaw();
            // The band is ±2 % of the target, truncated: target 1000 gives 980 to 1020, target 40
            // gives (int)0.8 = 0 and so only exactly 40, and a blank box gives 0 to 0.
            int UpTarget = ZeroRawTarget + (int)(ZeroRawTarget * 0.02);
            int DownTarget = ZeroRawTarget - (int)(ZeroRawTarget * 0.02);
            // A -1 from either getter aborts here, after the band is computed but before anything
            // is written.
            if (OffsetTemp < 0 || ZeroRawTarget < 0)
            {
                MessageBox.Show("Please check the offset reply and the ZeroRaw value", "Message");
                return;
            }
            // The first reading may be -1 on a checksum failure; -1 is below any non-negative
            // DownTarget, so the loop is entered and the read retried.
            int RawData = GetRawData();
            MessageBox.Show("Please wait a moment！", "Message");
            int Times = 0;
            // Stepping loop: the offset moves by one count per pass until the raw reading is
            // inside the band, or the loop gives up after 150 reads. It waits without blocking
            // the UI thread, so the text box updates repaint; the window is disabled meanwhile.
            IsEnabled = false;
            while ((RawData < DownTarget) || (RawData > UpTarget))
            {
                await Task.Delay(200);
                RawData = GetRawData();
                Times++;
                // Give up after 150 reads, roughly 150 × 350 ms (about 50 s) of waiting, and show
                // the last offset and reading.
                if (Times == 150)
                {
                    await Task.Delay(300);
                    txtOffset.Text = OffsetTemp.ToString();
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
                // Above the band the offset is lowered, below it raised, one count per pass with a
                // 150 ms pause before SetOffset; an offset decremented past 0 becomes -1 and goes
                // out as FF FF.
                if (RawData > UpTarget)
                {
                    OffsetTemp--;
                    {
                        await Task.Delay(150);
                        SetOffset(OffsetTemp);
                    }
                	
                }
                else if (RawData < DownTarget)
                {
                    OffsetTemp++;
                    {
                        await Task.Delay(150);
                        SetOffset(OffsetTemp);
                    }
                }
                // Shows the offset just written next to the reading that prompted it.
                txtOffset.Text = OffsetTemp.ToString();
                txtZeroRaw.Text = RawData.ToString();
            }
            // The window is re-enabled only here and on the give-up path.
            IsEnabled = true;
        }

        private void btnGetZeroRaw_Click(object sender, RoutedEventArgs e)
        {
            byte[] data = new byte[I2C_RAWDATA_SETTING_MSG_LEN];
            sensor.Command = Commands.CMD_PRIMARY_RAW_READ; //Read ZeroRaw
            data[0] = sensor.Command; 
            maf.Write(sensor.Address, data, I2C_CMD_MSG_LEN);
            data = maf.Read(sensor.Address);
            // data[3] is left out of the sum and the constant 0xFF is added; masking to eight bits
            // makes the result the two's complement of the low byte of that sum.
            int CheckofReceiver = (MASK_LOW_BYTE - (data[5] + data[4] + 0xFF + data[2] + data[1]) + 0x1) & MASK_LOW_BYTE;
            // The high byte comes first in this reply, unlike the offset and gain replies.
            int ZeroRaw = data[1] << SHIFT_ONE_BYTE | data[2];
            if (CheckofReceiver == data[0])
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtZeroRaw.Text = ZeroRaw.ToString();
                }));
            }
        }
        /// <summary>
        /// Sends the same two messages as BtnSetOffset for a value already in hand; negative values
        /// go out as their low 16 bits in two's complement, e.g. -1 as FF FF.
        /// </summary>
        private void SetOffset(int OffsetTemp)
        {
            byte[] data = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            byte High = 0;
            byte Low = 0;
            High = (byte)((OffsetTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE); 
            Low = (byte)(OffsetTemp & MASK_LOW_BYTE);

            sensor.Command = CMD_SETTINGS_MODE;
            data[0] = sensor.Command;        // puts sensor into settings mode
            maf.Write(sensor.Address, data, I2C_CMD_MSG_LEN);
            sensor.Command = CMD_SETTINGS_OFFSET;
            data[0] = sensor.Command;
            data[1] = Low;
            data[2] = High;
            maf.Write(sensor.Address, data, I2C_VOLTAGE_SETTING_MSG_LEN);
        }
        private int GetRawData()
        {
            byte[] data = new byte[I2C_RAWDATA_SETTING_MSG_LEN];
            
            sensor.Command = Commands.CMD_PRIMARY_RAW_READ; //Read ZeroRaw
            data[0] = sensor.Command;
            maf.Write(sensor.Address, data, I2C_CMD_MSG_LEN);
            data = maf.Read(sensor.Address);
            // The checksum is computed as in btnGetZeroRaw_Click; a corrupt reply gives -1.
            int CheckofReceiver = (MASK_LOW_BYTE - (data[5] + data[4] + 0xFF + data[2] + data[1]) + 0x1) & MASK_LOW_BYTE;
            int RawData = data[1] << SHIFT_ONE_BYTE | data[2];
            return CheckofReceiver == data[0] ? RawData : -1;
        }
        private int GetOffset()
        {
            byte[] data = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            data[0] = sensor.Command;
            maf.Write(sensor.Address, data, I2C_CMD_MSG_LEN);
            data = maf.Read(sensor.Address);
            // As in btnGetOffset_Click, the checksum is compared; a corrupt reply gives -1.
            int CheckofReceiver = (MASK_LOW_BYTE - (data[2] + data[1]) + 0x1) & MASK_LOW_BYTE;
            int Offset = data[2] << SHIFT_ONE_BYTE | data[1];
            return CheckofReceiver == data[0] ? Offset : -1;

        }
        private int GetZeroRaw()
        {
            // Reads the target from the text box only, with no bus traffic: blank gives 0,
            // unparsable or beyond int range gives -1, and a negative parsed number is returned as
            // is for the caller's < 0 check to refuse.
            byte[] data = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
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

        private void BtnSetFilter_Click(object sender, RoutedEventArgs e)
        {
            byte[] data = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal FILTER = -1;
            int FilterTemp = 0;
            byte High = 0;
            byte Low = 0;
            if (txtFilter.Text != "")
            {
                if (!decimal.TryParse(txtFilter.Text, NumberStyles.Number, new CultureInfo("en-US"), out FILTER) || Math.Abs(FILTER) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }

            // The settings-mode command goes out before the range check below, so an out-of-range
            // code still reaches the sensor as a mode command.
            sensor.Command = CMD_SETTINGS_MODE;
            data[0] = sensor.Command;        // puts sensor into settings mode
            maf.Write(sensor.Address, data, I2C_CMD_MSG_LEN);

            // Thread.Sleep blocks the UI thread for 100 ms between the mode command and the filter
            // write.
            System.Threading.Thread.Sleep(100);

            FilterTemp = (int)FILTER;
            // Only codes 0..7 are sent, since they map to F1..F128. An empty box leaves FILTER at
            // -1, which is refused here.
            if (FilterTemp >= 0 && FilterTemp  < 8)
            {
                High = (byte)((FilterTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
                Low = (byte)(FilterTemp & MASK_LOW_BYTE);
                // Console trace of the code and its low byte.
                Console.WriteLine("setFilter:");
                Console.WriteLine("{0}", FilterTemp);
                Console.WriteLine("{0}", Low);
                //value for write filter to eeprom
                sensor.Command = Commands.WRITE_EMA_NBR;

                data[0] = sensor.Command;
                data[1] = Low;
                data[2] = High;
                maf.Write(sensor.Address, data, I2C_VOLTAGE_SETTING_MSG_LEN);
            }
            else
            {
                MessageBox.Show("Please reset \n\r" +
                                     " FILTERED_F1 = 0;          \n\r" +
                                     " FILTERED_F2 = 1;           \n\r" +
                                     " FILTERED_F4 = 2;           \n\r" +
                                     " FILTERED_F8 = 3;            \n\r" +
                                     " FILTERED_F16 =4;           \n\r" +
                                     " FILTERED_F32 = 5;          \n\r" +
                                     " FILTERED_F64 = 6;          \n\r" +
                                     " FILTERED_F128 = 7;", "Message");
            }
        }

        private void btnGetFilter_Click(object sender, RoutedEventArgs e)
        {
            byte[] data = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            sensor.Command = Commands.READ_EMA_NBR;
            data[0] = sensor.Command;
            maf.Write(sensor.Address, data, I2C_CMD_MSG_LEN);
            data = maf.Read(sensor.Address);
            int CheckofReceiver = (MASK_LOW_BYTE - (data[2] + data[1]) + 0x1) & MASK_LOW_BYTE;
            // Only the three low bits of data[1] are kept, so the shown code is always 0 to 7;
            // data[2] counts only toward the checksum.
            int FILTERED = data[1] & 7;
            if (CheckofReceiver == data[0])
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtFilter.Text = FILTERED.ToString();
                }));
            }
            else
            {
                // A checksum mismatch shows "FN" here, whereas the offset and gain readers leave
                // their boxes unchanged.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtFilter.Text = "FN";
                }));
            }

        }
    }
}
