/*
 * Reads and writes a sensor's offset, gain and filter settings through the link object taken from
 * UsbComms, and sends every exchange to sensor.Address. Each setter first writes the settings-mode
 * byte on its own, then writes a three-byte message of command, low byte and high byte. Each
 * getter writes one command byte and reads the reply. It accepts the value only when msg[0] equals
 * the two's complement of a byte sum taken over the reply, and hands the text-box update to the
 * dispatcher. The ZeroRaw button uses these helpers in a loop that reads the raw value and nudges
 * the offset until the reading falls within 2% of a target. The handlers share one sensor object,
 * whose Command is overwritten before each write.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Windows.Threading;

using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for PtcdSettings.xaml
    /// </summary>
    public partial class PtcdSettings : Window
    {
        /// <summary>
        /// Written on its own as a one-byte write before every offset, gain and filter write in
        /// this window, and again before each offset step of the ZeroRaw adjust loop.
        /// </summary>
        public const byte CMD_SETTINGS_MODE = 0xF0; /** I2C command to enter setting mode */

        private const byte CMD_SETTINGS_OFFSET = 0xE2; /** I2C command to set offset */
        private const byte CMD_SETTINGS_GAIN = 0xE3; /** I2C command to set gain */


        /// <summary>
        /// Each get command goes out as a single-byte write; the reply is then fetched with
        /// maf.Read, and its byte 0 holds the checksum.
        /// </summary>
        private const byte CMD_SETTINGS_GET_OFFSET = 0xD3; /** I2C command to get offset */
        private const byte CMD_SETTINGS_GET_GAIN = 0xD4; /** I2C command to get gain */

        /// <summary>
        /// Passed as the write length when only the command byte in msg[0] is meant to go out, even
        /// though the buffer is larger.
        /// </summary>
        private const int I2C_CMD_MSG_LEN = 1;               /** length of the I2C command portion of the message */
        private const int I2C_VOLTAGE_SETTING_MSG_LEN = 3;   /** length of the heater voltage setting I2C message */
        private const int I2C_PGA_SETTING_MSG_LEN = 3;       /** length of the pga setting I2C message */

        private const int I2C_CMD_MSG_IDX = 0;               /** begin offset of command in I2C messages */
        /// <summary>
        /// The offset, gain and filter writes all use these indices, with the low byte at index 1
        /// and the high byte at index 2.
        /// </summary>
        private const int I2C_VOLTAGE_LOW_IDX = 1;           /** begin offset of heater voltage low bytes in I2C message */
        private const int I2C_VOLTAGE_HIGH_IDX = 2;           /** begin offset of heater voltage high bytes in I2C message */
        private const int I2C_PGA_IDX = 1;                   /** begin offset of PGA value in I2C message */
        private const int I2C_PGA_2ND_BYTE_IDX = 2;           /** begin offset of second byte of PGA value in I2C message */
        private const int I2C_PGA_2ND_BYTE_VAL = 0x0;           /** second byte of PGA is always 0x00 */

        /// <summary>
        /// Raw-read replies are indexed up to msg[5]; the other replies are read only up to msg[2].
        /// </summary>
        private const int I2C_RAWDATA_SETTING_MSG_LEN = 6;   /** length of the Raw data setting I2C message */

        private const int SHIFT_ONE_BYTE = 8;                /** number of bits to shift a byte */

        private const int MASK_HIGH_BYTE = 0xFF00;           /** masks the high byte */
        private const int MASK_LOW_BYTE = 0x00FF;            /** masks the low byte */

        private const int VOLTAGE_LOW_VAL = 0x000;           /** low voltage limit (V) */
        private const int VOLTAGE_HIGH_VAL = 0x004;           /** high voltage  limit(V)*/

        private const string MSG_RESTART_DEV = "Settings changed. Please power cycle the sensor for settings to take effect."; /** display message for settings changed */
        private const string MSG_SENSOR_NOT_FOUND = "Sensor not found."; /** display message for device not found */
        private const string MSG_VOLTAGE_BOUNDS = "Voltage must be between 0 and 4 Volts."; /** display message for voltage setting out of bounds */
        private const string MSG_CAPTION_SETTINGS = "Settings"; /** text for settings dialogue caption */
        private const string MSG_CAPTION_ERROR = "Error"; /** text for error dialogue caption */
        private const string REGEX_DECIMAL_ONLY = "^[0-9]*$"; /** regex for decimal number-only form fields */
        /// <summary>
        /// Declared dynamic, so Write(address, buffer, length) and Read(address) are bound at run
        /// time, and a missing member or wrong argument type fails only when a button is clicked.
        /// </summary>
        dynamic maf;
        UsbComms usbDevice;
        int Sensorspecifictype;  //工装型号
        FtResult status;

        /// <summary>
        /// Created in the constructor; its Command is overwritten before every write, and its
        /// Address is the target of every exchange here.
        /// </summary>
        public SensorProtocol sensor;
        ConstantChangesChart sensormodel;
        private ushort I2C_ADDRESS1 = 0x50;//用这个
        public object Maf { get; set; }
        public int Selectedadress { get; set; }//从传感器界面传过来的

        public PtcdSettings()
        {
            InitializeComponent();
            usbDevice = UsbComms.Instance;
            maf = usbDevice.GetUsb();
            sensor = new SensorC1();

            Offset1.Visibility = Visibility.Visible;
            ZeroRaw1.Visibility = Visibility.Visible;
            Gain1.Visibility = Visibility.Visible;
            Filter1.Visibility = Visibility.Visible;

            Offset.Content = "Offset";
            ZeroRaw.Content = "ZeroRaw";
            Gain.Content = "Gain";
            Filter.Content = "Filter";

        }
        /// <summary>
        /// Scales a voltage to a 12-bit code over a 5 V range: (4096 - 1) / 5 is 819 in integer
        /// division, so 2.5 V gives 819 * 2.5 = 2047.5, truncated to 2047.
        /// </summary>
        private int calculateHeaterVoltageVal(decimal hv)
        {
            int bits_used = 12;
            int max_val = 5;
            int dVal = ((int)Math.Pow(2, bits_used)-1)/max_val;
            dVal = (int)((decimal)dVal * hv);
            return dVal;
        }
        //设置参数
        private void BtnSetOffset_Click(object sender, RoutedEventArgs e)
        {
            // Three bytes: command, low byte, high byte. The same buffer is first written with
            // length 1 so that only the settings-mode byte goes out.
            byte[] msg = new byte[I2C_PGA_SETTING_MSG_LEN];
            decimal offset;
            offset = 0;


            byte offsetHigh = 0x00;
            byte offsetLow = 0x00;


            // Empty text skips parsing and leaves offset at 0, so clicking with a blank box writes
            // an offset of 0.
            if (txtOffset.Text != "")
            {
                // The int.MaxValue bound keeps the later (int) cast from throwing
                // OverflowException; that cast also drops any fraction.
                if (!decimal.TryParse(txtOffset.Text, NumberStyles.Number, new CultureInfo("en-US"), out offset) || Math.Abs(offset) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }


            // Only the low 16 bits reach the sensor: 300 (0x012C) gives high 0x01 and low 0x2C,
            // and -1 gives 0xFF for both bytes.
            offsetHigh = (byte)(((int)offset & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            offsetLow = (byte)((int)offset & MASK_LOW_BYTE);


            // The settings-mode byte is written before the offset message, the same order every
            // setter here uses.
            sensor.Command = CMD_SETTINGS_MODE;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, msg, I2C_CMD_MSG_LEN);

            sensor.Command = CMD_SETTINGS_OFFSET;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;
            msg[I2C_VOLTAGE_LOW_IDX] = offsetLow;
            msg[I2C_VOLTAGE_HIGH_IDX] = offsetHigh;
            maf.Write(sensor.Address, msg, I2C_PGA_SETTING_MSG_LEN);



        }

        /// <summary>
        /// Only digits are accepted, with no sign or decimal point. The candidate text is built
        /// from the text box that receives the input.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(REGEX_DECIMAL_ONLY);// 只能输入数字

            // e.Text is appended to the end of the current text whatever the caret position or
            // selection, and setting Handled drops the input when the result is not all digits.
            string proposedText = ((TextBox)sender).Text + e.Text;
            e.Handled = !regex.IsMatch(proposedText);
        }


        private void BtnSetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] msg = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal voltage = -1;
            int voltSetting = 0;
            byte voltSetHighBytes = 0x00;
            byte voltSetLowBytes = 0x00;


            if (!decimal.TryParse(txtGain.Text, NumberStyles.Number, new CultureInfo("en-US"), out voltage) || Math.Abs(voltage) > int.MaxValue)
            {
                MessageBox.Show("Please enter a number", "Message");
                return;
            }

            sensor.Command = CMD_SETTINGS_MODE;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, msg, I2C_CMD_MSG_LEN);

            // The cast truncates, so 12.7 becomes 12. Empty text is refused above.
            voltSetting = (int)voltage;

            // Same split as the offset: 1000 (0x03E8) gives low 0xE8 and high 0x03.
            voltSetHighBytes = (byte)((voltSetting & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            voltSetLowBytes = (byte)(voltSetting & MASK_LOW_BYTE);


            sensor.Command = CMD_SETTINGS_GAIN;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;
            msg[I2C_VOLTAGE_LOW_IDX] = voltSetLowBytes;
            msg[I2C_VOLTAGE_HIGH_IDX] = voltSetHighBytes;

            maf.Write(sensor.Address, msg, I2C_VOLTAGE_SETTING_MSG_LEN);





        }


        private void btnGetOffset_Click(object sender, RoutedEventArgs e)
        {

            byte[] msg = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];


            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;
           
            maf.Write(sensor.Address, msg, I2C_CMD_MSG_LEN);


            // The reply replaces msg; the offset comes back with its low byte in msg[1] and its
            // high byte in msg[2], so 0x34 and 0x12 give 0x1234 = 4660.
            msg = maf.Read(sensor.Address);


            // Subtraction and addition bind tighter than &, so this is (256 - (msg[1] + msg[2])) &
            // 0xFF, the two's complement of the byte sum: 0x10 and 0x20 sum to 48 and give 208
            // (0xD0).
            int checksum = MASK_LOW_BYTE - (msg[2] + msg[1]) + 1 & MASK_LOW_BYTE;
            int offset = (msg[2] << SHIFT_ONE_BYTE) | msg[1];

            // On a mismatch the text box is left unchanged and no message is shown.
            if (checksum == msg[0])
            {
                // The update is queued on the window's dispatcher and runs after the handler
                // returns.
                this.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        txtOffset.Text = offset.ToString();
                    }), Array.Empty<object>());
            }


        }

        private void btnGetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] msg = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];


            sensor.Command = CMD_SETTINGS_GET_GAIN;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, msg, I2C_CMD_MSG_LEN);


            msg = maf.Read(sensor.Address);


            // Same checksum and byte order as the offset reply; a mismatch leaves txtGain
            // unchanged.
            int checksum = MASK_LOW_BYTE - (msg[2] + msg[1]) + 1 & MASK_LOW_BYTE;
            int gain = (msg[2] << SHIFT_ONE_BYTE) | msg[1];

            if (checksum == msg[0])
            {
                this.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        txtGain.Text = gain.ToString();
                    }), Array.Empty<object>());
            }

        }

        private void txtGain_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Steers the sensor's raw reading toward the value in the ZeroRaw box by stepping the
        /// offset one count at a time, writing each step with SetOffset and reading the raw value
        /// back after a wait.
        /// </summary>
        private async void BtnSetZeroRaw_Click(object sender, RoutedEventArgs e)
        {
            int offsetTemp = GetOffset();
            int zeroRaw = GetZeroRaw();
            // The band is ±2% of the target, truncated: a target of 1000 gives 980..1020, while a
            // target of 30 gives 0.6, truncated to 0, so only exactly 30 is accepted. An empty box
            // gives a target of 0.
            int zeroRawHigh = zeroRaw + (int)(zeroRaw * 0.02);
            int zeroRawLow = zeroRaw - (int)(zeroRaw * 0.02);
            // A failed offset checksum and an unparsable ZeroRaw box both come back as -1 and stop
            // here, before anything is written.
            if (offsetTemp < 0 || zeroRaw < 0)
            {
                MessageBox.Show("Please check the offset reply and the ZeroRaw value", "Message");
                return;
            }
            // A failed first read gives -1, which is below any band here because the target is at
            // least 0, so the loop is entered.
            int rawData = GetRawData();
            // The message box blocks until it is dismissed, so reading starts only after the user
            // closes it.
            MessageBox.Show("Please wait a moment！", "Message");
            int n = 0;
            // The loop stops once the raw reading is inside the band, or after 150 reads. Each
            // pass waits 200 ms, plus 150 ms when it steps the offset, so a failed run takes at
            // least 30 s; the waits let the window redraw, and it is disabled meanwhile.
            IsEnabled = false;
            while (rawData< zeroRawLow||rawData> zeroRawHigh)
            {
                await Task.Delay(200);
                rawData = GetRawData();
                n++;
                // On the 150th read the boxes show the last offset and reading, the window is
                // re-enabled, and the sensor keeps whatever offset was last written.
                if(n== 150)
                {
                    await Task.Delay(300);
                    txtOffset.Text = offsetTemp.ToString();
                    txtZeroRaw.Text = rawData.ToString();
                    IsEnabled = true;
                    MessageBox.Show("Unable to adjust to the target value, please reset or adjust", "Message");
                    return;
                }
                // A reading whose checksum failed steers nothing.
                if (rawData < 0)
                {
                    continue;
                }
                // A reading above the band lowers the offset by one, and a reading below it raises
                // the offset by one.
                if (rawData > zeroRawHigh)
                {
                    offsetTemp--;
                    await Task.Delay(150);
                    SetOffset(offsetTemp);
                }
                else if (rawData < zeroRawLow) 
                {
                    offsetTemp++; 
                    await Task.Delay(150);
                    SetOffset(offsetTemp);
                }
                // Each pass shows the offset and the reading that led to it; if the first reading
                // is already in the band, the loop never runs and neither box changes.
                txtOffset.Text = offsetTemp.ToString();
                txtZeroRaw.Text = rawData.ToString();
            }
            IsEnabled = true;
        }

        //读值
        private void btnGetZeroRaw_Click(object sender, RoutedEventArgs e)
        {


            byte[] msg = new byte[I2C_RAWDATA_SETTING_MSG_LEN];


            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;

            maf.Write(sensor.Address, msg, I2C_CMD_MSG_LEN);

            // The raw value comes back with its high byte in msg[1] and its low byte in msg[2],
            // the reverse of the offset reply.
            msg = maf.Read(sensor.Address);





            // The sum covers msg[1], msg[2], msg[4], msg[5] and the constant 0xFF but not msg[3];
            // as with the other replies, the result is its two's complement masked to one byte.
            int checksum = MASK_LOW_BYTE - (msg[5] + msg[4] + 0xFF + msg[2] + msg[1]) + 1 & MASK_LOW_BYTE;
            int ZeroRaw = (msg[1] << SHIFT_ONE_BYTE) | msg[2];

            if (checksum == msg[0])
            {
                this.Dispatcher.BeginInvoke(
                 new Action(() =>
                 {
                     txtZeroRaw.Text = ZeroRaw.ToString();
                 }), Array.Empty<object>());
            }
        }
        /// <summary>
        /// Writes the same two messages as BtnSetOffset_Click for a value already in hand, with no
        /// parsing; the adjust loop calls it after each step.
        /// </summary>
        private void SetOffset(int OffsetTemp)//帮助设置Offset
        {
            byte[] msg = new byte[I2C_PGA_SETTING_MSG_LEN];

            byte offsetHigh = 0x00;
            byte offsetLow = 0x00;


            offsetHigh = (byte)((OffsetTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            offsetLow = (byte)(OffsetTemp & MASK_LOW_BYTE);


            sensor.Command = CMD_SETTINGS_MODE;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, msg, I2C_CMD_MSG_LEN);

            sensor.Command = CMD_SETTINGS_OFFSET;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;
            msg[I2C_VOLTAGE_LOW_IDX] = offsetLow;
            msg[I2C_VOLTAGE_HIGH_IDX] = offsetHigh;
            maf.Write(sensor.Address, msg, I2C_PGA_SETTING_MSG_LEN);
        }

        /// <summary>
        /// Same exchange and checksum as btnGetZeroRaw_Click, but the value is returned instead of
        /// shown.
        /// </summary>
        private int GetRawData()//帮助读RawData
        {
            byte[] msg = new byte[I2C_RAWDATA_SETTING_MSG_LEN];


            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;

            maf.Write(sensor.Address, msg, I2C_CMD_MSG_LEN);

            msg = maf.Read(sensor.Address);





            // A reply whose checksum does not match msg[0] gives -1.
            int checksum = MASK_LOW_BYTE - (msg[5] + msg[4] + 0xFF + msg[2] + msg[1]) + 1 & MASK_LOW_BYTE;
            int ZeroRaw = (msg[1] << SHIFT_ONE_BYTE) | msg[2];

            return checksum == msg[0] ? ZeroRaw : -1;

        }

        /// <summary>
        /// Same exchange as btnGetOffset_Click; it gives the adjust loop the sensor's current
        /// offset as its starting point.
        /// </summary>
        private int GetOffset()//帮助读Offset
        {
            byte[] msg = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;



            maf.Write(sensor.Address, msg, I2C_CMD_MSG_LEN);



            msg = maf.Read(sensor.Address);

            int checksum = MASK_LOW_BYTE - (msg[2] + msg[1]) + 1 & MASK_LOW_BYTE;
            // A reply whose checksum does not match msg[0] gives -1.
            int offset = (msg[2] << SHIFT_ONE_BYTE) | msg[1];
            return checksum == msg[0] ? offset : -1;


        }

        /// <summary>
        /// Reads the target from the txtZeroRaw box only; no exchange with the sensor happens here.
        /// </summary>
        private int GetZeroRaw()//帮助读ZeroRaw
        {
            byte[] msg = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal ZeroRaw;
            ZeroRaw = 0;

            if (txtZeroRaw.Text != "")
            {
                // A negative number parses and is returned as it is, and the caller treats it as a
                // failure just like -1.
                if (!decimal.TryParse(txtZeroRaw.Text, NumberStyles.Number, new CultureInfo("en-US"), out ZeroRaw) || Math.Abs(ZeroRaw) > int.MaxValue)
                {
                    return -1;
                }
            }




            // The cast truncates any fraction. Empty text gives 0, and text that is not a number
            // gives -1.
            return (int)ZeroRaw;

        }

        private void BtnSetFilter_Click(object sender, RoutedEventArgs e)
        {

            byte[] msg = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            decimal FILTERED = -1;
            int FILTEREDSetting = 0;
            byte FILTEREDLBytes = 0x00;
            byte FILTEREDHBytes = 0x00;





            if (txtFilter.Text != "")
            {
                if (!decimal.TryParse(txtFilter.Text, NumberStyles.Number, new CultureInfo("en-US"), out FILTERED) || Math.Abs(FILTERED) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }




            // Settings mode is entered before the range check, so a refused code still sends this
            // byte; the 100 ms sleep blocks the UI thread before the filter write.
            sensor.Command = CMD_SETTINGS_MODE;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, msg, I2C_CMD_MSG_LEN);
            Thread.Sleep(100);

            FILTEREDSetting = (int)FILTERED;

            // Valid codes are 0..7, listed in the message below. Empty text leaves -1, which is
            // refused here.
            if (FILTEREDSetting >= 0 && FILTEREDSetting < 8)
            {
                // For codes 0..7 the high byte is always 0 and the low byte equals the code.
                FILTEREDHBytes = (byte)((FILTEREDSetting & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
                FILTEREDLBytes = (byte)(FILTEREDSetting & MASK_LOW_BYTE);
                Console.WriteLine("setFilter:");
                Console.WriteLine("{0}", FILTEREDSetting);
                Console.WriteLine("{0}", FILTEREDLBytes);

                sensor.Command = Commands.WRITE_EMA_NBR;
                msg[I2C_CMD_MSG_IDX] = sensor.Command;
                msg[I2C_VOLTAGE_LOW_IDX] = FILTEREDLBytes;
                msg[I2C_VOLTAGE_HIGH_IDX] = FILTEREDHBytes;
                maf.Write(sensor.Address, msg, I2C_VOLTAGE_SETTING_MSG_LEN);


            }
            else
            {
                MessageBox.Show("Please reset \n\r FILTERED_F1 = 0;          \n\r FILTERED_F2 = 1;           \n\r FILTERED_F4 = 2;           \n\r FILTERED_F8 = 3;            \n\r FILTERED_F16 =4;           \n\r FILTERED_F32 = 5;          \n\r FILTERED_F64 = 6;          \n\r FILTERED_F128 = 7;", "Message");

            }



        }

        private void btnGetFilter_Click(object sender, RoutedEventArgs e)
        {
            byte[] msg = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];


            sensor.Command = Commands.READ_EMA_NBR;
            msg[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, msg, I2C_CMD_MSG_LEN);


            msg = maf.Read(sensor.Address);



            int checksum = MASK_LOW_BYTE - (msg[2] + msg[1]) + 1 & MASK_LOW_BYTE;
            // Only the low three bits of msg[1] are kept, so the value shown is always 0..7;
            // msg[2] takes part only in the checksum.
            int FILTERED = msg[1] & 0x7;

            if (checksum == msg[0])
            {
                this.Dispatcher.BeginInvoke(
                 new Action(() =>
                 {
                     txtFilter.Text = FILTERED.ToString();
                 }), Array.Empty<object>());
            }
            else
            {
                // On a checksum mismatch the box shows FN instead of a number, unlike the offset
                // and gain reads, which leave their boxes unchanged.
                this.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        txtFilter.Text = "FN";
                    }), Array.Empty<object>());
            }



        }
    }
}
