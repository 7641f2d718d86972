/*
 * Starts a sensor data stream for the chart control: it maps the chosen address item to a bus
 * address, snapshots and clamps the user's sampling and auto-save settings on the UI thread, and
 * locks those inputs. It then asks the USB adapter for a firmware version word and decodes a
 * sensor model number from it. That model, or the generic-display option, picks one of several
 * chart layouts: all four series slots are filled, and the value, Max and Min labels are shown,
 * hidden and captioned. The fields set along the way are shared with Read, which is queued as a
 * separate task only after the layout is built and logging has started. When no adapter is found,
 * only the settings step takes effect.
 */
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Wpf;
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for ConstantChangesChart.xaml
    /// </summary>
    public partial class ConstantChangesChart : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Runs in three stages. First it fixes the bus address and captures the settings. Next it
        /// identifies the attached sensor with one write/read exchange. Last it rebuilds the series
        /// and labels, starts logging and queues Read. When the adapter lookup returns null, only
        /// the first stage has happened: the button already reads "Stop", the inputs are locked,
        /// and no layout change, logging or reading follows.
        /// </summary>
        private void startDataStream()
        {
            // The selection index is read here, before the UI-thread block below. I2Caddress keeps
            // the raw index, while I2C_ADDRESS receives the bus address that the Write and Read
            // calls further down target.
            I2Caddress = i2caddress.SelectedIndex;
            switch (I2Caddress)
            {
                // Two items share an address: item 0 and item 1 both give 0x50, item 2 gives 0x28
                // and item 3 gives 0x60.
                case 0:
                    I2C_ADDRESS = 0x50;
                    break;
                case 1:
                    I2C_ADDRESS = 0x50;
                    break;
                case 2:
                    I2C_ADDRESS = 0x28;
                    break;
                case 3:
                    I2C_ADDRESS = 0x60;
                    break;
                // Any other index, including -1 when the combo box has no selection, falls back to
                // 0x50, so I2C_ADDRESS is always assigned before the device is used.
                default:
                    I2C_ADDRESS = 0x50;
                    break;
            }
            Console.WriteLine("I2Caddress = {0}", I2Caddress);

            // Invoke runs this block on the UI thread before returning. The fields it sets
            // (SamplingPeriod, SleepTime, radio_GenericDisplay and the others) are read later in
            // this method and by Read.
            this.Dispatcher.Invoke(new Action(() =>
                            {
                                // The caption turns to "Stop" at the very start, before any device
                                // check, so it already reads Stop even if no adapter turns up
                                // later.
                                btnGetData.Content = "Stop";
                                // filtered keeps the filter combo box's index, not its text; it is
                                // -1 if nothing is selected.
                                filtered = cmbFilter.SelectedIndex;
                                // IsChecked is a bool?, and .Value needs the button to be checked
                                // or unchecked; a null (indeterminate) state makes .Value throw
                                // InvalidOperationException.
                                radio_raw = rdoRaw.IsChecked.Value;
                                Resolution_1Micron = Resolution1Micron.IsChecked.Value;
                                if (Resolution_1Micron)
                                {
                                }
                                // radio_GenericDisplay later decides whether the chart layout
                                // comes from a fixed generic layout or from the sensor model the
                                // device reports.
                                radio_GenericDisplay = GenericDisplay.IsChecked.Value;
                                radio_SensorDisplay = SensorDisplay.IsChecked.Value;

                                Console.WriteLine("radio_raw：{0}", radio_raw);

                                // Empty or non-numeric text falls back to 1 s. Parsing follows
                                // the current culture, so "0.05" needs '.' as the decimal
                                // separator.
                                if (!Double.TryParse(txtSamplePeriod.Text, out SamplingPeriod))
                                {
                                    SamplingPeriod = 1;
                                    txtSamplePeriod.Text = "1";
                                }
                                // Example: "0.01" parses to 0.01, is raised to 0.05, and the box
                                // is rewritten to "0.05" so the text shows the period actually
                                // used.
                                if (SamplingPeriod < 0.05)
                                {
                                    SamplingPeriod = 0.05;
                                    txtSamplePeriod.Text = "0.05";
                                }
                                // Example: "45" becomes 30 and the box shows "30". With the check
                                // above, the period always ends up between 0.05 and 30 seconds. At
                                // the lower bound SleepTime is 50 ms, so the division below never
                                // divides by zero.
                                if (SamplingPeriod > 30)
                                {
                                    SamplingPeriod = 30.0;
                                    txtSamplePeriod.Text = "30";
                                }
                                // The cast truncates toward zero, so any fraction of a millisecond
                                // is dropped; for example, a period of 0.0555 s gives 55 ms, not
                                // 55.5.
                                SleepTime = (int)(MILLISECONDS_IN_SECOND * SamplingPeriod);
                                // Integer division: 50 ms gives 200 points and 1000 ms gives 10
                                // points. Periods above 10 s keep at least the newest point.
                                GraphMaxPoints = Math.Max(1, 10000 / SleepTime); //set graph to show 10 seconds of points.
                                // The inputs whose values were just copied into fields are locked
                                // for the length of the stream. Without this, a control could be
                                // changed mid-stream and show a value that the copies in the
                                // fields don't match.
                                rdoRaw.IsEnabled = false;
                                GenericDisplay.IsEnabled = false;
                                SensorDisplay.IsEnabled = false;
                                Resolution1Micron.IsEnabled = false;
                                Resolution1in10Micron.IsEnabled = false;
                                txtSamplePeriod.IsEnabled = false;
                                // Empty or non-integer text falls back to 1 hour. The value goes
                                // straight to the logger's auto-save interval.
                                if (!int.TryParse(txtAutoSave.Text, out SaveInterval))
                                {
                                    SaveInterval = 1;
                                    txtAutoSave.Text = "1";
                                }
                                // Unlike the sample period, SaveInterval gets no range check, so
                                // zero or negative integers are passed to SetSaveInterval exactly
                                // as typed.
                                log.SetSaveInterval(SaveInterval);
                                // The auto-save box is locked only after its value has been handed
                                // to the logger.
                                txtAutoSave.IsEnabled = false;
                            }));


            // A short pause before the adapter is used.
            Thread.Sleep(100);


            // maf holds the adapter used for the version exchange below. It stays in the field
            // while the Read task queued at the end runs.
            maf = usbDevice.GetUsb();
            // With no adapter the method ends here. The Stop caption and locked inputs set above
            // remain, logging is not started and no Read task is queued.
            if (maf == null)
            {

            }
            else
            {
                // deviceflag only picks a console message in this method: 1 and 0 each print a
                // board name, and any other value prints nothing.
                deviceflag = usbDevice.GetDeviceFlag();
                if (deviceflag == 1)
                {
                    Console.WriteLine("ST board ");

                }
                else if (deviceflag == 0)
                {
                    Console.WriteLine("DL board ");

                }
                // Another 100 ms pause comes before the first transfer on the adapter.
                Thread.Sleep(100);

                // The version query is a single command byte written to the chosen address. The
                // reply is then fetched with a separate Read on the same address.
                byte[] write_buf = new byte[1] { CMD_FIRMWARE_VER_READ };
                maf.Write(I2C_ADDRESS, write_buf, write_buf.Length);
                // The code below indexes bytes 0, 1 and 2, so the reply must hold at least three
                // bytes. Byte 0 takes part only in the check, and bytes 1 and 2 carry the version
                // word.
                byte[] fullBuffer = maf.Read(I2C_ADDRESS);

                // All four values start at zero. A reply that fails the check therefore leaves
                // sensorV at 0, which turns the settings and calibration buttons off and sends the
                // layout switch to whichever case matches 0, or to default.
                int kitVersion = 0;


                int sensorV = 0;
                int sensorFamilyVersion = 0;
                int firmwareMinorVersion = 0;
                // The checksum adds byte 0 to bytes 1 and 2. The reply is accepted only when that
                // sum, masked by MASK_LOW_BYTE, is zero.
                if (((fullBuffer[0] + fullBuffer[1] + fullBuffer[2]) & MASK_LOW_BYTE) == 0)
                {
                    // Bytes 1 and 2 form a 16-bit word, high byte first. Example: bytes 0x0D and
                    // 0xC5 give 0x0DC5, which is 3525.
                    kitVersion = (fullBuffer[1] << 8) | fullBuffer[2];
                    // sensorV is byte 1 with its two low bits dropped, so it takes its top six
                    // bits. For byte 1 = 0x0D (binary 00001101) that gives 3. This value picks the
                    // chart layout below.
                    sensorV = fullBuffer[1] >> 2;
                    // The masks 192 (bits 6–7) and 960 (bits 6–9) overlap. In the second term the
                    // shift by 8 drops bits 6–7, so the result packs bits 6–7 into bits 2–3 and
                    // bits 8–9 into bits 0–1. For 0x0DC5: 0xC0 >> 4 gives 12 and 0x1C0 >> 8 gives
                    // 1, so the family value is 13.
                    sensorFamilyVersion = ((kitVersion & 192) >> 4) | ((kitVersion & 960) >> 8);
                    // These are the low six bits of byte 2; for 0xC5 that is 5.
                    firmwareMinorVersion = kitVersion & 63;
                }
                // A model of 0, whether from a zero model field or a failed check, turns settings
                // and calibration off. Any nonzero model turns them on, so the button state from
                // an earlier stream is always overwritten.
                if (sensorV == 0)
                {
                    btnSettings.IsEnabled = false;
                    btnCalibrate.IsEnabled = false;
                }
                else
                {
                    btnSettings.IsEnabled = true;
                    btnCalibrate.IsEnabled = true;
                }
                Console.WriteLine("传感器型号  {0}", sensorV);
                Console.WriteLine("radio_GenericDisplay：{0}", radio_GenericDisplay);



                Thread.Sleep(100);
                // The generic option ignores the sensor model: this layout is the same whatever
                // sensorV holds, and it matches the PRODUCT_NUM_PGS and default cases of the
                // switch exactly.
                if (radio_GenericDisplay)
                {
                    Console.WriteLine("getdata radio_GenericDisplay:图例更新");
                    Console.WriteLine("sensordefaultGenericDisplay  {0}", sensorV);

                    // Every layout assigns all four slots by index, which replaces the series from
                    // any earlier stream. The indexer replaces entries rather than appending, so
                    // the collection must already hold four series. Here slots 0 and 1 carry the
                    // raw pair and slots 2 and 3 the calibrated pair.
                    SeriesCollection[0] = CreateLineSeries("Raw First");
                    SeriesCollection[1] = CreateLineSeries("Raw Second");
                    SeriesCollection[2] = CreateLineSeries("Calibrated First");
                    SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                    // Labels are set to Hidden rather than Collapsed, so a hidden label keeps its
                    // space in the layout and the visible ones don't move. Resolutionbox and the
                    // vacuum gauge are hidden here; only the PRODUCT_NUM_PVC layout shows them.
                    Resolutionbox.Visibility = Visibility.Hidden;
                    rawbeforecomp.Visibility = Visibility.Visible;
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
                    // The four row captions follow the series order, raw First and Second and then
                    // calibrated First and Second, the same order the X/Y layouts spell out.
                    // rawbeforecomp adds a fifth "Secondary" row with its own Max/Min labels.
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

                else if (!radio_GenericDisplay)
                {
                    // Each sensor-specific case below sets all four series, then the visibility
                    // and caption of each label it uses.
                    Console.WriteLine("GenericDisplay.IsChecked == false");
                    Console.WriteLine("传感器型号sensor {0}", sensorV);
                    // Several models share a layout. PCD1, PGM and PHH use the First/Second layout
                    // with the Secondary row hidden. PAH, PMF83, PMF86 and PMF81 use Raw, Comp
                    // Raw, Comp Calibrated and Temperature. PGS matches default.
                    switch (sensorV)
                    {
                        // This is a single-value layout: only the calibrated trace in slot 2 is
                        // drawn.
                        case PRODUCT_NUM_PMF:
                            Console.WriteLine("sensorV:{0}", sensorV);

                            // Slots 0, 1 and 3 get empty titles and are then collapsed, which
                            // removes them from the chart and leaves slot 2 as the only drawn
                            // series. The LineSeries casts reach the series' Visibility and need
                            // CreateLineSeries to return a LineSeries.
                            SeriesCollection[0] = CreateLineSeries("");
                            SeriesCollection[1] = CreateLineSeries("");
                            SeriesCollection[2] = CreateLineSeries("Calibrated");
                            SeriesCollection[3] = CreateLineSeries("");

                            ((LineSeries)SeriesCollection[0]).Visibility = Visibility.Collapsed;
                            ((LineSeries)SeriesCollection[1]).Visibility = Visibility.Collapsed;
                            ((LineSeries)SeriesCollection[3]).Visibility = Visibility.Collapsed;
                            // Only lblData and its Max/Min labels stay visible; every other value
                            // row is hidden.
                            Resolutionbox.Visibility = Visibility.Hidden;
                            Console.WriteLine("sensorPAV2{0}", sensorV);

                            rawbeforecomp.Visibility = Visibility.Hidden;
                            VacuumGauge.Visibility = Visibility.Hidden;
                            VacuumGaugeBox.Visibility = Visibility.Hidden;
                            lblData.Visibility = Visibility.Visible;
                            lblTemperature.Visibility = Visibility.Hidden;
                            TempCompCalibrated.Visibility = Visibility.Hidden;
                            Temperature.Visibility = Visibility.Hidden;
                            lblDataMax.Visibility = Visibility.Visible;
                            lblDataMin.Visibility = Visibility.Visible;
                            lblDataMax1.Visibility = Visibility.Hidden;
                            lblDataMin1.Visibility = Visibility.Hidden;
                            RawSecondDataMax.Visibility = Visibility.Hidden;
                            RawSecondDataMin.Visibility = Visibility.Hidden;
                            CalibratedDataMax.Visibility = Visibility.Hidden;
                            CalibratedDataMin.Visibility = Visibility.Hidden;
                            SecondarydataMax.Visibility = Visibility.Hidden;
                            SecondarydataMin.Visibility = Visibility.Hidden;
                            // Here lblData, the first value row, is captioned as the calibrated
                            // reading, while in the other layouts it holds a raw value.
                            lblData.Content = "Calibrated: ";
                            Console.WriteLine("debug-lblData-Calibrated");
                            // Max/Min captions are set here even on labels that this layout hides.
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";
                            break;
                        // This layout shows raw plus calibrated: slots 0 and 2 are drawn and slots
                        // 1 and 3 are collapsed.
                        case PRODUCT_NUM_PLF:
                            Console.WriteLine("sensorV:{0}", sensorV);

                            SeriesCollection[0] = CreateLineSeries("Raw");
                            SeriesCollection[1] = CreateLineSeries("");
                            SeriesCollection[2] = CreateLineSeries("Calibrated");
                            SeriesCollection[3] = CreateLineSeries("");
                            ((LineSeries)SeriesCollection[1]).Visibility = Visibility.Collapsed;
                            ((LineSeries)SeriesCollection[3]).Visibility = Visibility.Collapsed;
                            Resolutionbox.Visibility = Visibility.Hidden;
                            Console.WriteLine("sensorPLF1{0}", sensorV);

                            rawbeforecomp.Visibility = Visibility.Hidden;
                            VacuumGauge.Visibility = Visibility.Hidden;
                            VacuumGaugeBox.Visibility = Visibility.Hidden;
                            lblData.Visibility = Visibility.Visible;
                            // Three value rows are visible here: lblData, lblTemperature and
                            // TempCompCalibrated, while Temperature is hidden. The visible Max/Min
                            // pairs are lblDataMax/Min and RawSecondDataMax/Min, and
                            // lblDataMax1/Min1 and CalibratedDataMax/Min are hidden.
                            lblTemperature.Visibility = Visibility.Visible;
                            TempCompCalibrated.Visibility = Visibility.Visible;

                            Temperature.Visibility = Visibility.Hidden;
                            lblDataMax.Visibility = Visibility.Visible;
                            lblDataMin.Visibility = Visibility.Visible;
                            lblDataMax1.Visibility = Visibility.Hidden;
                            lblDataMin1.Visibility = Visibility.Hidden;
                            RawSecondDataMax.Visibility = Visibility.Visible;
                            RawSecondDataMin.Visibility = Visibility.Visible;
                            CalibratedDataMax.Visibility = Visibility.Hidden;
                            CalibratedDataMin.Visibility = Visibility.Hidden;
                            SecondarydataMax.Visibility = Visibility.Hidden;
                            SecondarydataMin.Visibility = Visibility.Hidden;
                            // The calibrated value is captioned in the second row, lblTemperature,
                            // and a raw temperature in the third row. No drawn series carries that
                            // temperature, because slots 1 and 3 are collapsed.
                            lblData.Content = "Raw: ";
                            lblTemperature.Content = "Calibrated: ";
                            TempCompCalibrated.Content = "Raw Temperature: ";
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";
                            break;
                        // PAV has two layouts, chosen by the PAV4select field rather than by
                        // anything in the device reply.
                        case PRODUCT_NUM_PAV:
                            // When PAV4select is set, this is the same X/Y layout as the
                            // PRODUCT_NUM_PAV4 case: four drawn series and four value rows, with
                            // the Secondary Max/Min hidden.
                            if (PAV4select)
                            {
                                SeriesCollection[0] = CreateLineSeries("Raw X");
                                SeriesCollection[1] = CreateLineSeries("Raw Y");
                                SeriesCollection[2] = CreateLineSeries("Calibrated X");
                                SeriesCollection[3] = CreateLineSeries("Calibrated Y");
                                Resolutionbox.Visibility = Visibility.Hidden;
                                Console.WriteLine("sensorPAV4{0}", sensorV);
                                rawbeforecomp.Visibility = Visibility.Hidden;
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
                                SecondarydataMax.Visibility = Visibility.Hidden;
                                SecondarydataMin.Visibility = Visibility.Hidden;
                                lblData.Content = "Raw X: ";
                                lblTemperature.Content = "Raw Y: ";
                                TempCompCalibrated.Content = "Calibrated X: ";
                                Temperature.Content = "Calibrated Y: ";
                                lblDataMax.Content = "Max: ";
                                lblDataMin.Content = "Min: ";
                                RawSecondDataMax.Content = "Max: ";
                                RawSecondDataMin.Content = "Min: ";
                                lblDataMax1.Content = "Max: ";
                                lblDataMin1.Content = "Min: ";
                                CalibratedDataMax.Content = "Max: ";
                                CalibratedDataMin.Content = "Min: ";
                            }
                            else
                            {
                                // Otherwise PAV gets exactly the calibrated-only layout of
                                // PRODUCT_NUM_PMF, with only slot 2 drawn and only lblData and its
                                // Max/Min shown.
                                Console.WriteLine("sensorV:{0}", sensorV);
                                SeriesCollection[0] = CreateLineSeries("");
                                SeriesCollection[1] = CreateLineSeries("");
                                SeriesCollection[2] = CreateLineSeries("Calibrated");
                                SeriesCollection[3] = CreateLineSeries("");
                                ((LineSeries)SeriesCollection[0]).Visibility = Visibility.Collapsed;
                                ((LineSeries)SeriesCollection[1]).Visibility = Visibility.Collapsed;
                                ((LineSeries)SeriesCollection[3]).Visibility = Visibility.Collapsed;

                                Resolutionbox.Visibility = Visibility.Hidden;
                                Console.WriteLine("sensorPAV2{0}", sensorV);

                                rawbeforecomp.Visibility = Visibility.Hidden;
                                VacuumGauge.Visibility = Visibility.Hidden;
                                VacuumGaugeBox.Visibility = Visibility.Hidden;
                                lblData.Visibility = Visibility.Visible;
                                lblTemperature.Visibility = Visibility.Hidden;
                                TempCompCalibrated.Visibility = Visibility.Hidden;
                                Temperature.Visibility = Visibility.Hidden;
                                lblDataMax.Visibility = Visibility.Visible;
                                lblDataMin.Visibility = Visibility.Visible;
                                lblDataMax1.Visibility = Visibility.Hidden;
                                lblDataMin1.Visibility = Visibility.Hidden;
                                RawSecondDataMax.Visibility = Visibility.Hidden;
                                RawSecondDataMin.Visibility = Visibility.Hidden;
                                CalibratedDataMax.Visibility = Visibility.Hidden;
                                CalibratedDataMin.Visibility = Visibility.Hidden;
                                SecondarydataMax.Visibility = Visibility.Hidden;
                                SecondarydataMin.Visibility = Visibility.Hidden;
                                lblData.Content = "Calibrated: ";
                                Console.WriteLine("debug-lblData-Calibrated");
                                lblDataMax.Content = "Max: ";
                                lblDataMin.Content = "Min: ";
                                RawSecondDataMax.Content = "Max: ";
                                RawSecondDataMin.Content = "Min: ";
                                lblDataMax1.Content = "Max: ";
                                lblDataMin1.Content = "Min: ";
                                CalibratedDataMax.Content = "Max: ";
                                CalibratedDataMin.Content = "Min: ";
                            }


                            break;

                        // This vacuum layout is the only one that shows Resolutionbox, VacuumGauge
                        // and VacuumGaugeBox. It is also the only one that captions the Micron,
                        // mbar and Pa readouts and their Max/Min labels.
                        case PRODUCT_NUM_PVC:

                            Console.WriteLine("sensorV:{0}", sensorV);
                            // All four slots are drawn: slot 0 is the raw value, slot 1 the
                            // compensated raw value, slot 2 the compensated calibrated value and
                            // slot 3 the temperature.
                            SeriesCollection[0] = CreateLineSeries("Raw");
                            SeriesCollection[1] = CreateLineSeries("Comp Raw");
                            SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                            SeriesCollection[3] = CreateLineSeries("Temperature");

                            Console.WriteLine("sensorPVC3 {0}", sensorV);

                            // rawbeforecomp is shown here as an extra "Raw" row. This case doesn't
                            // set the visibility of SecondarydataMax/Min, so they keep whatever
                            // the last applied layout gave them, while their captions are still
                            // set below.
                            rawbeforecomp.Visibility = Visibility.Visible;
                            VacuumGauge.Visibility = Visibility.Visible;
                            VacuumGaugeBox.Visibility = Visibility.Visible;
                            Resolutionbox.Visibility = Visibility.Visible;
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

                            // This layout has five value captions. The first row reads ATM Temp
                            // Comp Raw, and the plain raw value moves to rawbeforecomp.
                            lblData.Content = "ATM Temp Comp Raw: ";
                            lblTemperature.Content = "Temp Comp Raw: ";
                            TempCompCalibrated.Content = "Comp Calibrated: ";
                            Temperature.Content = "Temperature: ";
                            rawbeforecomp.Content = "Raw: ";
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
                            // The unit captions are written only in this case; the other layouts
                            // leave them unchanged.
                            Micron.Content = "Micron: ";
                            mBAR.Content = "mbar: ";
                            Pa.Content = "Pa: ";
                            MicronMax.Content = "Max: ";
                            MicronMin.Content = "Min: ";
                            mBARMax.Content = "Max: ";
                            mBARMin.Content = "Min: ";
                            PaMax.Content = "Max: ";
                            PaMin.Content = "Min: ";

                            break;

                        // PAH uses the four-trace Raw, Comp Raw, Comp Calibrated and Temperature
                        // layout, the same as PMF83, PMF86 and PMF81, with the vacuum readouts and
                        // the Secondary row hidden.
                        case PRODUCT_NUM_PAH:

                            Console.WriteLine("sensorV:{0}", sensorV);
                            SeriesCollection[0] = CreateLineSeries("Raw");
                            SeriesCollection[1] = CreateLineSeries("Comp Raw");
                            SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                            SeriesCollection[3] = CreateLineSeries("Temperature");

                            Resolutionbox.Visibility = Visibility.Hidden;
                            Console.WriteLine("sensorPAH4{0}", sensorV);
                            rawbeforecomp.Visibility = Visibility.Hidden;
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
                            SecondarydataMax.Visibility = Visibility.Hidden;
                            SecondarydataMin.Visibility = Visibility.Hidden;

                            // The row captions follow the series order: Raw, Temp Comp Raw, Temp
                            // Comp Calibrated, Temperature.
                            lblData.Content = "Raw: ";
                            lblTemperature.Content = "Temp Comp Raw: ";
                            TempCompCalibrated.Content = "Temp Comp Calibrated: ";
                            Temperature.Content = "Temperature: ";
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";

                            break;
                        // This is the two-channel First/Second layout shared with PGM and PHH. It
                        // differs from the generic layout only in hiding rawbeforecomp and the
                        // Secondary Max/Min labels.
                        case PRODUCT_NUM_PCD1:


                            Console.WriteLine("sensorV:{0}", sensorV);
                            SeriesCollection[0] = CreateLineSeries("Raw First");
                            SeriesCollection[1] = CreateLineSeries("Raw Second");
                            SeriesCollection[2] = CreateLineSeries("Calibrated First");
                            SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                            Resolutionbox.Visibility = Visibility.Hidden;
                            Console.WriteLine("sensorPCD15{0}", sensorV);

                            rawbeforecomp.Visibility = Visibility.Hidden;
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
                            SecondarydataMax.Visibility = Visibility.Hidden;
                            SecondarydataMin.Visibility = Visibility.Hidden;
                            lblData.Content = "First: ";
                            lblTemperature.Content = "Second: ";
                            TempCompCalibrated.Content = "First: ";
                            Temperature.Content = "Second: ";
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";
                            break;
                        // Same layout as PRODUCT_NUM_PAH; only the console text differs.
                        case PRODUCT_NUM_PMF83:

                            Console.WriteLine("sensorV:{0}", sensorV);
                            SeriesCollection[0] = CreateLineSeries("Raw");
                            SeriesCollection[1] = CreateLineSeries("Comp Raw");
                            SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                            SeriesCollection[3] = CreateLineSeries("Temperature");
                            Resolutionbox.Visibility = Visibility.Hidden;

                            Console.WriteLine("sensorPMF836{0}", sensorV);

                            rawbeforecomp.Visibility = Visibility.Hidden;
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
                            SecondarydataMax.Visibility = Visibility.Hidden;
                            SecondarydataMin.Visibility = Visibility.Hidden;
                            lblData.Content = "Raw: ";
                            lblTemperature.Content = "Temp Comp Raw: ";
                            TempCompCalibrated.Content = "Temp Comp Calibrated: ";
                            Temperature.Content = "Temperature: ";
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";
                            break;

                        // Same layout as PRODUCT_NUM_PCD1.
                        case PRODUCT_NUM_PGM:

                            Console.WriteLine("sensorV:{0}", sensorV);
                            SeriesCollection[0] = CreateLineSeries("Raw First");
                            SeriesCollection[1] = CreateLineSeries("Raw Second");
                            SeriesCollection[2] = CreateLineSeries("Calibrated First");
                            SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                            Resolutionbox.Visibility = Visibility.Hidden;

                            Console.WriteLine("sensorPGM7{0}", sensorV);

                            rawbeforecomp.Visibility = Visibility.Hidden;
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
                            SecondarydataMax.Visibility = Visibility.Hidden;
                            SecondarydataMin.Visibility = Visibility.Hidden;
                            lblData.Content = "First: ";
                            lblTemperature.Content = "Second: ";
                            TempCompCalibrated.Content = "First: ";
                            Temperature.Content = "Second: ";
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";
                            break;

                        // This is the X/Y layout, the same one PAV uses when PAV4select is set:
                        // raw X and Y in slots 0 and 1, calibrated X and Y in slots 2 and 3.
                        case PRODUCT_NUM_PAV4:
                            SeriesCollection[0] = CreateLineSeries("Raw X");
                            SeriesCollection[1] = CreateLineSeries("Raw Y");
                            SeriesCollection[2] = CreateLineSeries("Calibrated X");
                            SeriesCollection[3] = CreateLineSeries("Calibrated Y");
                            Resolutionbox.Visibility = Visibility.Hidden;
                            Console.WriteLine("sensorPAV48{0}", sensorV);
                            rawbeforecomp.Visibility = Visibility.Hidden;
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
                            SecondarydataMax.Visibility = Visibility.Hidden;
                            SecondarydataMin.Visibility = Visibility.Hidden;
                            lblData.Content = "Raw X: ";
                            lblTemperature.Content = "Raw Y: ";
                            TempCompCalibrated.Content = "Calibrated X: ";
                            Temperature.Content = "Calibrated Y: ";
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";
                            break;
                        // Same First/Second layout as PCD1 and PGM.
                        case PRODUCT_NUM_PHH:

                            Console.WriteLine("sensorV:{0}", sensorV);
                            SeriesCollection[0] = CreateLineSeries("Raw First");
                            SeriesCollection[1] = CreateLineSeries("Raw Second");
                            SeriesCollection[2] = CreateLineSeries("Calibrated First");
                            SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                            Resolutionbox.Visibility = Visibility.Hidden;
                            Console.WriteLine("sensorPHH9{0}", sensorV);
                            rawbeforecomp.Visibility = Visibility.Hidden;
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
                            SecondarydataMax.Visibility = Visibility.Hidden;
                            SecondarydataMin.Visibility = Visibility.Hidden;
                            lblData.Content = "First: ";
                            lblTemperature.Content = "Second: ";
                            TempCompCalibrated.Content = "First: ";
                            Temperature.Content = "Second: ";
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";

                            break;

                        // Same four-trace layout as PAH and PMF83.
                        case PRODUCT_NUM_PMF86:

                            Console.WriteLine("sensorV:{0}", sensorV);
                            SeriesCollection[0] = CreateLineSeries("Raw");
                            SeriesCollection[1] = CreateLineSeries("Comp Raw");
                            SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                            SeriesCollection[3] = CreateLineSeries("Temperature");
                            Resolutionbox.Visibility = Visibility.Hidden;

                            Console.WriteLine("sensorPMF8610{0}", sensorV);

                            rawbeforecomp.Visibility = Visibility.Hidden;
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
                            SecondarydataMax.Visibility = Visibility.Hidden;
                            SecondarydataMin.Visibility = Visibility.Hidden;
                            lblData.Content = "Raw: ";

                            lblTemperature.Content = "Temp Comp Raw: ";
                            TempCompCalibrated.Content = "Temp Comp Calibrated: ";
                            Temperature.Content = "Temperature: ";
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";



                            break;

                        // Same four-trace layout as PAH, PMF83 and PMF86.
                        case PRODUCT_NUM_PMF81:

                            Console.WriteLine("sensorV:{0}", sensorV);
                            SeriesCollection[0] = CreateLineSeries("Raw");
                            SeriesCollection[1] = CreateLineSeries("Comp Raw");
                            SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                            SeriesCollection[3] = CreateLineSeries("Temperature");
                            Resolutionbox.Visibility = Visibility.Hidden;

                            Console.WriteLine("sensorPMF8111{0}", sensorV);

                            rawbeforecomp.Visibility = Visibility.Hidden;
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
                            SecondarydataMax.Visibility = Visibility.Hidden;
                            SecondarydataMin.Visibility = Visibility.Hidden;
                            lblData.Content = "Raw: ";

                            lblTemperature.Content = "Temp Comp Raw: ";
                            TempCompCalibrated.Content = "Temp Comp Calibrated: ";
                            Temperature.Content = "Temperature: ";
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";
                            break;
                        // PGS gets the full generic layout, Secondary row included, exactly as the
                        // generic-display option produces it.
                        case PRODUCT_NUM_PGS:
                            Console.WriteLine("sensordefault{0}", sensorV);

                            SeriesCollection[0] = CreateLineSeries("Raw First");
                            SeriesCollection[1] = CreateLineSeries("Raw Second");
                            SeriesCollection[2] = CreateLineSeries("Calibrated First");
                            SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                            Resolutionbox.Visibility = Visibility.Hidden;
                            rawbeforecomp.Visibility = Visibility.Visible;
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
                            break;
                        // Any model without its own case gets the same generic layout as PGS. That
                        // includes a model of 0, unless one of the PRODUCT_NUM constants equals 0.
                        default:
                            Console.WriteLine("sensordefault{0}", sensorV);

                            SeriesCollection[0] = CreateLineSeries("Raw First");
                            SeriesCollection[1] = CreateLineSeries("Raw Second");
                            SeriesCollection[2] = CreateLineSeries("Calibrated First");
                            SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                            Resolutionbox.Visibility = Visibility.Hidden;
                            rawbeforecomp.Visibility = Visibility.Visible;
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
                            break;

                    }


                }

                // A last 100 ms pause separates the layout changes from the start of logging.
                Thread.Sleep(100);
                // A new stream starts a new CSV buffer and auto-save clock.
                log.StartLogging();
                // Read is queued as a separate task, and this method returns without waiting for
                // it. The address, adapter, SleepTime, GraphMaxPoints and captured options must
                // all be assigned before this call, because the task may start at once.
                Task.Factory.StartNew(Read);




            }
        }
    }
}
