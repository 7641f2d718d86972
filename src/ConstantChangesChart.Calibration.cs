/*
 * Drives the sensor side of the chart control: it stops data streaming, reads the sensor's version
 * to choose and open a calibration window, reads secondary and calibration values over I2C, and
 * builds empty chart series. Every device exchange follows the same order: one command byte is
 * written with maf.Write, then the reply is taken with maf.Read. The version and secondary reads
 * address I2C_ADDRESS, while the calibration read uses sensor.Address. State passes between the
 * methods through fields of the partial class, such as maf, which BtnCalibrate_Click sets from
 * usbDevice.GetUsb(), and the raw reply arrays and Data values.
 */
using System;
using System.ComponentModel;
using Microsoft.CSharp.RuntimeBinder;
using System.Windows;
using System.Windows.Controls;

using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace Wpf.CartesianChart.ConstantChanges
{
    public partial class ConstantChangesChart : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Stops the logger first, then hands the control updates to the Dispatcher. WPF controls
        /// may only be changed on the thread that owns them, and BeginInvoke queues the delegate
        /// and returns without waiting, so the button text and re-enabled settings appear only when
        /// the UI thread runs it.
        /// </summary>
        private void stopDataStream()
        {
            log.StopLogging();
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                btnGetData.Content = "Get Data";
                rdoRaw.IsEnabled = true;
                Resolution1Micron.IsEnabled = true;
                Resolution1in10Micron.IsEnabled = true;
                GenericDisplay.IsEnabled = true;
                SensorDisplay.IsEnabled = true;
                txtSamplePeriod.IsEnabled = true;
                txtAutoSave.IsEnabled = true;
            }));
        }

        /// <summary>
        /// Only raises radio_show_msg; nothing in this file lowers it again, so once the button is
        /// checked the flag stays set.
        /// </summary>
        private void RdoCalibrated_Checked(object sender, RoutedEventArgs e)
        {
            radio_show_msg = true;
        }

        /// <summary>
        /// Opens the calibration window that suits the connected sensor. It fetches the USB handle,
        /// sends the firmware-version command, checks the three-byte reply and then picks a window
        /// class from the sensor type, unless the generic display is selected. With no device the
        /// handler returns without any message.
        /// </summary>
        private void BtnCalibrate_Click(object sender, RoutedEventArgs e)
        {
            maf = usbDevice.GetUsb();
            if (maf == null)
            {
                return;
            }
            // The board flag only chooses a console line; values other than 0 and 1 print nothing,
            // and the steps below are the same for every board.
            deviceflag = usbDevice.GetDeviceFlag();
            if (deviceflag == 1)
            {
                Console.WriteLine("ST board ");
            }
            else if (deviceflag == 0)
            {
                Console.WriteLine("DL board ");
            }

            // The request is a single command byte, and the reply is read at once from the same
            // address; the code below indexes bytes 0 to 2 of it.
            byte[] write_buf1 = { CMD_FIRMWARE_VER_READ };//version
            maf.Write(I2C_ADDRESS, write_buf1, write_buf1.Length);
            byte[] version_read_buf = maf.Read(I2C_ADDRESS);

            {
                int kitVersion = 0;
                int sensorV = 0;
                int sensorFamilyVersion = 0;
                int firmwareMinorVersion = 0;

                // The version reply is three bytes: byte 0 is a checksum over bytes 1 and 2, which
                // carry the version word. The fields are decoded only when the checksum test below
                // passes.
                // Byte 0 is chosen so that all three bytes sum to zero modulo 256. For example,
                // bytes 1 and 2 of 0x12 and 0x34 sum to 0x46, so byte 0 must be 0xBA, and 0x46 +
                // 0xBA = 0x100, which masks to 0.
                int checksum = (version_read_buf[0] + version_read_buf[1] + version_read_buf[2]) & MASK_LOW_BYTE;

                // On a checksum failure all fields stay 0, and no family window opens.
                if (checksum == 0)
                {
                    // Byte 1 is the high half and byte 2 the low half, so bytes 0x12 and 0x34 give
                    // kitVersion 0x1234, and the sensor type below becomes 0x12 >> 2 = 4.
                    kitVersion = (version_read_buf[1] << 8) | version_read_buf[2];
                    // The sensor type is the top six bits of byte 1, giving a range of 0 to 63.
                    // Values above 12 fall through to the generic Calibration window.
                    sensorV = version_read_buf[1] >> 2;
                    // The family version is assembled from two separate bit groups of the 16-bit
                    // word. For example, for 0x1234, (0x34 & 0xC0) >> 4 = 0 and (0x200 >> 8) = 2,
                    // so sensorFamilyVersion = 2.
                    sensorFamilyVersion = ((kitVersion & 0xC0) >> 4) | ((kitVersion & 0x3c0) >> 8);
                    // The minor version is the low six bits of the word. For 0x1234 this gives
                    // 0x34 & 0x3F = 0x34.
                    firmwareMinorVersion = (kitVersion & 0x3f);
                }

                // With the generic display chosen, the plain Calibration window opens whatever the
                // reply held, so neither the checksum nor the sensor type is consulted.
                if (radio_GenericDisplay)
                {
                    // Every branch wires its window the same way: the shared device handle, the
                    // index selected in the i2caddress list (-1 when nothing is selected),
                    // I2C_ADDRESS as the sensor address, then Show. Show opens the window without
                    // blocking, so the handler returns at once and repeated clicks open further
                    // windows.
                    Calibration calibrationWindow = new Calibration();
                    calibrationWindow.Maf = maf;
                    calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                    calibrationWindow.sensor.Address = I2C_ADDRESS;
                    calibrationWindow.Show();
                }
                else
                {
                    // In sensor mode a failed checksum shows a message and opens no window.
                    if (checksum != 0)
                    {
                        Console.WriteLine("Version read checksum error");
                        MessageBox.Show("The sensor version could not be read.", "Calibration");
                    }
                    else if (sensorV == PRODUCT_NUM_PMF)
                    {
                        Calibration5PMF2 calibrationWindow = new Calibration5PMF2();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }
                    else if (sensorV == PRODUCT_NUM_PLF)
                    {
                        Calibration2PLF calibrationWindow = new Calibration2PLF();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }
                    else if (sensorV == PRODUCT_NUM_PAV)
                    {
                        // Type 2 maps to two different windows, and the PAV4select flag decides
                        // which one opens. Type 8 always opens CalibrationPAV4000.
                        if (PAV4select)
                        {
                            CalibrationPAV4000 calibrationWindow = new CalibrationPAV4000();
                            calibrationWindow.Maf = maf;
                            calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                            calibrationWindow.sensor.Address = I2C_ADDRESS;
                            calibrationWindow.Show();
                        }
                        else
                        {
                            Calibration3PAV calibrationWindow = new Calibration3PAV();
                            calibrationWindow.Maf = maf;
                            calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                            calibrationWindow.sensor.Address = I2C_ADDRESS;
                            calibrationWindow.Show();
                        }
                    }
                    else if (sensorV == PRODUCT_NUM_PVC)
                    {
                        Calibration1PVC calibrationWindow = new Calibration1PVC();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }
                    else if (sensorV == PRODUCT_NUM_PAH)
                    {
                        Calibration6PAH0 calibrationWindow = new Calibration6PAH0();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                        // Logs the address handed to the PAH window as two upper-case hex digits.
                        Console.WriteLine("I2C_ADDRESS111 = 0x{0:X02}", I2C_ADDRESS);
                    }
                    else if (sensorV == PRODUCT_NUM_PCD1)
                    {
                        // The PCD1, PGM, PHH and PGS types share the plain Calibration window, as
                        // does any type matched by no branch.
                        Calibration calibrationWindow = new Calibration();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }
                    else if (sensorV == PRODUCT_NUM_PMF83)
                    {
                        // PMF83, PMF86 and PMF81 all open the same Calibration4PMF8X window.
                        Calibration4PMF8X calibrationWindow = new Calibration4PMF8X();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }
                    else if (sensorV == PRODUCT_NUM_PGM)
                    {
                        Calibration calibrationWindow = new Calibration();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }
                    else if (sensorV == PRODUCT_NUM_PAV4)
                    {
                        CalibrationPAV4000 calibrationWindow = new CalibrationPAV4000();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }

                    else if (sensorV == PRODUCT_NUM_PHH)
                    {
                        Calibration calibrationWindow = new Calibration();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }
                    else if (sensorV == PRODUCT_NUM_PMF86)
                    {
                        Calibration4PMF8X calibrationWindow = new Calibration4PMF8X();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }
                    else if (sensorV == PRODUCT_NUM_PMF81)
                    {
                        Calibration4PMF8X calibrationWindow = new Calibration4PMF8X();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }
                    else if (sensorV == PRODUCT_NUM_PGS)
                    {
                        Calibration calibrationWindow = new Calibration();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }
                    else
                    {
                        Calibration calibrationWindow = new Calibration();
                        calibrationWindow.Maf = maf;
                        calibrationWindow.Selectedadress = i2caddress.SelectedIndex;

                        calibrationWindow.sensor.Address = I2C_ADDRESS;
                        calibrationWindow.Show();
                    }
                }
            }

        }
        /// <summary>
        /// Reads one 16-bit value with the secondary-read command and returns it. The value is
        /// returned whether or not the checksum matches; a match only adds a label line before the
        /// byte dump.
        /// </summary>
        private int ReadSecondaryData()
        {
            byte[] buffer = new byte[3];
            sensor.Command = CMD_SECONDARY_READ;   //0xD6
            buffer[0] = sensor.Command;

            // Only the first byte of the three-byte buffer is sent; the array is then replaced by
            // the reply, so its length after the read is whatever maf.Read returns.
            maf.Write(I2C_ADDRESS, buffer, 1);
            buffer = maf.Read(I2C_ADDRESS);

            // This is the same sum-to-zero rule as the version reply, written as a subtraction.
            // For data bytes 0x12 and 0x34 the sum is 0x46, and 0xFF - 0x46 + 1 = 0xBA, which must
            // equal byte 0.
            int Checksum_1st = (MASK_LOW_BYTE - (buffer[2] + buffer[1]) + 1) & MASK_LOW_BYTE;
            // Byte 1 is the high byte here, so 0x12 and 0x34 give 0x1234.
            int rawbeforecomp_data = (buffer[1] << 8) | buffer[2];
            if (Checksum_1st == buffer[0])
            {
                Console.WriteLine("rawbeforecomp：");
            }
            Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} ", buffer[0], buffer[1], buffer[2]);
            return rawbeforecomp_data;
        }
        /// <summary>
        /// Sends the two calibration read commands in turn and decodes 16-bit values from their
        /// replies into DataX0, DataX1 and DataY1, keeping the raw replies in dataX0_14 and
        /// dataY0_14. Both reads depend on the receive length being set first.
        /// </summary>
        private void getCalibrationDataY1()
        {
            byte[] writeBytes = new byte[3];

            // The receive length is set to 32 before reading, because the calibration replies
            // are longer than the 3-byte data frames. It stays set after this method returns.
            maf.Rx_bytes = Commands.CMD_CALIBRATE_GET_X_LENGTH;

            sensor.Command = Commands.CMD_CALIBRATE_GET_X0_14;
            writeBytes[0] = sensor.Command;
            maf.Write(sensor.Address, writeBytes, 1);
            dataX0_14 = maf.Read(sensor.Address);

            // These replies put the low byte first, unlike the version and secondary reads: bytes
            // 0x34 then 0x12 give 0x1234.
            DataX0 = ((dataX0_14[1] << 8) | dataX0_14[0]);
            DataX1 = ((dataX0_14[3] << 8) | dataX0_14[2]);

            sensor.Command = Commands.CMD_CALIBRATE_GET_Y0_14;
            writeBytes[0] = sensor.Command;
            maf.Write(sensor.Address, writeBytes, 1);
            dataY0_14 = maf.Read(sensor.Address);

            // Only bytes 2 and 3 of the Y reply are decoded; the rest stays available in
            // dataY0_14.
            DataY1 = ((dataY0_14[3] << 8) | dataY0_14[2]);
        }
        /// <summary>
        /// Builds an empty line series for the chart. A null PointGeometry draws no marker at each
        /// point, LineSmoothness 1 is the most curved setting, and the transparent fill leaves the
        /// area under the line unshaded. Each call gets its own new ChartValues collection, so
        /// series never share data.
        /// </summary>
        private LiveCharts.Wpf.LineSeries CreateLineSeries(string title = "")
        {
            return new LiveCharts.Wpf.LineSeries
            {
                Title = title,
                PointGeometry = null,
                LineSmoothness = 1,
                StrokeThickness = 1,
                Fill = System.Windows.Media.Brushes.Transparent,
                Values = new LiveCharts.ChartValues<MeasureModel>()
            };
        }
    }
}
