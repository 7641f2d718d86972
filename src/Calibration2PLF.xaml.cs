/*
 * Shows a calibration window with a 15-row table of raw X and calibrated Y 16-bit values for a
 * sensor reached through a USB-to-I2C device, and reads those tables from the sensor or writes
 * edited ones back. Get sends one read command per table and decodes each reply into the grid
 * rows. Set copies the grid rows into the two byte buffers, then sends each buffer after a
 * settings-mode command and ends with a normal-mode command. The grid rows, the byte buffers and
 * the sensor's command field are shared state, so a buffer must be filled by a read or by
 * updateData before it is decoded or sent.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using System.Data;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for Calibration2PLF.xaml
    /// </summary>
    public partial class Calibration2PLF : Window
    {
        public object Maf { get; set; }
        public int Selectedadress { get; set; }
        private dynamic maf;

        private UsbComms usbDevice;
        private FtResult status;

        public SensorProtocol sensor;

        private const byte CMD_NORMAL_MODE = 0xF1;
        private const byte CMD_CALIBRATE_SET_X0_14 = 0xE0;
        private const byte CMD_CALIBRATE_SET_Y0_14 = 0xE1;
        private const byte CMD_CALIBRATE_GET_X0_14 = 0xD1;
        private const byte CMD_CALIBRATE_GET_Y0_14 = 0xD2;
        private const Int32 NUMBER_DATA_ROWS = 15;
        private const Int32 I2C_CMD_MSG_LEN = 1;
        private const Int32 I2C_CMD_MSG_IDX = 0;
        private const byte NUM_RX_CALIBRATE = 32;

        private const String MSG_VALID = "Calibration successful!";
        private const String MSG_INVALID = "Calibration failed...";
        private const String MSG_CAPTION = "Calibration";
        DataColumn dcBlank;
        DataColumn dcX;
        DataColumn dcY;
        DataColumn dcNote;
        DataTable data_table;
        /// <summary>
        /// Holds the same DataRow objects that were added to data_table, so values written here
        /// show in the grid once it is refreshed.
        /// </summary>
        DataRow[] data_rows;
        private const String VNote =
            "Cooling Time(ms)";

        /// <summary>
        /// Each buffer holds value i little-endian at bytes 2*i (low) and 2*i+1 (high); 15 values
        /// use bytes 0..29. Both stay null until a Get or a Set fills them.
        /// </summary>
        byte[] dataX0_14 = null;
        byte[] dataY0_14 = null;
        byte[] dataY0_7 = null;
        byte[] dataY8_14 = null;
        String dataNote_14 = null;
        byte[] datadebug = null;
        ushort I2C_ADDRESS1 = 0x50;

        /// <summary>
        /// Constructor
        /// </summary>
        public Calibration2PLF()
        {
            InitializeComponent();

            // Retrieve the device handle
            usbDevice = UsbComms.Instance;

            // Initialize sensor instance
            sensor = new SensorC1();

            // Load up datagrid
            dcBlank = new DataColumn("Index", typeof(Int32));
            dcX = new DataColumn("Raw(x)", typeof(Int32));
            dcY = new DataColumn("Calibrated(y)", typeof(Int32));
            dcNote = new DataColumn("Note", typeof(String));
            data_table = new DataTable();
            data_table.Columns.Add(dcBlank);
            data_table.Columns.Add(dcX);
            data_table.Columns.Add(dcY);
            data_table.Columns.Add(dcNote);
            data_rows = new DataRow[NUMBER_DATA_ROWS];
            // Seeds every row with its index and zero X and Y; Note stays DBNull except in the
            // first three rows.
            for (int i = 0;
                i < NUMBER_DATA_ROWS;
                i++)
            {
                data_rows[i] = data_table.NewRow();
                data_rows[i][0] = i;
                data_rows[i][1] = 0;
                data_rows[i][2] = 0;
                data_table.Rows.Add(data_rows[i]);
            }
            data_rows[0][3] = "X[0] = Y[0] = 65535 for 2 pts Cal";
            data_rows[1][3] = "X[1] = in water 0 flow for 2 pts Cal";
            data_rows[2][3] = "X[2] = Max water flow for 2 pts Cal";
            dgvCalibration.ItemsSource = data_table.DefaultView;
        }
        private void BtnGet_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("getCalibrated:");
            // The read must come first, because processData decodes the buffers it fills and would
            // dereference null without them.
            getCalibrationData();
            processData();
        }

        private void BtnSet_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result;
            MessageBoxButton buttons = MessageBoxButton.YesNo;
            result = MessageBox.Show("Are you sure you want to write data?", "Settings", buttons);
            if (result == MessageBoxResult.Yes)
            {
                Console.WriteLine("Settings:");
                // The grid is copied into the byte buffers first, because setCalibrationData sends
                // only the buffers and never reads the grid.
                updateData();
                setCalibrationData();
            }
            else
            {
                // no, do nothing
            }
            // Runs whether or not the user confirmed.
            Console.WriteLine("setCalibrated:");
        }

        private void getCalibrationData()
        {
            // Retrieve the device handle
            maf = usbDevice.GetUsb();

            // Only the first byte is sent, because each write uses length I2C_CMD_MSG_LEN, which
            // is 1.
            byte[] txData = new byte[3];
            // Set Rx bytes
            maf.Rx_bytes = NUM_RX_CALIBRATE;

            // Prepare sensor to read X[0:14]
            sensor.Command = CMD_CALIBRATE_GET_X0_14;
            txData[I2C_CMD_MSG_IDX] = sensor.Command;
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

            // Set sensor to read X[0:14]
            maf.Write(sensor.Address, txData, I2C_CMD_MSG_LEN);
            // Read assigns a new array to the field rather than filling the old one, which
            // ValidateNewSettings depends on.
            dataX0_14 = maf.Read(sensor.Address);

            // Prepare sensor to read Y[0:14]
            sensor.Command = CMD_CALIBRATE_GET_Y0_14;
            txData[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, txData, I2C_CMD_MSG_LEN);
            dataY0_14 = maf.Read(sensor.Address);
        }
        private void processData()
        {
            for (int i = 0;
                i < NUMBER_DATA_ROWS;
                i++)
            {
                data_rows[i][0] = i;
                // Rebuilds each value from its byte pair; for example bytes 0x34 at 2*i and 0x12
                // at 2*i+1 give 0x1234 = 4660. A reply shorter than 30 bytes throws
                // IndexOutOfRangeException here.
                data_rows[i][1] = (dataX0_14[2 * i + 1] << 8) | dataX0_14[2 * i];
                data_rows[i][2] = (dataY0_14[2 * i + 1] << 8) | dataY0_14[2 * i];
            }
            // Needed because the rows are changed directly and the grid does not redraw on its
            // own.
            dgvCalibration.Items.Refresh();
        }
        private void updateData()
        {
            // Update the byte table with the datagrid data; before any Get it is created zeroed,
            // so untouched grid rows are written as 0.
            if (dataX0_14 == null)
                dataX0_14 = new byte[NUM_RX_CALIBRATE];
            if (dataY0_14 == null)
                dataY0_14 = new byte[NUM_RX_CALIBRATE];
            for (int i = 0;
                i < NUMBER_DATA_ROWS;
                i++)
            {
                // Only the low 16 bits of a cell are kept; for example 70000 (0x11170) is stored
                // as 0x70, 0x11 and reads back as 4464, and -1 is stored as 0xFF, 0xFF and reads
                // back as 65535. A cleared cell holds DBNull, so the int cast throws
                // InvalidCastException.
                dataX0_14[2 * i] = (byte)((int)data_rows[i][1] & 0xFF);    
                dataX0_14[2 * i + 1] = (byte)(((int)data_rows[i][1] & 0xFF00) >> 8);

                dataY0_14[2 * i] = (byte)((int)data_rows[i][2] & 0xFF);    
                dataY0_14[2 * i + 1] = (byte)(((int)data_rows[i][2] & 0xFF00) >> 8);
            }
        }
        private void setCalibrationData()
        {
            // Retrieve the device handle
            maf = usbDevice.GetUsb();

            // Send X[0:15]
            byte[] txData = new byte[NUM_RX_CALIBRATE];

            // Send 0xF0 command
            sensor.Command = Commands.CMD_SETTINGS_MODE;
            // Switches the sensor into settings mode with a one-byte write, then waits 100 ms
            // before the table write.
            txData[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, txData,I2C_CMD_MSG_LEN);
            Thread.Sleep(100);

            // Send X[0:15]
            for (int i = 0; i < (NUM_RX_CALIBRATE - 1); i++)
            {
                // +1 is there to skip over the command byte
                txData[i + 1] = dataX0_14[i];
            }
            sensor.Command = CMD_CALIBRATE_SET_X0_14;
            txData[I2C_CMD_MSG_IDX] = sensor.Command;
            // A length of 31 sends the command byte in txData[0] plus data bytes 0..29, exactly
            // the 15 values; txData[31] is filled but not sent.
            maf.Write(sensor.Address, txData, (NUM_RX_CALIBRATE - 1));
            Thread.Sleep(100);

            // Send 0xF0 command
            sensor.Command = Commands.CMD_SETTINGS_MODE;
            // The sensor is put into settings mode again before the Y table, in the same way as
            // before the X table.
            txData[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, txData,I2C_CMD_MSG_LEN);
            Thread.Sleep(100);

            // Send Y[0:15]
            sensor.Command = CMD_CALIBRATE_SET_Y0_14;
            txData[I2C_CMD_MSG_IDX] = sensor.Command;
            // Overwrites txData[1..31], so none of the X bytes remain in the range that is sent.
            for (int i = 0; i < (NUM_RX_CALIBRATE - 1); i++)
            {
                //txData+1 is there to skip over the command byte
                txData[i + 1] = dataY0_14[i];
            }
            maf.Write(sensor.Address, txData, (NUM_RX_CALIBRATE - 1));
            Thread.Sleep(100);

            // Send exit to normal mode
            sensor.Command = CMD_NORMAL_MODE;
            txData[I2C_CMD_MSG_IDX] = sensor.Command;
            // Returns the sensor to normal mode; no delay follows this last write.
            maf.Write(sensor.Address, txData,I2C_CMD_MSG_LEN);
        }
        private bool ValidateNewSettings()
        {
            // Keeps references to the current arrays; because getCalibrationData assigns new
            // arrays, these still hold the earlier contents for the comparison.
            byte[] origX = dataX0_14;
            byte[] origY = dataY0_14;
            byte[] origY7 = dataY0_7;
            byte[] origY14 = dataY8_14;
            bool isValid = true;

            // Grab new settings from i2c
            getCalibrationData();

            // Compare old vs new settings
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(origX, dataX0_14) ||
                !StructuralComparisons.StructuralEqualityComparer.Equals(origY, dataY0_14))
                isValid = false;

            if (origY7 != dataY0_7 ||
                origY14 != dataY8_14)
                isValid = false;

            return isValid;
        }
    }
}
