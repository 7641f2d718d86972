/*
 * Shows a 15-row table of raw (x) and calibrated (y) values in a grid, reads it from a sensor and
 * writes it back through the object returned by UsbComms.Instance.GetUsb(). Get sends two one-byte
 * read commands and then unpacks each reply into 16-bit little-endian pairs in the grid rows. Set
 * copies the grid rows back into the same two byte buffers and sends them after a settings-mode
 * command, then returns the sensor to normal mode. The buffers dataX0_14 and dataY0_14 carry the
 * data between these steps, so each read or write step must follow its fill step.
 */
using System;
using System.Collections;
using System.Windows;
using System.Threading;
using System.Data;
using System.Windows.Controls;

namespace Wpf.CartesianChart.ConstantChanges
{
    public partial class Calibration3PAV : Window
    {

        /// <summary>
        /// Holds whatever GetUsb() returns, reassigned on each transfer; Read, Write and Rx_bytes
        /// are resolved at run time through dynamic dispatch.
        /// </summary>
        private dynamic maf;
        UsbComms usbDevice;
        FtResult status;
        public SensorProtocol sensor;

        private const byte CMD_NORMAL_MODE = 0xf1;
        private const byte CMD_CALIBRATE_SET_X0_14 = 0xe0;
        private const byte CMD_CALIBRATE_SET_Y0_14 = 0xe1;
        private const byte CMD_CALIBRATE_GET_X0_14 = 0xd1;
        private const byte CMD_CALIBRATE_GET_Y0_14 = 0xd2;
        /// <summary>
        /// Raw byte images of the two tables, 2 bytes per row, low byte first; filled by a Get or
        /// by updateData.
        /// </summary>
        private byte[] dataX0_14 = null;
        private byte[] dataY0_14 = null;
        private byte[] dataY0_7 = null;
        private byte[] dataY8_14 = null;
        private string dataNote_14 = null;
        private byte[] datadebug = null;

        public object Maf { get; set; }
        public int Selectedadress { get; set; }
        private UInt16 I2C_ADDRESS1 = 0x50;

        private const int NUMBER_DATA_ROWS = 15;
        
        private const int I2C_CMD_MSG_LEN = 1;
        private const int I2C_CMD_MSG_IDX = 0;
        private const byte NUM_RX_CALIBRATE = 32;

        private const string MSG_VALID = "Calibration successful!";
        private const string MSG_INVALID = "Calibration failed...";
        private const string MSG_CAPTION = "Calibration";
        private const string VNote = "Cooling Time(ms)";

        System.Data.DataColumn dcBlank;
        System.Data.DataColumn dcX;
        System.Data.DataColumn dcY;
        System.Data.DataColumn dcNote;
        System.Data.DataTable data_table;
        System.Data.DataRow[] data_rows;


        /// <summary>
        /// The 15 DataRows are kept in data_rows as well as in the table, so code can index them
        /// directly while the grid, bound to the table's DefaultView, edits the same row objects.
        /// </summary>
        public Calibration3PAV()
        {
            InitializeComponent();
            sensor = new SensorC1();
            usbDevice = UsbComms.Instance;


            dcBlank = new System.Data.DataColumn("Index", typeof(int));
            dcX = new System.Data.DataColumn("Raw(x)", typeof(int));
            dcY = new System.Data.DataColumn("Calibrated(y)", typeof(int));
            dcNote = new System.Data.DataColumn("Note", typeof(string));

            data_table = new System.Data.DataTable();
            data_table.Columns.Add(dcBlank);
            data_table.Columns.Add(dcX);
            data_table.Columns.Add(dcY);
            data_table.Columns.Add(dcNote);

            data_rows = new System.Data.DataRow[NUMBER_DATA_ROWS];

            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                data_rows[i] = data_table.NewRow();
                data_rows[i][0] = i;
                data_rows[i][1] = 0;
                data_rows[i][2] = 0;
                data_table.Rows.Add(data_rows[i]);
            }

            data_rows[0][3] = "No calibration available";

            dgvCalibration.ItemsSource = data_table.DefaultView;

        }


        private void BtnGet_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("getCalibrated:");
            // The read must come first, because processData unpacks the buffers this call fills.
            getCalibrationData();
            processData();
        }


        private void BtnSet_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Are you sure you want to write data?", "Settings", System.Windows.MessageBoxButton.YesNo);

            // Choosing No skips both steps, so no buffer changes and nothing is sent.
            if (result == MessageBoxResult.Yes)
            {
                Console.WriteLine("Settings:");
                // Packs the grid into the buffers before they are sent.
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

            byte[] txbuf = new byte[3];
            // Each following Read is asked for 32 bytes, enough for the 30 bytes of 15 pairs.
            maf.Rx_bytes = NUM_RX_CALIBRATE;

            sensor.Command = CMD_CALIBRATE_GET_X0_14;
            txbuf[I2C_CMD_MSG_IDX] = sensor.Command;

            // Values 0, 1 and 2 pick an address; any other value falls back to 0x50, the same as
            // 0.
            switch (Selectedadress)
            {
                case 0:
                    I2C_ADDRESS1 = 0x50;
                    break;
                case 1:
                    I2C_ADDRESS1 = 0x28;//0x28
                    break;
                case 2:
                    I2C_ADDRESS1 = 0x60;//0x60
                    break;
                default:
                    I2C_ADDRESS1 = 0x50;
                    break;
            }

            // Only the command byte is written; the 3-byte buffer's other bytes are not sent.
            maf.Write(sensor.Address, txbuf, I2C_CMD_MSG_LEN);
            dataX0_14 = maf.Read(sensor.Address);

            sensor.Command = CMD_CALIBRATE_GET_Y0_14;
            txbuf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, txbuf, I2C_CMD_MSG_LEN);
            dataY0_14 = maf.Read(sensor.Address);


        }



        /// <summary>
        /// Each row is rebuilt from bytes 2i and 2i+1. For example, 0x34 at 2i and 0x12 at 2i+1
        /// give 0x1234 = 4660. Both buffers must hold at least 30 bytes, so a Get has to succeed
        /// first.
        /// </summary>
        private void processData()
        {
            
            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                data_rows[i][0] = i;
                data_rows[i][1] = (dataX0_14[2 * i + 1] << 8) | dataX0_14[2 * i];
                data_rows[i][2] = (dataY0_14[2 * i + 1] << 8) | dataY0_14[2 * i];
            }
            data_rows[0][3] = "";


            // The DataRows are changed in place, so the view is refreshed to show the new values.
            dgvCalibration.Items.Refresh();
        }


        private void updateData()
        {
            // This overwrites the buffers filled by the last Get. Before any Get they are created
            // zeroed, so untouched grid rows are written as 0.
            if (dataX0_14 == null)
                dataX0_14 = new byte[NUM_RX_CALIBRATE];
            if (dataY0_14 == null)
                dataY0_14 = new byte[NUM_RX_CALIBRATE];
            // Each cell is cut to 16 bits. For example, 70000 (0x11170) becomes low 0x70 and high
            // 0x11, so 4464 is what the sensor receives.
            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                dataX0_14[2 * i] = (byte)(((int)data_rows[i][1]) & 0xFF);
                dataX0_14[2 * i + 1] = (byte)((((int)data_rows[i][1]) & 0xFF00) >> 8);
                dataY0_14[2 * i] = (byte)(((int)data_rows[i][2]) & 0xFF);
                dataY0_14[2 * i + 1] = (byte)((((int)data_rows[i][2]) & 0xFF00) >> 8);
            }
        }



        private void setCalibrationData()
        {
            maf = usbDevice.GetUsb();
            byte[] txbuf = new byte[NUM_RX_CALIBRATE];


            // Each set command is preceded by its own settings-mode command. Only byte 0 of txbuf
            // is sent here, and the writes pause 100 ms from one to the next.
            sensor.Command = Commands.CMD_SETTINGS_MODE;
            txbuf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, txbuf, I2C_CMD_MSG_LEN);
            Thread.Sleep(100);

            // Data
            for (int i = 0; i < NUM_RX_CALIBRATE - 1; i++)
            {
                txbuf[i + 1] = dataX0_14[i];
            }
            sensor.Command = CMD_CALIBRATE_SET_X0_14;
            txbuf[I2C_CMD_MSG_IDX] = sensor.Command;
            // A count of 31 sends the command byte plus the 30 data bytes of the 15 rows.
            maf.Write(sensor.Address, txbuf, NUM_RX_CALIBRATE - 1);
            Thread.Sleep(100);

            sensor.Command = Commands.CMD_SETTINGS_MODE;
            txbuf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, txbuf, I2C_CMD_MSG_LEN);
            Thread.Sleep(100);

            sensor.Command = CMD_CALIBRATE_SET_Y0_14;
            txbuf[I2C_CMD_MSG_IDX] = sensor.Command;
            // txbuf is reused as it stands, and this loop overwrites every byte after the command
            // with Y data.
            for (int i = 0; i < NUM_RX_CALIBRATE - 1; i++)
            {
                txbuf[i + 1] = dataY0_14[i];
            }
            maf.Write(sensor.Address, txbuf, NUM_RX_CALIBRATE - 1);
            Thread.Sleep(100);

            // The final one-byte command sends the sensor back to normal mode after both tables
            // are written.
            sensor.Command = CMD_NORMAL_MODE;
            txbuf[I2C_CMD_MSG_IDX] = sensor.Command;
            maf.Write(sensor.Address, txbuf, I2C_CMD_MSG_LEN);


        }


        /// <summary>
        /// Returns true only if a fresh read gives the same tables as the buffers held before. The
        /// old array references are saved first because getCalibrationData replaces the fields.
        /// </summary>
        private bool ValidateNewSettings()
        {
            byte[] oldX0_14 = dataX0_14;
            byte[] oldY0_14 = dataY0_14;
            byte[] oldY0_7 = dataY0_7;
            byte[] oldY8_14 = dataY8_14;
            bool valid = true;

            getCalibrationData();
            // The tables are compared by content, since the read returns new arrays.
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
