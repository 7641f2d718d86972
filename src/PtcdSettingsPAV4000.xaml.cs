using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for PtcdSettingsPAV4000.xaml
    /// </summary>
    public partial class PtcdSettingsPAV4000 : Window
    {
        private dynamic maf;
        private UsbComms usbDevice;
        private int Sensorspecifictype; 
        private FtResult status;
        public SensorProtocol sensor;
        private ConstantChangesChart sensormodel;

        /// <summary>
        /// Electronic module commands
        /// </summary>
        public const byte CMD_SETTINGS_MODE = 0xF0;
        private const byte CMD_SETTINGS_OFFSET = 0xe2;
        private const byte CMD_SETTINGS_GAIN = 0xe3;
        private const byte CMD_SETTINGS_GET_OFFSET = 0xd3;
        private const byte CMD_SETTINGS_GET_GAIN = 0xd4;

      
        /// <summary>
        /// I2C Voltage setting message length（i.e. 1 + (*)）
        /// </summary>
        private const int I2C_CMD_MSG_LEN = 1;
        private const int I2C_VOLTAGE_SETTING_MSG_LEN = 3;

        /// <summary>
        /// I2C PGA setting message length（i.e. 1 + (*)）
        /// </summary>
        private const int I2C_PGA_SETTING_MSG_LEN = 3;

        /// <summary>
        /// I2C Voltage setting message Data Index
        /// </summary>

        private const int I2C_CMD_MSG_IDX = 0;
        private const int I2C_VOLTAGE_LOW_IDX = 1;
        private const int I2C_VOLTAGE_HIGH_IDX = 2;

        /// <summary>
        /// I2C PGA setting message Data Index
        /// </summary>
        private const int I2C_PGA_IDX = 1;
        private const int I2C_PGA_2ND_BYTE_IDX = 2;
        private const int I2C_PGA_2ND_BYTE_VAL = 0;

        private const int I2C_RAWDATA_SETTING_MSG_LEN = 6;

        /// <summary>
        /// Shift Bits 
        /// </summary>
        private const int SHIFT_ONE_BYTE = 8;

        /// <summary>
        /// Mask Bits 
        /// </summary>
        private const int MASK_HIGH_BYTE = 0xFF00;
        private const int MASK_LOW_BYTE = 0x00FF;

        /// <summary>
        /// Voltage Settings
        /// </summary>
        private const int VOLTAGE_LOW_VAL = 0X00;
        private const int VOLTAGE_HIGH_VAL = 0X04;

        /// <summary>
        /// Pop Up Messages
        /// </summary>
        private const string MSG_RESTART_DEV = "Settings changed. Please power cycle the sensor for settings to take effect.";
        private const string MSG_SENSOR_NOT_FOUND = "Sensor not found.";
        private const string MSG_VOLTAGE_BOUNDS = "Voltage must be between 0 and 4 Volts.";

        /// <summary>
        /// Message Captions
        /// </summary>
        private const string MSG_CAPTION_SETTINGS = "Settings";
        private const string MSG_CAPTION_ERROR = "Error";

        /// <summary>
        /// Regular Expressions
        /// </summary>
        private const string REGEX_DECIMAL_ONLY = "^[0-9]*$";
        public object Maf { get; set; }

        /// <summary>
        /// Selected I2C Address（i.e. the sensor you will be reading from）
        /// </summary>
        public int Selectedadress { get; set; }
        private ushort I2C_ADDRESS1 = 0x50;
        
        /// <summary>
        /// Constructor for PtcdSettingsPAV4000
        /// </summary>
        public PtcdSettingsPAV4000()
        {
            InitializeComponent();
            usbDevice = UsbComms.Instance;
            maf = usbDevice.GetUsb();
            sensor = new SensorC1();
            
            Console.WriteLine("I2C_ADDRESS = 0x{0:X02}", I2C_ADDRESS1);
            Console.WriteLine("Sensorspecifictype1：{0}", Sensorspecifictype);
            // Only the filter row and its help label are visible in this window; offset, gain and
            // zero-raw are hidden.
            Offset1.Visibility = Visibility.Hidden;
            ZeroRaw1.Visibility = Visibility.Hidden;
            Gain1.Visibility = Visibility.Hidden;
            Filter1.Visibility = Visibility.Visible;
            PMF8X.Visibility = Visibility.Visible;
            PMF8X.Content = "Gain: 1, 2, 4, 8, 16, \n\rFilter: 0 = F1, 1 = F2, 2 = F4, 3 = F8, 4 = F16,  \n\r5 = F32, 6 = F64, 7 = F128(default = 7)";
        }



        /// <summary>
        /// 热电压计算函数
        /// </summary>
        /// <param name="hv"></param>
        /// <returns></returns>
        private int calculateHeaterVoltageVal(decimal hv)
        {
            int resbits = 12;
            int maxBridgeVoltage = 5;

            //VDD＝5V，峰值热电器＝4V
            //计算热电偶电压的数字值：hcv =（（2 ^分辨率 - 1）/最大电桥电压）* 4f 
            int heaterVoltage = (int)Math.Pow(2, resbits) - 1;  //O point: (2^12)-1
            heaterVoltage = heaterVoltage / maxBridgeVoltage;      //O point: 4095/5 = 819
            heaterVoltage = (int)((decimal)heaterVoltage * hv);    //O point: (4095/5)*4

            return heaterVoltage;
        }
        /// <summary>
        /// Set offset button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSetOffset_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN]; // Local data transmission array (send)
            decimal OffsetTemp = default(Decimal);      // Local variable
            byte ByteH = 0x00;                          // Local value, A high
            byte ByteL = 0x00;                          // Local value, A low

         
                //Check the shortcut: prevent null input writing wrong values
                if (txtOffset.Text != "")
                {
                //Switch current to decimal
                if (!decimal.TryParse(txtOffset.Text, NumberStyles.Number, new CultureInfo("en-US"), out OffsetTemp) || Math.Abs(OffsetTemp) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
                }
                // Only the low 16 bits of the integer part are sent. Fractions are truncated, and
                // negative values go out as their two's-complement low 16 bits. An empty box sends
                // 0.
                ByteH= (byte)(((int)OffsetTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
                ByteL = (byte)((int)OffsetTemp & MASK_LOW_BYTE);

                //state switches to cali mode
                sensor.Command =CMD_SETTINGS_MODE;
                buf[0]= sensor.Command;

                maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
                //write information
                sensor.Command = CMD_SETTINGS_OFFSET;
                buf[0] = sensor.Command;
                buf[1] = ByteL;
                buf[2] = ByteH;
                // The sensor receives a three-byte frame: the command, then the low byte, then the
                // high byte.
                maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);
      }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The text of the box that receives the input is checked, since txtGain and txtFilter
            // share this handler. Only the digits 0-9 are accepted, so negative or decimal input
            // cannot be typed.
            string text = ((TextBox)sender).Text + e.Text;
            Regex regex = new Regex(REGEX_DECIMAL_ONLY);
            e.Handled = !regex.IsMatch(text);
        }

        /// <summary>
        /// Set gain button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN]; // Local data transmission array (send)

            // An empty box, or text that is not a number, is refused before settings mode.
            decimal gain =-1;
            byte ByteH = 0x00;                          // Local value, A high
            byte ByteL = 0x00;                          // Local value, A low

            //Check the shortcut: prevent null input writing wrong values
            if (!decimal.TryParse(txtGain.Text, NumberStyles.Number, new CultureInfo("en-US"), out gain) || Math.Abs(gain) > int.MaxValue)
            {
                MessageBox.Show("Please enter a number", "Message");
                return;
            }
            sensor.Command = CMD_SETTINGS_MODE;
            buf[0] = sensor.Command;
            //state switches to cali mode
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            // The decimal-to-int cast truncates the fraction; values outside the int range are
            // refused above.
            Int32 gainTemp = (Int32)gain;
            ByteH = (byte)((gainTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            ByteL = (byte)(gainTemp & MASK_LOW_BYTE);
            
            sensor.Command = CMD_SETTINGS_GAIN;
            buf[0] = sensor.Command;
            buf[1] = ByteL;
            buf[2] = ByteH;
            maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);
        }


        /// <summary>
        /// Read offset button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetOffset_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN]; // Local data transmission array (send)

            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            buf[0] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);
            // Checksum is the two's complement of the low byte of the sum of the two data bytes,
            // so byte0 + byte1 + byte2 wraps to zero mod 256. Example: data 0x34, 0x12 sum to
            // 0x46, giving 0xFF - 0x46 + 1 = 0xBA.
            int ChkSum = ((MASK_LOW_BYTE - ((buf[2] + buf[1]) & MASK_LOW_BYTE)) + 1) & MASK_LOW_BYTE;

            // The value arrives little-endian: byte 1 is the low byte and byte 2 the high byte,
            // matching the order the set methods write.
            int offset = (buf[2] << SHIFT_ONE_BYTE) | buf[1];


            if (ChkSum == buf[0])
            {
                //Update display UI, need to ensure that this call occurs in the UI thread, see http://stackoverflow.com/questions/3689275/updating-ui-info-using-wpf-and-multithreading
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtOffset.Text = offset.ToString();
                }));
            }
        }




        private void btnGetGain_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN]; // Local data transmission array (send)

            sensor.Command = CMD_SETTINGS_GET_GAIN;
            buf[0] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);
            int ChkSum = ((MASK_LOW_BYTE - ((buf[2] + buf[1]) & MASK_LOW_BYTE)) + 1) & MASK_LOW_BYTE;

            int Gain = (buf[2] << SHIFT_ONE_BYTE) | buf[1];


            if (ChkSum == buf[0])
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
        /// Adjust the offset until the raw zero value is within 2% of the target
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnSetZeroRaw_Click(object sender, RoutedEventArgs e)
        {
            // The starting offset is read from the sensor; a reply whose checksum fails gives -1
            // and the search does not start.
            int Offset = GetOffset();
            int ZeroRaw = GetZeroRaw();
            // The window is ±2% of the target taken from the text box, truncated toward zero.
            // Example: target 8000 gives 160, so the accepted range is 7840 to 8160 inclusive. A
            // target of 0 or an empty box gives a window of exactly 0.
            int ZeroRawmax = ZeroRaw + (int)(ZeroRaw * 0.02);
            int ZeroRawmin = ZeroRaw - (int)(ZeroRaw * 0.02);
            if (Offset < 0 || ZeroRaw < 0)
            {
                System.Windows.MessageBox.Show("Please check the offset reply and the ZeroRaw value", "Message");
                return;
            }
            // GetRawData gives -1 for a reading whose checksum fails, and the loop skips it.
            int RawData = GetRawData();
            System.Windows.MessageBox.Show("Please wait a moment！", "Message");

            int convergetimes = 0;
            // Each pass moves the offset by one step toward the window and then re-reads. At
            // roughly 200 ms per read plus 150 ms per write, the 150-pass limit gives up after
            // about 50 seconds. The waits do not block the UI thread, so the text boxes repaint;
            // the window is disabled until the loop ends.
            IsEnabled = false;
            while ( RawData < ZeroRawmin || RawData > ZeroRawmax)
            {
                await Task.Delay(200);
                RawData = GetRawData();
                convergetimes = convergetimes + 1;
                if (convergetimes == 150)
                {
                    await Task.Delay(300);
                    txtOffset.Text = Offset.ToString();
                    txtZeroRaw.Text = RawData.ToString();
                    IsEnabled = true;
                    System.Windows.MessageBox.Show("Unable to adjust to the target value, please reset or adjust", "Message");
                    return;
                }
                if (RawData < 0)
                {
                    continue;
                }

                // A reading above the window lowers the offset and one below raises it. This
                // assumes a larger offset raises the raw reading.
                if (RawData > ZeroRawmax)
                {
                    Offset = Offset - 1;
                    await Task.Delay(150);
                    SetOffset(Offset);
                }

                else if (RawData < ZeroRawmin)
                {
                    Offset = Offset + 1;
                    await Task.Delay(150);
                    SetOffset(Offset);
                }
                txtOffset.Text = Offset.ToString();
                txtZeroRaw.Text = RawData.ToString();

            }//endwhile
            IsEnabled = true;
            return;

        }
        /// <summary>
        /// Read raw zero value button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetZeroRaw_Click(object sender, RoutedEventArgs e)
        {

            byte[] buf = new byte[I2C_RAWDATA_SETTING_MSG_LEN]; // Local data transmission array (send)

            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            buf[0] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);
            // This checksum covers bytes 1, 2, 4 and 5 plus a constant 0xFF in place of byte 3, so
            // byte 3 itself never affects the result.
            int ChkSum = ((MASK_LOW_BYTE - ((buf[5] + buf[4] + MASK_LOW_BYTE + buf[2] + buf[1]) & MASK_LOW_BYTE)) + 1) & MASK_LOW_BYTE;
            // Unlike offset and gain, the raw zero reading is big-endian: byte 1 is the high byte
            // and byte 2 the low byte.
            int ZeroRaw = (buf[1] << SHIFT_ONE_BYTE) | buf[2];

            if (ChkSum == buf[0])//check sum
            {
                //Update display UI, need to ensure that this call occurs in the UI thread, see http://stackoverflow.com/questions/3689275/updating-ui-info-using-wpf-and-multithreading
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtZeroRaw.Text = ZeroRaw.ToString();
                }));
            }


        }

        /// <summary>
        /// This performs the same two-write sequence as the Set Offset button, but takes an int
        /// directly. Only the low 16 bits are sent.
        /// </summary>
        private void SetOffset(int OffsetTemp)
        {
            // Set offset
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];
            byte ByteH;                          // Local value, A high
            byte ByteL;


            ByteH = (byte)((OffsetTemp & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
            ByteL = (byte)(OffsetTemp & MASK_LOW_BYTE);

            sensor.Command = CMD_SETTINGS_MODE;
            buf[0] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);

            sensor.Command = CMD_SETTINGS_OFFSET;
            buf[0] = sensor.Command;
            buf[1] = ByteL;
            buf[2] = ByteH;
            maf.Write(sensor.Address, buf, I2C_VOLTAGE_SETTING_MSG_LEN);

        }
        //Rawdata 电压 
        private int GetRawData()
        {
            byte[] buf = new byte[I2C_RAWDATA_SETTING_MSG_LEN]; // Local data transmission array (send)
            sensor.Command = Commands.CMD_PRIMARY_RAW_READ;
            buf[0] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);

            int ChkSum = ((MASK_LOW_BYTE - ((buf[5] + buf[4] + MASK_LOW_BYTE + buf[2] + buf[1]) & MASK_LOW_BYTE)) + 1) & MASK_LOW_BYTE;

            int rawdata = (buf[1] << SHIFT_ONE_BYTE) | buf[2];

            return ChkSum == buf[0] ? rawdata : -1;
        }

        // Get offset
        private int GetOffset()
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN];

            sensor.Command = CMD_SETTINGS_GET_OFFSET;
            buf[0] = sensor.Command;
            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);
            int ChkSum = ((MASK_LOW_BYTE - ((buf[2] + buf[1]) & MASK_LOW_BYTE)) + 1) & MASK_LOW_BYTE;
            int offset = (buf[2] << SHIFT_ONE_BYTE) | buf[1];

            return ChkSum == buf[0] ? offset : -1;

        }

        private int GetZeroRaw()
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN]; // Local data transmission array (send)
            decimal ZeroRawTemp = default(Decimal);
            if (txtZeroRaw.Text != "")
            {
                //Switch current to decimal
                if (!decimal.TryParse(txtZeroRaw.Text, NumberStyles.Number, new CultureInfo("en-US"), out ZeroRawTemp) || Math.Abs(ZeroRawTemp) > int.MaxValue)
                {
                    return -1;
                }
            }

            // This takes the target from the text box, not from the sensor. Casting to int
            // truncates the fraction, an empty box gives 0, and text that is not a number gives -1.
            return (int)ZeroRawTemp;
        }
        //Filter setting
        private void BtnSetFilter_Click(object sender, RoutedEventArgs e)
        {
            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN]; // Local data transmission array (send)
            decimal Filter = -1;
            int FILTER = 0;
            byte ByteH = 0x00;                          // Local value, A high
            byte ByteL = 0x00;                          // Local value, A low
            //Check the shortcut: prevent null input writing wrong values
            if (txtFilter.Text != "")
            {
                //Switch current to decimal
                if (!decimal.TryParse(txtFilter.Text, NumberStyles.Number, new CultureInfo("en-US"), out Filter) || Math.Abs(Filter) > int.MaxValue)
                {
                    MessageBox.Show("Please enter a number", "Message");
                    return;
                }
            }

            sensor.Command = CMD_SETTINGS_MODE;

            buf[0] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            // The 100 ms pause after entering settings mode comes before the filter write, unlike
            // the offset and gain paths, which write immediately.
            System.Threading.Thread.Sleep(100);

            FILTER = (int)Filter;

            // Only 0 to 7 are written; an empty box gives -1, which is refused here.
            if (FILTER >= 0 && FILTER < 8)
            {
                ByteH = (byte)((FILTER & MASK_HIGH_BYTE) >> SHIFT_ONE_BYTE);
                ByteL = (byte)(FILTER & MASK_LOW_BYTE);
                Console.WriteLine("setFilter:");
                Console.WriteLine("{0}", FILTER);
                Console.WriteLine("{0}", ByteL);

                //write information
                sensor.Command = Commands.WRITE_EMA_NBR;
                buf[0] = sensor.Command;
                buf[1] = ByteL;
                buf[2] = ByteH;
                maf.Write(sensor.Address, buf, I2C_PGA_SETTING_MSG_LEN);
                
            }
            else
            {
                System.Windows.MessageBox.Show("Please reset \n\r FILTERED_F1 = 0;          \n\r FILTERED_F2 = 1;           \n\r FILTERED_F4 = 2;           \n\r FILTERED_F8 = 3;            \n\r FILTERED_F16 =4;           \n\r FILTERED_F32 = 5;          \n\r FILTERED_F64 = 6;          \n\r FILTERED_F128 = 7;",
                    "Message");
            }
        }
        /// <summary>
        /// Read filter button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetFilter_Click(object sender, RoutedEventArgs e)
        {

            byte[] buf = new byte[I2C_VOLTAGE_SETTING_MSG_LEN]; // Local data transmission array (send)

            sensor.Command = Commands.READ_EMA_NBR;

            buf[0] = sensor.Command;

            maf.Write(sensor.Address, buf, I2C_CMD_MSG_LEN);
            buf = maf.Read(sensor.Address);
            int ChkSum = ((MASK_LOW_BYTE - ((buf[2] + buf[1]) & MASK_LOW_BYTE)) + 1) & MASK_LOW_BYTE;

            // Only the low three bits of byte 1 hold the filter code (0 to 7). Byte 2 is counted
            // in the checksum but is otherwise ignored.
            int FILTERED = buf[1]& 0X7;

            if (ChkSum == buf[0])
            {
                //Update display UI, need to ensure that this call occurs in the UI thread, see http://stackoverflow.com/questions/3689275/updating-ui-info-using-wpf-and-multithreading
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtFilter.Text = FILTERED.ToString();
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The text "FN" is shown when the checksum fails.
                    txtFilter.Text = "FN";
                }));

            }
        }
    }
}
