/*
 * Handles the chart control's toolbar actions: saving the log to CSV, starting and stopping the
 * data stream, moving the time axis window, raising property-change notifications and opening a
 * sensor settings window. Settings_click is the longest path. It gets the USB bridge from
 * usbDevice, sends CMD_FIRMWARE_VER_READ to I2C_ADDRESS, checks the three-byte reply and picks a
 * settings window from the model id in that reply. Every window it opens gets the same bridge, the
 * selected index of the i2caddress list and I2C_ADDRESS before Show is called.
 */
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
        /// <summary>
        /// Sets a ten-second window in DateTime ticks that ends one second after now. One second is
        /// 10,000,000 ticks, so a now of T gives AxisMin = T - 90,000,000 and AxisMax = T +
        /// 10,000,000, and the span is always 100,000,000 ticks.
        /// </summary>
        private void SetAxisLimits(DateTime now)
        {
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
            // The log object does all the file writing; this handler adds no path choice or error
            // handling of its own.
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
            // When usbDevice returns no bridge, the handler does nothing else: no version read, no
            // window and no message.
            if (maf == null)
            {
            }
            else
            {
               // The board flag only chooses a console trace. Values other than 1 and 0 log
               // nothing, and the flag has no effect on which window opens.
               deviceflag= usbDevice.GetDeviceFlag();
                if (deviceflag == 1)
                {
                    Console.WriteLine("ST board ");
                }
                
                else if (deviceflag == 0)
                {
                    Console.WriteLine("DL board ");
                }
                // The version query is a one-byte command write, followed at once by a read from
                // the same I2C_ADDRESS.
                var write_buf = new byte[1] { CMD_FIRMWARE_VER_READ };
                maf.Write(I2C_ADDRESS, write_buf, write_buf.Length);
                byte[] result = maf.Read(I2C_ADDRESS);
                // These keep their zero values when the checksum fails. The switch on sensorV is
                // reached only after the checksum has passed, so a zero from a failed read never
                // selects a window.
                int kitVersion = 0;
                int sensorV = 0;
                int sensorFamilyVersion = 0;
                int firmwareMinorVersion = 0;
                // Reads indexes 0 to 2 of the reply, so Read must return at least three bytes or
                // this throws.
                // The three response bytes are accepted only if they sum to zero modulo 256, so
                // result[0] acts as a checksum over result[1] and result[2]; e.g. 0x12 + 0x34 =
                // 0x46 needs result[0] = 0xBA. On a mismatch no model dialog opens.
                if (((result[0] + result[1] + result[2]) & 0xFF) == 0)
                {


                    // The two payload bytes form a big-endian 16-bit word; for example, result[1]
                    // = 0x0A and result[2] = 0x41 give 0x0A00 + 0x41 = 0x0A41.
                    kitVersion = (result[1]<<8) + result[2];
                    // The model id is the top six bits of result[1], so it ranges 0x00 to 0x3F;
                    // e.g. result[1] = 0x0A gives sensorV 0x02.
                    sensorV = (result[1]>>2);
                    // sensorFamilyVersion and firmwareMinorVersion are derived from the combined
                    // 16-bit word but are not used below.
                    sensorFamilyVersion = (kitVersion & 0x00C0)>>4 | ((kitVersion & 0x03C0)>>8);
                    firmwareMinorVersion = (kitVersion & 0x003F);
                }
                // The generic display option overrides everything below it. The plain PtcdSettings
                // window opens even when the version checksum failed, and the model id is ignored.
                if(radio_GenericDisplay==true) {
                    PtcdSettings set = new PtcdSettings();
                    set.Maf = maf;
                    // Selectedadress receives the list's selected index, not an address value; the
                    // address itself is written into sensor.Address on the next line.
                    set.Selectedadress = i2caddress.SelectedIndex;
                    set.sensor.Address = I2C_ADDRESS;
                    set.Show();
                }

                else if (((result[0] + result[1] + result[2]) & 0xFF) != 0)
                {
                    // This branch runs only when the generic option is off and the checksum
                    // failed; the user is told, and no window opens.
                    Console.WriteLine("Version read checksum error");
                    MessageBox.Show("The sensor version could not be read.", "Settings");
                }
                else
                switch(sensorV)
                {
                        // Each case builds a window for that model and gives it the same three
                        // values (bridge, list index and I2C_ADDRESS) before calling Show.
                        case PRODUCT_NUM_PMF:  PtcdSettings5PMF2 set5pmf2 = new PtcdSettings5PMF2();
                                    set5pmf2.Maf = maf;
                                    set5pmf2.Selectedadress = i2caddress.SelectedIndex;
                                    set5pmf2.sensor.Address = I2C_ADDRESS;
                                    set5pmf2.Show();
                                    break;

                                
			            case PRODUCT_NUM_PLF:  PtcdSettings2PLF set2plf = new PtcdSettings2PLF();
                                    set2plf.Maf = maf;
                                    set2plf.Selectedadress = i2caddress.SelectedIndex;
                                    set2plf.sensor.Address = I2C_ADDRESS;
                                    set2plf.Show();
                                    break;                   
                                
			            // This model id maps to two windows. PAV4select chooses between the
			            // PAV4000 window and the 3PAV one, while PRODUCT_NUM_PAV4 further down
			            // opens the PAV4000 window without checking the flag.
			            case PRODUCT_NUM_PAV:  if(PAV4select){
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
                                
			            case PRODUCT_NUM_PVC:  PtcdSettings1PVC set1pvc = new PtcdSettings1PVC();
                                    set1pvc.Maf = maf;
                                    set1pvc.Selectedadress = i2caddress.SelectedIndex;
                                    set1pvc.sensor.Address = I2C_ADDRESS;
                                    set1pvc.Show();
                                    break;                  
                                
                                
			            case PRODUCT_NUM_PAH:  PtcdSettings6PAH0 set6pah0 = new PtcdSettings6PAH0();
                                    set6pah0.Maf = maf;
                                    set6pah0.Selectedadress = i2caddress.SelectedIndex;
                                    set6pah0.sensor.Address = I2C_ADDRESS;
                                    set6pah0.Show();
                                    Console.WriteLine("I2C_ADDRESS222 = 0x{0:X02}", I2C_ADDRESS);
                                    break;                   
                                
			            // This id, PRODUCT_NUM_PGM, PRODUCT_NUM_PHH, PRODUCT_NUM_PGS and the
			            // default case all use the plain PtcdSettings window, which is also the
			            // one the generic option opens.
			            case PRODUCT_NUM_PCD1:  PtcdSettings setHall = new PtcdSettings();
                                    setHall.Maf = maf;
                                    setHall.Selectedadress = i2caddress.SelectedIndex;
                                    setHall.sensor.Address = I2C_ADDRESS;
                                    setHall.Show();
                                    break;                 
                                
			            case PRODUCT_NUM_PMF83:  PtcdSettings4PMF8X set4pmf8x = new PtcdSettings4PMF8X();
                                    set4pmf8x.Maf = maf;
                                    set4pmf8x.Selectedadress = i2caddress.SelectedIndex;
                                    set4pmf8x.sensor.Address = I2C_ADDRESS;
                                    set4pmf8x.Show();
                                    break;                   
                                
			            case PRODUCT_NUM_PGM:  PtcdSettings setPgm = new PtcdSettings();
                                    setPgm.Maf = maf;
                                    setPgm.Selectedadress = i2caddress.SelectedIndex;
                                    setPgm.sensor.Address = I2C_ADDRESS;
                                    setPgm.Show();
                                    break;    
                                
                                
			            case PRODUCT_NUM_PAV4:  PtcdSettingsPAV4000 setPav4 = new PtcdSettingsPAV4000();
                                    setPav4.Maf = maf;
                                    setPav4.Selectedadress = i2caddress.SelectedIndex;
                                    setPav4.sensor.Address = I2C_ADDRESS;
                                    setPav4.Show();
                                    break;

			            case PRODUCT_NUM_PHH:  PtcdSettings setPhh = new PtcdSettings();
                                    setPhh.Maf = maf;
                                    setPhh.Selectedadress = i2caddress.SelectedIndex;
                                    setPhh.sensor.Address = I2C_ADDRESS;
                                    setPhh.Show();
                                    break; 

			            // PRODUCT_NUM_PMF83, PRODUCT_NUM_PMF86 and PRODUCT_NUM_PMF81 all open the
			            // same PtcdSettings4PMF8X window.
			            case PRODUCT_NUM_PMF86: PtcdSettings4PMF8X setPmf86 = new PtcdSettings4PMF8X();
                                    setPmf86.Maf = maf;
                                    setPmf86.Selectedadress = i2caddress.SelectedIndex;
                                    setPmf86.sensor.Address = I2C_ADDRESS;
                                    setPmf86.Show();
                                    break;

			            case PRODUCT_NUM_PMF81:  PtcdSettings4PMF8X setPmf81 = new PtcdSettings4PMF8X();
                                    setPmf81.Maf = maf;
                                    setPmf81.Selectedadress = i2caddress.SelectedIndex;
                                    setPmf81.sensor.Address = I2C_ADDRESS;
                                    setPmf81.Show();
                                    break;

			            case PRODUCT_NUM_PGS:  PtcdSettings setPgs = new PtcdSettings();
                                    setPgs.Maf = maf;
                                    setPgs.Selectedadress = i2caddress.SelectedIndex;
                                    setPgs.sensor.Address = I2C_ADDRESS;
                                    setPgs.Show();
                                    break;

			            // Any model id without its own case falls back to the plain window, so an
			            // id that has passed the checksum always produces a settings window.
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
        /// <summary>
        /// Raises PropertyChanged for the given name. With the default null name, WPF bindings
        /// treat the event as a change to every property of the control.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // The null check skips raising the event when no handler is attached, which is the
            // case until a binding or other listener subscribes.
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
            // One button both starts and stops streaming. The flag is flipped before the branch,
            // so IsReading already holds the new state when startDataStream or stopDataStream
            // runs.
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
