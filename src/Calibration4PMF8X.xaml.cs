using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System;
using System.Collections;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for Calibration4PMF8X.xaml
    /// </summary>
    public partial class Calibration4PMF8X : Window
    {
        private dynamic maf;
        private byte[] dataX0_14 = null;
        private byte[] dataY0_14 = null;
        private byte[] dataY0_7 = null;
        private byte[] dataY8_14 = null;
        private string dataNote_14 = null;
        private byte[] datadebug = null;

        public object Maf { get; set; }

        private UsbComms usbDevice;
        private FtResult status;
        public SensorProtocol sensor;

        private ushort I2C_ADDRESS1 = 0x50;  // 7b
        public int Selectedadress { get; set; }

        private const byte CMD_NORMAL_MODE          = 0xF1;
        private const byte CMD_CALIBRATE_SET_X0_14  = 0xE0;
        private const byte CMD_CALIBRATE_SET_Y0_14  = 0xE1;
        private const byte CMD_CALIBRATE_GET_X0_14  = 0xD1;
        private const byte CMD_CALIBRATE_GET_Y0_14  = 0xD2;

        private const int NUMBER_DATA_ROWS          = 15;

        private const int I2C_CMD_MSG_LEN = 1;
        private const int I2C_CMD_MSG_IDX = 0;

        private const byte NUM_RX_CALIBRATE = 32;

        private const string MSG_VALID      = "Calibration successful!";
        private const string MSG_INVALID    = "Calibration failed...";
        private const string MSG_CAPTION    = "Calibration";

        private const string VNote = "Cooling Time(ms)";

        private DataColumn dcBlank;
        private DataColumn dcX;
        private DataColumn dcY;
        private DataColumn dcNote;

        private DataTable data_table;   // Variable to hold column names and their types.
        private DataRow[] data_rows;    // Variable to hold each row's data

        public Calibration4PMF8X()
        {
            // Assign reference to class providing USB access
            InitializeComponent();
            usbDevice = UsbComms.Instance;
            sensor = new SensorC1();

            // Define a data table in code:
            // http://msdn.microsoft.com/en-us/library/system.data.datatable.columns.aspx
            dcBlank = new DataColumn("Index", typeof(System.Int32));
            dcX     = new DataColumn("Raw(x)", typeof(System.Int32));
            dcY     = new DataColumn("Calibrated(y)", typeof(System.Int32));
            dcNote  = new DataColumn("Note", typeof(System.String));

            data_table = new DataTable();

            data_table.Columns.Add(dcBlank);
            data_table.Columns.Add(dcX);
            data_table.Columns.Add(dcY);
            data_table.Columns.Add(dcNote);

            // data_rows holds the same DataRow objects that are in data_table. Writing through
            // data_rows updates the grid without searching the table.
            data_rows = new DataRow[NUMBER_DATA_ROWS];
            for(int i=0; i < NUMBER_DATA_ROWS; i++)
            {
                data_rows[i] = data_table.NewRow();
                data_rows[i][0] = i;
                data_rows[i][1] = 0;
                data_rows[i][2] = 0;

                data_table.Rows.Add(data_rows[i]);
            }

            // Add default data for note
            data_rows[0][3] = "Y[0] must be less than 8191";

            dgvCalibration.ItemsSource = data_table.DefaultView;
        }

        private void BtnGet_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("getCalibrated:");

            // Get calibration data from EEPROM via SMBus
            getCalibrationData();

            // fill out the datagrid with the correct calibration data
            processData();
        }

        private void BtnSet_Click(object sender, RoutedEventArgs e)
        {
            // Confirm dialog, to prevent accidentally overwriting the EEPROM
            MessageBoxResult result;
            MessageBoxButton button = System.Windows.MessageBoxButton.YesNo;

            result = MessageBox.Show("Are you sure you want to write data?", "Settings", button);
            if (result == MessageBoxResult.Yes)
            {
                Console.WriteLine("Settings:");

                // update the data to write
                // Get data from the datagrid
                updateData();

                // Write the calibration data
                setCalibrationData();
            }
            else
            {
                // Otherwise put the form back on focus for the user.
            }
            // This runs whether the user chose Yes or No.
            Console.WriteLine("setCalibrated:");
        }

        private void getCalibrationData()
        {
            maf = usbDevice.GetUsb();

            // If this is an I2C device, then there is a command byte to be written...
            byte[] tx_bytes = new byte[3];
            // Both reads return this many bytes, which is two more than the 15 two-byte entries
            // need.
            maf.Rx_bytes = NUM_RX_CALIBRATE;

            // Generate the command byte
            sensor.Command = CMD_CALIBRATE_GET_X0_14;
            // Only the first byte is sent, because the write length is I2C_CMD_MSG_LEN. The other
            // two buffer bytes are unused.
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;
            // Send this command byte ,and check the write status
            maf.Write(sensor.Address, tx_bytes, I2C_CMD_MSG_LEN);

            // The get command must be written before its reply is read. X is fetched before Y, and
            // each read returns whatever the last write requested.
            dataX0_14 = maf.Read(sensor.Address);

            // Generate the command byte
            sensor.Command = CMD_CALIBRATE_GET_Y0_14;
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;
            // Send this command byte ,and check the write status
            maf.Write(sensor.Address, tx_bytes, I2C_CMD_MSG_LEN);

            // And receive back the returned data
            dataY0_14 = maf.Read(sensor.Address);
        }

        /// <summary>
        /// This needs a completed getCalibrationData. With null buffers it throws, and with replies
        /// shorter than 30 bytes it overruns.
        /// </summary>
        private void processData()
        {
            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                data_rows[i][0] = i;
                // Each entry is two bytes, low byte first: bytes 0x34,0x12 give 0x1234 = 4660.
                // Entry i sits at offsets 2i and 2i+1, so 15 entries use bytes 0..29 of the reply.
                data_rows[i][1] = (dataX0_14[2 * i + 1] << 8) | dataX0_14[2 * i];
                data_rows[i][2] = (dataY0_14[2 * i + 1] << 8) | dataY0_14[2 * i];
            }

            // Refresh the contents of the datagrid
            dgvCalibration.Items.Refresh();
        }

        private void updateData()
        {
            // Before any Get these buffers are created zeroed, so untouched grid rows are written
            // as 0.
            if (dataX0_14 == null)
                dataX0_14 = new byte[NUM_RX_CALIBRATE];
            if (dataY0_14 == null)
                dataY0_14 = new byte[NUM_RX_CALIBRATE];

            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                // Cells are cast to int, so an empty (DBNull) cell throws here. Only the low 16
                // bits are kept: 70000 is stored as 4464.
                dataX0_14[2 * i] = (byte)((int)data_rows[i][1] & 0xFF);
                dataX0_14[2 * i + 1] = (byte)(((int)data_rows[i][1] & 0xFF00) >> 8);
                dataY0_14[2 * i] = (byte)((int)data_rows[i][2] & 0xFF);
                dataY0_14[2 * i + 1] = (byte)(((int)data_rows[i][2] & 0xFF00) >> 8);
            }
        }

        private void setCalibrationData()
        {
            maf = usbDevice.GetUsb();

            byte[] tx_bytes = new byte[NUM_RX_CALIBRATE];

            // First, set the Config Mode
            sensor.Command = Commands.CMD_SETTINGS_MODE; // That config mode
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;
            // This sets I2C_ADDRESS1, but every transfer below goes to sensor.Address, so the
            // selection does not change where the data is sent.
            switch (Selectedadress) // Also rewrite the config data 
            {
                case 0:
                    I2C_ADDRESS1 = 0x50;  //80d   45mm
                    break;
                case 1:
                    I2C_ADDRESS1 = 0x28;  //40d   90mm
                    break;
                case 2:
                    I2C_ADDRESS1 = 0x60;  //96d   20mm
                    break;
                default:
                    I2C_ADDRESS1 = 0x50;  //80d   45mm
                    break;
            }

            // Send this command byte ,and check the write status
            maf.Write(sensor.Address, tx_bytes, I2C_CMD_MSG_LEN);

            // This pause is kept between consecutive writes to the sensor. The following write
            // goes out straight after it.
            System.Threading.Thread.Sleep(100); // Arbitrary 100ms delay is required between each write/override

            // Second, write the register data in a single block
            for (int i = 0; i < (NUM_RX_CALIBRATE - 1); i++)
            {
                // The payload goes after the command byte at index 0, so table byte i lands at
                // index i+1. Only the first 31 table bytes fit this way.
                tx_bytes[i + 1] = dataX0_14[i];
            }

            // Generate the command byte
            sensor.Command = CMD_CALIBRATE_SET_X0_14;
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;
            // Send the calibration data, and check the write status
            maf.Write(sensor.Address, tx_bytes, NUM_RX_CALIBRATE - 1);

            System.Threading.Thread.Sleep(100); // Arbitrary 100ms delay is required between each write/override


            // Third, set the command byte back to the Config Mode
            sensor.Command = Commands.CMD_SETTINGS_MODE; // That config mode
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;
            // Send this command byte ,and check the write status
            maf.Write(sensor.Address, tx_bytes, I2C_CMD_MSG_LEN);


            System.Threading.Thread.Sleep(100); // Arbitrary 100ms delay is required between each write/override

            // Fourth, write the register data in a block
            // Generate the command byte
            sensor.Command = CMD_CALIBRATE_SET_Y0_14;
            // The command byte is set before the Y payload is copied in. The copy starts at index
            // 1, so index 0 keeps the command.
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;

            for (int i = 0; i < (NUM_RX_CALIBRATE - 1); i++)
            {
                tx_bytes[i + 1] = dataY0_14[i];
            }

            // Send the calibration data, and check the write status
            maf.Write(sensor.Address, tx_bytes, NUM_RX_CALIBRATE - 1);

            System.Threading.Thread.Sleep(100); // Arbitrary 100ms delay is required between each write/override

            // Finally, set the Config Mode back to the normal run mode
            sensor.Command = CMD_NORMAL_MODE; // That normal mode
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;
            // Send this command byte ,and check the write status
            maf.Write(sensor.Address, tx_bytes, I2C_CMD_MSG_LEN);
        }

        private Boolean ValidateNewSettings()
        {
            byte[] old_dataX0_14;
            byte[] old_dataY0_14;
            byte[] old_dataY0_7;
            byte[] old_dataY8_14;
            bool settingsUnchanged = true;

            // take copy of current sensor calibration data
            old_dataX0_14 = dataX0_14;
            old_dataY0_14 = dataY0_14;
            old_dataY0_7 = dataY0_7;
            old_dataY8_14 = dataY8_14;

            // Get fresh calibration data from sensor
            getCalibrationData();

            // see if data match
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(old_dataX0_14, dataX0_14) || !StructuralComparisons.StructuralEqualityComparer.Equals(old_dataY0_14, dataY0_14) || (old_dataY0_7 != dataY0_7) || (old_dataY8_14 != dataY8_14))
            {
                settingsUnchanged = false;
            }

            return settingsUnchanged;
        }
    }
}
