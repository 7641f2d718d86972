/*
 * Reads and writes a 15-point calibration table of a sensor over I2C through a USB device and
 * shows it in an editable grid. Get sends two read commands, unpacks the two replies into 15
 * raw/calibrated pairs of little-endian 16-bit values and refreshes the grid. Set, after the user
 * confirms, packs the grid back into the byte arrays and writes them in order: a settings-mode
 * command, the X block, the Y block, then a normal-mode command, with 100 ms pauses. The arrays
 * dataX0_14 and dataY0_14 are shared by these steps, so a Set after a Get writes back the edited
 * values of the last read.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using FTD2XX_NET;
using Wpf.CartesianChart.ConstantChanges;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for Calibration5PMF2.xaml
    /// </summary>
    public partial class Calibration5PMF2 : Window
    {
        // Members
        public object Maf { get; set; }
        /// <summary>
        /// Index picked by the caller; 0, 1 and 2 select addresses in the switches below, and any
        /// other value behaves like 0.
        /// </summary>
        public int Selectedadress { get; set; }

        /// <summary>
        /// Declared dynamic, so Write, Read and Rx_bytes are bound at run time on whatever GetUsb
        /// returns, and a missing member fails only when it is called.
        /// </summary>
        private dynamic maf;
        
        /// <summary>
        /// Last X and Y blocks, two bytes per row with the low byte first; they stay null until a
        /// Get or the first Set.
        /// </summary>
        private Byte[] dataX0_14 = null;
        private Byte[] dataY0_14 = null;
        private Byte[] dataY0_7 = null;
        private Byte[] dataY8_14 = null;
        private string dataNote_14 = null;
        private Byte[] datadebug = null;

        private UsbComms usbDevice;
        private FtResult status;
        public SensorProtocol sensor;

        private ushort I2C_ADDRESS1 = 0x50;
        private const Byte CMD_NORMAL_MODE       = 0xF1;
        private const Byte CMD_CALIBRATE_SET_X0_14 = 0xE0;
        private const Byte CMD_CALIBRATE_SET_Y0_14 = 0xE1;
        private const Byte CMD_CALIBRATE_GET_X0_14 = 0xD1;
        private const Byte CMD_CALIBRATE_GET_Y0_14 = 0xD2;




        private const Int32 I2C_CMD_MSG_LEN = 1;
        private const Int32 I2C_CMD_MSG_IDX = 0;
        /// <summary>
        /// Reply size asked of the device; 15 rows use 30 bytes. setCalibrationData also uses it as
        /// its buffer size.
        /// </summary>
        private const byte NUM_RX_CALIBRATE = 32;
        private const Int32 NUMBER_DATA_ROWS = 15;

        // messages and captions
        const string MSG_VALID = "Calibration successful!";
        const string MSG_INVALID = "Calibration failed...";
        const string MSG_CAPTION = "Calibration";
        const string VNote = "Cooling Time(ms)";

        // define cells, rows and table for displaying data
        DataColumn dcBlank = new DataColumn("Index", typeof(Int32));
        DataColumn dcX = new DataColumn("Raw(x)", typeof(Int32));
        DataColumn dcY = new DataColumn("Calibrated(y)", typeof(Int32));
        DataColumn dcNote = new DataColumn("Note", typeof(string));

        DataTable data_table = new DataTable();
        /// <summary>
        /// Rows kept by index so processData and updateData can reach cells directly; the grid
        /// shows the same rows through DefaultView, so grid edits land in these rows.
        /// </summary>
        DataRow[] data_rows = new DataRow[NUMBER_DATA_ROWS];

        /// <summary>
        /// Builds the table with rows 0 to 14 set to zero before any device access.
        /// </summary>
        public Calibration5PMF2()
        {
            InitializeComponent();

            usbDevice = UsbComms.Instance;
            sensor = new SensorPmf();

            // set header of the table
            data_table.Columns.Add(dcBlank);
            data_table.Columns.Add(dcX);
            data_table.Columns.Add(dcY);
            data_table.Columns.Add(dcNote);

            // init table
            for (int row = 0; row < NUMBER_DATA_ROWS; row++)
            {
                this.data_rows[row] = data_table.NewRow();
                this.data_rows[row][0] = row;
                this.data_rows[row][1] = 0;
                this.data_rows[row][2] = 0;
                data_table.Rows.Add(this.data_rows[row]);
            }
            // Only row 0 gets a note; Note cells in the other rows stay empty.
            this.data_rows[0][3] = "No calibration available";
            dgvCalibration.ItemsSource = data_table.DefaultView;
        }

        /// <summary>
        /// processData unpacks the arrays that getCalibrationData has just filled, so the two calls
        /// must run in this order.
        /// </summary>
        private void BtnGet_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("getCalibrated:");
            getCalibrationData();
            processData();
        }

        /// <summary>
        /// updateData must run before setCalibrationData, because the write copies from the arrays
        /// it fills; answering No skips both steps.
        /// </summary>
        private void BtnSet_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result;
            MessageBoxButton button = MessageBoxButton.YesNo;

            result = MessageBox.Show("Are you sure you want to write data?", "Settings", button);
            if (result == MessageBoxResult.Yes)
            {
                Console.WriteLine("Settings:");
                updateData();
                setCalibrationData();
            }
            // This line is logged whether or not the write ran.
            Console.WriteLine("setCalibrated:");
        }

        private void getCalibrationData()
        {
            maf = usbDevice.GetUsb();
            // Only byte 0 is sent, since I2C_CMD_MSG_LEN is 1.
            Byte[] command_msg = new Byte[3];
            maf.Rx_bytes = NUM_RX_CALIBRATE;

            sensor.Command = CMD_CALIBRATE_GET_X0_14;
            command_msg[I2C_CMD_MSG_IDX] = sensor.Command;

            // The selected index maps to I2C_ADDRESS1: 0 to 0x50, 1 to 0x28, 2 to 0x60. Any other
            // value falls back to 0x50. The write and read below use sensor.Address.
            switch (Selectedadress)
            {
                case 0:
                    I2C_ADDRESS1 = 0x50;
                    break;
                case 1:
                    I2C_ADDRESS1 = 0x28;
                    break;
                case 2:
                    I2C_ADDRESS1 = 0x60;
                    break;
                default:
                    I2C_ADDRESS1 = 0x50;
                    break;
            }

            // Logs sensor.Address, the address the writes and reads below use.
            Console.WriteLine("5PMF2 I2C_ADDRESS = 0x{0:X02}", sensor.Address);
            //write to I2C
            maf.Write(sensor.Address, command_msg, I2C_CMD_MSG_LEN);
            // Each reply is read straight after its command, so the X block is taken before the Y
            // command goes out.
            dataX0_14 = maf.Read(sensor.Address);
            sensor.Command = CMD_CALIBRATE_GET_Y0_14;
            command_msg[I2C_CMD_MSG_IDX] = sensor.Command;

            //write to I2C
            maf.Write(sensor.Address, command_msg, I2C_CMD_MSG_LEN);
            dataY0_14 = maf.Read(sensor.Address);
        }
        private void processData()
        {
            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                data_rows[i][0] = i;
                // Two bytes form one value, low byte first: bytes 0x34 and 0x12 give 0x1234, which
                // is 4660. Row 14 reads bytes 28 and 29, so each reply needs at least 30 bytes.
                data_rows[i][1] = (dataX0_14[(2 * i) + 1] << 8) | dataX0_14[(2 * i)];
                data_rows[i][2] = (dataY0_14[(2 * i) + 1] << 8) | dataY0_14[(2 * i)];
            }

            // Redraws the grid so the new cell values show.
            dgvCalibration.Items.Refresh();
        }
        /// <summary>
        /// Creates zeroed arrays when no Get has run, so a Set without a prior read still has
        /// buffers to copy from.
        /// </summary>
        private void updateData()
        {
            if (dataX0_14 == null)
                dataX0_14 = new Byte[NUM_RX_CALIBRATE];
            if (dataY0_14 == null)
                dataY0_14 = new Byte[NUM_RX_CALIBRATE];
            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                // This reverses the packing in processData, low byte first. For example, 4660
                // becomes 0x34 then 0x12. Bits above 0xFFFF are dropped, so a value of 70000 is
                // stored as 4464. Before any Get the arrays are created zeroed above, so untouched
                // grid rows are written as 0.
                dataX0_14[2 * i] = (byte)((int)data_rows[i][1] & 0xFF);
                dataX0_14[(2 * i) + 1] = (byte)(((int)data_rows[i][1] & 0xFF00) >> 8);
                dataY0_14[2 * i] = (byte)((int)data_rows[i][2] & 0xFF);
                dataY0_14[(2 * i) + 1] = (byte)(((int)data_rows[i][2] & 0xFF00) >> 8);
            }
        }
        private void setCalibrationData()
        {
            maf = usbDevice.GetUsb();
            // Byte 0 holds the command and bytes 1 to 31 hold the data copied in below.
            Byte[] command_msg = new Byte[NUM_RX_CALIBRATE];

            sensor.Command = Commands.CMD_SETTINGS_MODE;
            command_msg[I2C_CMD_MSG_IDX] = sensor.Command;

            switch (Selectedadress)
            {
                case 0:
                    I2C_ADDRESS1 = 0x50;
                    break;
                case 1:
                    I2C_ADDRESS1 = 0x28;
                    break;
                case 2:
                    I2C_ADDRESS1 = 0x60;
                    break;
                default:
                    I2C_ADDRESS1 = 0x50;
                    break;
            }

            //write to I2C
            maf.Write(sensor.Address, command_msg, I2C_CMD_MSG_LEN);
            // The 100 ms pause separates this write from the next one.
            System.Threading.Thread.Sleep(100);

            // Copies data bytes 0 to 30 into buffer bytes 1 to 31. Only 31 buffer bytes are sent,
            // so the device gets the command byte plus data bytes 0 to 29, exactly 15 rows of two
            // bytes.
            for (int j = 0; j < (NUM_RX_CALIBRATE - 1); j++)
            {
                command_msg[j + I2C_CMD_MSG_LEN] = dataX0_14[j];
            }

            sensor.Command = CMD_CALIBRATE_SET_X0_14;
            command_msg[I2C_CMD_MSG_IDX] = sensor.Command;

            //write to I2C
            maf.Write(sensor.Address, command_msg, NUM_RX_CALIBRATE - 1);
            System.Threading.Thread.Sleep(100);

            sensor.Command = CMD_NORMAL_MODE; // entering normal command set (end)
            command_msg[I2C_CMD_MSG_IDX] = sensor.Command; // entering normal command set (end)

            System.Threading.Thread.Sleep(100);

            // The same buffer is reused: byte 0 is replaced here, and the loop below overwrites
            // bytes 1 to 31 with the Y block.
            sensor.Command = CMD_CALIBRATE_SET_Y0_14;
            command_msg[I2C_CMD_MSG_IDX] = sensor.Command;

            for (int j = 0; j < (NUM_RX_CALIBRATE - 1); j++)
            {
                command_msg[j + I2C_CMD_MSG_LEN] = dataY0_14[j];
            }

            //write to I2C
            maf.Write(sensor.Address, command_msg, NUM_RX_CALIBRATE - 1);
            // After this pause, only byte 0, the normal-mode command, is sent to close the
            // sequence.
            System.Threading.Thread.Sleep(100);
            sensor.Command = CMD_NORMAL_MODE; // entering normal command set (end)
            command_msg[I2C_CMD_MSG_IDX] = sensor.Command; // entering normal command set (end)
            //write to I2C
            maf.Write(sensor.Address, command_msg, I2C_CMD_MSG_LEN);
        }
        /// <summary>
        /// Keeps references to the current arrays, reads the device again, and returns true only
        /// when both new blocks match the kept ones byte for byte.
        /// </summary>
        private Boolean ValidateNewSettings()
        {
            Byte[] dataX0_14_old = this.dataX0_14;
            Byte[] dataY0_14_old = this.dataY0_14;
            Byte[] dataY0_7_old = this.dataY0_7;
            Byte[] dataY8_14_old = this.dataY8_14;
            Boolean bValidData = true;
            this.getCalibrationData();
            // StructuralEqualityComparer compares element by element, so new arrays with the same
            // bytes count as equal.
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(dataX0_14_old, this.dataX0_14) || !StructuralComparisons.StructuralEqualityComparer.Equals(dataY0_14_old, this.dataY0_14))
            {
                bValidData = false;
            }
            // These two fields are compared by reference, not by content.
            if ((dataY0_7_old != this.dataY0_7) || (dataY8_14_old != this.dataY8_14))
            {
                bValidData = false;
            }
            return bValidData;
        }
    }
}
