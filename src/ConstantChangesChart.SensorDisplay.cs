/*
 * Switches the chart and its readout labels to the layout of the sensor attached over USB when the
 * generic display option is turned off. The handler checks that a device handle exists, writes a
 * one-byte firmware-version command over I2C, reads the reply, and takes a product number from the
 * upper six bits of the reply's second byte. A switch on that number puts four new titled line
 * series into the class's SeriesCollection. In every branch it also sets the visibility of the
 * same eighteen readout controls and the text of the labels that branch uses. The fields maf,
 * deviceflag, radio_GenericDisplay and PAV4select are shared with the rest of the class.
 */
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Timers;
using System.Windows.Threading;
using System.Media;


namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for ConstantChangesChart.xaml
    /// </summary>
    public partial class ConstantChangesChart : UserControl, INotifyPropertyChanged
    {



        /// <summary>
        /// Runs on the Unchecked routed event and ignores both sender and e. Nothing changes unless
        /// a device handle is present and SeriesCollection is not null; otherwise the chart and
        /// labels keep whatever layout they had. The handle is fetched twice: once before
        /// radio_GenericDisplay is cleared, and again just before the I2C exchange. No try block
        /// surrounds the write and read. If either throws, radio_GenericDisplay has already been
        /// cleared but the series and labels are left as they were.
        /// </summary>
        private void RdoGenericDisplay_Unchecked(object sender, RoutedEventArgs e)
        {
            // Diagnostic console output only; no later step reads it, so it can be removed or
            // reworded without changing behaviour.
            Console.WriteLine("GenericDisplay_Unchecked22");
            // The result is stored in the shared maf field, not in a local, so other members of
            // the class see the handle fetched here. A null result ends the handler with
            // radio_GenericDisplay left unchanged.
            maf = usbDevice.GetUsb();
            if (maf != null)
            {
                // Cleared as soon as a device is known to be present, even when SeriesCollection
                // turns out to be null and no layout work follows.
                radio_GenericDisplay = false;
                // A null SeriesCollection skips all series and label updates. The index
                // assignments below also require the collection to already hold at least four
                // series, because setting an index replaces an existing entry rather than adding
                // one.
                if (SeriesCollection != null)
                {
                    // Fetches the handle a second time and returns early if it is now null. The
                    // Write and Read calls below therefore always run on the handle from this
                    // call, not the one from the top of the method.
                    maf = usbDevice.GetUsb();
                    if (maf == null)
                    {
                        return;
                    }

                    // deviceflag is stored in a shared field. Values 1 and 0 each print a console
                    // line; any other value prints nothing. No branch of the switch below reads
                    // it, so the layout chosen does not depend on it.
                    deviceflag = usbDevice.GetDeviceFlag();
                    if (deviceflag == 1)
                    {
                        Console.WriteLine("ST board ");
                    }
                    else if (deviceflag == 0)
                    {
                        Console.WriteLine("DL board ");
                    }
                    // A one-byte buffer holding only the firmware-version command; buf.Length
                    // passes 1 as the count to Write.
                    byte[] buf = new byte[1];
                    buf[0] = CMD_FIRMWARE_VER_READ;
                    // The command is written before the read, and the read that follows at the
                    // same I2C address collects the reply. Swapping these two calls would read
                    // without first sending the command.
                    maf.Write(I2C_ADDRESS, buf, buf.Length);
                    byte[] dataReadArr = maf.Read(I2C_ADDRESS);
                    // Byte 1 supplies the high eight bits and byte 2 the low eight; byte 0 is not
                    // used, so the read must return at least three bytes. For example, 0x0D and
                    // 0x20 give kitVersion 0x0D20.
                    int kitVersion = (dataReadArr[1] << 8) | dataReadArr[2];
                    // Keeps the upper six bits of byte 1, so sensorV always falls in 0 to 63
                    // whatever the device returns. For example, byte 1 of 0x0D gives 13 >> 2 = 3,
                    // and 0xFF gives 63. The low two bits of byte 1 and all of byte 2 play no part
                    // in choosing the layout.
                    int sensorV = dataReadArr[1] >> 2;
                    int sensorFamilyVersion = (kitVersion & 0x0C0) >> 4 | (kitVersion & 0x3C0) >> 8;
                    int firmwareMinorVersion = (kitVersion & 0x03F);
                    // Picks a layout from sensorV. Several branches give the same result. PMF, PGS
                    // and default produce one layout. PCD1, PGM and PHH produce another. PAH,
                    // PMF83, PMF86 and PMF81 produce a third. PAV4 matches PAV when PAV4select is
                    // true. Every branch writes all four series slots by index and sets the
                    // visibility of the same eighteen controls. Label text is only written for
                    // some controls, so a label left untouched keeps whatever text an earlier
                    // layout gave it.
                    switch (sensorV)
                    {

                        // Two-channel layout with raw and calibrated readings for a first and
                        // second channel, plus the secondary readout row shown.
                        case PRODUCT_NUM_PMF:
                            Console.WriteLine("sensorV:{0}", sensorV);

                            // Each assignment puts a newly created series into the slot and
                            // replaces the series that was there. Slots 0 and 1 are the raw series
                            // and slots 2 and 3 the calibrated ones, an order every branch keeps.
                            SeriesCollection[0] = CreateLineSeries("Raw First");
                            SeriesCollection[1] = CreateLineSeries("Raw Second");
                            SeriesCollection[2] = CreateLineSeries("Calibrated First");
                            SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                            // Resolutionbox and both vacuum gauge controls are hidden here. The
                            // PVC branch is the only one that shows them.
                            Resolutionbox.Visibility = Visibility.Hidden;
                            // rawbeforecomp is shown and captioned "Secondary: " below, together
                            // with its SecondarydataMax and SecondarydataMin captions.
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
                            // lblData and TempCompCalibrated both read "First: ", and
                            // lblTemperature and Temperature both read "Second: ". The raw and
                            // calibrated pairs share the same channel captions.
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


                        // Single-channel layout with one raw and one calibrated series. The
                        // second-channel slots are still filled so the collection keeps four
                        // entries.
                        case PRODUCT_NUM_PLF:
                            Console.WriteLine("sensorV:{0}", sensorV);

                            // Slots 1 and 3 get series with empty titles. They stay in place only
                            // to keep indices 0 to 3 filled, and the two lines that follow
                            // collapse them.
                            SeriesCollection[0] = CreateLineSeries("Raw");
                            SeriesCollection[1] = CreateLineSeries("");
                            SeriesCollection[2] = CreateLineSeries("Calibrated");
                            // The following casts use as, which yields null for anything that is
                            // not a LineSeries. The Visibility assignments therefore rely on
                            // CreateLineSeries returning LineSeries instances. Collapsed removes
                            // the series from layout entirely instead of only making it invisible.
                            SeriesCollection[3] = CreateLineSeries("");
                            (this.SeriesCollection[1] as LineSeries).Visibility = Visibility.Collapsed;
                            (this.SeriesCollection[3] as LineSeries).Visibility = Visibility.Collapsed;
                            // Hidden keeps a control's layout space while not drawing it, unlike
                            // the Collapsed value used on the series just above.
                            Resolutionbox.Visibility = Visibility.Hidden;

                            Console.WriteLine("sensorPLF1{0}", sensorV);

                            // Of the four value labels, only Temperature is hidden. lblData,
                            // lblTemperature and TempCompCalibrated stay visible with the captions
                            // set below.
                            rawbeforecomp.Visibility = Visibility.Hidden;
                            VacuumGauge.Visibility = Visibility.Hidden;
                            VacuumGaugeBox.Visibility = Visibility.Hidden;
                            lblData.Visibility = Visibility.Visible;
                            lblTemperature.Visibility = Visibility.Visible;
                            TempCompCalibrated.Visibility = Visibility.Visible;
                            Temperature.Visibility = Visibility.Hidden;
                            lblDataMax.Visibility = Visibility.Visible;
                            lblDataMin.Visibility = Visibility.Visible;
                            // lblDataMax1 and lblDataMin1 are hidden while RawSecondDataMax and
                            // RawSecondDataMin stay visible. Four Max/Min captions are shown in
                            // this layout, not six.
                            lblDataMax1.Visibility = Visibility.Hidden;
                            lblDataMin1.Visibility = Visibility.Hidden;
                            RawSecondDataMax.Visibility = Visibility.Visible;
                            RawSecondDataMin.Visibility = Visibility.Visible;
                            CalibratedDataMax.Visibility = Visibility.Hidden;
                            CalibratedDataMin.Visibility = Visibility.Hidden;
                            SecondarydataMax.Visibility = Visibility.Hidden;
                            SecondarydataMin.Visibility = Visibility.Hidden;
                            lblData.Content = "Raw: ";
                            lblTemperature.Content = "Calibrated: ";
                            // Temperature's Content is not written in this branch. It keeps the
                            // text of the previous layout, which does not show while the control
                            // is hidden.
                            TempCompCalibrated.Content = "Raw Temperature:";

                            // The Max/Min captions are rewritten even for controls hidden above. A
                            // later branch that shows those controls sets them again anyway.
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";
                            break;

                        // The layout depends on the PAV4select field as it stands when this
                        // handler runs. Changing PAV4select afterwards does not redo the layout
                        // until the handler runs again.
                        case PRODUCT_NUM_PAV:
                            if (PAV4select)
                            {
                                // The true branch builds the same four-series X/Y layout as the
                                // PAV4 case further down, control for control.
                                Console.WriteLine("sensorV:{0}", sensorV);

                                // Slots 0 and 1 hold the raw X and Y series and slots 2 and 3 the
                                // calibrated ones, keeping the raw-then-calibrated order used by
                                // every branch.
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
                                // Only the secondary Max/Min pair is hidden. rawbeforecomp is also
                                // hidden a few lines above, so no secondary row appears in this
                                // layout.
                                SecondarydataMax.Visibility = Visibility.Hidden;
                                SecondarydataMin.Visibility = Visibility.Hidden;
                                lblDataMax.Content = "Max: ";
                                lblDataMin.Content = "Min: ";
                                RawSecondDataMax.Content = "Max: ";
                                RawSecondDataMin.Content = "Min: ";
                                lblDataMax1.Content = "Max: ";
                                lblDataMin1.Content = "Min: ";
                                CalibratedDataMax.Content = "Max: ";
                                CalibratedDataMin.Content = "Min: ";
                                // Captions are set after the Max/Min captions here. The order has
                                // no effect, since each assignment touches a different control.
                                lblData.Content = "Raw X: ";
                                lblTemperature.Content = "Raw Y: ";
                                TempCompCalibrated.Content = "Calibrated X: ";
                                Temperature.Content = "Calibrated Y: ";
                            }
                            else
                            {
                                // The false branch keeps a single calibrated reading. Three of the
                                // four series slots are filled only to keep the collection at four
                                // entries.
                                Console.WriteLine("sensorV:{0}", sensorV);
                                // Only slot 2 gets a title. Slots 0, 1 and 3 hold untitled series
                                // that the casts that follow collapse, with the same LineSeries
                                // requirement as in the PLF branch.
                                SeriesCollection[0] = CreateLineSeries("");
                                SeriesCollection[1] = CreateLineSeries("");
                                SeriesCollection[2] = CreateLineSeries("Calibrated");
                                SeriesCollection[3] = CreateLineSeries("");
                                (this.SeriesCollection[0] as LineSeries).Visibility = Visibility.Collapsed;
                                (this.SeriesCollection[1] as LineSeries).Visibility = Visibility.Collapsed;
                                (this.SeriesCollection[3] as LineSeries).Visibility = Visibility.Collapsed;
                                // Everything except lblData and its Max/Min pair is hidden in this
                                // layout, including all four vacuum and resolution controls.
                                Resolutionbox.Visibility = Visibility.Hidden;
                                Console.WriteLine("sensorPAV2{0}", sensorV);

                                rawbeforecomp.Visibility = Visibility.Hidden;
                                VacuumGauge.Visibility = Visibility.Hidden;
                                VacuumGaugeBox.Visibility = Visibility.Hidden;
                                lblData.Visibility = Visibility.Visible;
                                // lblTemperature, TempCompCalibrated and Temperature are hidden
                                // and their Content is not written. Each keeps its earlier text
                                // until a branch that shows it sets new text.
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
                                // lblData, which shows raw values in most layouts, carries the
                                // calibrated reading here. The visible series in slot 2 is the
                                // calibrated one as well.
                                lblData.Content = "Calibrated: ";
                                // Diagnostic console output only; nothing depends on it.
                                Console.WriteLine("debug-lblData-Calibrated");
                               
                                // Captions for the hidden second, third and fourth Max/Min pairs
                                // are still set, matching what the other branches write.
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
                        // The only branch that shows Resolutionbox, VacuumGauge and
                        // VacuumGaugeBox. It is also the only one that writes the Micron, mbar and
                        // Pa captions.
                        case PRODUCT_NUM_PVC:
                            Console.WriteLine("sensorV:{0}", sensorV);
                            // The four slots carry raw, compensated raw, compensated calibrated
                            // and temperature series. Slot 3 holds a temperature trace here rather
                            // than a second calibrated channel.
                            SeriesCollection[0] = CreateLineSeries("Raw");
                            SeriesCollection[1] = CreateLineSeries("Comp Raw");
                            SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                            SeriesCollection[3] = CreateLineSeries("Temperature");
                            // Resolutionbox becomes visible only in this branch. Every other
                            // branch sets it back to Hidden, so leaving this layout always hides
                            // it again.
                            Resolutionbox.Visibility = Visibility.Visible;
                            Console.WriteLine("sensorPVC3{0}", sensorV);
                            // Both vacuum gauge controls are shown. Every other branch hides them,
                            // so they appear only while this layout is active.
                            VacuumGauge.Visibility = Visibility.Visible;
                            VacuumGaugeBox.Visibility = Visibility.Visible;
                            // rawbeforecomp is shown and captioned "Raw: " below, where the other
                            // branches that show it use "Secondary: ".
                            rawbeforecomp.Visibility = Visibility.Visible;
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
                            // Four value captions describe the compensated readings: lblData for
                            // the atmospheric-compensated raw value, lblTemperature and
                            // TempCompCalibrated for the compensated values, and Temperature for
                            // the temperature reading.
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
                            // Micron, mBAR, Pa and their Max/Min captions get text only here.
                            // Their Visibility is not changed anywhere in this method, so whether
                            // they show depends on other code.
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
                        // Single-channel compensated layout, identical control for control to the
                        // PMF83, PMF86 and PMF81 branches. A change to one of these four layouts
                        // usually needs to be made in all four.
                        case PRODUCT_NUM_PAH:
                            Console.WriteLine("sensorV:{0}", sensorV);
                            // Same series titles as the PVC branch, with a temperature trace in
                            // slot 3.
                            SeriesCollection[0] = CreateLineSeries("Raw");
                            SeriesCollection[1] = CreateLineSeries("Comp Raw");
                            SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                            SeriesCollection[3] = CreateLineSeries("Temperature");
                            // Resolutionbox, rawbeforecomp and the vacuum controls are hidden, so,
                            // unlike PVC, no raw-before-compensation value or gauge is shown.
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
                            lblData.Content = "Raw: ";
                            // lblTemperature and TempCompCalibrated carry the
                            // temperature-compensated raw and calibrated captions, and Temperature
                            // shows the temperature reading.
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

                        // Two-channel layout without the secondary row, identical to the PGM and
                        // PHH branches.
                        case PRODUCT_NUM_PCD1:
                            Console.WriteLine("sensorV:{0}", sensorV);

                            // Series titles match the PMF layout. The difference from PMF lies
                            // only in hiding rawbeforecomp and the secondary Max/Min pair.
                            SeriesCollection[0] = CreateLineSeries("Raw First");
                            SeriesCollection[1] = CreateLineSeries("Raw Second");
                            SeriesCollection[2] = CreateLineSeries("Calibrated First");
                            SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                            Resolutionbox.Visibility = Visibility.Hidden;
                            Console.WriteLine("sensorPCD15{0}", sensorV);

                            // rawbeforecomp is hidden and, unlike in PMF, its Content is not
                            // written, so it keeps its earlier text.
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
                            // Channel captions repeat "First: " and "Second: " for the raw and
                            // calibrated pairs, as in the PMF layout.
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

                        // Same compensated single-channel layout as PAH, PMF86 and PMF81.
                        case PRODUCT_NUM_PMF83:
                            Console.WriteLine("sensorV:{0}", sensorV);
                            // Titles in slots 0 to 3 run raw, compensated raw, compensated
                            // calibrated, then temperature, the same order as in the PAH branch.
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

                        // Same two-channel layout without a secondary row as PCD1 and PHH.
                        case PRODUCT_NUM_PGM:
                            Console.WriteLine("sensorV:{0}", sensorV);

                            // First and second channel series for both raw and calibrated values,
                            // in the same slot order as PMF and PCD1.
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

                        // Always builds the four-series X/Y layout, whatever PAV4select holds.
                        // Only the PAV case consults that flag.
                        case PRODUCT_NUM_PAV4:
                            Console.WriteLine("sensorV:{0}", sensorV);

                            // X and Y raw series in slots 0 and 1 and calibrated ones in slots 2
                            // and 3, matching the PAV branch with PAV4select true.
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
                            lblDataMax.Content = "Max: ";
                            lblDataMin.Content = "Min: ";
                            RawSecondDataMax.Content = "Max: ";
                            RawSecondDataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";
                            lblData.Content = "Raw X: ";
                            lblTemperature.Content = "Raw Y: ";
                            TempCompCalibrated.Content = "Calibrated X: ";
                            Temperature.Content = "Calibrated Y: ";
                            break;

                        // Same two-channel layout without a secondary row as PCD1 and PGM.
                        case PRODUCT_NUM_PHH:
                            Console.WriteLine("sensorV:{0}", sensorV);

                            // Series titles match PCD1 and PGM, so the chart legend is identical
                            // for all three products.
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

                        // Same compensated single-channel layout as PAH, PMF83 and PMF81. It
                        // differs only in also writing the secondary Max/Min captions.
                        case PRODUCT_NUM_PMF86:
                            Console.WriteLine("sensorV:{0}", sensorV);
                            // Four series in the compensated order used by PAH and PMF83: raw,
                            // comp raw, comp calibrated, temperature.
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
                            // These captions are written even though both controls are hidden
                            // above, so they have no visible effect in this layout.
                            SecondarydataMax.Content = "Max: ";
                            SecondarydataMin.Content = "Min: ";
                            lblDataMax1.Content = "Max: ";
                            lblDataMin1.Content = "Min: ";
                            CalibratedDataMax.Content = "Max: ";
                            CalibratedDataMin.Content = "Min: ";
                            break;

                        // Same compensated single-channel layout as PAH, PMF83 and PMF86.
                        case PRODUCT_NUM_PMF81:
                            Console.WriteLine("sensorV:{0}", sensorV);
                            // Slot 3 again holds a temperature series, as in the other compensated
                            // layouts.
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

                        // Same layout as PMF: two channels plus the visible secondary row
                        // captioned "Secondary: ".
                        case PRODUCT_NUM_PGS:
                            Console.WriteLine("sensorV:{0}", sensorV);
                            // Slots are filled in PMF order, with first and second raw series
                            // followed by first and second calibrated ones.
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

                        // Reached for any sensorV from 0 to 63 that matches no case constant. Such
                        // a sensor gets the same two-channel layout with a secondary row as PMF
                        // and PGS, not an error or an empty chart.
                        default:
                            Console.WriteLine("sensorV:{0}", sensorV);
                            // All four slots get titled series and none are collapsed, so any
                            // series collapsed by a previous PLF or PAV layout is replaced by a
                            // visible one.
                            SeriesCollection[0] = CreateLineSeries("Raw First");
                            SeriesCollection[1] = CreateLineSeries("Raw Second");
                            SeriesCollection[2] = CreateLineSeries("Calibrated First");
                            SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                            Resolutionbox.Visibility = Visibility.Hidden;
                            // rawbeforecomp is shown with the "Secondary: " caption, as in PMF and
                            // PGS.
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

                            // rawbeforecomp's caption is rewritten here, so text left by the PVC
                            // layout ("Raw: ") does not carry over into this one.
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
            }

        }
    }
}
