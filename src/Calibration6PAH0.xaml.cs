/*
 * Provides a window that reads a sensor's 15-point calibration table of raw X and calibrated Y
 * values over the USB link from UsbComms, shows it in a grid, lets the user edit it and writes it
 * back. Get sends one command byte per table and reads the reply into dataX0_14 and dataY0_14,
 * which processData decodes into the grid rows. Set packs the grid rows back into those byte
 * arrays with updateData and sends them with setCalibrationData. A Get must fill both arrays
 * before Set will write anything. The shared data_rows array is both the grid's backing data and
 * the source of the outgoing bytes.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for Calibration6PAH0.xaml
    /// </summary>
    public partial class Calibration6PAH0 : Window
    {
        public dynamic Maf { get; set; }
        private UsbComms usbDevice;
        public SensorProtocol sensor;
        private FtResult status;
        private dynamic maf;

        private ConstantChangesChart changesChart;

        const byte CMD_NORMAL_MODE = 0xF1;
        const byte CMD_CALIBRATE_SET_X0_14 = 0xE0;
        const byte CMD_CALIBRATE_SET_Y0_14 = 0xE1;
        const byte CMD_CALIBRATE_GET_X0_14 = 0xD1;
        const byte CMD_CALIBRATE_GET_Y0_14 = 0xD2;
        /// <summary>
        /// One row per calibration point. Each point is a 16-bit value stored as two bytes, so a
        /// table uses 30 bytes.
        /// </summary>
        const int NUMBER_DATA_ROWS = 15;

        const int I2C_CMD_MSG_LEN = 1;
        const int I2C_CMD_MSG_IDX = 0;
        /// <summary>
        /// Reply length requested for each table read. It is also the size of the outgoing buffer,
        /// of which 31 bytes (the command plus 30 data bytes) are sent.
        /// </summary>
        const byte NUM_RX_CALIBRATE = 32;

        const string MSG_VALID = "Calibration successful!";
        const string MSG_INVALID = @"Calibration failed...";
        const string MSG_CAPTION = "Calibration";

        const string VNote = "Cooling Time(ms)";

        public int Selectedadress { get; set; }
        private byte[] dataX0_14 = null;
        private byte[] dataY0_14 = null;
        private byte[] dataY0_7 = null;
        private byte[] dataY8_14 = null;
        private string dataNote_14 = null;
        private byte[] datadebug = null;
        private int updatedI2Caddress = 0x00;
        private ushort I2C_ADDRESS1 = 0x50;
        DataColumn dcBlank, dcX, dcY, dcNote;
        DataTable data_table;
        DataRow[] data_rows;

        public Calibration6PAH0()
        {
            InitializeComponent();

            usbDevice = UsbComms.Instance;
            sensor = new SensorC1();
            changesChart = new ConstantChangesChart();

            dcBlank = new DataColumn("Index", typeof(Int32));
            dcX = new DataColumn("Raw(x)", typeof(Int32));
            dcY = new DataColumn("Calibrated(y)", typeof(Int32));
            dcNote = new DataColumn("Note", typeof(string));

            data_table = new DataTable();
            data_table.Columns.Add(dcBlank);
            data_table.Columns.Add(dcX);
            data_table.Columns.Add(dcY);
            data_table.Columns.Add(dcNote);

            // Rows are kept in data_rows so processData and updateData work on the same row
            // objects the grid shows. Edits made in the grid reach them through the bound
            // DefaultView.
            data_rows = new DataRow[NUMBER_DATA_ROWS];
            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                data_rows[i] = data_table.NewRow();
                data_rows[i][0] = i;
                data_rows[i][1] = 0;
                data_rows[i][2] = 0;
                data_table.Rows.Add(data_rows[i]);
            }
            // These notes are display text only; nothing here checks the Y[0] limit.
            data_rows[0][3] = "Y[0] must be less than 8191";
            data_rows[11][3] = "X[11] = heater time Y[11] = cooling time";

            dgvCalibration.ItemsSource = data_table.DefaultView;
        }
        private void BtnGet_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("getCalibrated:");
            getCalibrationData();
            processData();
        }
        private void BtnSet_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult messageBoxResult;
            MessageBoxButton messageBoxButton = MessageBoxButton.YesNo;
            messageBoxResult = MessageBox.Show("Are you sure you want to write data?", "Settings", messageBoxButton);
            // Data is written only after a confirmed Yes and only after both tables have been read
            // at least once. Otherwise nothing is sent, though the final log line still prints.
            if (messageBoxResult == MessageBoxResult.Yes && dataX0_14 != null && dataY0_14 != null)
            {
                Console.WriteLine("Settings:");
                updateData();
                setCalibrationData();
            }
            else
            {

            }
            Console.WriteLine("setCalibrated:");
        }

        private void getCalibrationData()
        {
            maf = usbDevice.GetUsb();

            byte[] txCommand = new byte[3];

            // Sets how many bytes each following Read on the device handle should return.
            maf.Rx_bytes = NUM_RX_CALIBRATE;

            sensor.Command = CMD_CALIBRATE_GET_X0_14;
            txCommand[I2C_CMD_MSG_IDX] = sensor.Command;

            // Maps Selectedadress 0, 1 and 2 to 0x50, 0x28 and 0x60, with any other value giving
            // 0x50. The result is only printed below; the transfers use sensor.Address.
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

            Console.WriteLine("I2C_ADDRESS = 0x{0:X02}", changesChart.I2C_ADDRESS);
            Console.WriteLine("I2C_ADDRESS = 0x{0:X02}", I2C_ADDRESS1);
            // Each table is fetched by writing its one-byte command and then reading the reply.
            // The same txCommand buffer is reused, with its first byte replaced for the Y request.
            maf.Write(sensor.Address, txCommand, I2C_CMD_MSG_LEN);
            dataX0_14 = maf.Read(sensor.Address);

            sensor.Command = CMD_CALIBRATE_GET_Y0_14;
            txCommand[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, txCommand, I2C_CMD_MSG_LEN);
            dataY0_14 = maf.Read(sensor.Address);
        }

        private void processData()
        {
            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                data_rows[i][0] = i;
                // Bytes are little-endian pairs: bytes 0x34 at 2i and 0x12 at 2i+1 give 0x1234 =
                // 4660. Each array needs at least 30 bytes.
                data_rows[i][1] = (dataX0_14[(2 * i) + 1] << 8) | dataX0_14[2 * i];
                data_rows[i][2] = (dataY0_14[(2 * i) + 1] << 8) | dataY0_14[2 * i];
            }
            // Refreshes the grid so the rewritten cell values are shown.
            dgvCalibration.Items.Refresh();
        }
        private void updateData()
        {
            // Arrays are created only if missing, so existing read buffers are overwritten in
            // place and their bytes past 29 are kept.
            if (dataX0_14 == null)
                dataX0_14 = new byte[NUM_RX_CALIBRATE];
            if (dataY0_14 == null)
                dataY0_14 = new byte[NUM_RX_CALIBRATE];
            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                // Only the low 16 bits of each cell survive. For example, 300 (0x012C) becomes
                // 0x2C then 0x01, and 70000 loses its upper bits.
                dataX0_14[2 * i] = (byte)((int)data_rows[i][1] & 0xFF);
                dataX0_14[(2 * i) + 1] = (byte)(((int)data_rows[i][1] & 0xFF00) >> 8);
                dataY0_14[2 * i] = (byte)((int)data_rows[i][2] & 0xFF);
                dataY0_14[(2 * i) + 1] = (byte)(((int)data_rows[i][2] & 0xFF00) >> 8);
            }
        }
        private void setCalibrationData()
        {
            maf = usbDevice.GetUsb();

            byte[] dataOut = new byte[NUM_RX_CALIBRATE];

            // The device is put in settings mode before each table write and back in normal mode
            // at the end. Each command is followed by a 100 ms pause before the next write.
            sensor.Command = Commands.CMD_SETTINGS_MODE;
            dataOut[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, dataOut, I2C_CMD_MSG_LEN);
            Thread.Sleep(100);

            // Copies dataX0_14[0..30] into dataOut[1..31]. The 31-byte write then sends the
            // command plus dataX0_14[0..29], which are the 15 X values.
            for (int i = 0; i < (NUM_RX_CALIBRATE - 1); i++)
            {
                dataOut[i + 1] = dataX0_14[i];
            }
            sensor.Command = CMD_CALIBRATE_SET_X0_14;
            dataOut[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, dataOut, (NUM_RX_CALIBRATE - 1));//set X axis

            Thread.Sleep(100);
            // 0xF0 is sent again before the Y table.
            sensor.Command = Commands.CMD_SETTINGS_MODE;
            dataOut[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, dataOut, I2C_CMD_MSG_LEN);
            Thread.Sleep(100);

            sensor.Command = CMD_CALIBRATE_SET_Y0_14;
            dataOut[I2C_CMD_MSG_IDX] = sensor.Command;
            // The Y table is laid out the same way as X, after the command byte set just above.
            for (int i = 0; i < (NUM_RX_CALIBRATE - 1); i++)
            {
                dataOut[i + 1] = dataY0_14[i];
            }
            maf.Write(sensor.Address, dataOut, (NUM_RX_CALIBRATE - 1)); //set Y data
            Thread.Sleep(100);

            // Ends the sequence by sending the normal-mode command alone.
            sensor.Command = CMD_NORMAL_MODE;
            dataOut[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, dataOut, I2C_CMD_MSG_LEN);//leave that for meas
        }

        /// <summary>
        /// Re-reads both tables from the device and compares them with the copies held before the
        /// read, returning false if either differs.
        /// </summary>
        private bool ValidateNewSettings()
        {
            // Keeps references to the current arrays before getCalibrationData replaces the
            // fields.
            byte[] X0_14 = dataX0_14,
                    Y0_14 = dataY0_14,
                    Y0_7 = dataY0_7,
                    Y8_14 = dataY8_14;

            bool validSettings = true;

            getCalibrationData();

            // getCalibrationData assigns new arrays, so the tables are compared by content.
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(X0_14, dataX0_14) || !StructuralComparisons.StructuralEqualityComparer.Equals(Y0_14, dataY0_14))
            {
                validSettings = false;
            }

            if ((Y0_7 != dataY0_7) || (Y8_14 != dataY8_14))
            {
                validSettings = false;
            }

            return validSettings;
        }
    }
}
