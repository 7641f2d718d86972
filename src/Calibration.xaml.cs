/*
 * Shows a 15-row table of raw-versus-calibrated integer pairs and moves it to and from a sensor
 * through the shared UsbComms handle. The Get button reads two 32-byte tables, X then Y, into
 * dataX0_14 and dataY0_14, and processData unpacks them into the grid as little-endian 16-bit
 * values. After the user confirms, the Set button packs the grid back into the same two arrays. It
 * then sends a frame sequence: settings mode, X table, settings mode, Y table, normal mode, with
 * 100 ms pauses between frames. Those two arrays are the only state passed between the steps.
 */
using System;
using System.Collections;
using System.Windows;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for Calibration.xaml
    /// </summary>
    public partial class Calibration : Window
    {
        /// <summary>
        /// Dynamic handle fetched again from usbDevice.GetUsb() before each transfer, so its Write,
        /// Read and Rx_bytes members are bound at run time.
        /// </summary>
        private dynamic maf;
        private UsbComms usbDevice;
        private FtResult status;
        public object Maf { get; set; }
        public int Selectedadress { get; set; }
        
        public SensorProtocol sensor; 
        const byte CMD_NORMAL_MODE = 0xF1;

        const byte CMD_CALIBRATE_SET_X0_14 = 0xE0;
        const byte CMD_CALIBRATE_SET_Y0_14 = 0xE1;

        const byte CMD_CALIBRATE_GET_X0_14 = 0xD1;
        const byte CMD_CALIBRATE_GET_Y0_14 = 0xD2;

        /// <summary>
        /// Each row takes two bytes in each table, so 15 rows fill bytes 0..29 of a 32-byte table.
        /// </summary>
        const int NUMBER_DATA_ROWS = 15;
        private const int I2C_CMD_MSG_LEN = 1;
        private const int I2C_CMD_MSG_IDX = 0;
        /// <summary>
        /// Set as the read size on the USB handle before both table reads.
        /// </summary>
        const byte NUM_RX_CALIBRATE = 32;
        //Calibration caption strings etc.
        const string MSG_VALID = "Calibration successful!";
        const string MSG_INVALID = "Calibration failed...";
        const string MSG_CAPTION = "Calibration";
        const string VNote = "Cooling Time(ms)";

        /// <summary>
        /// Filled by getCalibrationData, decoded by processData, refilled from the grid by
        /// updateData and sent by setCalibrationData.
        /// </summary>
        private byte[] dataX0_14 = null;
        private byte[] dataY0_14 = null;
        private byte[] dataY0_7 = null;
        private byte[] dataY8_14 = null;

        private string dataNote_14 = null;

        private byte[] datadebug = null;

        /// <summary>
        /// Chosen from Selectedadress inside getCalibrationData; 0x50 is also the fallback there.
        /// </summary>
        private ushort I2C_ADDRESS1 = 0x50;


        //data columns of data grid
        System.Data.DataColumn dcBlank;
        System.Data.DataColumn dcX;
        System.Data.DataColumn dcY;
        System.Data.DataColumn dcNote;
        System.Data.DataTable data_table;
        /// <summary>
        /// These hold the rows added to data_table, so assigning through them changes what the grid
        /// bound to DefaultView shows.
        /// </summary>
        System.Data.DataRow[] data_rows;

        public Calibration()
        {
            InitializeComponent();

            usbDevice = UsbComms.Instance;
            sensor = new SensorC1();
            // Create columns for the upper data grid
            dcBlank = new System.Data.DataColumn("Index", typeof(System.Int32));
            dcX = new System.Data.DataColumn("Raw(x)", typeof(System.Int32));
            dcY = new System.Data.DataColumn("Calibrated(y)", typeof(System.Int32));
            dcNote = new System.Data.DataColumn("Note", typeof(String));

            data_table = new System.Data.DataTable();
            data_table.Columns.Add(dcBlank);
            data_table.Columns.Add(dcX);
            data_table.Columns.Add(dcY);
            data_table.Columns.Add(dcNote);

            //padding first rows (NUMBER_DATA_ROWS = 15), 32value pairs
            data_rows = new System.Data.DataRow[NUMBER_DATA_ROWS];
            // Each row starts as its index with a 0/0 pair, and the Note cell is left empty.
            for (int i = 0; i < NUMBER_DATA_ROWS; ++i)
            {
                data_rows[i] = data_table.NewRow();
                data_rows[i][0] = i;
                data_rows[i][1] = 0;
                data_rows[i][2] = 0;
                data_table.Rows.Add(data_rows[i]);
            }

            dgvCalibration.ItemsSource = data_table.DefaultView;

        }

    
        private void BtnGet_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("getCalibrated:");
            // Must run before processData, which decodes the arrays this call fills.
            getCalibrationData();
            processData();  //constructs the actual values from the bytes that were read from memory 

        }

        private void BtnSet_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result;
            MessageBoxButton button = MessageBoxButton.YesNo;
            result = MessageBox.Show("Are you sure you want to write data?", "Settings", button);

            // Only a Yes packs and writes the grid; "setCalibrated:" is logged whether or not the
            // user confirms.
            if (result == MessageBoxResult.Yes)
            {
                Console.WriteLine("Settings:");
                updateData();
                setCalibrationData();
            }

            Console.WriteLine("setCalibrated:");



        }

        private void getCalibrationData()
        {
            
            maf = usbDevice.GetUsb();

            // Only the first byte, the command, is sent, because the write length is
            // I2C_CMD_MSG_LEN = 1.
            byte[] cmd_byte = new byte[3];
            maf.Rx_bytes = NUM_RX_CALIBRATE;

            sensor.Command = CMD_CALIBRATE_GET_X0_14;
            cmd_byte[I2C_CMD_MSG_IDX] = sensor.Command;
            // Selectedadress 0, 1 and 2 map to 0x50, 0x28 and 0x60; any other value falls back to
            // 0x50.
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
            // Each table is fetched by writing the one-byte get command and then reading from the
            // same address, X first and then Y.
            maf.Write(sensor.Address, cmd_byte, I2C_CMD_MSG_LEN);
            dataX0_14 = maf.Read(sensor.Address);


            sensor.Command = CMD_CALIBRATE_GET_Y0_14;
            cmd_byte[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, cmd_byte, I2C_CMD_MSG_LEN);
            dataY0_14 = maf.Read(sensor.Address);
            
        }

        private void processData()
        {
            for (int i = 0; i < NUMBER_DATA_ROWS; ++i)
            {
                data_rows[i][0] = i;
                // Row i reads the low byte at 2i and the high byte at 2i+1; for example, row 3
                // with byte 6 = 0x34 and byte 7 = 0x12 gives 0x1234 = 4660. Both arrays must
                // already hold at least 30 bytes from a read.
                data_rows[i][1] = dataX0_14[(2 * i) + 1] << 8 | dataX0_14[2 * i];
                data_rows[i][2] = dataY0_14[(2 * i) + 1] << 8 | dataY0_14[2 * i];
            }
            // Rows were changed in place, so the grid is told to redraw them.
            dgvCalibration.Items.Refresh();
        }

        private void updateData()
        {
            // Without a prior read, blank 32-byte tables are created so that grid values can still
            // be packed.
            if (dataX0_14 == null)
                dataX0_14 = new byte[NUM_RX_CALIBRATE];
            if (dataY0_14 == null)
                dataY0_14 = new byte[NUM_RX_CALIBRATE];
            for (int i = 0; i < NUMBER_DATA_ROWS; ++i)
            {
                // This mirrors processData by splitting each cell into its low byte and high byte;
                // bits above 16 are dropped, so 70000 (0x11170) is stored as 0x1170 = 4464.
                dataX0_14[2 * i] = (byte)((int)data_rows[i][1] & 0xFF);                 //LSB
                dataX0_14[(2 * i) + 1] = (byte)(((int)data_rows[i][1] & 0xFF00) >> 8);  //MSB

                dataY0_14[2 * i] = (byte)((int)data_rows[i][2] & 0xFF);
                dataY0_14[(2 * i) + 1] = (byte)(((int)data_rows[i][2] & 0xFF00) >> 8);
            }
        }
    
        private void setCalibrationData()
        {
            maf = usbDevice.GetUsb();
            // One buffer is reused for every frame: index 0 holds the command and the indices
            // after it hold the table payload.
            byte[] tx_bytes = new byte[NUM_RX_CALIBRATE];
            sensor.Command = Commands.CMD_SETTINGS_MODE;
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;
            // Settings mode is entered before each table write, and each frame is followed by a
            // 100 ms pause.
            maf.Write(sensor.Address, tx_bytes, I2C_CMD_MSG_LEN);
            System.Threading.Thread.Sleep(100);

            // Table bytes 0..30 go to tx_bytes 1..31, so the payload starts right after the
            // command byte.
            for (int j = 0; j < 31; j++)
            {
                tx_bytes[j + 1] = dataX0_14[j];            // must be 31, otherwise it will process the 0xE0 param part of tx_bytes
            }

            sensor.Command = CMD_CALIBRATE_SET_X0_14;
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;
            // A 31-byte write carries the command plus table bytes 0..29, which are exactly the 15
            // pairs; tx_bytes[31] is not sent.
            maf.Write(sensor.Address, tx_bytes, 31);

            System.Threading.Thread.Sleep(100);
            sensor.Command = Commands.CMD_SETTINGS_MODE;
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, tx_bytes, I2C_CMD_MSG_LEN);
            //wait or poll for finished Memory updating
            System.Threading.Thread.Sleep(100);
            sensor.Command = CMD_CALIBRATE_SET_Y0_14;
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;
            // The Y payload overwrites the X bytes in the same buffer after the command byte has
            // been replaced.
            for (int j = 0; j < 31; j++)
            {
                tx_bytes[j + 1] = dataY0_14[j];            // must be 31, otherwise it will process the 0xE0 param part of tx_bytes
            }
            maf.Write(sensor.Address, tx_bytes, 31);
            System.Threading.Thread.Sleep(100);
            //cmd to exit calibrationmode, back into normalmode
            sensor.Command = CMD_NORMAL_MODE;
            tx_bytes[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, tx_bytes, I2C_CMD_MSG_LEN);

        }

        bool ValidateNewSettings()
        {
            // Keeps references to the current arrays before the re-read; the result is true only
            // if both new tables match byte for byte and the split Y buffers are the same
            // references.
            byte[] oldX0_14 = dataX0_14;
            byte[] oldY0_14 = dataY0_14;
            byte[] oldY0_7 = dataY0_7;
            byte[] oldY8_14 = dataY8_14;
            bool valid = true;
            // Re-reads the sensor, replacing dataX0_14 and dataY0_14 with new arrays, so the tables
            // are compared by content.
            getCalibrationData();
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(oldX0_14, dataX0_14) || !StructuralComparisons.StructuralEqualityComparer.Equals(oldY0_14, dataY0_14))
            {
                valid = false;
            }
            if (oldY0_7 != dataY0_7 || oldY8_14 != dataY8_14)
            {
                valid = false;
            }
            return valid;
        }
    }
}
