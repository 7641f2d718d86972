/*
 * Sets a sensor's offset, gain and filter over I2C and runs a loop that trims the offset until a
 * raw reading nears a target. The USB bridge comes from the shared UsbComms instance. Set buttons
 * send a one-byte settings-mode command, then a three-byte message: a command byte and a 16-bit
 * value, low byte first. Get buttons send a one-byte read command and parse the reply, accepting
 * it only when byte 0 matches a checksum of the data bytes. Each exchange sets sensor.Command and
 * writes to sensor.Address through the dynamic maf bridge, so those two objects are the state
 * every handler shares.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Wpf.CartesianChart.ConstantChanges
{
    public partial class PtcdSettings2PLF : Window
    {
        /// <summary>
        /// Typed dynamic, so the Write(address, buffer, length) and Read(address) calls made on it
        /// are bound at run time, not checked when this file is compiled.
        /// </summary>
        private dynamic maf;
        private UsbComms usbDevice;
        public SensorProtocol sensor;
        public object Maf { get; set; }

        private ConstantChangesChart sensormodel;

        private int Sensorspecifictype;

        private FtResult status;

        private ushort I2C_ADDRESS1 = 0x50;
        public int Selectedadress { get; set; }

        public const byte CMD_SETTINGS_MODE = 0xF0;
        private const byte CMD_SETTINGS_OFFSET = 0xE2;
        private const byte CMD_SETTINGS_GAIN = 0xE3;
        private const byte CMD_SETTINGS_GET_OFFSET = 0xD3;
        private const byte CMD_SETTINGS_GET_GAIN = 0xD4;

        private const int I2C_CMD_MSG_LEN = 1;
        private const int I2C_VOLTAGE_SETTING_MSG_LEN = 3;
        private const int I2C_PGA_SETTING_MSG_LEN = 3;
        /// <summary>
        /// The command byte goes at index 0 and a 16-bit value follows at indices 1 and 2. The
        /// voltage and PGA index names refer to the same positions.
        /// </summary>
        private const int I2C_CMD_MSG_IDX = 0;
        private const int I2C_VOLTAGE_LOW_IDX = 1;
        private const int I2C_VOLTAGE_HIGH_IDX = 2;
        private const int I2C_PGA_IDX = 1;
        private const int I2C_PGA_2ND_BYTE_IDX = 2;
        private const int I2C_PGA_2ND_BYTE_VAL = 0;
        private const int I2C_RAWDATA_SETTING_MSG_LEN = 6;
        /// <summary>
        /// These split a value into two bytes as (v &amp; 0xFF00) &gt;&gt; 8 and v &amp; 0xFF. Bits
        /// above 16 are dropped, so 70000 (0x11170) goes out as high 0x11 and low 0x70, and -1 goes
        /// out as 0xFF, 0xFF.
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
        /// <summary>
        /// Matches only strings made wholly of digits, including the empty string, so a minus sign
        /// or decimal point never passes.
        /// </summary>
        private const string REGEX_DECIMAL_ONLY = @"^[0-9]*$";
        public PtcdSettings2PLF()
        {
            InitializeComponent();

            // To make things simple I am going to use a singleton pattern just for this quick example
            this.usbDevice = UsbComms.Instance;
            // All later reads and writes go through this bridge object, so a failure here leaves
            // every button without a working device.
            maf = usbDevice.GetUsb();

            sensor = new SensorC1();

            Console.WriteLine("I2C_ADDRESS = 0x{0:X02}", I2C_ADDRESS1);
            Console.WriteLine("Sensorspecifictype1：{0}", Sensorspecifictype);



            // The window opens with the gain and filter rows shown, while the offset text box and
            // the PGA get and set buttons are hidden.
            Offset1.Visibility = Visibility.Hidden;
            ZeroRaw1.Visibility = Visibility.Hidden;
            Gain1.Visibility = Visibility.Visible;
            Filter1.Visibility = Visibility.Visible;

            GainFilter.Visibility = Visibility.Visible;
            Offset.Visibility = Visibility.Visible;

            txtOffset.Visibility = Visibility.Hidden;
            btnGetPga.Visibility = Visibility.Hidden;
            btnSetPga.Visibility = Visibility.Hidden;
            // The \n\r pairs break the label text into three lines listing the gain steps and
            // filter codes.
            GainFilter.Content = "Gain: 1, 2, 4, 8, 16, \n\rFilter: 0 = F1, 1 = F2, 2 = F4, 3 = F8, 4 = F16,  \n\r5 = F32, 6 = F64, 7 = F128(default = 7)";
            Gain.Content = "Gain";
            Filter.Content = "Filter";
        }

        /// <summary>
        /// Integer division happens first: (4095) / 5 gives 819, which is then scaled by hv and
        /// truncated. For example, hv = 2.5 gives 2047.5, returned as 2047.
        /// </summary>
        private int calculateHeaterVoltageVal(decimal hv)
        {
            int DAC_BITS = 12;
            int VREF = 5;

            int heater_Voltage = (((int)Math.Pow(2, DAC_BITS) - 1) / VREF);

            heater_Voltage = (int)((decimal)heater_Voltage * hv);

            return heater_Voltage;
        }

        private void BtnSetOffset_Click(object sender, RoutedEventArgs e)
        {

            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal offset;
            offset = 0;

            byte offsetHigh = 0x00;
            byte offsetLow = 0x00;



            // A blank box leaves offset at 0, so clicking Set with no text writes an offset of
            // zero.
            if (txtOffset.Text != "")
            {
                // Parsing uses en-US rules whatever the machine's culture, so "1,000" reads as one
                // thousand. Values beyond the int range are refused so the (int) casts below
                // cannot overflow.
                if (!decimal.TryParse(txtOffset.Text, NumberStyles.Number, new CultureInfo("en-US"), out offset) || Math.Abs(offset) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }


            // The cast truncates toward zero, so "2.7" sends 2. For 300 (0x012C), the high byte is
            // 0x01 and the low byte is 0x2C.
            offsetHigh = (byte)(((int)offset & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            offsetLow = (byte)(((int)offset) & MASK_LOW_BYTE);

            // put the sensor into settings mode
            sensor.Command = PtcdSettings2PLF.CMD_SETTINGS_MODE;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;

            // Only the first byte is sent here. The same buffer is then reused for the three-byte
            // offset message.
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);


            sensor.Command = CMD_SETTINGS_OFFSET;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            buf[I2C_VOLTAGE_LOW_IDX] = offsetLow;
            buf[I2C_VOLTAGE_HIGH_IDX] = offsetHigh;


            // write voltage values
            maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);

        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex(REGEX_DECIMAL_ONLY);

            // When the event does not come from a TextBox, the gain box's text is checked instead.
            TextBox box = sender as TextBox ?? this.txtGain;
            // The typed characters are appended to the end of the current text whatever the caret
            // position. Setting Handled to true blocks the input unless the result is all digits.
            string proposedText = box.Text + e.Text;

            e.Handled = !regex.IsMatch(proposedText);
        }

        private void BtnSetGain_Click(object sender, RoutedEventArgs e)
        {

            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal gain = -1;

            int gainTemp = 0;
            byte gainLow = 0x00;
            byte gainHigh = 0x00;


            // A blank gain box, or text that is not a number, is refused before anything is
            // written.
            if (!decimal.TryParse(txtGain.Text, NumberStyles.Number, new CultureInfo("en-US"), out gain) || Math.Abs(gain) > int.MaxValue)
            {
                MessageBox.Show("Please enter a number", "Message");
                return;
            }



            // put the sensor into settings mode
            sensor.Command = PtcdSettings2PLF.CMD_SETTINGS_MODE;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);


            // The same truncation and two-byte split as the offset apply. For example, gain 16
            // goes out as low 0x10 and high 0x00.
            gainTemp = (int)gain;
            gainHigh = (byte)((gainTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            gainLow = (byte)(gainTemp & MASK_LOW_BYTE);



            sensor.Command = CMD_SETTINGS_GAIN;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            buf[I2C_VOLTAGE_LOW_IDX] = gainLow;
            buf[I2C_VOLTAGE_HIGH_IDX] = gainHigh;


            // write pga values
            maf.Write(sensor.Address, buf, I2C_PGA_SETTING_MSG_LEN);
        }

        private void btnGetOffset_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
 
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            // The reply replaces the local buffer. Bytes 0 to 2 are read below, so the reply must
            // hold at least three bytes.
            buf = maf.Read(sensor.Address);

            int calSum;
            // The checksum is the two's complement of data bytes 1 and 2, so all three bytes sum
            // to zero mod 256. With 0x2C and 0x01 the sum is 45, and 255 - 45 + 1 = 211, so byte 0
            // must be 0xD3.
            calSum = (MASK_LOW_BYTE - (buf[I2C_PGA_IDX] + buf[I2C_PGA_2ND_BYTE_IDX] )) + 1;
            calSum = (calSum & MASK_LOW_BYTE);

            int offset;
            // The reply is little-endian like the write: 0x2C at index 1 and 0x01 at index 2 give
            // 300.
            offset = (buf[I2C_PGA_2ND_BYTE_IDX] << SHIFT_ONE_BYTE) | buf[I2C_PGA_IDX];
           // On a mismatch the box keeps its old text, and no message is shown.
           if (calSum == buf[0])
            {
                // BeginInvoke queues the update on the window's dispatcher instead of setting the
                // text at once.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    txtOffset.Text = offset.ToString();
                }));
            }    

        }

        private void btnGetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

            sensor.Command = CMD_SETTINGS_GET_GAIN;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            buf = maf.Read(sensor.Address);

            int calSum;
            // Same checksum and byte order as the offset reply, so a gain reply of 0x10, 0x00
            // needs byte 0 to be 0xF0 and shows 16.
            calSum = (MASK_LOW_BYTE - (buf[I2C_PGA_IDX] + buf[I2C_PGA_2ND_BYTE_IDX] )) + 1;
            calSum = (calSum & MASK_LOW_BYTE);

            int gain;
            gain = (buf[I2C_PGA_2ND_BYTE_IDX] << SHIFT_ONE_BYTE) | buf[I2C_PGA_IDX];
            if (calSum == buf[I2C_CMD_MSG_IDX])
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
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

            int OffsetTemp;
            int ZeroRawTemp;
            int ZeroRaw_max;
            int ZeroRaw_min;
            int RawDataTemp;

            // Both starting values come back as -1 on failure, and that is checked only after the
            // window bounds are worked out.
            OffsetTemp = GetOffset();
            ZeroRawTemp = GetZeroRaw();
            // The tolerance is 2% of the target, truncated. A target of 1000 gives 980 to 1020,
            // while a target below 50 gives a zero margin, so the reading must hit it exactly. A
            // blank target gives a window of 0 to 0.
            ZeroRaw_max = ZeroRawTemp + (int)(ZeroRawTemp * 0.02);
            ZeroRaw_min = ZeroRawTemp - (int)(ZeroRawTemp * 0.02);
            if (OffsetTemp < 0 || ZeroRawTemp < 0)
            {
                MessageBox.Show("Please check the offset reply and the ZeroRaw value", "Message");
                return;
            }
            RawDataTemp = GetRawData();

            // This message box blocks until it is dismissed, so the first reading above can be
            // stale by the time the loop starts.
            MessageBox.Show("Please wait a moment！", "Message");

            int wait;
            wait = 0;
            IsEnabled = false;
            // A first reading of -1 is below any non-negative minimum, so the loop starts and
            // takes a fresh reading after the first delay.
            while ((RawDataTemp < ZeroRaw_min) || (RawDataTemp > ZeroRaw_max))
            {
                await Task.Delay(200);
                RawDataTemp = GetRawData();
                wait++;
                // Gives up after 150 polls. With the 200 ms poll and the 150 ms wait before each
                // write, that is roughly 52 seconds at most. The waits let the window redraw, and
                // it is disabled until the loop ends.
                if (wait == 150)
                {
                    await Task.Delay(300);
                    txtOffset.Text = OffsetTemp.ToString();
                    txtZeroRaw.Text = RawDataTemp.ToString();
                    MessageBox.Show("Unable to adjust to the target value, please reset or adjust", "Message");
                    break;
                }
                // A reading whose checksum failed steers nothing.
                if (RawDataTemp < 0)
                {
                    continue;
                }

                // The offset steps by one count against the side the reading is out on: it goes
                // down when the reading is too high and up when it is too low. The sensor then
                // needs another 200 ms poll to show the effect.
                if (RawDataTemp > ZeroRaw_max)
                {
                    OffsetTemp = OffsetTemp - 1;
                    await Task.Delay(150);
                    SetOffset(OffsetTemp);
                }
                else
                    if (RawDataTemp < ZeroRaw_min)
                {
                    OffsetTemp = OffsetTemp + 1;
                    await Task.Delay(150);
                    SetOffset(OffsetTemp);
                }
                // These text boxes show each step, since the window repaints during the waits.
                txtOffset.Text = OffsetTemp.ToString();
                txtZeroRaw.Text = RawDataTemp.ToString();

            }
            // The window is enabled again after a success or after the 150-poll give-up, since
            // both leave the loop.
            IsEnabled = true;
        }

        private void btnGetZeroRaw_Click(object sender, RoutedEventArgs e)
        {

            // Raw replies are six bytes, unlike the three-byte settings replies.
            byte[] buf = new byte[I2C_RAWDATA_SETTING_MSG_LEN];

            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            buf = maf.Read(sensor.Address);
            int calSum;
            // The checksum covers bytes 1, 2, 4 and 5, with 0xFF counted in place of byte 3. For
            // 0x03, 0xE8, 0x00, 0x00 the sum is 490, and (256 - 490) & 0xFF = 0x16, so byte 0 must
            // be 0x16.
            calSum = (MASK_LOW_BYTE - (buf[5] + buf[4] + 0xFF + buf[2] + buf[1])) + 1;
            calSum = (calSum & MASK_LOW_BYTE);

            int ZeroRaw;
            // Unlike the offset reply, this value is big-endian: 0x03 at index 1 and 0xE8 at index
            // 2 give 1000.
            ZeroRaw = (buf[1] << SHIFT_ONE_BYTE) | buf[2];
            if (calSum == buf[0])
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    txtZeroRaw.Text = ZeroRaw.ToString();
                }));
            }
        }

        /// <summary>
        /// Does the same two writes as the Set Offset button, but takes the value directly so the
        /// trim loop can call it without touching the text box.
        /// </summary>
        private void SetOffset(int OffsetTemp)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            byte offsetHigh = 0x00;
            byte offsetLow = 0x00;



            // A step below zero, such as 0 minus 1, is sent as 0xFF, 0xFF.
            offsetHigh = (byte)((OffsetTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            offsetLow = (byte)(OffsetTemp & MASK_LOW_BYTE);

            // put the sensor into settings mode
            sensor.Command = PtcdSettings2PLF.CMD_SETTINGS_MODE;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);


            sensor.Command = CMD_SETTINGS_OFFSET;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;
            buf[I2C_VOLTAGE_LOW_IDX] = offsetLow;
            buf[I2C_VOLTAGE_HIGH_IDX] = offsetHigh;

            // write voltage values
            maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);
        }
        /// <summary>
        /// Returns the raw reading, or -1 when the checksum does not match, so a corrupted reply
        /// does not steer the trim loop.
        /// </summary>
        private int GetRawData()
        {
            byte[] buf = new byte[I2C_RAWDATA_SETTING_MSG_LEN];


            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            // The checksum and byte order match btnGetZeroRaw, so both paths accept the same
            // replies.
            buf = maf.Read(sensor.Address);
            int calSum;
            calSum = (MASK_LOW_BYTE - (buf[5] + buf[4] + 0xFF + buf[2] + buf[1])) + 1;
            calSum = (calSum & MASK_LOW_BYTE);

            int rawData;
            rawData = (buf[1] << SHIFT_ONE_BYTE) | buf[2];

            return calSum == buf[0] ? rawData : -1;
        }

        /// <summary>
        /// Like the Get button, this checks the checksum: a failed reply gives -1, and the trim
        /// loop does not start from it.
        /// </summary>
        private int GetOffset()
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            buf = maf.Read(sensor.Address);

            int calSum;
            calSum = (MASK_LOW_BYTE - (buf[I2C_PGA_2ND_BYTE_IDX] + buf[I2C_PGA_IDX])) + 1;
            calSum = (calSum & MASK_LOW_BYTE);


            int offset;
            offset = (buf[I2C_PGA_2ND_BYTE_IDX] << SHIFT_ONE_BYTE) | buf[I2C_PGA_IDX];
            // A valid offset is always between 0 and 65535, so -1 cannot be mistaken for a real
            // reading.
            return calSum == buf[0] ? offset : -1;
        }

        /// <summary>
        /// Reads the target from the text box with en-US parsing. A blank box gives 0, and text
        /// that is not a number gives -1.
        /// </summary>
        private int GetZeroRaw()
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

            decimal ZeroRaw;
            ZeroRaw = 0;
            if (txtZeroRaw.Text != "")
            {
                if (!decimal.TryParse(txtZeroRaw.Text, NumberStyles.Number, new CultureInfo("en-US"), out ZeroRaw) || Math.Abs(ZeroRaw) > int.MaxValue)
                {
                    return -1;
                }
            }

            // The cast truncates toward zero, so "1000.9" gives 1000. A typed negative such as
            // "-5" comes back as -5, which the trim loop refuses with its below-zero check.
            return (int)ZeroRaw;
        }

        private void BtnSetFilter_Click(object sender, RoutedEventArgs e)
        {

            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal Filter;
            // Starting at -1 means a blank box fails the 0 to 7 range check below.
            Filter = -1;

            int FilterTemp = 0;
            byte FilterHigh = 0x00;
            byte FilterLow = 0x00;

            if (txtFilter.Text != "")
            {
                if (!decimal.TryParse(txtFilter.Text, NumberStyles.Number, new CultureInfo("en-US"), out Filter) || Math.Abs(Filter) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }
            // put the sensor into settings mode
            sensor.Command = PtcdSettings2PLF.CMD_SETTINGS_MODE;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;

            // Settings mode is entered before the range check, so that one-byte command is sent
            // even when the code is then refused.
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            // This blocks the UI thread for 100 ms between the settings-mode command and the
            // filter write.
            Thread.Sleep(100);

            // Truncation applies here too, so "2.9" is accepted as code 2.
            FilterTemp = (int)Filter;

            // The only valid filter codes are 0–7. A blank box gives -1, which is refused here.
            // Text that is not a number is refused before anything is written.
            if (FilterTemp >= 0 && FilterTemp < 8)
            {
                FilterHigh = (byte)((FilterTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
                FilterLow = (byte)(FilterTemp & MASK_LOW_BYTE);

                Console.WriteLine("setFilter:");
                Console.WriteLine("{0}", FilterTemp);
                Console.WriteLine("{0}", FilterLow);
                sensor.Command = Commands.WRITE_EMA_NBR;
                buf[I2C_CMD_MSG_IDX] = sensor.Command;
                buf[I2C_VOLTAGE_LOW_IDX] = FilterLow;
                buf[I2C_VOLTAGE_HIGH_IDX] = FilterHigh;


                // write voltage values
                maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);
            }    
            else
            {
                MessageBox.Show("Please reset \n\r FILTERED_F1 = 0;          \n\r FILTERED_F2 = 1;           \n\r FILTERED_F4 = 2;           \n\r FILTERED_F8 = 3;            \n\r FILTERED_F16 =4;           \n\r FILTERED_F32 = 5;          \n\r FILTERED_F64 = 6;          \n\r FILTERED_F128 = 7;", "Message");
            }    

        }

        private void btnGetFilter_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

            sensor.Command = Commands.READ_EMA_NBR;
            buf[I2C_CMD_MSG_IDX] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            buf = maf.Read(sensor.Address);

            int calSum;
            calSum = (MASK_LOW_BYTE - (buf[I2C_PGA_2ND_BYTE_IDX] + buf[I2C_PGA_IDX])) + 1;
            calSum = (calSum & MASK_LOW_BYTE);

            int FILTERED;
            // Only the low three bits of byte 1 are kept, so a reply byte of 0x0F shows as 7. The
            // checksum still covers the whole byte.
            FILTERED = (buf[I2C_PGA_IDX] & 0x07);

            if (calSum == buf[I2C_CMD_MSG_IDX])
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    txtFilter.Text = FILTERED.ToString();
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // "FN" is shown when the reply's checksum fails, so a failed read is visible
                    // in the box rather than leaving the old code there.
                    txtFilter.Text = "FN";
                }));
            }

        }
    }
}
