/*
 * Reads the attached board's firmware version over I2C and shapes the chart and its readout labels
 * to the sensor type found. OnLoad gets the USB handle and board flag from usbDevice and turns the
 * i2caddress selection into a bus address. It then writes one command byte and reads the reply
 * from that address. If the reply's first three bytes pass a masked-sum check, a sensor number is
 * taken from the second byte; otherwise it stays 0. That number turns the settings and calibrate
 * buttons on or off. It also picks a switch branch that replaces all four SeriesCollection entries
 * and sets visibility and text on the label controls.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using LiveCharts;
using LiveCharts.Wpf;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using System.Windows.Threading;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// ConstantChanges.xaml 的交互逻辑
    /// </summary>
    public partial class ConstantChangesChart : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Runs the whole probe-and-layout sequence in one pass; sender and e are never read. A
        /// control is only changed by the branch that mentions it, so any control a branch leaves
        /// out keeps the state it had before, including state from an earlier call of this method.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // The Console.WriteLine calls in this method only trace progress; no later step reads
            // their output or depends on them.
            Console.WriteLine("debug-0");
            // GetUsb supplies the handle used for all I2C traffic below. It is stored in the field
            // maf rather than a local, so other members of the class see the same handle after
            // this method returns.
            maf = usbDevice.GetUsb();
            if (maf == null)
            {
                // With no handle the method returns before any control or series is touched. The
                // chart keeps whatever layout it had, and deviceflag, I2Caddress and I2C_ADDRESS
                // keep their previous values.
                return;
            }
            // Only the values 1 and 0 produce a message below. Any other flag is still stored and
            // the method carries on, because nothing after the log lines reads deviceflag.
            deviceflag = usbDevice.GetDeviceFlag();
            if (deviceflag == 1)
            {
                Console.WriteLine("ST board ");
            }
            else if (deviceflag == 0)
            {
                Console.WriteLine("DL board ");
            }
            // SelectedIndex is -1 when nothing is selected. That value, and any index above 3,
            // reaches the default branch of the switch below.
            I2Caddress = i2caddress.SelectedIndex;
            // Indexes 0 and 1 both give 0x50, index 2 gives 0x28 and index 3 gives 0x60. The
            // default also gives 0x50, so an empty or out-of-range selection still talks to 0x50.
            // Example: selecting the third entry (index 2) sends the write and read below to 0x28.
            switch (I2Caddress)
            {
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
                default:
                    I2C_ADDRESS = 0x50;
                    break;
            }
            // Prints the address as two uppercase hex digits after 0x, for example "I2C_ADDRESS =
            // 0x28" for index 2.
            Console.WriteLine("I2C_ADDRESS = 0x{0:X02}", I2C_ADDRESS);
            Console.WriteLine("I2Caddress：{0}", I2Caddress);
            // The command buffer holds exactly one byte, CMD_FIRMWARE_VER_READ. Its length is
            // passed to Write so that only this single byte is sent.
            byte[] i2ccmd = new byte[1];
            i2ccmd[0] = CMD_FIRMWARE_VER_READ;
            // The command is written first and the reply is read from the same address straight
            // after it. Swapping the two calls would read before the firmware-version command has
            // been sent.
            maf.Write(I2C_ADDRESS, i2ccmd, i2ccmd.Length);
            // The reply is indexed at 0, 1 and 2 below, so the read must return at least three
            // bytes.
            byte[] fwvr = maf.Read(I2C_ADDRESS);
            // All four values start at 0 and change only when the check below passes. A failed
            // check therefore leaves sensorV at 0, which disables both buttons further down.
            int kitVersion = 0;
            int sensorV = 0;
            int sensorFamilyVersion = 0;
            int firmwareMinorVersion = 0;
            // By operator precedence this is (fwvr[0] + fwvr[1] + fwvr[2]) & MASK_LOW_BYTE. The
            // bytes are promoted to int and summed first, then masked. The reply is accepted only
            // when the masked sum is 0, so fwvr[0] has to balance the other two bytes.
            if ((fwvr[0] + fwvr[1] + fwvr[2] & MASK_LOW_BYTE) == 0)
            {
                // Worked example: fwvr[1] = 0x0A and fwvr[2] = 0x5C give kitVersion = 0x0A5C.
                kitVersion = fwvr[1] << 8 | fwvr[2];
                // sensorV keeps the top six bits of fwvr[1], which are bits 10-15 of kitVersion,
                // giving a range of 0 to 63. With fwvr[1] = 0x0A this is 0x0A >> 2 = 2.
                sensorV = fwvr[1] >> 2;
                // Takes bits 6-7 of kitVersion into bits 2-3, and bits 6-9 into bits 0-1, then ORs
                // them together. For 0x0A5C: (0x40 >> 4) | (0x240 >> 8) = 0x04 | 0x02 = 0x06.
                sensorFamilyVersion = (kitVersion & 0xC0) >> 4 | (kitVersion & 0x3C0) >> 8;
                // Keeps bits 0-5 of kitVersion; for 0x0A5C this is 0x1C, or 28. kitVersion,
                // sensorFamilyVersion and this value are locals, so they do not outlive the
                // method.
                firmwareMinorVersion = kitVersion & 0x3F;
            }

            // A sensorV of 0 turns both buttons off; 0 is also what a failed check leaves. Any
            // other value turns them on, whether or not it has its own case below. The switch
            // still runs when sensorV is 0.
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
            // Every branch overwrites SeriesCollection[0] to [3], so the collection must already
            // hold at least four entries. Branches then show, hide and re-caption the readout
            // controls. A sensorV without its own case gets the default layout.
            switch (sensorV)
            {
                // Two-channel layout. All four series carry titles, and this branch shows the
                // Secondary readout with its Max/Min pair and Resolutionbox. The vacuum gauge and
                // its box are hidden.
                case PRODUCT_NUM_PMF:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    // The entries are replaced, not edited, so the chart stops showing the old
                    // series and any points they held.
                    SeriesCollection[0] = CreateLineSeries("Raw First");
                    SeriesCollection[1] = CreateLineSeries("Raw Second");
                    SeriesCollection[2] = CreateLineSeries("Calibrated First");
                    SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                    // Only this branch and the PVC branch set Resolutionbox, and both set it
                    // Visible. No branch hides it, so once shown it stays visible even when a
                    // later call picks another layout.
                    Resolutionbox.Visibility = Visibility.Visible;
                    rawbeforecomp.Visibility = Visibility.Visible;
                    VacuumGauge.Visibility = Visibility.Hidden;
                    VacuumGaugeBox.Visibility = Visibility.Hidden;
                    // Every branch sets lblData, lblDataMax and lblDataMin to Visible. After a
                    // successful read, the first readout and its range are always on screen.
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
                    // The two raw readouts and the two calibrated readouts share the captions
                    // "First: " and "Second: ".
                    lblData.Content = "First: ";
                    lblTemperature.Content = "Second: ";
                    TempCompCalibrated.Content = "First: ";
                    Temperature.Content = "Second: ";
                    // rawbeforecomp is captioned "Secondary: " here, as in the PGS and default
                    // branches. The PVC branch calls it "Raw: " instead.
                    rawbeforecomp.Content = "Secondary: ";
                    // The Max/Min captions of the four main readouts are rewritten in every
                    // branch, even where they are hidden. Whichever of them a later layout shows
                    // already carries its caption.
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
                // Single-channel layout. Series 0 and 2 carry titles, while series 1 and 3 get
                // empty titles and are collapsed just below.
                case PRODUCT_NUM_PLF:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    // Series 1 and 3 are still created so the collection keeps four entries at
                    // fixed positions. They are collapsed, not removed.
                    SeriesCollection[0] = CreateLineSeries("Raw");
                    SeriesCollection[1] = CreateLineSeries("");
                    SeriesCollection[2] = CreateLineSeries("Calibrated");
                    SeriesCollection[3] = CreateLineSeries("");
                    ((LineSeries)SeriesCollection[1]).Visibility = Visibility.Collapsed;
                    ((LineSeries)SeriesCollection[3]).Visibility = Visibility.Collapsed;
                    Console.WriteLine("sensorPLF1{0}", sensorV);
                    // Hidden keeps each control's layout slot, so the labels that stay visible do
                    // not shift when a branch hides their neighbours.
                    rawbeforecomp.Visibility = Visibility.Hidden;
                    VacuumGauge.Visibility = Visibility.Hidden;
                    VacuumGaugeBox.Visibility = Visibility.Hidden;
                    lblData.Visibility = Visibility.Visible;
                    lblTemperature.Visibility = Visibility.Visible;
                    TempCompCalibrated.Visibility = Visibility.Visible;
                    // Temperature is hidden in this layout, so its Content is not set and keeps
                    // the text of any earlier layout.
                    Temperature.Visibility = Visibility.Hidden;
                    lblDataMax.Visibility = Visibility.Visible;
                    lblDataMin.Visibility = Visibility.Visible;
                    // The second Max/Min pair and the calibrated range labels are hidden, leaving
                    // two visible range pairs for the raw and calibrated values.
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
                    // In this layout TempCompCalibrated shows a raw temperature. Its caption
                    // differs from the calibrated captions the other branches give it.
                    TempCompCalibrated.Content = "Raw Temperature:";
                    lblDataMax.Content = "Max: ";
                    lblDataMin.Content = "Min: ";
                    RawSecondDataMax.Content = "Max: ";
                    RawSecondDataMin.Content = "Min: ";
                    lblDataMax1.Content = "Max: ";
                    lblDataMin1.Content = "Min: ";
                    CalibratedDataMax.Content = "Max: ";
                    CalibratedDataMin.Content = "Min: ";
                    break;
                // The PAV layout depends on the PAV4select field as well as on sensorV. When it is
                // true, the layout is the same four-series X/Y layout as the PRODUCT_NUM_PAV4
                // case. When it is false, only one calibrated trace is left.
                case PRODUCT_NUM_PAV:
                    if (PAV4select == true)
                    {
                        Console.WriteLine("sensorV:{0}", sensorV);
                        // The series titles name X and Y instead of First and Second. The readout
                        // captions at the end of this block follow the same pattern.
                        SeriesCollection[0] = CreateLineSeries("Raw X");
                        SeriesCollection[1] = CreateLineSeries("Raw Y");
                        SeriesCollection[2] = CreateLineSeries("Calibrated X");
                        SeriesCollection[3] = CreateLineSeries("Calibrated Y");
                        Console.WriteLine("sensorPAV48{0}", sensorV);
                        // rawbeforecomp is hidden without new text, and the Secondary Max/Min pair
                        // is hidden too, so no fifth readout shows.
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
                        // The four readout captions are set after the Max/Min ones. The order has
                        // no effect, because each assignment targets a different control.
                        lblData.Content = "Raw X: ";
                        lblTemperature.Content = "Raw Y: ";
                        TempCompCalibrated.Content = "Calibrated X: ";
                        Temperature.Content = "Calibrated Y: ";
                    }
                    else
                    {
                        Console.WriteLine("sensorV:{0}", sensorV);
                        // Only series 2 gets a title. Entries 0, 1 and 3 are created untitled and
                        // collapsed right after, leaving one visible trace.
                        SeriesCollection[0] = CreateLineSeries("");
                        SeriesCollection[1] = CreateLineSeries("");
                        SeriesCollection[2] = CreateLineSeries("Calibrated");
                        SeriesCollection[3] = CreateLineSeries("");
                        ((LineSeries)SeriesCollection[0]).Visibility = Visibility.Collapsed;
                        ((LineSeries)SeriesCollection[1]).Visibility = Visibility.Collapsed;
                        ((LineSeries)SeriesCollection[3]).Visibility = Visibility.Collapsed;
                        Console.WriteLine("sensorPAV2{0}", sensorV);
                        rawbeforecomp.Visibility = Visibility.Hidden;
                        VacuumGauge.Visibility = Visibility.Hidden;
                        VacuumGaugeBox.Visibility = Visibility.Hidden;
                        lblData.Visibility = Visibility.Visible;
                        // Only lblData and its Max/Min pair stay visible. The other three readouts
                        // and every other range pair are hidden.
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
                        // lblData, normally a raw value, is captioned "Calibrated: " here because
                        // it is the only readout left.
                        lblData.Content = "Calibrated: ";
                        Console.WriteLine("debug-lblData-Calibrated");
                        lblDataMax.Content = "Max: ";
                        lblDataMin.Content = "Min: ";
                        // Captions for the hidden range labels are still written, so switching to
                        // a fuller layout later finds them ready.
                        RawSecondDataMax.Content = "Max: ";
                        RawSecondDataMin.Content = "Min: ";
                        lblDataMax1.Content = "Max: ";
                        lblDataMin1.Content = "Min: ";
                        CalibratedDataMax.Content = "Max: ";
                        CalibratedDataMin.Content = "Min: ";
                    }
                    break;

                // The only layout that shows the vacuum gauge and its box, and the only one that
                // sets the Micron, mBAR and Pa captions with their Max/Min labels. It also shows
                // Resolutionbox and the rawbeforecomp readout.
                case PRODUCT_NUM_PVC:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    // The series titles do not follow the raw/calibrated pairs: series 3 plots a
                    // temperature trace instead of a second calibrated channel.
                    SeriesCollection[0] = CreateLineSeries("Raw");
                    SeriesCollection[1] = CreateLineSeries("Comp Raw");
                    SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                    SeriesCollection[3] = CreateLineSeries("Temperature");
                    Resolutionbox.Visibility = Visibility.Visible;
                    Console.WriteLine("sensorPVC3{0}", sensorV);
                    // VacuumGauge and VacuumGaugeBox are set Hidden in every other branch, so a
                    // later call that picks any other layout hides them again.
                    VacuumGauge.Visibility = Visibility.Visible;
                    VacuumGaugeBox.Visibility = Visibility.Visible;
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
                    // Five values are shown. rawbeforecomp is captioned "Raw: " here, while the
                    // four main readouts carry compensated values and temperature.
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
                    // The unit captions and their Max/Min labels are written only in this branch.
                    // No branch changes their visibility, so their visibility is the same under
                    // every layout.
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
                // Raw / Comp Raw / Comp Calibrated / Temperature layout. All four main readouts
                // and their ranges are shown, and the Secondary readout and its range are hidden.
                // The PMF83, PMF86 and PMF81 branches set the same series, visibility and
                // captions.
                case PRODUCT_NUM_PAH:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    SeriesCollection[0] = CreateLineSeries("Raw");
                    SeriesCollection[1] = CreateLineSeries("Comp Raw");
                    SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                    SeriesCollection[3] = CreateLineSeries("Temperature");
                    Console.WriteLine("sensorPAH4{0}", sensorV);
                    // rawbeforecomp is hidden, but its Content is not set. It keeps the text of an
                    // earlier layout until a branch shows it again.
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
                    // These captions match the series titles set above, in the same order from
                    // index 0 to 3.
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
                // Two-channel First/Second layout with the same series titles and captions as PMF.
                // Unlike PMF, it hides rawbeforecomp and the Secondary range, and it leaves
                // Resolutionbox as it was.
                case PRODUCT_NUM_PCD1:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    SeriesCollection[0] = CreateLineSeries("Raw First");
                    SeriesCollection[1] = CreateLineSeries("Raw Second");
                    SeriesCollection[2] = CreateLineSeries("Calibrated First");
                    SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                    Console.WriteLine("sensorPCD15{0}", sensorV);
                    // With rawbeforecomp hidden, only the four main readouts and their four range
                    // pairs show values in this layout.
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
                    // The raw pair and the calibrated pair share the captions "First: " and
                    // "Second: ", as in the PMF branch.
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
                // Same series titles, visibility and captions as the PAH branch; only the traced
                // console text differs.
                case PRODUCT_NUM_PMF83:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    SeriesCollection[0] = CreateLineSeries("Raw");
                    SeriesCollection[1] = CreateLineSeries("Comp Raw");
                    SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                    SeriesCollection[3] = CreateLineSeries("Temperature");
                    Console.WriteLine("sensorPMF836{0}", sensorV);
                    // Like PAH, this branch hides rawbeforecomp without giving it new text.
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
                    // These captions again line up with series 0 to 3 above: raw, compensated raw,
                    // compensated calibrated and temperature.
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
                // Same layout as the PCD1 branch: four titled series, First/Second captions, and
                // the Secondary readout hidden.
                case PRODUCT_NUM_PGM:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    SeriesCollection[0] = CreateLineSeries("Raw First");
                    SeriesCollection[1] = CreateLineSeries("Raw Second");
                    SeriesCollection[2] = CreateLineSeries("Calibrated First");
                    SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                    Console.WriteLine("sensorPGM7{0}", sensorV);
                    // The gauge controls are hidden here, as in every branch except PVC.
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
                    // These are the same First/Second captions as PCD1 and PHH, so the three
                    // sensor types show the same layout.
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
                // Same layout as the PAV branch with PAV4select true. This case is chosen by
                // sensorV alone and does not read PAV4select.
                case PRODUCT_NUM_PAV4:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    SeriesCollection[0] = CreateLineSeries("Raw X");
                    SeriesCollection[1] = CreateLineSeries("Raw Y");
                    SeriesCollection[2] = CreateLineSeries("Calibrated X");
                    SeriesCollection[3] = CreateLineSeries("Calibrated Y");
                    Console.WriteLine("sensorPAV48{0}", sensorV);
                    // The same eighteen visibility settings as the PAV X/Y path, with the
                    // Secondary readout and its range hidden.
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
                    // X/Y captions for the four readouts, matching the series titles set at the
                    // top of this branch.
                    lblData.Content = "Raw X: ";
                    lblTemperature.Content = "Raw Y: ";
                    TempCompCalibrated.Content = "Calibrated X: ";
                    Temperature.Content = "Calibrated Y: ";
                    break;
                // Repeats the PCD1 and PGM layout: First/Second series and captions, with the
                // Secondary readout and range hidden.
                case PRODUCT_NUM_PHH:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    SeriesCollection[0] = CreateLineSeries("Raw First");
                    SeriesCollection[1] = CreateLineSeries("Raw Second");
                    SeriesCollection[2] = CreateLineSeries("Calibrated First");
                    SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                    Console.WriteLine("sensorPHH9{0}", sensorV);
                    // Hiding rawbeforecomp here leaves its Content unchanged from whatever layout
                    // last set it.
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
                    // The raw pair and the calibrated pair share the captions "First: " and
                    // "Second: " here.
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
                // Repeats the PAH layout: raw, compensated raw, compensated calibrated and
                // temperature series, with the Secondary readout hidden.
                case PRODUCT_NUM_PMF86:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    SeriesCollection[0] = CreateLineSeries("Raw");
                    SeriesCollection[1] = CreateLineSeries("Comp Raw");
                    SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                    SeriesCollection[3] = CreateLineSeries("Temperature");
                    Console.WriteLine("sensorPMF8610{0}", sensorV);
                    // The vacuum and Secondary controls are hidden in this layout, as in PAH,
                    // PMF83 and PMF81.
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
                    // The captions follow the series order, so readout N matches series N.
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
                // Repeats the PAH layout once more; only the traced console text differs from the
                // PMF83 and PMF86 branches.
                case PRODUCT_NUM_PMF81:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    SeriesCollection[0] = CreateLineSeries("Raw");
                    SeriesCollection[1] = CreateLineSeries("Comp Raw");
                    SeriesCollection[2] = CreateLineSeries("Comp Calibrated");
                    SeriesCollection[3] = CreateLineSeries("Temperature");
                    Console.WriteLine("sensorPMF8111{0}", sensorV);
                    // rawbeforecomp and the gauge controls are hidden; the four main readouts and
                    // their ranges stay visible.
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
                    // The caption set matches PAH, PMF83 and PMF86 exactly.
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
                // Matches the PMF branch except that it leaves Resolutionbox as it was. All four
                // series carry titles, and the Secondary readout and its range are shown.
                case PRODUCT_NUM_PGS:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    SeriesCollection[0] = CreateLineSeries("Raw First");
                    SeriesCollection[1] = CreateLineSeries("Raw Second");
                    SeriesCollection[2] = CreateLineSeries("Calibrated First");
                    SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                    // rawbeforecomp is shown and, a few lines below, captioned "Secondary: ",
                    // giving five readouts with five range pairs.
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
                    // The raw pair and the calibrated pair share the captions "First: " and
                    // "Second: ", and rawbeforecomp carries the fifth value.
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
                // Any sensorV not matched above gets the same layout as PGS. An unrecognised
                // sensor still gets four titled series and every First/Second readout. The button
                // state was set before the switch, so a nonzero unknown sensorV still leaves both
                // buttons enabled.
                default:
                    Console.WriteLine("sensorV:{0}", sensorV);
                    SeriesCollection[0] = CreateLineSeries("Raw First");
                    SeriesCollection[1] = CreateLineSeries("Raw Second");
                    SeriesCollection[2] = CreateLineSeries("Calibrated First");
                    SeriesCollection[3] = CreateLineSeries("Calibrated Second");
                    // Unlike most named branches, the fallback shows rawbeforecomp and the
                    // Secondary range rather than hiding them.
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
                    // These are the captions PGS uses, so the fallback and the PGS layout look the
                    // same on screen.
                    lblData.Content = "First: ";
                    lblTemperature.Content = "Second: ";
                    TempCompCalibrated.Content = "First: ";
                    Temperature.Content = "Second: ";
                    rawbeforecomp.Content = "Secondary: ";
                    lblDataMax.Content = "Max: ";
                    lblDataMin.Content = "Min: ";
                    RawSecondDataMax.Content = "Max: ";
                    RawSecondDataMin.Content = "Min: ";
                    // The Secondary Max/Min captions are written here because this layout shows
                    // those labels.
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
