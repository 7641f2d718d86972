using System;
using System.Collections;
using System.Windows;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for Calibration1PVC.xaml
    /// </summary>
    public partial class Calibration1PVC
    {
        public object Maf { get; set; }
        private dynamic maf;
        public int Selectedadress { get; set; }
        private UsbComms usbDevice;
        private FtResult status;
        private byte[] dataX0_14 = null;
        private byte[] dataY0_14 = null;
        private byte[] dataY0_7 = null;
        private byte[] dataY8_14 = null;
        private string dataNote_14 = null;
        private byte[] datadebug = null;
        private ushort I2C_ADDRESS1 = 0x50;
        public SensorProtocol sensor;

        private const byte CMD_NORMAL_MODE = 0xF1;
        private const byte CMD_CALIBRATE_SET_X0_14 = 0xE0;
        private const byte CMD_CALIBRATE_SET_Y0_14 = 0xE1;
        private const byte CMD_CALIBRATE_GET_X0_14 = 0xD1;
        private const byte CMD_CALIBRATE_GET_Y0_14 = 0xD2;

        private const int NUMBER_DATA_ROWS = 15;
        private const int I2C_CMD_MSG_LEN = 1;                      // 1 byte buffer for I2C burst writes/reads
        private const int I2C_CMD_MSG_IDX = 0;                      // index to write command to in buffer
        private const byte NUM_RX_CALIBRATE = 32;

        private const string MSG_VALID = "Calibration successful!";
        private const string MSG_INVALID = "Calibration failed...";
        private const string MSG_CAPTION = "Calibration";

        private const string VNote = "Cooling Time(ms)";
        private System.Data.DataColumn dcBlank;
        private System.Data.DataColumn dcX;
        private System.Data.DataColumn dcY;
        private System.Data.DataColumn dcNote;

        private System.Data.DataTable data_table;
        private System.Data.DataRow[] data_rows;


        public Calibration1PVC()
        {
            InitializeComponent();

            usbDevice = UsbComms.Instance;

            sensor = new SensorC1();


            dcBlank = new System.Data.DataColumn("Index", typeof(Int32));
            dcX = new System.Data.DataColumn("Raw(x)", typeof(Int32));
            dcY = new System.Data.DataColumn("Calibrated(y)", typeof(Int32));
            dcNote = new System.Data.DataColumn("Note", typeof(string));


            data_table = new System.Data.DataTable();
            data_table.Columns.Add(dcBlank);
            data_table.Columns.Add(dcX);
            data_table.Columns.Add(dcY);
            data_table.Columns.Add(dcNote);

            // The rows are kept in an array so processData() and updateData() can address them by
            // index. Index i matches table entry i on the sensor.
            data_rows = new System.Data.DataRow[NUMBER_DATA_ROWS];

            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                data_rows[i] = data_table.NewRow();

                // The index column is filled here and again on every Get. Editing it has no effect
                // on what is written.
                data_rows[i][0] = i;
                data_rows[i][1] = 0;
                data_rows[i][2] = 0;

                data_table.Rows.Add(data_rows[i]);
            }

            // Rows 11 to 14 hold the cooling time and the temperature compensation constants
            // rather than calibration points. They are read and written the same way as the other
            // rows.
            data_rows[11][3] = "Y[11] = Cooling Time (ms)";
            data_rows[12][3] = "Temp Comp Constant";
            data_rows[13][3] = "Temp Comp Constant";
            data_rows[14][3] = "Temp Comp Constant";

            dgvCalibration.ItemsSource = data_table.DefaultView;

        }

        //---get calibrated data
        private void BtnGet_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Console.WriteLine("getCalibrated:");
            getCalibrationData();
            processData();
        }

        //---set calibrated data
        private void BtnSet_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MessageBoxResult result;
            MessageBoxButton button = MessageBoxButton.YesNo;

            result = MessageBox.Show("Are you sure you want to write data?", "Settings", button);



            // Nothing is written to the sensor unless the user answers Yes.
            if (result == MessageBoxResult.Yes)
            {
                Console.WriteLine("Settings:");
                // The grid values must be copied into the byte arrays before setCalibrationData()
                // sends those arrays.
                updateData();
                setCalibrationData();
            }

            Console.WriteLine("setCalibrated:");

        }

        //---sends i2c commands to sensor to receive calibration data
        private void getCalibrationData()
        {
            // The device handle is fetched again on every call rather than kept from construction.
            maf = usbDevice.GetUsb();
            byte[] i2c_cmd_msg = new byte[3];

            //---get 15 cooling constants
            maf.Rx_bytes = NUM_RX_CALIBRATE;                                               // rx 32 bytes from sensor        

            sensor.Command = CMD_CALIBRATE_GET_X0_14;
            i2c_cmd_msg[I2C_CMD_MSG_IDX] = sensor.Command;                                  // first data byte is command

            //---set the address based on selected value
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


            // The command byte alone is written, then the reply is read back from the same
            // address.
            maf.Write(sensor.Address, i2c_cmd_msg, I2C_CMD_MSG_LEN);                                          // send command to sensor
            dataX0_14 = maf.Read(sensor.Address);

            //---get 15 raw constants
            sensor.Command = CMD_CALIBRATE_GET_Y0_14;
            i2c_cmd_msg[I2C_CMD_MSG_IDX] = sensor.Command;                                  // first data byte is command
            maf.Write(sensor.Address, i2c_cmd_msg, I2C_CMD_MSG_LEN);                                          // send command to sensor
            dataY0_14 = maf.Read(sensor.Address);

        }

        //---display retrieved table values into datagrid
        private void processData()
        {

            for (int i = 0; i < NUMBER_DATA_ROWS; i++)
            {
                data_rows[i][0] = i;
                // Each value is a 16-bit little-endian pair, low byte first. Bytes 0x34 then 0x12
                // at positions 2i and 2i+1 give 0x1234 = 4660. Fifteen rows use bytes 0 to 29, so
                // both reads must return at least 30 bytes.
                data_rows[i][1] = (dataX0_14[(2 * i) + 1] << 8) | (dataX0_14[(2 * i)]);
                data_rows[i][2] = (dataY0_14[(2 * i) + 1] << 8) | (dataY0_14[(2 * i)]);
            }

            // The rows are changed in place, so the grid must be told to redraw them.
            dgvCalibration.Items.Refresh();
        }

        //---edits original tale data from edited values from datagrid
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
                // This is the reverse of the split in processData(). Only the low 16 bits survive.
                // For example, 70000 (0x11170) is stored as 0x70, 0x11 and reads back as 4464, and
                // -1 reads back as 65535. An emptied cell holds DBNull, and the (Int32) cast then
                // throws.
                dataX0_14[(2 * i)] = (byte)((Int32)data_rows[i][1] & 0x00ff);
                dataX0_14[(2 * i) + 1] = (byte)(((Int32)data_rows[i][1] & 0xff00) >> 8);

                dataY0_14[(2 * i)] = (byte)((Int32)data_rows[i][2] & 0x00ff);
                dataY0_14[(2 * i) + 1] = (byte)(((Int32)data_rows[i][2] & 0xff00) >> 8);
            }

        }

        //---send i2c commands to sensor to update lookup table of user input values 
        private void setCalibrationData()
        {
            maf = usbDevice.GetUsb();

            //---setup buffer to save calibration
            byte[] i2cWriteBytes = new byte[NUM_RX_CALIBRATE];
            // 0xF0 is sent on its own before the table writes. Keep it first.
            sensor.Command = Commands.CMD_SETTINGS_MODE;      // 0xF0
            i2cWriteBytes[I2C_CMD_MSG_IDX] = sensor.Command;  // first data byte is command
            maf.Write(sensor.Address, i2cWriteBytes, I2C_CMD_MSG_LEN); // send ee command to eeprom

            // There is a fixed 100 ms pause between commands to the sensor. Keep this spacing when
            // reordering the writes.
            System.Threading.Thread.Sleep(100);

            //---write 15 x constants
            for (int i = 0; i < 31; i++)      // fill buffer with x constants
                i2cWriteBytes[i + 1] = dataX0_14[i];

            sensor.Command = CMD_CALIBRATE_SET_X0_14;                 // 0xE0
            i2cWriteBytes[I2C_CMD_MSG_IDX] = sensor.Command;  // first data byte is command
            maf.Write(sensor.Address, i2cWriteBytes, 31);           // send x constants to eeprom

            System.Threading.Thread.Sleep(100);

            sensor.Command = Commands.CMD_SETTINGS_MODE;      // 0xF0
            i2cWriteBytes[I2C_CMD_MSG_IDX] = sensor.Command;  // first data byte is command
            maf.Write(sensor.Address, i2cWriteBytes, I2C_CMD_MSG_LEN); // send ee command to eeprom

            System.Threading.Thread.Sleep(100);

            //---write 15 y constants
            sensor.Command = CMD_CALIBRATE_SET_Y0_14;                 // 0xE1
            i2cWriteBytes[I2C_CMD_MSG_IDX] = sensor.Command;  // first data byte is command

            for (int i = 0; i < 31; i++)        // fill buffer with y constants
                i2cWriteBytes[i + 1] = dataY0_14[i];

            maf.Write(sensor.Address, i2cWriteBytes, 31);           // send y constants to eeprom
            System.Threading.Thread.Sleep(100);

            // After the tables are written, the sensor is returned to normal mode with a one-byte
            // command.
            sensor.Command = CMD_NORMAL_MODE;                 // 0xF1
            i2cWriteBytes[I2C_CMD_MSG_IDX] = sensor.Command;  // first data byte is command
            maf.Write(sensor.Address, i2cWriteBytes, I2C_CMD_MSG_LEN); // send normal mode command
        }

        //---makes sure that new calibration values have been properly saved/uploaded
        private bool ValidateNewSettings()
        {
            // These hold the arrays from before the re-read, so that they can be compared once
            // getCalibrationData() has replaced the fields.
            byte[] tempX0_14 = dataX0_14;
            byte[] tempY0_14 = dataY0_14;
            byte[] tempY0_7 = dataY0_7;
            byte[] tempY8_14 = dataY8_14;
            bool complete = true;

            getCalibrationData();
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(tempX0_14, dataX0_14) || !StructuralComparisons.StructuralEqualityComparer.Equals(tempY0_14, dataY0_14))
            {
                complete = false;
            }


            if ((tempY0_7 != dataY0_7) || (tempY8_14 != dataY8_14))
            {
                complete = false;
            }
            return complete;
        }

    }
}
