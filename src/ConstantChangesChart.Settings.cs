using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;

using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Wpf;
using System.Threading.Tasks;//多任务
namespace Wpf.CartesianChart.ConstantChanges
{
    public partial class ConstantChangesChart : UserControl,INotifyPropertyChanged
    {
        private void SetAxisLimits(DateTime now)
        {
            // The visible window is 10 seconds wide in ticks, ending 1 second past now, so new
            // points appear a little short of the right edge.
            AxisMax = now.Ticks + TimeSpan.FromSeconds(1).Ticks; // lets force the axis to be 1 second ahead
            AxisMin = now.Ticks - TimeSpan.FromSeconds(9).Ticks; // and 9 seconds behind
        }


        /// <summary>
        /// saves data to csv
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveCsv_click(object sender, RoutedEventArgs e)
        {
            log.SaveCsv();
        }

        /// <summary>
        /// Start Settings Dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Settings_click(object sender, RoutedEventArgs e)
        {
            // open settings dialog
            maf = usbDevice.GetUsb();
            // With no adapter connected, nothing happens and no dialog opens.
            if (maf == null)
            {
            }
            else
            {
               // deviceflag 1 and 0 name the two adapter board types; other values are only left
               // unlogged.
               deviceflag= usbDevice.GetDeviceFlag();
                if (deviceflag == 1)
                {
                    Console.WriteLine("ST board ");
                }
                
                else if (deviceflag == 0)
                {
                    Console.WriteLine("DL board ");
                }
                // The firmware version command is written first and the reply read next on the
                // same address; the header cannot be read without this order.
                var BAO = new byte[1] { CMD_FIRMWARE_VER_READ };
                maf.Write(I2C_ADDRESS, BAO, BAO.Length);
                byte[] result = maf.Read(I2C_ADDRESS);
                int temperaure_data = 0;
                int header_id   = 0;
                int p_data      = 0;
                int e_data      = 0;
                // Reads indexes 0 to 2 of the reply, so Read must return at least three bytes or
                // this throws.
                int sum_all = result[1] + result[2];
                int sum_all_byte = result[0];
                // The three response bytes are accepted only if they sum to zero modulo 256, so
                // result[0] acts as a checksum over result[1] and result[2]; e.g. 0x12 + 0x34 =
                // 0x46 needs result[0] = 0xBA. On a mismatch no model dialog opens.
                if (((sum_all + sum_all_byte) & 0xFF) == 0)
                {


                    // result[1] is the high byte and result[2] the low byte; e.g. 0x12, 0x34 gives
                    // 0x1234.
                    temperaure_data = (result[1]<<8) + result[2];
                    // The model id is the top six bits of result[1], so it ranges 0x00 to 0x3F;
                    // e.g. result[1] = 0x0A gives header_id 0x02.
                    header_id = (result[1]>>2);
                    // p_data and e_data are derived from the combined 16-bit word but are not used
                    // below.
                    p_data = (temperaure_data & 0x00C0)>>4 | ((temperaure_data & 0x03C0)>>8);
                    e_data = (temperaure_data & 0x003F);
                }
                // The generic option skips the header lookup and always opens the plain settings
                // dialog, whatever model was reported.
                if(radio_GenericDisplay==true) {
                    PtcdSettings set = new PtcdSettings();
                    set.Maf = maf;
                    set.Selectedadress = i2caddress.SelectedIndex;
                    set.sensor.Address = I2C_ADDRESS;
                    set.Show();
                }

                else if (((sum_all + sum_all_byte) & 0xFF) != 0)
                {
                    Console.WriteLine("Version read checksum error");
                    MessageBox.Show("The sensor version could not be read.", "Settings");
                }
                else
                switch(header_id)
                {
                        // Each dialog gets the same connection, selected address index and I2C
                        // address before Show, so it talks to the sensor the chart is using.
                        case 0x00:  PtcdSettings5PMF2 set5pmf2 = new PtcdSettings5PMF2();
                                    set5pmf2.Maf = maf;
                                    set5pmf2.Selectedadress = i2caddress.SelectedIndex;
                                    set5pmf2.sensor.Address = I2C_ADDRESS;
                                    set5pmf2.Show();
                                    break;

                                
			            case 0x01:  PtcdSettings2PLF set2plf = new PtcdSettings2PLF();
                                    set2plf.Maf = maf;
                                    set2plf.Selectedadress = i2caddress.SelectedIndex;
                                    set2plf.sensor.Address = I2C_ADDRESS;
                                    set2plf.Show();
                                    break;                   
                                
			            // Id 0x02 covers two models; the PAV4select flag picks which dialog opens,
			            // since the header alone does not tell them apart.
			            case 0x02:  if(PAV4select){
                                    PtcdSettingsPAV4000 setPAV4000 = new PtcdSettingsPAV4000();
                                    setPAV4000.Maf = maf;
                                    setPAV4000.Selectedadress = i2caddress.SelectedIndex;
                                    setPAV4000.sensor.Address = I2C_ADDRESS;
                                    setPAV4000.Show();
                }
                else
                {
                    PtcdSettings3PAV set3pav = new PtcdSettings3PAV();
                    set3pav.Maf = maf;
                    set3pav.Selectedadress = i2caddress.SelectedIndex;
                    set3pav.sensor.Address = I2C_ADDRESS;
                    set3pav.Show();
                }
                                    break;                   
                                
			            case 0x03:  PtcdSettings1PVC set1pvc = new PtcdSettings1PVC();
                                    set1pvc.Maf = maf;
                                    set1pvc.Selectedadress = i2caddress.SelectedIndex;
                                    set1pvc.sensor.Address = I2C_ADDRESS;
                                    set1pvc.Show();
                                    break;                  
                                
                                
			            case 0x04:  PtcdSettings6PAH0 set6pah0 = new PtcdSettings6PAH0();
                                    set6pah0.Maf = maf;
                                    set6pah0.Selectedadress = i2caddress.SelectedIndex;
                                    set6pah0.sensor.Address = I2C_ADDRESS;
                                    set6pah0.Show();
                                    Console.WriteLine("I2C_ADDRESS222 = 0x{0:X02}", I2C_ADDRESS);
                                    break;                   
                                
			            case 0x05:  PtcdSettings setHall = new PtcdSettings();
                                    setHall.Maf = maf;
                                    setHall.Selectedadress = i2caddress.SelectedIndex;
                                    setHall.sensor.Address = I2C_ADDRESS;
                                    setHall.Show();
                                    break;                 
                                
			            case 0x06:  PtcdSettings4PMF8X set4pmf8x = new PtcdSettings4PMF8X();
                                    set4pmf8x.Maf = maf;
                                    set4pmf8x.Selectedadress = i2caddress.SelectedIndex;
                                    set4pmf8x.sensor.Address = I2C_ADDRESS;
                                    set4pmf8x.Show();
                                    break;                   
                                
			            case 0x07:  PtcdSettings set178 = new PtcdSettings();
                                    set178.Maf = maf;
                                    set178.Selectedadress = i2caddress.SelectedIndex;
                                    set178.sensor.Address = I2C_ADDRESS;
                                    set178.Show();
                                    break;    
                                
                                
			            case 0x08:  PtcdSettingsPAV4000 set6pav = new PtcdSettingsPAV4000();
                                    set6pav.Maf = maf;
                                    set6pav.Selectedadress = i2caddress.SelectedIndex;
                                    set6pav.sensor.Address = I2C_ADDRESS;
                                    set6pav.Show();
                                    break;

			            case 0x09:  PtcdSettings set9 = new PtcdSettings();
                                    set9.Maf = maf;
                                    set9.Selectedadress = i2caddress.SelectedIndex;
                                    set9.sensor.Address = I2C_ADDRESS;
                                    set9.Show();
                                    break; 

			            case 0x0A: PtcdSettings4PMF8X set1 = new PtcdSettings4PMF8X();
                                    set1.Maf = maf;
                                    set1.Selectedadress = i2caddress.SelectedIndex;
                                    set1.sensor.Address = I2C_ADDRESS;
                                    set1.Show();
                                    break;

			            case 0x0B:  PtcdSettings4PMF8X set027 = new PtcdSettings4PMF8X();
                                    set027.Maf = maf;
                                    set027.Selectedadress = i2caddress.SelectedIndex;
                                    set027.sensor.Address = I2C_ADDRESS;
                                    set027.Show();
                                    break;

			            case 0x0C:  PtcdSettings set12 = new PtcdSettings();
                                    set12.Maf = maf;
                                    set12.Selectedadress = i2caddress.SelectedIndex;
                                    set12.sensor.Address = I2C_ADDRESS;
                                    set12.Show();
                                    break;

			            // Any id not listed above, including 0x0D to 0x3F, falls back to the plain
			            // settings dialog.
			            default:    PtcdSettings set_default = new PtcdSettings();
                                    set_default.Maf = maf;
                                    set_default.Selectedadress = i2caddress.SelectedIndex;
                                    set_default.sensor.Address = I2C_ADDRESS;
                                    set_default.Show();
                                    break;
                                    
        }

            }
    }

        /// <summary>
        /// Reactive stuff to:
        /// Update Graph
        /// </summary>
        /// <param name="propertyName"></param>
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // Checking for null first means raising with no subscribers does nothing instead of
            // throwing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Button Press
        /// BtnGetData
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnGetData_Click(object sender, RoutedEventArgs e)
        {
            // One button toggles between starting and stopping the stream; IsReading holds the
            // state until the next click.
            IsReading = !IsReading;

            if (IsReading)
            {
                Console.WriteLine("开始读取数据：");
                this.startDataStream();
            }
            else
            {
                Console.WriteLine("停止读取数据：");
                this.stopDataStream();
            }
        }

    }
}
