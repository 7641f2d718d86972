/*
 * Reads and writes a 15-point calibration table (raw X against calibrated Y) on a sensor reached
 * over USB, and shows it in an editable grid. Get sends a read command for each table and decodes
 * the replies into the grid's rows. Set copies the grid back into byte arrays, then sends settings
 * mode, the X table, settings mode, the Y table and normal mode in that order, pausing 100 ms
 * between steps. The arrays dataX0_14 and dataY0_14 are the state shared by grid and device, each
 * holding 15 little-endian 16-bit values.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows;

namespace Wpf.CartesianChart.ConstantChanges {
    public partial class CalibrationPAV4000 : Window {
        /// <summary>
        /// Fetched anew from usbDevice.GetUsb() at the start of every get and set, and called
        /// through dynamic dispatch.
        /// </summary>
        private dynamic maf;
        private UsbComms usbDevice;
        private FtResult status;
        public SensorProtocol sensor;

        //PAV4000
        private byte[] dataX0_14 = null;
        private byte[] dataY0_14 = null;
        private byte[] dataY0_7 = null;
        private byte[] dataY8_14 = null;
        private string dataNote_14 = null;
        private byte[] datadebug = null;
        const Byte CMD_NORMAL_MODE = 0xF1, CMD_CALIBRATE_SET_X0_14 = 0xE0, CMD_CALIBRATE_SET_Y0_14 = 0xE1,
            CMD_CALIBRATE_GET_X0_14 = 0xD1, CMD_CALIBRATE_GET_Y0_14 = 0xD2;
        /// <summary>
        /// The 15 rows use 30 bytes of each 32-byte table.
        /// </summary>
        const int NUMBER_DATA_ROWS = 15,
                  I2C_CMD_MSG_LEN = 1,
                  I2C_CMD_MSG_IDX = 0;
        ushort I2C_ADDRESS1 = 0x50;

        /// <summary>
        /// 32 is both the size of the arrays updateData creates and of TxData; table writes pass a
        /// length of 31, the command byte plus 30 data bytes.
        /// </summary>
        const Byte NUM_RX_CALIBRATE = 32;

        const string MSG_VALID = "Calibration successful!", MSG_INVALID = "Calibration failed...", 
            MSG_CAPTION = "Calibration", VNote = "Cooling Time(ms)";
        private DataColumn dcBlank, dcX, dcY, dcNote;
        private DataTable data_table;
        private DataRow[] data_rows;

        public object Maf { get; set; }
        public CalibrationPAV4000() {
            InitializeComponent();

            usbDevice = UsbComms.Instance;
            sensor = new SensorC1();

            //Setup Datatable
            dcBlank = new DataColumn("Index", typeof(int));
            dcX = new DataColumn("Raw(x)", typeof(int));
            dcY = new DataColumn("Calibrated(y)", typeof(int));

            //PAV4000
            dcNote = new DataColumn("Note", typeof(string));
            data_table = new DataTable();
            data_table.Columns.Add(dcBlank);
            data_table.Columns.Add(dcX);
            data_table.Columns.Add(dcY);
            data_table.Columns.Add(dcNote);

            // The DataRow objects are kept so processData and updateData can index rows by number;
            // the grid sees their changes through DefaultView.
            data_rows = new DataRow[NUMBER_DATA_ROWS];
            for (int i = 0; i < NUMBER_DATA_ROWS; i++) {
                data_rows[i] = data_table.NewRow();
                data_rows[i][0] = i;
                data_rows[i][1] = 0;
                data_rows[i][2] = 0;
                data_table.Rows.Add(data_rows[i]);
            }
            // Only the first five rows get a note; the other ten keep Note empty (DBNull).
            data_rows[0][3] = "Raw X,Y -15m/s";
            data_rows[1][3] = "Raw X,Y -10m/s";
            data_rows[2][3] = "Raw X,Y -5m/s";
            data_rows[3][3] = "Raw X,Y -2.5m/s";
            data_rows[4][3] = "Raw X,Y 0m/s";
            
            dgvCalibration.ItemsSource = data_table.DefaultView;
        }

        private void BtnGet_Click(object sender, RoutedEventArgs e) {
            Console.WriteLine("getCalibrated:");
            getCalibrationData();
            // processData needs both arrays filled, so it runs only after getCalibrationData.
            processData();
        }

        private void BtnSet_Click(object sender, RoutedEventArgs e) {
            MessageBoxResult result = MessageBox.Show("Are you sure you want to write data?", "Settings", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes) {
                Console.WriteLine("Settings:");
                // updateData runs first because setCalibrationData reads the arrays, which stay
                // null until a Get or updateData creates them.
                updateData();
                setCalibrationData();
            }
            Console.WriteLine("setCalibrated:");
        }

        private void getCalibrationData() {
            maf = usbDevice.GetUsb();

            //CALIBRATION X
            byte[] Command = new byte[3];
            maf.Rx_bytes = NUM_RX_CALIBRATE;

            sensor.Command = CMD_CALIBRATE_GET_X0_14;
            Command[I2C_CMD_MSG_IDX] = sensor.Command;

            // Selectedadress 1 stores 0x28, 2 stores 0x60 and any other value 0x50; the writes
            // below address sensor.Address.
            switch (Selectedadress) {
                case 0: I2C_ADDRESS1 = 0x50; break;
                case 1: I2C_ADDRESS1 = 0x28; break;
                case 2: I2C_ADDRESS1 = 0x60; break;
                default: I2C_ADDRESS1 = 0x50; break;
            }

            // Each table is fetched by writing its one-byte get command and then reading the
            // reply, X first, then Y.
            maf.Write(sensor.Address, Command, I2C_CMD_MSG_LEN);
            dataX0_14 = maf.Read(sensor.Address);

            //CALIBRATION Y
            sensor.Command = CMD_CALIBRATE_GET_Y0_14;
            Command[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, Command, I2C_CMD_MSG_LEN);
            dataY0_14 = maf.Read(sensor.Address);
        }

        private void processData() {
            for (int i = 0; i < NUMBER_DATA_ROWS; i++) {
                data_rows[i][0] = i;
                // Row i takes byte 2i as the low and byte 2i+1 as the high half; for row 3, bytes
                // 6 = 0x34 and 7 = 0x12 give 0x1234 = 4660. Each reply must hold at least 30
                // bytes.
                data_rows[i][1] = (dataX0_14[2 * i + 1] << 8 | dataX0_14[2 * i]);
                data_rows[i][2] = (dataY0_14[2 * i + 1] << 8 | dataY0_14[2 * i]);
            }
            // The rows were changed in place, so the grid is redrawn to show them.
            dgvCalibration.Items.Refresh();
        }

        private void updateData() {
            if (dataX0_14 == null)
                dataX0_14 = new byte[NUM_RX_CALIBRATE];
            if (dataY0_14 == null)
                dataY0_14 = new byte[NUM_RX_CALIBRATE];
            for (int i = 0; i < NUMBER_DATA_ROWS; i++) {
                    // Only the low 16 bits of each grid value are stored; a cell of 70000
                    // (0x11170) is written back as 0x1170 = 4464. This fills the arrays read by
                    // getCalibrationData; before any Get they are created zeroed above.
                    dataX0_14[2 * i] = (byte)(((int)data_rows[i][1]) & 0x00FF);
                    dataX0_14[2 * i + 1] = (byte)(((int)data_rows[i][1] & 0xFF00) >> 8);
                    dataY0_14[2 * i] = (byte)(((int)data_rows[i][2]) & 0x00FF);
                    dataY0_14[2 * i + 1] = (byte)(((int)data_rows[i][2] & 0xFF00) >> 8);
            }
        }

        private void setCalibrationData() {
            maf = usbDevice.GetUsb();

            byte[] TxData = new byte[NUM_RX_CALIBRATE];

            // The settings-mode command is written alone, with length 1, before each table and
            // followed by a 100 ms pause.
            sensor.Command = Commands.CMD_SETTINGS_MODE;
            TxData[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, TxData, I2C_CMD_MSG_LEN);
            System.Threading.Thread.Sleep(100);

            //X0-X14
            for (int i = 0; i < NUM_RX_CALIBRATE - 1; i++) {
                TxData[i + 1] = dataX0_14[i];
            }
            sensor.Command = CMD_CALIBRATE_SET_X0_14;
            TxData[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, TxData, NUM_RX_CALIBRATE - 1);
            System.Threading.Thread.Sleep(100);
            
            // 0xF0 is sent again before the Y table.
            sensor.Command = Commands.CMD_SETTINGS_MODE;
            TxData[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, TxData, I2C_CMD_MSG_LEN);
            System.Threading.Thread.Sleep(100);

            //Y0-Y14
            sensor.Command = CMD_CALIBRATE_SET_Y0_14;
            TxData[I2C_CMD_MSG_IDX] = sensor.Command;
            for (int i = 0; i < NUM_RX_CALIBRATE - 1; i++) {
                TxData[i + 1] = dataY0_14[i];
            }
            maf.Write(sensor.Address, TxData, NUM_RX_CALIBRATE - 1);
            System.Threading.Thread.Sleep(100);

            //saving all changes and return to normal mode
            sensor.Command = CMD_NORMAL_MODE;
            // Byte 0 alone changes, and with length 1 only the normal-mode command is written.
            TxData[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, TxData, I2C_CMD_MSG_LEN);
        }

        /// <summary>
        /// Rereads both tables from the device and reports whether they match the arrays held
        /// before the read. Because it replaces dataX0_14 and dataY0_14, the grid shows the new
        /// values only after processData runs.
        /// </summary>
        private bool ValidateNewSettings() {
            byte[] prevDataX0_14 = dataX0_14;
            byte[] prevDataY0_14 = dataY0_14;
            byte[] prevDataY0_7 = dataY0_7;
            byte[] prevDataY8_14 = dataY8_14;
            bool valid = true;

            getCalibrationData();

            // The read returns new arrays, so the tables are compared by content.
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(prevDataX0_14, dataX0_14) || !StructuralComparisons.StructuralEqualityComparer.Equals(prevDataY0_14, dataY0_14))
                valid = false;
            // These two arrays are compared by reference, not by content.
            if (prevDataY0_7 != dataY0_7 || prevDataY8_14 != dataY8_14)
                valid = false;

            return valid;
        }

        public int Selectedadress {get;set;}
    }
}
