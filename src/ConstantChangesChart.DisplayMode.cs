/*
 * Switches the chart control between a sensor display and a generic display when one of two radio
 * buttons is checked. Both handlers first set their mode flag, then do nothing more unless
 * SeriesCollection already exists. Sensor mode gets the USB device, logs the board type, sends a
 * firmware-version read command over I2C and splits the reply into bit fields. Generic mode
 * replaces the four chart series, shows the text labels, hides the vacuum gauge and resets the
 * label captions.
 */
using System;
using LiveCharts;
using LiveCharts.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using LiveCharts.Configurations;
using LibUsbDotNet;
using System.IO.Ports;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace Wpf.CartesianChart.ConstantChanges
{
    public partial class ConstantChangesChart : UserControl, INotifyPropertyChanged
    {
        private void RdoSensorDisplay_Checked(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("RdoSensorDisplay33");
            // The flag is set before the null check, so it stays true even when the chart is not
            // built yet.
            radio_SensorDisplay = true;
            if (SeriesCollection != null)
            {
                // When GetUsb returns null, the device flag is not read and no I2C exchange
                // happens.
                maf = usbDevice.GetUsb();
                if (maf != null)
                {
                    deviceflag = usbDevice.GetDeviceFlag();

                    // Values other than 1 or 0 log nothing, but the firmware read below still
                    // runs.
                    if (deviceflag == 1)
                    {
                        Console.WriteLine("ST board ");
                    }

                    else if (deviceflag == 0)
                    {
                        Console.WriteLine("DL board ");
                    }
                    byte[] buffer = { CMD_FIRMWARE_VER_READ };     // Firmware version read
                    // The command goes to I2C_ADDRESS first, and the following Read takes the
                    // reply from the same address.
                    maf.Write(I2C_ADDRESS, buffer, buffer.Length);

                    byte[] fw = maf.Read(I2C_ADDRESS);

                    // The reply must hold at least three bytes. For example, fw[1]=0x12 and
                    // fw[2]=0x34 give kitVersion 0x1234 (4660) and sensorV 0x12>>2 = 4.
                    int kitVersion = (fw[1] << 8) + fw[2];
                    int sensorV = fw[1] >> 2;
                    // combined fraction
                    int dp13downto12bits = (kitVersion & 0xC0) >> 4;
                    // With kitVersion 0x1234, this gives (0x1234 & 0x3C0)>>8 = 0x200>>8 = 2, and
                    // the next line gives 0x34 = 52.
                    int dp11downto8bits = (kitVersion & 0x3C0) >> 8;
                    int dp7downto2bits = (kitVersion & 0x3F);
                }
            }

        }
        private void RdoGenericDisplay_Checked(object sender, RoutedEventArgs e)
        {
            radio_GenericDisplay = true;
            if (SeriesCollection != null)
            {

                Console.WriteLine("GenericDisplay44");

                // Indexed assignment needs at least four existing series, and each new series
                // starts empty.
                SeriesCollection[0] = CreateLineSeries("Raw First");
                SeriesCollection[1] = CreateLineSeries("Raw Second");
                SeriesCollection[2] = CreateLineSeries("Calibrated First");
                SeriesCollection[3] = CreateLineSeries("Calibrated Second");

                rawbeforecomp.Visibility = Visibility.Visible;
                // Hidden keeps the gauge's layout space, unlike Collapsed.
                VacuumGauge.Visibility = Visibility.Hidden;
                VacuumGaugeBox.Visibility = Visibility.Hidden;
                lblData.Visibility = Visibility.Visible;
                lblTemperature.Visibility = Visibility.Visible;
                TempCompCalibrated.Visibility = Visibility.Visible;
                Temperature.Visibility = Visibility.Visible;
                lblDataMax.Visibility = Visibility.Visible;
                lblDataMin.Visibility = Visibility.Visible;
                lblDataMax1.Visibility = Visibility.Visible;
                lblDataMin1.Visibility = Visibility.Visible;
                RawSecondDataMax.Visibility = Visibility.Visible;
                RawSecondDataMin.Visibility = Visibility.Visible;
                CalibratedDataMax.Visibility = Visibility.Visible;
                CalibratedDataMin.Visibility = Visibility.Visible;
                SecondarydataMax.Visibility = Visibility.Visible;
                SecondarydataMin.Visibility = Visibility.Visible;

                // Captions are rewritten every time this mode is chosen, overwriting any text set
                // elsewhere.
                lblData.Content = "First: ";
                lblTemperature.Content = "Second: ";
                TempCompCalibrated.Content = "First: ";
                Temperature.Content = "Second: ";

                rawbeforecomp.Content = "Secondary: ";
                lblDataMax.Content = "Max: ";
                lblDataMin.Content = "Min: ";
                RawSecondDataMax.Content = "Max: ";
                RawSecondDataMin.Content = "Min: ";
                SecondarydataMax.Content = "Max: ";
                SecondarydataMin.Content = "Min: ";
                lblDataMax1.Content = "Max: ";
                lblDataMin1.Content = "Min: ";
                CalibratedDataMax.Content = "Max: ";
                CalibratedDataMin.Content = "Min: ";

            }
        }

    }
}
