/*
 * Read runs an acquisition session for an I2C sensor behind a USB adapter: it picks the bus
 * address, checks the firmware and READ_EMA_NBR replies, and chooses a parser object and axis
 * range from the product number. It then loops while IsReading, spinning SleepTime milliseconds
 * per pass and reading the frames that sensor parses. Valid results feed optional moving averages,
 * a micron, mbar and Pa conversion, four chart series, min/max windows and CSV rows, laid out by
 * per-product switches. Label writes and re-reads of the filter and mode controls are queued with
 * Dispatcher.BeginInvoke, so new selections apply to later passes.
 */
using LiveCharts;
using LiveCharts.Wpf;
using LiveCharts.Configurations;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Diagnostics;
using Microsoft.Win32;
using System.Management;
using System.Linq;

namespace Wpf.CartesianChart.ConstantChanges
{
    public partial class ConstantChangesChart : UserControl
    {
        /// <summary>
        /// Nothing is returned. Results leave through fields, the four chart series, the log and
        /// queued label updates. Without a USB handle the method does nothing. Otherwise it stays
        /// in the loop until IsReading is false, a flag this method also clears itself when a
        /// device keeps sending the error pattern at address 40. Each pass has two halves:
        /// parseData works on data, and parseReadPrimaryData works on data0 (the calibrated half).
        /// Each half has its own validity check, its own chart series and its own label callback.
        /// </summary>
        private void Read()
        {
            // Both strings are fixed before the loop starts and are never reassigned. They fill
            // the firmware and sensor labels and the metadata line of the log header, and
            // sensorVString also decides which SetOldPav call is made. Because they do not change
            // later, the queued label callback that captures them always shows the values built
            // here.
            string firmwareString;
            string sensorVString;
            // sensorV holds the product number decoded from the firmware reply. It is assigned
            // only before the loop, so every per-product switch inside the loop takes the same
            // case for the whole session. A value of 0 also turns off every device query guarded
            // by it: READ_EMA_NBR, getCalibrationDataY1, ReadSecondaryData and the parseData half
            // of each pass.
            int sensorV;
            // data0 is read on both parser paths and is passed to parseReadPrimaryData. data is
            // read only on the SensorC1 path and is passed to parseData. Both variables keep their
            // last array from one pass to the next until a read replaces them.
            byte[] data = null;
            byte[] data0 = null;
            // These results are declared outside the loop. A pass that skips an update, for
            // example after an invalid frame or with an unmatched filter index, leaves the
            // previous pass's values in place, and those stale values then appear in labels and
            // log rows. The queued dispatcher lambdas capture these variables themselves, not
            // copies, so they show whatever the variables hold when the lambdas run on the UI
            // thread.
            int rawData = 0;
            int temperatureData = 0;
            int filteredData = 0;
            int filteredData1 = 0;
            // filteredrawbeforecomp is appended to its lists before the averaging step recomputes
            // it, so each stored entry is the average from the previous averaged pass. It is 0
            // until the first averaged pass, and it stays at the last average for as long as the
            // raw filter remains selected. The Max/Min scan of filteredrawbeforecompValues
            // therefore runs one pass behind the displayed average.
            int filteredrawbeforecomp = 0;
            // rawData2 and temperatureData2 come from the calibrated half. Several cases in the
            // data-half label callback print temperatureData2, so those labels show the last valid
            // calibrated value. Before the first valid calibrated parse that value can still be
            // the initial 0, and it depends on when the callback runs.
            int rawData2 = 0;
            int temperatureData2 = 0;
            // rawbeforecomp is refreshed from ReadSecondaryData on each pass when sensorV is not
            // 0. Before the loop it is still 0, and that is the value the Secondarydata field of
            // the log header receives for PMF, PGS and unknown products.
            int rawbeforecomp = 0;
            // mTorr holds the calibrated reading on the micron scale and is assigned only on a
            // valid calibrated pass. mBARValue and PaValue are derived from it by fixed factors.
            // All three are appended to lists for every product, but they appear on labels only in
            // the PVC cases.
            double mTorr = 0;
            double mBARValue = 0;
            double PaValue = 0;

            // GetUsb supplies the adapter handle, which is stored in the usb field. When it is
            // null the whole body is skipped and the method returns at once, leaving the chart,
            // log, labels and IsReading as they were.
            usb = usbDevice.GetUsb();

            if (usb != null)
            {
                // deviceflag chooses the adapter API for most reads in the loop: 0 uses usb.Read,
                // and any other value uses usb.i2c_Read. Only 0 and 1 are announced on the
                // console, but every other value still takes the i2c_Read path. The command write
                // and first read on the SensorC1 path use usb.Write and usb.Read under either
                // flag, as do the firmware and READ_EMA_NBR queries here.
                deviceflag = usbDevice.GetDeviceFlag();
                if (deviceflag == 1)
                {
                     Console.WriteLine("ST board 1 ");
                }
                else if (deviceflag == 0)
                {
                     Console.WriteLine("DL board 1");
                }

                // I2Caddress is the selected index, and I2C_ADDRESS is the bus address used for
                // every query. Indexes 0, 1 and any unmatched value give 80, index 2 gives 40 and
                // index 3 gives 96. The loop later falls back to 40 when a device answers with the
                // error pattern, so 40 appears in two roles.
                switch (I2Caddress)
                {
                    case 0:
                        // Indexes 0 and 1 give the same address, so choosing either produces
                        // identical bus traffic and identical behaviour in the rest of the method.
                        I2C_ADDRESS = 80;       // 0x50
                        break;
                    case 1:
                        I2C_ADDRESS = 80;       // 0x50
                        break;
                    case 2:
                        // 40 is also the fallback address. With index 2 selected, the first error
                        // frame therefore ends the session instead of moving to another address.
                        I2C_ADDRESS = 40;       // PGS 0x28
                        break;   
                    case 3:
                        I2C_ADDRESS = 96;       // 0x60
                        break;  
                    default:
                        // Negative or larger indexes land here and use 80 rather than failing, so
                        // a stale or unset selection still yields a usable bus address.
                        I2C_ADDRESS = 80;
                        break;
                }
                // The address is printed in hex next to the index so the mapping can be checked on
                // the console. It is printed again once the firmware reply has arrived.
                Console.WriteLine("I2C_ADDRESS = 0x{0:X02}", I2C_ADDRESS);
                Console.WriteLine("I2Caddress：{0}", I2Caddress);
                // read firmware version
                byte[] i2ccmd = { CMD_FIRMWARE_VER_READ };

                // i2ccmd is a one-byte buffer that the loop later reuses by overwriting element 0,
                // so every Write through it sends exactly one byte. Each query here is a Write of
                // the command followed by a separate usb.Read at the same address, and that read
                // collects the reply.
                usb.Write(I2C_ADDRESS, i2ccmd, i2ccmd.Length);
                byte[] fw = usb.Read(I2C_ADDRESS);

                Console.WriteLine(" I2C_ADDRESS = 0x{0:X02}", I2C_ADDRESS);
                // The three version fields and sensorV all start at 0. A failed checksum therefore
                // leaves sensorV at 0, which skips the READ_EMA_NBR query, getCalibrationDataY1,
                // ReadSecondaryData and parseData, and leaves the firmware text as a single space.
                // It also sends the product switch below to whichever case matches 0.
                int kitVersion = 0, sensorFamilyVersion = 0, firmwareMinorVersion = 0;
                sensorV = 0;
                // fw must have at least three bytes, or this indexing throws before the checksum
                // is tested.
                // The firmware reply is accepted only when the masked sum of all three bytes is
                // zero. fw[0] therefore acts as a checksum byte over fw[1] and fw[2]. If the check
                // fails, every version field keeps its 0 default.
                int checksum = (fw[0] + fw[1] + fw[2]) & MASK_LOW_BYTE;
                // The version fields are computed only inside this branch, so a rejected reply
                // cannot leave a partly decoded version behind. Every field stays at its 0
                // default.
                if (checksum == 0)
                {
                    // fw[1] is taken as the high byte and fw[2] as the low byte of one 16-bit
                    // word. The product number, family and minor version are all cut from this
                    // word.
                    kitVersion = (fw[1]<<8) | fw[2];
                    // Shifting fw[1] right by two drops its two low bits, which belong to the
                    // family number. The product number is therefore 0 to 63, and it is this value
                    // that the PRODUCT_NUM constants are matched against.
                    sensorV = fw[1] >> 2;
                    // Shift binds tighter than |, so this ORs two pieces: bits 7-6 of fw[2] moved
                    // down to bits 3-2, and word bits 9-8 (the low two bits of fw[1]) moved down
                    // to bits 1-0, which gives a value from 0 to 15. Example: fw[1] = 0x05 and
                    // fw[2] = 0x19 give kitVersion 0x0519, sensorV 1, family (0x00 >> 4) | (0x100
                    // >> 8) = 1 and minor 0x19 = 25.
                    sensorFamilyVersion = (kitVersion & 0xC0) >> 4 | (kitVersion & 0x3C0)>>8;
                    // Together the three fields use each of the sixteen bits exactly once. Bits
                    // 15-10 form the product number, bits 9-8 and 7-6 form the family, and bits
                    // 5-0 form the minor version, which is 0 to 63.
                    firmwareMinorVersion = kitVersion & 0x3F;
                }
                sensorVString = "";
                Console.WriteLine("Version: ");  
                Console.WriteLine("{0}", sensorV);


                // The product number chooses three things: the label text, SelectedSensor (0
                // builds SensorPmf below, 1 builds SensorC1) and CalibratedAxis, the axis maximum
                // used in calibrated mode. Only the PRODUCT_NUM_PMF case can produce
                // SelectedSensor 0. Every other case, unknown numbers included, selects SensorC1,
                // with the 16-bit axis except for PLF.
                switch (sensorV)
                {
                    case PRODUCT_NUM_PMF:
                            // PMF shows a blank label. Its firmware pair decides the parser: only
                            // family 1 with minor 25 gets SensorC1 and the 12-bit axis, and every
                            // other pair gets SensorPmf with the 16-bit axis. With the decoding
                            // example above (family 1, minor 25), a PMF unit would therefore be
                            // read through SensorC1.
                            sensorVString = " ";
                            Console.WriteLine(" tw ");
                              
                            if (sensorFamilyVersion == 1 && firmwareMinorVersion == 25)            // 1-25  
                            {
                                // This is the only place the 12-bit axis is chosen. With
                                // SelectedSensor 1, this PMF unit goes down the same SensorC1 path
                                // as the other products, including the command write before each
                                // read.
                                CalibratedAxis = YAXIS_12_BIT;
                                SelectedSensor = 1;
                                sensorVString = " ";
                            }
                            else if (sensorFamilyVersion >=1 && firmwareMinorVersion >= 2)
                            {
                                // The else-if and else branches set the same sensor and axis and
                                // differ only in their console text. For example, family 2 with
                                // minor 1 fails the else-if and lands in else, with the same
                                // result as family 1 with minor 30, which passes it.
                                SelectedSensor = 0;
                                CalibratedAxis = YAXIS_16_BIT;
                            } 
                            else 
                            {
                                SelectedSensor = 0;
                                CalibratedAxis = YAXIS_16_BIT;
                                Console.WriteLine(" tw PMF5X");
                            }
                            break;                 
                    // PLF is the only product given the 14-bit calibrated axis. In raw mode its
                    // axis comes from SensorC1.Y_AXIS_MAX, like that of every SensorC1 device.
                    case PRODUCT_NUM_PLF: 
                            sensorVString = "PLF";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_14_BIT;    
                            break;
                    // The named products from here down all select SensorC1 with the 16-bit axis
                    // and differ here only in label text. Their chart, label and log layouts in
                    // the loop are chosen by sensorV itself, not by this text.
                    case PRODUCT_NUM_PAV:
                            sensorVString = "PAV";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_16_BIT;
                            break;
                    case PRODUCT_NUM_PVC:
                            sensorVString = "PVC";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_16_BIT;
                            break;
                    case PRODUCT_NUM_PAH:
                            sensorVString = "PAH";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_16_BIT;
                            break;
                    case PRODUCT_NUM_PCD1:
                            sensorVString = "PCD1";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_16_BIT;
                            break;
                    case PRODUCT_NUM_PMF83:
                            sensorVString = "PMF83";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_16_BIT;
                            break;
                    case PRODUCT_NUM_PGM:
                            sensorVString = "PGM";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_16_BIT;
                            break;
                    case PRODUCT_NUM_PAV4:
                            sensorVString = "PAV4";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_16_BIT;
                            break;
                    case PRODUCT_NUM_PHH:
                            sensorVString = "PHH";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_16_BIT;
                            break;
                    case PRODUCT_NUM_PMF86:
                            sensorVString = "PMF86";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_16_BIT;
                            break;
                    case PRODUCT_NUM_PMF81:
                            sensorVString = "PMF81";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_16_BIT;
                            break; 
                    case PRODUCT_NUM_PGS:
                            sensorVString = "PGS";
                            SelectedSensor = 1;
                            CalibratedAxis = YAXIS_16_BIT;
                            break;
                    // Unmatched product numbers, including 0 from a failed checksum unless some
                    // PRODUCT_NUM constant equals 0, get a blank label and SensorC1 with the
                    // 16-bit axis. In the loop they later fall to the default cases, which use the
                    // generic layouts.
                    default:
                            sensorVString = " ";
                            CalibratedAxis = YAXIS_16_BIT;
                            SelectedSensor = 1;
                            break;
                }

                // read EMA NBR  version
                int sensorEmaVersion = 0;
                // READ_EMA_NBR gets its own one-byte buffer and is sent only for a nonzero product
                // number. Otherwise sensorEmaVersion stays 0 and goes through the label lookup as
                // is.
                byte[] mi_emacount = { READ_EMA_NBR };
                if (sensorV != 0)
                {
                    // This is the same write-then-read pair as the firmware query. The reply also
                    // needs at least three bytes, because the checksum below indexes ema[0] to
                    // ema[2].
                    usb.Write(I2C_ADDRESS, mi_emacount, mi_emacount.Length);
                    byte[] ema = usb.Read(I2C_ADDRESS);
                    // This is the same three-byte checksum as the firmware reply. On failure
                    // sensorEmaVersion is set to MASK_LOW_BYTE, which falls to the "FN" label
                    // whenever that value lies outside 0–7.
                    int checksum_E = (ema[0] + ema[1] + ema[2]) & MASK_LOW_BYTE;
                    if (checksum_E == 0)
                    {
                        // Only the low three bits of ema[1] are kept, so a valid reply yields 0 to
                        // 7. For example, ema[1] = 0x0B gives 3, and 0x18 gives 0.
                        sensorEmaVersion = ema[1] & 7;
                    }
                    else
                        sensorEmaVersion = MASK_LOW_BYTE;
                    Console.WriteLine("READ_EMA_NBR");
                    // All three bytes are printed whether or not the checksum passed, so a
                    // rejected reply can still be inspected on the console.
                    Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02}", ema[0], ema[1], ema[2]);
                }

                string VersionEma = "";
                // The label is found by matching against the FILTERED_F constants. A value that
                // matches none of them, whether it comes from a failed checksum or from a skipped
                // query, is shown as FN.
                switch (sensorEmaVersion)
                {
                    case FILTERED_F1: VersionEma = "F1"; break;
                    case FILTERED_F2: VersionEma = "F2"; break;
                    case FILTERED_F4: VersionEma = "F4"; break;
                    case FILTERED_F8: VersionEma = "F8"; break;
                    case FILTERED_F16: VersionEma = "F16"; break;
                    case FILTERED_F32: VersionEma = "F32"; break;
                    case FILTERED_F64: VersionEma = "F64"; break;
                    case FILTERED_F128: VersionEma = "F128"; break;
                    default: VersionEma = "FN"; break;
                }



                firmwareString = " ";
                if (sensorV != 0)
                {
                    // Family, minor version and label are joined with dashes: family 1, minor 25
                    // and label F4 give "1-25-F4". With sensorV 0 the string stays a single space,
                    // even though a label was looked up above.
                    firmwareString = sensorFamilyVersion.ToString() + "-" + firmwareMinorVersion.ToString() + "-" + VersionEma;
                }

                // Label writes must run on the UI thread, so they are queued with BeginInvoke,
                // which returns at once without waiting. The two captured strings are not
                // reassigned later, so the labels show exactly these values whenever the callback
                // runs.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    lblFirmware.Content = "Firmware: " + firmwareString;
                    lblSensor.Content = "Sensor: " + sensorVString;
                }), null);

                // SensorPmf devices use SensorPmf.Y_AXIS_MAX in both raw and calibrated mode. Only
                // SensorC1 devices switch their axis range with the mode.
                if (SelectedSensor == 0)      //HW a,b,c
                {
                    // A new parser object is created on every call, so each session parses with a
                    // fresh instance rather than one left over from an earlier call.
                    sensor = new SensorPmf();
                    YAxisMax = SensorPmf.Y_AXIS_MAX;
                }
                else
                {        //HW d+
                    sensor = new SensorC1();
                    // SetOldPav gets true only when the label is exactly "Unknown", because
                    // String.Equals(string) compares ordinally and is case-sensitive. Any other
                    // label passes false.
                    if (sensorVString.Equals("Unknown"))
                    {
                        sensor.SetOldPav(true);
                    }
                    else
                    {
                        sensor.SetOldPav(false);
                    }
                    // In raw mode the parser's Command is set to the primary raw command, and the
                    // axis is sized by SensorC1.Y_AXIS_MAX. In calibrated mode Command is not
                    // assigned here, and the axis uses CalibratedAxis from the product switch.
                    // radio_raw is read once here, so a later change of rdoRaw alters the reads
                    // and the parse flag in the loop but not this Command or axis setup.
                    if (radio_raw)
                    {
                        sensor.Command = CMD_PRIMARY_RAW_READ;
                        if (sensorV == PRODUCT_NUM_PLF)
                        {
                            YAxisMax = SensorC1.Y_AXIS_MAX;
                        }
                        else
                        {
                            YAxisMax = SensorC1.Y_AXIS_MAX;
                        }
                    }
                    else
                    {
                        YAxisMax = CalibratedAxis;
                    }
                }

                // The parser carries its own copy of the address. Every read in the loop goes to
                // sensor.Address, which the error fallback can change to 40, while I2C_ADDRESS
                // keeps the selected value for the rest of the call.
                sensor.Address = I2C_ADDRESS;

                if (sensorV != 0)
                {
                    // This call is skipped when sensorV is 0. DataY1, printed next, is the break
                    // point of the micron conversion in the loop, so without this call that
                    // conversion works with whatever DataY1 already held.
                    getCalibrationDataY1();
                }
                Console.WriteLine("dataY1:{0}", DataY1);

                // Every header starts with the same metadata line (sensor, firmware, software
                // version, date as MM-dd-yyyy and sampling period, plus Secondarydata for some
                // products), then a line "Data", then the column names. The generic header names
                // eight columns, which matches the eight-field rows the loop writes in generic
                // mode.
                if (radio_GenericDisplay)
                {
                    // SamplingPeriod and the date are captured when the header is written. A later
                    // change of SamplingPeriod during the session does not reach this line.
                    log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                    log.appendData("Data");
                    // The generic column names do not depend on the product. The generic rows fill
                    // them with the same eight values for every product.
                    log.appendData(String.Format("Time, First, Second, Packets, Calibrated First,Calibrated Second, Packets, Secondarydata " ));
                }
                else
                {
                    // Each product's column list has as many names as the row the loop writes for
                    // it. That is three for PMF and for PAV without PAV4select, six for PLF, eight
                    // for PVC, PGS and unknown products, and seven for every other named product.
                    // The averaged rows keep the same counts.
                    switch (sensorV)
                    {
                        case PRODUCT_NUM_PMF:
                            // PMF, PGS and unknown products add Secondarydata to the metadata
                            // line. Before any read it is rawbeforecomp, so it reads 0.
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4},Secondarydata: {5}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString(), rawbeforecomp.ToString()));
                            log.appendData("Data");
                            log.appendData(String.Format("Time, Calibrated First, Packets " ));
                            break;
                        case PRODUCT_NUM_PLF:
                            // PLF rows leave out the calibrated second value, so the list has six
                            // names instead of seven.
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                            log.appendData("Data");
                            log.appendData(String.Format("Time, Raw,Raw Temperature,  Packets, Calibrated First, Packets  " ));
                            break;
                        case PRODUCT_NUM_PAV:
                            // This PAV header follows PAV4select as it is now, while each row
                            // follows PAV4select as it is on that pass. The two layouts share the
                            // Time column and differ in how many fields follow it.
                            if (PAV4select)
                            {
                                log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                                log.appendData("Data");
                                log.appendData(String.Format("Time, Raw X, Raw Y, Packets, Calibrated X,Calibrated Y, Packets " ));
                            }
                            else
                            {
                                log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                                log.appendData("Data");
                                log.appendData(String.Format("Time, Calibrated First, Packets  " ));
                            }
                            break;
                        case PRODUCT_NUM_PVC:
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                            log.appendData("Data");
                            // The PVC list begins with the Raw column because its rows put
                            // rawbeforecomp, the secondary value, ahead of the data-frame values.
                            log.appendData(String.Format("Time, Raw,ATM & Temp Comp Raw,Temperature, Packets, Comp Calibrated,Temp Comp Raw, Packets " ));
                            break;
                        case PRODUCT_NUM_PAH:
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                            log.appendData("Data");
                            // In PAH rows the second field is temperatureData2 and the fifth is
                            // temperatureData, the reverse of the other seven-column rows. These
                            // names are placed to match that order.
                            log.appendData(String.Format("Time, Raw,Temperature, Packets, The Comp Calibrated,Temp Comp Raw, Packets " ));
                            break;
                        case PRODUCT_NUM_PCD1:
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                            log.appendData("Data");
                            // PCD1, PGM, PHH, PAV4, PMF83, PMF86 and PMF81 share one row layout:
                            // rawData, temperatureData, primary packets, rawData2,
                            // temperatureData2 and calibrated packets. Only the column wording
                            // differs between their headers.
                            log.appendData(String.Format("Time, First, Second, Packets, Calibrated First,Calibrated Second, Packets " ));
                            break;
                        case PRODUCT_NUM_PMF83:
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                            log.appendData("Data");
                            log.appendData(String.Format("Time,Raw,Temperature, Packets,The Comp Calibrated,Temp Comp Raw, Packets "));
                            break;
                        case PRODUCT_NUM_PGM:
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                            log.appendData("Data");
                            log.appendData(String.Format("Time, First, Second, Packets, Calibrated First,Calibrated Second, Packets " ));
                            break;
                        case PRODUCT_NUM_PAV4:
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                            log.appendData("Data");
                            log.appendData(String.Format("Time, Raw X, Raw Y, Packets, Calibrated X,Calibrated Y, Packets " ));
                            break;
                        case PRODUCT_NUM_PHH:
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                            log.appendData("Data");
                            log.appendData(String.Format("Time, First, Second, Packets, Calibrated First,Calibrated Second, Packets " ));
                            break;
                        case PRODUCT_NUM_PMF86:
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                            log.appendData("Data");
                            log.appendData(String.Format("Time,Raw,Temperature, Packets,The Comp Calibrated,Temp Comp Raw, Packets " ));
                            break;
                        case PRODUCT_NUM_PMF81:
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString()));
                            log.appendData("Data");
                            log.appendData(String.Format("Time,Raw,Temperature, Packets,The Comp Calibrated,Temp Comp Raw, Packets  "));
                            break;
                        case PRODUCT_NUM_PGS:
                            // PGS and unknown products log eight columns ending in Secondarydata,
                            // matching rows that end with rawbeforecomp.
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4},Secondarydata: {5}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString(), rawbeforecomp.ToString()));
                            log.appendData("Data");
                            log.appendData(String.Format("Time, First, Second, Packets, Calibrated First,Calibrated Second, Packets,Secondarydata "));
                            break;
                        default:
                            log.appendData(String.Format("Sensor: {0}, FW Version: {1}, SW Version: {2}, Date: {3}, Period: {4},Secondarydata: {5}", sensorVString, firmwareString, Graph.SwVersion, DateTime.Now.ToString("MM-dd-yyyy"), SamplingPeriod.ToString(), rawbeforecomp.ToString()));
                            log.appendData("Data");
                            log.appendData(String.Format("Time, First, Second, Packets, Calibrated First,Calibrated Second, Packets,Secondarydata "  ));
                            break;
                    }
                }

                // One stopwatch paces every pass. It is reset after each wait, so the next wait
                // starts again from zero.
                Stopwatch watch = new Stopwatch();

                Console.WriteLine("Testing");
                // IsReading is tested only at the top of a pass. Clearing it, here or elsewhere,
                // therefore lets the current pass finish its parsing, plotting and logging before
                // the loop ends.
                while (IsReading)
                {
                    Console.WriteLine("Begin:");

                    // The empty loop polls the stopwatch instead of sleeping, so the thread stays
                    // busy for SleepTime milliseconds. The sampling period is SleepTime plus the
                    // bus and parsing time: SleepTime 100 with about 15 ms of I/O gives a pass
                    // roughly every 115 ms. A SleepTime of 0 or less skips the wait.
                    watch.Start();
                    while (watch.ElapsedMilliseconds < SleepTime) { }
                    watch.Stop();
                    watch.Reset();

                    // SensorPmf devices are read without writing a command first, and only data0
                    // is filled. Raw and calibrated mode issue the same reads here and differ only
                    // in their console tags.
                    if (SelectedSensor == 0)
                    {
                        if (radio_raw)
                        {

                            if (deviceflag == 0)
                            {
                                // The print that follows indexes data0[0] to data0[5], so a reply
                                // shorter than six bytes throws at that point and ends the method.
                                data0 = usb.Read(sensor.Address);
                                Console.WriteLine("TW Diolon Calibrated data0:");
                                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", data0[0], data0[1], data0[2], data0[3], data0[4], data0[5]);
                            }
                            else
                            {
                                // The second adapter API takes channel and address as bytes. The
                                // cast keeps the low eight bits, which still holds every address
                                // this method uses (80, 40 and 96). The print after it also needs
                                // six returned bytes.
                                data0 = usb.i2c_Read((byte)usb.i2c_ch_1, (byte)sensor.Address, 0, 0, 5);
                                Console.WriteLine("TW ST Calibrated data:");
                                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", data0[0], data0[1], data0[2], data0[3], data0[4], data0[5]);
                            }

                        }
                        else
                        {
                            if (deviceflag == 0)
                            {
                                data0 = usb.Read(sensor.Address);
                                Console.WriteLine("TW Diolon Calibrated data1:");
                                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", data0[0], data0[1], data0[2], data0[3], data0[4], data0[5]);
                            }
                            else
                            {
                                data0 = usb.i2c_Read((byte)usb.i2c_ch_1, (byte)sensor.Address, 0, 0, 5);
                                Console.WriteLine("TW ST Calibrated data1:");
                                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", data0[0], data0[1], data0[2], data0[3], data0[4], data0[5]);
                            }

                        }

                    }  // end  HW a,b,c            
                    else
                    {                          //HW d+
                        // SensorC1 devices get the primary raw command before every read. Element
                        // 0 of the shared buffer is overwritten, so the firmware command sent
                        // before the loop is no longer in it.
                        i2ccmd[0] = CMD_PRIMARY_RAW_READ;
                        usb.Write(sensor.Address, i2ccmd, i2ccmd.Length);
                        // This first read always runs and takes the reply to 0xD0, the primary
                        // frame. In raw mode it is overwritten by the plain read below.
                        data0 = usb.Read(sensor.Address);
                       
                        // Raw mode sends the command again, reads the raw frame into data, then
                        // does a plain read into data0 that replaces the reply read above. On the
                        // first adapter API that makes two writes and three reads per pass.
                        if (radio_raw)
                        {
                            // The first adapter API needs an explicit Write before each read of
                            // data. The second API passes the command inside the i2c_Read call.
                            if (deviceflag == 0)
                            {
                                i2ccmd[0] = CMD_PRIMARY_RAW_READ;
                                usb.Write(sensor.Address, i2ccmd, i2ccmd.Length);
                                data = usb.Read(sensor.Address);
                                Console.WriteLine("Diolon Rawdata:");
                                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", data[0], data[1], data[2], data[3], data[4], data[5]);
                            }
                            else
                            {
                                // This overload takes the command byte itself, so no separate
                                // Write comes before it. The print after it still needs six bytes.
                                data = usb.i2c_Read((byte)usb.i2c_ch_1, (byte)sensor.Address, CMD_PRIMARY_RAW_READ, 6);
                                Console.WriteLine("ST Rawdata:");
                                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", data[0], data[1], data[2], data[3], data[4], data[5]);
                            }

                            // The calibrated frame is read after the raw frame and replaces data0
                            // from the pass's first read. parseReadPrimaryData later works on this
                            // value.
                            if (deviceflag == 0)
                            {
                                data0 = usb.Read(sensor.Address);
                                Console.WriteLine("Diolon Calibrated data:");
                                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", data0[0], data0[1], data0[2], data0[3], data0[4], data0[5]);
                            }
                            else
                            {
                                data0 = usb.i2c_Read((byte)usb.i2c_ch_1, (byte)sensor.Address, 0, 0, 5);
                                Console.WriteLine("ST Calibrated data:");
                                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", data0[0], data0[1], data0[2], data0[3], data0[4], data0[5]);
                            }

                        }
                        else
                        {
                            // In calibrated mode data0 holds the reply to 0xD0 read above, and
                            // this plain read fills data with the calibrated frame.
                            if (deviceflag == 0)         //Diolon
                            {
                                data = usb.Read(sensor.Address);
                                Console.WriteLine("Diolon Calibrated data:");
                                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", data[0], data[1], data[2], data[3], data[4], data[5]);
                            }
                            else
                            {
                                // On the second adapter API the calibrated frame comes from the
                                // same i2c_Read form that is used for data0 in raw mode and on the
                                // SensorPmf path.
                                data = usb.i2c_Read((byte)usb.i2c_ch_1, (byte)sensor.Address, 0, 0, 5);
                                Console.WriteLine("ST Calibrated data:");
                                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", data[0], data[1], data[2], data[3], data[4], data[5]);
                            }
                        }
                    }

                    // One timestamp is taken per pass, after all reads. It stamps every chart
                    // point and log row of the pass, so both halves share the same x position and
                    // time column.
                    DateTime reading_time = DateTime.Now;

                    if (sensorV != 0)
                    {
                        // Skipped when sensorV is 0. Because sensorV never changes inside the
                        // loop, rawbeforecomp then stays 0 for the whole session.
                        rawbeforecomp = ReadSecondaryData();
                    }
                    Console.WriteLine("rawbeforecomp:{0}", rawbeforecomp);

                    if (sensorV != 0)
                    {
                        // The second argument is true in calibrated mode. The parseData half runs
                        // only for a nonzero product number. With sensorV 0, nothing from data is
                        // plotted, labelled or logged, and only the calibrated half below runs.
                        sensor.parseData(data, !radio_raw);
                        // Only a frame that the parser reports as new and valid is recorded.
                        // Otherwise control goes to the error-pattern check in the else branch,
                        // and this half adds no points or labels in this pass.
                        if (sensor.IsDataNewAndValid ())
                        {
                            Console.WriteLine("debug111");
                            // rawData takes RawData and temperatureData takes calibData. Whatever
                            // its name, temperatureData is plotted and labelled as the second
                            // value, for example as Raw Y for PAV4.
                            rawData = sensor.RawData;
                            temperatureData = sensor.calibData;       
                            // Seven lists get one entry each. rawDataList and rawbeforecompList
                            // are the averaging windows and are appended and trimmed together
                            // here. firstValues, rawbeforecompValues, filteredrawbeforecompValues
                            // and RawSecondData feed the min/max labels and are capped at
                            // GraphMaxPoints further down.
                            rawDataList.Add(rawData);
                            // firstValues stores the unaveraged rawData even in averaged mode, so
                            // the first-value Max and Min labels show unaveraged extremes next to
                            // an averaged reading.
                            firstValues.Add(rawData);
                            filteredrawbeforecompList.Add(filteredrawbeforecomp);
                            rawbeforecompValues.Add(rawbeforecomp);
                            filteredrawbeforecompValues.Add(filteredrawbeforecomp);
                            // rawbeforecompList must stay in step with rawDataList, because the
                            // averaging code divides its sum by rawDataList.Count.
                            rawbeforecompList.Add(rawbeforecomp);
                            // RawSecondData holds temperatureData for the second-value Max/Min
                            // labels. For PVC, PMF83, PMF86 and PMF81 it also supplies the Max/Min
                            // shown beside their calibrated readings.
                            RawSecondData.Add(temperatureData);
                            Console.WriteLine("debug112");
                            // The raw filter plots unaveraged values. Any other filter index goes
                            // to the averaging branch.
                            if (filtered == FILTERED_RAW)
                            {
                                Console.WriteLine("radio_GenericDisplay1");
                                // Generic display ignores the product: series 0 gets the first
                                // value and series 1 the second, whatever sensorV is.
                                if (radio_GenericDisplay)
                                {
                                    Console.WriteLine("debug114");
                                    SeriesCollection[0].Values.Add(new MeasureModel
                                    {
                                        DateTime = reading_time,
                                        Value = rawData
                                    });
                                    SeriesCollection[1].Values.Add(new MeasureModel
                                    {
                                        DateTime = reading_time,
                                        Value = temperatureData
                                    });
                                   
                                }
                                else
                                {
                                    Console.WriteLine("debug115");
                                    // Per product, series 0 and 1 normally get rawData and
                                    // temperatureData. PLF fills only series 0, PAV fills neither
                                    // unless PAV4select is set, and PVC puts rawbeforecomp in
                                    // series 0 and rawData in series 1.
                                    switch (sensorV)
                                    {
                                        default:

                                            // default sits first in the source, but C# checks
                                            // every case label before falling back to default, so
                                            // its position does not change which branch runs.
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        // PLF adds nothing to series 1, so the cap below leaves
                                        // that series as it is.
                                        case PRODUCT_NUM_PLF:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            break;
                                        // With PAV4select off, PAV adds nothing to series 0 or 1,
                                        // and its reading appears only in series 2 from the
                                        // calibrated half. PAV4select is read on every pass, so
                                        // toggling it changes this from the next valid frame.
                                        case PRODUCT_NUM_PAV:
                                            if (PAV4select)
                                            {
                                                SeriesCollection[0].Values.Add(new MeasureModel
                                                {
                                                    DateTime = reading_time,
                                                    Value = rawData
                                                });
                                                SeriesCollection[1].Values.Add(new MeasureModel
                                                {
                                                    DateTime = reading_time,
                                                    Value = temperatureData
                                                });
                                            }
                                            break;
                                        // PVC plots the secondary value from ReadSecondaryData as
                                        // its first curve and the data-frame rawData as its
                                        // second, leaving temperatureData off these two series.
                                        case PRODUCT_NUM_PVC:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawbeforecomp
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            break;
                                        case PRODUCT_NUM_PAH:
                                            // PAH, PCD1, PMF83, PGM, PAV4, PHH, PMF86, PMF81 and
                                            // PGS plot the same pair as the default, and their
                                            // bodies are identical to it.
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PCD1:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PMF83:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PGM:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PAV4:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PHH:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PMF86:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PMF81:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PGS:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                    }
                                }
                                Console.WriteLine("debug116");
                            }
                            else
                            {

                                // Averaging branch. sum and sum1 are int accumulators, and the
                                // means use integer division, which truncates toward zero: 16
                                // readings that sum to 1605 give 100, not 100.3.
                                int sum = 0, sum1 = 0;

                                // If filtered matches none of FILTERED_16 to FILTERED_256, no
                                // window is trimmed, and filteredData and filteredrawbeforecomp
                                // keep their previous values.
                                switch (filtered)
                                {
                                    // Each case trims both windows from the front until they hold
                                    // at most its VAL limit, then averages them. Switching to a
                                    // smaller window drops the surplus in a single pass, for
                                    // example from 256 entries down to 16. The division cannot be
                                    // by zero, because rawDataList received an entry earlier in
                                    // this pass.
                                    case FILTERED_16:
                                        while (rawDataList.Count > VAL_16)
                                        {
                                            rawDataList.RemoveAt(0);
                                            rawbeforecompList.RemoveAt(0);
                                        }
                                        // Worked example for VAL_16 with readings 100 through 115
                                        // in the window: the sum is 1720, and 1720 / 16 gives 107,
                                        // with the .5 dropped.
                                        foreach (int f in rawDataList)
                                            sum += f;
                                        filteredData = sum / rawDataList.Count;

                                        foreach (int g in rawbeforecompList)
                                            sum1 += g;
                                        // sum1 is divided by rawDataList.Count. That equals
                                        // rawbeforecompList.Count because the two lists are
                                        // appended and trimmed together.
                                        filteredrawbeforecomp = sum1 / rawDataList.Count;
                                        break;
                                    case FILTERED_32:
                                        while (rawDataList.Count > VAL_32)
                                        {
                                            rawDataList.RemoveAt(0);
                                            rawbeforecompList.RemoveAt(0);
                                        }
                                        foreach (int f in rawDataList)
                                            sum += f;
                                        filteredData = sum / rawDataList.Count;
                                        foreach (int g in rawbeforecompList)
                                            sum1 += g;
                                        filteredrawbeforecomp = sum1 / rawDataList.Count;
                                        break;
                                    case FILTERED_64:
                                        while (rawDataList.Count > VAL_64)
                                        {
                                            rawDataList.RemoveAt(0);
                                            rawbeforecompList.RemoveAt(0);
                                        }
                                        foreach (int f in rawDataList)
                                            sum += f;
                                        filteredData = sum / rawDataList.Count;
                                        foreach (int g in rawbeforecompList)
                                            sum1 += g;
                                        filteredrawbeforecomp = sum1 / rawDataList.Count;
                                        break;
                                    case FILTERED_128:
                                        while (rawDataList.Count > VAL_128)
                                        {
                                            rawDataList.RemoveAt(0);
                                            rawbeforecompList.RemoveAt(0);
                                        }
                                        foreach (int f in rawDataList)
                                            sum += f;
                                        filteredData = sum / rawDataList.Count;
                                        foreach (int g in rawbeforecompList)
                                            sum1 += g;
                                        filteredrawbeforecomp = sum1 / rawDataList.Count;
                                        break;
                                    case FILTERED_256:
                                        while (rawDataList.Count > VAL_256)
                                        {
                                            rawDataList.RemoveAt(0);
                                            rawbeforecompList.RemoveAt(0);
                                        }
                                        foreach (int f in rawDataList)
                                            sum += f;
                                        filteredData = sum / rawDataList.Count;
                                        foreach (int g in rawbeforecompList)
                                            sum1 += g;
                                        filteredrawbeforecomp = sum1 / rawDataList.Count;
                                        break;
                                }

                                // Only the first value is averaged. Series 1 still receives the
                                // unaveraged temperatureData.
                                if (radio_GenericDisplay)
                                {
                                    SeriesCollection[0].Values.Add(new MeasureModel
                                    {
                                        DateTime = reading_time,
                                        Value = filteredData
                                    });
                                    SeriesCollection[1].Values.Add(new MeasureModel
                                    {
                                        DateTime = reading_time,
                                        Value = temperatureData
                                    });
                                }
                                else
                                {
                                    // The per-product series layout is the same as in the raw
                                    // branch, with filteredData in place of rawData and, for PVC,
                                    // filteredrawbeforecomp in place of rawbeforecomp.
                                    switch (sensorV)
                                    {
                                        default:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PLF:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            break;
                                        case PRODUCT_NUM_PAV:
                                            if (PAV4select)
                                            {
                                                SeriesCollection[0].Values.Add(new MeasureModel
                                                {
                                                    DateTime = reading_time,
                                                    Value = filteredData
                                                });
                                                SeriesCollection[1].Values.Add(new MeasureModel
                                                {
                                                    DateTime = reading_time,
                                                    Value = temperatureData
                                                });
                                            }
                                            break;
                                        case PRODUCT_NUM_PVC:
                                            // Both PVC curves are averages taken over windows of
                                            // equal length, so they smooth over the same span of
                                            // passes.
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredrawbeforecomp
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            break;
                                        case PRODUCT_NUM_PAH:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PCD1:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PMF83:                                        
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PGM:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PAV4:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PHH:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PMF86:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PMF81:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                        case PRODUCT_NUM_PGS:
                                            SeriesCollection[0].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData
                                            });
                                            SeriesCollection[1].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData
                                            });
                                            break;
                                    }
                                }
                            }

                            // The axis update comes after the new points, so the limits are
                            // computed with this pass's timestamp.
                            SetAxisLimits(reading_time);
                            Console.WriteLine("debug117");
                            // Each list grows by at most one entry per pass in this block, so
                            // removing one oldest entry keeps it at GraphMaxPoints. If
                            // GraphMaxPoints is lowered during a session, the lists shrink toward
                            // it by one entry per pass.
                            if (SeriesCollection[0].Values.Count > GraphMaxPoints)
                            {
                                SeriesCollection[0].Values.RemoveAt(0);
                            }
                            if (SeriesCollection[1].Values.Count > GraphMaxPoints)
                            {
                                SeriesCollection[1].Values.RemoveAt(0);
                            }
                            if (firstValues.Count > GraphMaxPoints)
                            {
                                firstValues.RemoveAt(0);
                            }
                            if (RawSecondData.Count > GraphMaxPoints)
                            {
                                RawSecondData.RemoveAt(0);
                            }
                            if (rawbeforecompValues.Count > GraphMaxPoints)
                            {
                                rawbeforecompValues.RemoveAt(0);
                            }
                            if (filteredrawbeforecompValues.Count > GraphMaxPoints)
                            {
                                filteredrawbeforecompValues.RemoveAt(0);
                            }

                            // The window is copied into a List<int> and scanned with LINQ Max and
                            // Min. It cannot be empty here, because it received an entry in this
                            // pass, so Max and Min do not throw.
                            List<int> list = new List<int>(firstValues.Count);
                            foreach (int value in firstValues)
                            {
                                list.Add(value);
                            }
                            MaxValueFirst = list.Max();
                            MinValueFirst = list.Min();

                            List<int> list1 = new List<int>(RawSecondData.Count);
                            foreach (int value in RawSecondData)
                            {
                                list1.Add(value);
                            }
                            MaxRawSecond = list1.Max();
                            MinRawSecond = list1.Min();

                            // The secondary windows are scanned the same way.
                            // filteredrawbeforecompValues holds averages that lag one pass behind,
                            // as explained where filteredrawbeforecomp is declared.
                            List<int> list2 = new List<int>(rawbeforecompValues.Count);
                            foreach (int value in rawbeforecompValues)
                            {
                                list2.Add(value);
                            }
                            Maxrawbeforecomp = list2.Max();
                            Minrawbeforecomp = list2.Min();

                            List<int> list3 = new List<int>(filteredrawbeforecompValues.Count);
                            foreach (int value in filteredrawbeforecompValues)
                            {
                                list3.Add(value);
                            }
                            Maxfilteredrawbeforecomp = list3.Max();
                            Minfilteredrawbeforecomp = list3.Min();
                            Console.WriteLine("debug118");
                            // The label update is queued here, not run. Its lambda captures the
                            // locals by reference, so it shows their values at the moment it runs
                            // on the UI thread, which can include changes the loop has made since.
                            this.Dispatcher.BeginInvoke(new Action(() => {           


                                // filtered is read here on the UI thread, and this same callback
                                // rewrites it from cmbFilter at its end. A filter change therefore
                                // reaches the labels of later callbacks and the plotting of later
                                // passes.
                                if (filtered == FILTERED_RAW)
                                {
                                    // Generic display takes precedence over the product switch, so
                                    // with GenericDisplay checked every product gets the same
                                    // First/Second captions.
                                    if (radio_GenericDisplay)
                                    { 
                                        // Generic raw display shows both values with their
                                        // windows, plus the secondary value with its min/max.
                                        lblData.Content = "First: " + rawData.ToString();
                                        lblTemperature.Content = "Second: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        // this. is required because the local int rawbeforecomp
                                        // hides the control of the same name. Without it the name
                                        // would refer to the int, which has no Content.
                                        this.rawbeforecomp.Content = "Secondary: " + rawbeforecomp.ToString();
                                        SecondarydataMax.Content = "Max: " + Maxrawbeforecomp.ToString();
                                        SecondarydataMin.Content = "Min: " + Minrawbeforecomp.ToString();
                                        Console.WriteLine("debug119");
                                    }
                                    else
                                        switch (sensorV)
                                    {
                                    default:                                                    //PMF                                 
                                        lblData.Content = "First: " + rawData.ToString();
                                        lblTemperature.Content = "Second: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        this.rawbeforecomp.Content = "Secondary: " + rawbeforecomp.ToString();
                                        SecondarydataMax.Content = "Max: " + Maxrawbeforecomp.ToString();
                                        SecondarydataMin.Content = "Min: " + Minrawbeforecomp.ToString();
                                        break;
                                    // PLF shows its second value on TempCompCalibrated. This
                                    // leaves lblTemperature free for the calibrated reading, which
                                    // the calibrated-half callback writes there.
                                    case PRODUCT_NUM_PLF:                                                        //PLF                                                    
                                        lblData.Content = "Raw: " + rawData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();         //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        // In raw mode the calibrated-half callback writes
                                        // TempCompCalibrated again with the same temperatureData,
                                        // so the label text does not change between the two
                                        // callbacks.
                                        TempCompCalibrated.Content = "Raw Temperature:" + temperatureData.ToString();   //  Raw Temperature
                                        Console.WriteLine("PLF");
                                        break;
                                    // PAV without PAV4select updates no labels here. Its values
                                    // appear only through the calibrated-half callback.
                                    case PRODUCT_NUM_PAV:                                                       //PAV
                                        if (PAV4select)
                                        {
                                            lblData.Content = "Raw X: " + rawData.ToString();
                                            lblTemperature.Content = "Raw Y: " + temperatureData.ToString();
                                            lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                            lblDataMin.Content = "Min: " + MinValueFirst.ToString();      //  Min
                                            RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                            RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                            Console.WriteLine("PAV");
                                        }
                                        break;
                                    // PVC, PMF83, PMF86 and PMF81 label their second field with
                                    // temperatureData2 and the calibrated-second Max/Min. Those
                                    // values come from the calibrated half rather than from the
                                    // data frame.
                                    case PRODUCT_NUM_PVC:                                                        // PVC                                                   
                                        lblData.Content = "ATM & Temp Comp Raw: " + rawData.ToString();
                                        lblTemperature.Content = "Temp Comp Raw: " + temperatureData2.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                        // PVC's Raw label shows the secondary value from
                                        // ReadSecondaryData together with its own window extremes.
                                        this.rawbeforecomp.Content = "Raw: " + rawbeforecomp.ToString();
                                        SecondarydataMax.Content = "Max: " + Maxrawbeforecomp.ToString();
                                        SecondarydataMin.Content = "Min: " + Minrawbeforecomp.ToString();
                                        Console.WriteLine("PVC");
                                        break;
                                    // PAH takes its second value and Max/Min from the data frame,
                                    // unlike PMF83, PMF86 and PMF81. The order of the label writes
                                    // does not matter, because each write targets a different
                                    // label.
                                    case PRODUCT_NUM_PAH:                                                        // PAH
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();                                                      
                                        lblData.Content = "Raw: " + rawData.ToString();
                                        lblTemperature.Content = "Temp Comp Raw: " + temperatureData.ToString();
                                        Console.WriteLine("PAH");
                                        break;
                                    // PCD1, PGM, PHH and PAV4 show the First/Second pair (Raw
                                    // X/Raw Y for PAV4) without the secondary labels. PGS adds
                                    // them.
                                    case PRODUCT_NUM_PCD1:                                                          //PCD1
                                        lblData.Content = "First: " + rawData.ToString();
                                        lblTemperature.Content = "Second: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        Console.WriteLine("PCD1");
                                        break;
                                    case PRODUCT_NUM_PMF83:                                                            // PMF83
                                        lblData.Content = "Raw: " + rawData.ToString();
                                        lblTemperature.Content = "Temp Comp Raw: " + temperatureData2.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                        Console.WriteLine("PMF83");
                                        break;
                                    case PRODUCT_NUM_PGM:                                                          //   PGM
                                        lblData.Content = "First: " + rawData.ToString();
                                        lblTemperature.Content = "Second: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        Console.WriteLine("PGM");
                                        break;
                                    // PAV4, and PAV with PAV4select, use the same Raw X and Raw Y
                                    // captions for the same fields.
                                    case PRODUCT_NUM_PAV4:                                                        // PAV4
                                        lblData.Content = "Raw X: " + rawData.ToString();
                                        lblTemperature.Content = "Raw Y: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        Console.WriteLine("debug00");
                                        break;
                                    case PRODUCT_NUM_PHH:                                                      //    PHH
                                        lblData.Content = "First: " + rawData.ToString();
                                        lblTemperature.Content = "Second: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        Console.WriteLine("PHH");
                                        break;
                                    case PRODUCT_NUM_PMF86:                                                       // PMF86
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                        lblData.Content = "Raw: " + rawData.ToString();
                                        lblTemperature.Content = "Temp Comp Raw: " + temperatureData2.ToString();
                                        Console.WriteLine("PMF86");
                                        break;
                                    case PRODUCT_NUM_PMF81:                                                      //  PMF81
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                        lblData.Content = "Raw: " + rawData.ToString();
                                        lblTemperature.Content = "Temp Comp Raw: " + temperatureData2.ToString();
                                        Console.WriteLine("PMF81");
                                        break;
                                    case PRODUCT_NUM_PGS:
                                        lblData.Content = "First: " + rawData.ToString();
                                        lblTemperature.Content = "Second: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        this.rawbeforecomp.Content = "Secondary: " + rawbeforecomp.ToString();
                                        SecondarydataMax.Content = "Max: " + Maxrawbeforecomp.ToString();
                                        SecondarydataMin.Content = "Min: " + Minrawbeforecomp.ToString();
                                        break;
                                   }
                                }
                                else
                                {
                                    // Averaged mode shows filteredData as the first value. The
                                    // second value and every Max/Min label still come from
                                    // unaveraged data.
                                    if (radio_GenericDisplay)
                                    {
                                        lblData.Content = "First: " + filteredData.ToString();
                                        lblTemperature.Content = "Second: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                    }
                                    else
                                        switch (sensorV)
                                    {
                                        // Unlike the raw-mode switch, this one has an explicit PMF
                                        // case. It writes the same labels as the default, with a
                                        // console tag added.
                                        case PRODUCT_NUM_PMF:
                                            lblData.Content = "First: " + filteredData.ToString();
                                            lblTemperature.Content = "Second: " + temperatureData.ToString();
                                            lblDataMax.Content = "Max: " + MaxValueFirst.ToString();
                                            lblDataMin.Content = "Min: " + MinValueFirst.ToString();
                                            RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                            RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                            Console.WriteLine("PMF");
                                            break;
                                        case PRODUCT_NUM_PLF:                                                         //PLF                                                                 
                                            lblData.Content = "Raw: " + filteredData.ToString();
                                            lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                            lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                            // In averaged mode TempCompCalibrated keeps
                                            // temperatureData for PLF, because the averaged
                                            // calibrated-half callback does not write this label
                                            // for PLF.
                                            TempCompCalibrated.Content = "Raw Temperature:" + temperatureData.ToString();   //  Raw Temperature
                                            Console.WriteLine("PLF");
                                            break;
                                        case PRODUCT_NUM_PAV:                                                        //  PAV
                                            if (PAV4select)
                                            {
                                                    lblData.Content = "Raw X: " + filteredData.ToString();
                                                    lblTemperature.Content = "Raw Y: " + temperatureData.ToString();
                                                    lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                                    lblDataMin.Content = "Min: " + MinValueFirst.ToString();      //  Min
                                                    RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                                    RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                                    Console.WriteLine("PAV4");
                                                    Console.WriteLine("PAV");
                                            }
                                            break;
                                        // Averaged PVC does not write the secondary label here.
                                        // The calibrated-half callback writes it with
                                        // filteredrawbeforecomp.
                                        case PRODUCT_NUM_PVC:                                                                // PVC                                                   
                                            lblData.Content = "ATM & Temp Comp Raw: " + filteredData.ToString();
                                            lblTemperature.Content = "Temp Comp Raw: " + temperatureData2.ToString();
                                            lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                            lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                            RawSecondDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            RawSecondDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            Console.WriteLine("PVC11");
                                        break;
                                       case PRODUCT_NUM_PAH:                                                               // PAH
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        lblData.Content = "Raw: " + filteredData.ToString();
                                        lblTemperature.Content = "Temp Comp Raw: " + temperatureData.ToString();
                                        Console.WriteLine("PAH");
                                        break;
                                    case PRODUCT_NUM_PCD1:                                                                  //PCD1
                                            Console.WriteLine("debug05");
                                            lblData.Content = "First: " + filteredData.ToString();
                                            lblTemperature.Content = "Second: " + temperatureData.ToString();
                                            lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                            lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                            RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                            RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                            Console.WriteLine("PCD1");
                                        break;
                                     case PRODUCT_NUM_PMF83:                                                                 // PMF83
                                        lblData.Content = "Raw: " + filteredData.ToString();
                                        lblTemperature.Content = "Temp Comp Raw: " + temperatureData2.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                        Console.WriteLine("PMF83");
                                        break;
                                    case PRODUCT_NUM_PGM:                                                               // PGM
                                        lblData.Content = "First: " + filteredData.ToString();
                                        lblTemperature.Content = "Second: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        Console.WriteLine("PGM");
                                        break;
                                    case PRODUCT_NUM_PAV4:                                                         //PAV4
                                        lblData.Content = "Raw X: " + filteredData.ToString();
                                        lblTemperature.Content = "Raw Y: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        Console.WriteLine("PAV4");
                                        break;
                                    case PRODUCT_NUM_PHH:                                                              //PHH
                                        lblData.Content = "First: " + filteredData.ToString();
                                        lblTemperature.Content = "Second: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        Console.WriteLine("PHH");
                                        break;
                                    case PRODUCT_NUM_PMF86:                                                           // PMF86
                                        lblData.Content = "Raw: " + filteredData.ToString();
                                        lblTemperature.Content = "Temp Comp Raw: " + temperatureData2.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                        Console.WriteLine("PMF86");
                                        break;
                                    case PRODUCT_NUM_PMF81:                                                                // PMF81
                                        lblData.Content = "Raw: " + filteredData.ToString();
                                        lblTemperature.Content = "Temp Comp Raw: " + temperatureData2.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                        Console.WriteLine("PMF81");
                                        break;
                                    // Averaged PGS leaves the secondary labels alone here, and the
                                    // averaged calibrated-half callback does not write them for
                                    // PGS either, so they keep their last values.
                                    case PRODUCT_NUM_PGS:
                                        lblData.Content = "First: " + filteredData.ToString();
                                        lblTemperature.Content = "Second: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();        //  Max
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();       //  Min
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        break;
                                    default:
                                        lblData.Content = "First: " + filteredData.ToString();
                                        lblTemperature.Content = "Second: " + temperatureData.ToString();
                                        lblDataMax.Content = "Max: " + MaxValueFirst.ToString();
                                        lblDataMin.Content = "Min: " + MinValueFirst.ToString();
                                        RawSecondDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                        RawSecondDataMin.Content = "Min: " + MinRawSecond.ToString();
                                        break;
                                }
                                }
                                // After the labels, the callback copies the filter index and the
                                // two mode selections into fields, and the loop picks them up on
                                // later passes. radio_raw decides which frames are read and the
                                // parse flag, filtered decides the averaging, and
                                // radio_GenericDisplay decides the layouts.
                                lblPackets.Content = "Packets: " + sensor.Packets;
                                filtered = cmbFilter.SelectedIndex;
                                radio_raw = (rdoRaw.IsChecked == true);
                                radio_GenericDisplay = (GenericDisplay.IsChecked == true);

                            }), null);
                        }

                        else
                        {
                            if (data != null)
                            {
                                // A reply whose first byte is 0xFF and whose second
                                // byte is 0 is treated as a failure from the device at the current
                                // address.
                                if ((data[0] == MASK_LOW_BYTE) && (data[1] == 0))

                                {
                                    // The fallback is tried once. A device sending the error
                                    // pattern at its selected address is retried at 40, and the
                                    // pattern at 40 ends the session. Example: index 0 gives 80;
                                    // an error frame moves sensor.Address to 40 for the next pass,
                                    // and another error frame there clears IsReading and calls
                                    // stopDataStream.
                                    if (sensor.Address == 40)
                                    {
                                        // Clearing IsReading does not leave the pass: the
                                        // calibrated half below still runs with the data0 already
                                        // read.
                                        IsReading = false;
                                        stopDataStream();
                                        Console.WriteLine("有效数据");
                                    }
                                    else
                                    {
                                        Console.WriteLine("Trying 0x28 as I2C address...");
                                        // Only the parser's address changes. The next pass writes
                                        // and reads at 40, while I2C_ADDRESS keeps the selected
                                        // value.
                                        sensor.Address = 40;
                                    }
                                }
                                Console.WriteLine("校验和错误？");
                            }
                            Console.WriteLine("data为空");
                        }
                    }
                    // The calibrated half is parsed on every pass, including for type-0 sensors
                    // and after a failed primary parse, from the data0 read in this pass.
                    sensor.parseReadPrimaryData(data0,  !radio_raw);
                    // The calibrated half has its own validity check, independent of the data
                    // result. A pass can therefore plot and log calibrated values while the data
                    // frame failed, and the logged data values are then the previous ones.
                    if (sensor.IsDataNewAndValid())
                    {
                        Console.WriteLine("debug1");
                        // rawData2 is the reading that feeds the micron conversion, and
                        // temperatureData2 is its companion second value.
                        rawData2 = sensor.RawData2;
                        temperatureData2 = sensor.calibData2;

                        // One piecewise map serves both resolutions. Counts up to DataY1 are used
                        // directly, as microns in this branch or as tenths of a micron in the
                        // other. Counts above DataY1 are interpolated linearly so that ATMmaxY0
                        // maps to ATMmicron. Equal DataX0 and DataX1 turn the conversion off and
                        // give 0.
                        if (Resolution_1Micron)
                        {
                            if (DataX0 == DataX1) mTorr = 0;
                            else
                            {
                                // Example with DataY1 = 1000: a count of 800 gives 800 microns,
                                // and a count of exactly 1000 still takes this branch and gives
                                // 1000.
                                if (rawData2 <= DataY1)
                                {
                                    mTorr = rawData2;
                                    Console.WriteLine("1Micron:{0}", mTorr);
                                }
                                else
                                {
                                    // At exactly ATMmaxY0 the result is ATMmicron, and the formula
                                    // below would give the same value there. Counts above ATMmaxY0
                                    // go through the formula and extrapolate past ATMmicron.
                                    if (rawData2 == ATMmaxY0)
                                    {
                                        mTorr = ATMmicron;
                                    }
                                    else
                                    {
                                        // Worked example: DataY1 = 1000, ATMmaxY0 = 5000,
                                        // ATMmicron = 50000 and rawData2 = 3000 give (50000 -
                                        // 1000) * (3000 - 1000) / (5000 - 1000) + 1000 = 24500 +
                                        // 1000 = 25500. At rawData2 = DataY1 the formula gives
                                        // DataY1, so it meets the lower piece.
                                        mTorr = (ATMmicron - DataY1) * (rawData2 - DataY1) / (ATMmaxY0 - DataY1) + DataY1;
                                        Console.WriteLine("1Micron:{0} {1}", rawData2, mTorr);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Tenth-micron mode uses the same map, with the lower piece scaled
                            // down by ten.
                            if (DataX0 == DataX1) mTorr = 0;
                            else
                            {
                                if (rawData2 <= DataY1)
                                {
                                    // The d suffix forces floating-point division, so 735 counts
                                    // give 73.5 rather than 73.
                                    mTorr = rawData2 / 10d;
                                    Console.WriteLine("0.1Micron{0}", mTorr);
                                }
                                else
                                {
                                    if (rawData2 == ATMmaxY0)
                                    {
                                        // ATMmicron is not divided by ten here, so a count of
                                        // ATMmaxY0 reports the same value in both resolutions.
                                        mTorr = ATMmicron;
                                    }
                                    else
                                    {
                                        // The break point is divided by 10 before interpolating,
                                        // so the knee sits in the same units as the tenth-micron
                                        // reading.
                                        DataY1tenth = DataY1 / 10;
                                        // Worked example for the interpolation below, with DataY1
                                        // = 1000 (DataY1tenth 100), ATMmaxY0 = 5000, ATMmicron =
                                        // 50000 and rawData2 = 3000: (50000 - 100) * 2000 / 4000 +
                                        // 100 = 24950 + 100 = 25050. A count of 1000 gives 100.0
                                        // in the lower piece.
                                        Console.WriteLine("DataY1tenth{0}", DataY1tenth);
                                        // This uses the same linear map as the 1-micron path: the
                                        // count terms keep DataY1 and the micron terms take
                                        // DataY1tenth, so DataY1 maps to DataY1tenth.
                                        mTorr = (ATMmicron - DataY1tenth) * (rawData2 - DataY1) / (ATMmaxY0 - DataY1) + DataY1tenth;
                                        Console.WriteLine("0.1Micron{0} {1}", rawData2, mTorr);
                                    }
                                }

                            }
                        }
                        // These are conversions from millitorr: 1 mTorr is 0.13332237 Pa and
                        // 0.0013332237 mbar. Example: 25500 gives about 33.997 mbar and 3399.72
                        // Pa.
                        mBARValue = mTorr * 0.0013332237;
                        PaValue = mTorr * 0.13332237;
                        Console.WriteLine("mTorr:");
                        Console.WriteLine("{0}", mTorr);
                        // Each valid calibrated pass appends here. rawData2List is the averaging
                        // window, firstValues2 and CalibratedSecondData are the min/max windows
                        // capped below, and the four pressure lists are only appended to in this
                        // method.
                        rawData2List.Add(rawData2);
                        firstValues2.Add(rawData2);
                        CalibratedSecondData.Add(temperatureData2);
                        mTorrDataList.Add(mTorr);
                        mTorrValues.Add(mTorr);
                        mBARValues.Add(mBARValue);
                        PaValues.Add(PaValue);
                        // Raw filter: series 2 and 3 get the unaveraged calibrated pair.
                        if (filtered == FILTERED_RAW)
                        {
                            Console.WriteLine("FILTERED_RAW:");
                            if (radio_GenericDisplay)
                            {
                                SeriesCollection[2].Values.Add(new MeasureModel
                                {
                                    DateTime = reading_time,
                                    Value = rawData2
                                });
                                SeriesCollection[3].Values.Add(new MeasureModel
                                {
                                    DateTime = reading_time,
                                    Value = temperatureData2
                                });
                            }
                            else
                            {
                                // Per product, series 2 gets rawData2 and series 3 gets
                                // temperatureData2. The exceptions are PLF and PAV without
                                // PAV4select, which fill only series 2, and PVC, which puts the
                                // data-frame second value temperatureData in series 3.
                                switch (sensorV)
                                {
                                    case PRODUCT_NUM_PMF:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PLF:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PAV:
                                        if (PAV4select)
                                        {
                                            SeriesCollection[2].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData2
                                            });
                                            SeriesCollection[3].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData2
                                            });
                                        }
                                        else
                                        {
                                            // Without PAV4select, the single calibrated reading
                                            // goes to series 2, the only series PAV then fills in
                                            // a pass.
                                            SeriesCollection[2].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = rawData2
                                            });
                                        }
                                        break;
                                    // PVC's series 3 shows temperatureData from the data frame,
                                    // which keeps its previous value if that frame was invalid in
                                    // this pass.
                                    case PRODUCT_NUM_PVC:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData
                                        });
                                        break;
                                    case PRODUCT_NUM_PAH:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PCD1:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PMF83:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PGM:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PAV4:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PHH:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PMF86:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PMF81:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PGS:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    default:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = rawData2
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                }
                            }

                            Console.WriteLine("newline Sensorspecifictype:{0}", Sensorspecifictype);
                            // Generic rows have eight fields: time, rawData, temperatureData,
                            // primary packets, rawData2, temperatureData2, calibrated packets and
                            // rawbeforecomp. The data-frame values are whatever the last valid
                            // parse left.
                            if (radio_GenericDisplay)
                            {
                                // HH:mm:ss.fffff gives 24-hour time with five fractional digits,
                                // for example 14:03:07.12345. The date is written only in the
                                // header line.
                                string newLine = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                                     reading_time.ToString("HH:mm:ss.fffff"),
                                     rawData.ToString(),
                                     temperatureData.ToString(),
                                     sensor.Packets,
                                     rawData2.ToString(),
                                     temperatureData2.ToString(),
                                     sensor.CalibratedPackets,
                                     rawbeforecomp.ToString());
                                log.appendData(newLine);
                            }
                            else
                            {
                                switch (sensorV)
                                {
                                    // Per-product rows follow their headers. PMF, and PAV without
                                    // PAV4select, log only time, rawData2 and calibrated packets.
                                    // PLF skips temperatureData2, PVC puts rawbeforecomp first,
                                    // and PGS and unknown products end with rawbeforecomp.
                                    default:
                                        string newLineLog = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets,
                                        rawbeforecomp.ToString());
                                        log.appendData(newLineLog);
                                        break;
                                    case PRODUCT_NUM_PMF:
                                        string newLine2 = string.Format("{0},{1},{2}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine2);
                                        break;
                                    case PRODUCT_NUM_PLF:
                                        // The PLF row has six fields, with no temperatureData2,
                                        // which matches its six-name header.
                                        string newLine3 = string.Format("{0},{1},{2},{3},{4},{5}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine3);
                                        break;
                                    case PRODUCT_NUM_PAV:
                                        if (PAV4select)
                                        {
                                            string newLine5 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                            reading_time.ToString("HH:mm:ss.fffff"),
                                            rawData.ToString(),
                                            temperatureData.ToString(),
                                            sensor.Packets,
                                            rawData2.ToString(),
                                            temperatureData2.ToString(),
                                            sensor.CalibratedPackets);
                                            log.appendData(newLine5);
                                        }
                                        else
                                        {
                                            string newLine4 = string.Format("{0},{1},{2}",
                                            reading_time.ToString("HH:mm:ss.fffff"),
                                            rawData2.ToString(),
                                            sensor.CalibratedPackets);
                                            log.appendData(newLine4);

                                        }
                                        break;
                                    case PRODUCT_NUM_PVC:
                                        // The PVC row has eight fields, starting with
                                        // rawbeforecomp and then the same seven values in the
                                        // shared order.
                                        string newLine6 = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawbeforecomp.ToString(),
                                        rawData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine6);
                                        break;
                                    case PRODUCT_NUM_PAH:
                                        // PAH puts temperatureData2 in the third field and
                                        // temperatureData in the sixth, the reverse of the other
                                        // seven-field rows. Its header names follow this order.
                                        string newLine7 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        temperatureData.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine7);
                                        break;
                                    case PRODUCT_NUM_PCD1:
                                        // PCD1, PMF83, PGM, PAV4, PHH, PMF86 and PMF81 rows share
                                        // one field order, so these cases produce identical rows
                                        // for identical values.
                                        string newLine8 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine8);
                                        break;
                                    case PRODUCT_NUM_PMF83:
                                        string newLine9 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine9);
                                        break;
                                    case PRODUCT_NUM_PGM:
                                        string newLine10 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine10);
                                        break;
                                    case PRODUCT_NUM_PAV4:
                                        string newLine11 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine11);
                                        break;
                                    case PRODUCT_NUM_PHH:
                                        string newLine12 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine12);
                                        break;
                                    case PRODUCT_NUM_PMF86:
                                        string newLine13 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine13);
                                        break;
                                    case PRODUCT_NUM_PMF81:
                                        string newLine14 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine14);
                                        break;
                                    case PRODUCT_NUM_PGS:
                                        // The PGS row ends with rawbeforecomp, which is why its
                                        // header has an eighth Secondarydata column.
                                        string newLine15 = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        rawData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        rawData2.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets,
                                        rawbeforecomp.ToString());
                                        log.appendData(newLine15);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Averaged mode for the calibrated reading uses its own window,
                            // rawData2List. That window received an entry in this pass, so the
                            // division cannot be by zero. An unmatched filter index leaves
                            // filteredData1 unchanged.
                            Console.WriteLine("filtered:{0}", filtered);
                            int sum = 0;
                            switch (filtered)
                            {
                                case FILTERED_16:
                                    while (rawData2List.Count > VAL_16)
                                    {
                                        rawData2List.RemoveAt(0);
                                    }
                                    foreach (int f in rawData2List)
                                        sum += f;
                                    // Example with FILTERED_16: if the newest 16 readings sum to
                                    // 48008, filteredData1 is 3000, because 3000.5 is truncated.
                                    filteredData1 = sum / rawData2List.Count;
                                    break;
                                case FILTERED_32:
                                    while (rawData2List.Count > VAL_32)
                                    {
                                        rawData2List.RemoveAt(0);
                                    }
                                    foreach (int f in rawData2List)
                                        sum += f;
                                    filteredData1 = sum / rawData2List.Count;
                                    break;
                                case FILTERED_64:
                                    while (rawData2List.Count > VAL_64)
                                    {
                                        rawData2List.RemoveAt(0);
                                    }
                                    foreach (int f in rawData2List)
                                        sum += f;
                                    filteredData1 = sum / rawData2List.Count;
                                    break;
                                case FILTERED_128:
                                    while (rawData2List.Count > VAL_128)
                                    {
                                        rawData2List.RemoveAt(0);
                                    }
                                    foreach (int f in rawData2List)
                                        sum += f;
                                    filteredData1 = sum / rawData2List.Count;
                                    break;
                                case FILTERED_256:
                                    while (rawData2List.Count > VAL_256)
                                    {
                                        rawData2List.RemoveAt(0);
                                    }
                                    foreach (int f in rawData2List)
                                        sum += f;
                                    filteredData1 = sum / rawData2List.Count;
                                    break;
                            }
                            // Only the first calibrated curve is averaged. Series 3 keeps the
                            // unaveraged second value.
                            if (radio_GenericDisplay)
                            {
                                SeriesCollection[2].Values.Add(new MeasureModel
                                {
                                    DateTime = reading_time,
                                    Value = filteredData1
                                });
                                SeriesCollection[3].Values.Add(new MeasureModel
                                {
                                    DateTime = reading_time,
                                    Value = temperatureData2
                                });
                            }
                            else
                            {
                                // The per-product layout is the same as in the raw branch, with
                                // filteredData1 in series 2.
                                switch (sensorV)
                                {
                                    case PRODUCT_NUM_PMF:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PLF:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        break;
                                    case PRODUCT_NUM_PAV:
                                        if (PAV4select)
                                        {
                                            SeriesCollection[2].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData1
                                            });
                                            SeriesCollection[3].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = temperatureData2
                                            });
                                        }
                                        else
                                        {
                                            SeriesCollection[2].Values.Add(new MeasureModel
                                            {
                                                DateTime = reading_time,
                                                Value = filteredData1
                                            });
                                        }
                                        break;
                                    case PRODUCT_NUM_PVC:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData
                                        });
                                        break;
                                    case PRODUCT_NUM_PAH:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PCD1:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PMF83:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PGM:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PAV4:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PHH:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PMF86:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PMF81:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    case PRODUCT_NUM_PGS:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                    default:
                                        SeriesCollection[2].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = filteredData1
                                        });
                                        SeriesCollection[3].Values.Add(new MeasureModel
                                        {
                                            DateTime = reading_time,
                                            Value = temperatureData2
                                        });
                                        break;
                                }
                            }

                            Console.WriteLine("filtered:{0}", filtered);
                            Console.WriteLine("filtered-Sensorspecifictype:{0}", Sensorspecifictype);
                            // Averaged rows mirror the raw ones, with filteredData and
                            // filteredData1 in place of rawData and rawData2. The generic row ends
                            // with filteredrawbeforecomp, while the PGS and default rows end with
                            // the unaveraged rawbeforecomp.
                            if (radio_GenericDisplay)
                            {
                                string newLine = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                                     reading_time.ToString("HH:mm:ss.fffff"),
                                     filteredData.ToString(),
                                     temperatureData.ToString(),
                                     sensor.Packets,
                                     filteredData1.ToString(),
                                     temperatureData2.ToString(),
                                     sensor.CalibratedPackets,
                                     filteredrawbeforecomp.ToString());
                                log.appendData(newLine);
                            }
                            else
                            {
                                switch (sensorV)
                                {
                                    default:
                                        string newLineLog = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                                       reading_time.ToString("HH:mm:ss.fffff"),
                                       filteredData.ToString(),
                                       temperatureData.ToString(),
                                       sensor.Packets,
                                       filteredData1.ToString(),
                                       temperatureData2.ToString(),
                                       sensor.CalibratedPackets,
                                       rawbeforecomp.ToString());
                                        log.appendData(newLineLog);
                                        break;
                                    case PRODUCT_NUM_PMF:
                                        string newLine2 = string.Format("{0},{1},{2}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredData1.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine2);
                                        break;
                                    case PRODUCT_NUM_PLF:
                                        string newLine3 = string.Format("{0},{1},{2},{3},{4},{5}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        filteredData1.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine3);
                                        break;
                                    case PRODUCT_NUM_PAV:
                                        if (PAV4select)
                                        {
                                            string newLine5 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                            reading_time.ToString("HH:mm:ss.fffff"),
                                            filteredData.ToString(),
                                            temperatureData.ToString(),
                                            sensor.Packets,
                                            filteredData1.ToString(),
                                            temperatureData2.ToString(),
                                            sensor.CalibratedPackets);
                                            log.appendData(newLine5);
                                        }
                                        else
                                        {
                                            string newLine4 = string.Format("{0},{1},{2}",
                                            reading_time.ToString("HH:mm:ss.fffff"),
                                            filteredData1.ToString(),
                                            sensor.CalibratedPackets);
                                            log.appendData(newLine4);

                                        }
                                        break;
                                    case PRODUCT_NUM_PVC:
                                        // Averaged PVC rows begin with filteredrawbeforecomp, the
                                        // averaged secondary value.
                                        string newLine6 = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredrawbeforecomp.ToString(),
                                        filteredData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        filteredData1.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine6);
                                        break;
                                    case PRODUCT_NUM_PAH:
                                        // The PAH swap of the two second values carries over to
                                        // averaged rows.
                                        string newLine7 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredData.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.Packets,
                                        filteredData1.ToString(),
                                        temperatureData.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine7);
                                        break;
                                    case PRODUCT_NUM_PCD1:
                                        string newLine8 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        filteredData1.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine8);
                                        break;
                                    case PRODUCT_NUM_PMF83:
                                        string newLine9 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        filteredData1.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine9);
                                        break;
                                    case PRODUCT_NUM_PGM:
                                        string newLine10 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        filteredData1.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine10);
                                        break;
                                    case PRODUCT_NUM_PAV4:
                                        string newLine11 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        filteredData1.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine11);
                                        break;
                                    case PRODUCT_NUM_PHH:
                                        string newLine12 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        filteredData1.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine12);
                                        break;
                                    case PRODUCT_NUM_PMF86:
                                        string newLine13 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        filteredData1.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine13);
                                        break;
                                    case PRODUCT_NUM_PMF81:
                                        string newLine14 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        filteredData1.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets);
                                        log.appendData(newLine14);
                                        break;
                                    case PRODUCT_NUM_PGS:
                                        string newLine15 = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                                        reading_time.ToString("HH:mm:ss.fffff"),
                                        filteredData.ToString(),
                                        temperatureData.ToString(),
                                        sensor.Packets,
                                        filteredData1.ToString(),
                                        temperatureData2.ToString(),
                                        sensor.CalibratedPackets,
                                        rawbeforecomp.ToString());
                                        log.appendData(newLine15);
                                        break;
                                }
                            }
                        }
                        // With a nonzero SaveInterval, the log checks its save interval after each
                        // valid calibrated row. At 0 the check is skipped entirely.
                        if (SaveInterval != 0)
                        {
                            log.checkSaveInterval();
                        }
                        // Called again so that the limits also take in the points just added to
                        // series 2 and 3.
                        SetAxisLimits(reading_time);
                        // This is the same one-in, one-out capping as for series 0 and 1.
                        if (SeriesCollection[2].Values.Count > GraphMaxPoints)
                        {
                            SeriesCollection[2].Values.RemoveAt(0);
                        }
                        if (SeriesCollection[3].Values.Count > GraphMaxPoints)
                        {
                            SeriesCollection[3].Values.RemoveAt(0);
                        }
                        if (firstValues2.Count > GraphMaxPoints)
                        {
                            firstValues2.RemoveAt(0);
                        }
                        // firstValues2 holds unaveraged rawData2, so the calibrated Max/Min labels
                        // show unaveraged extremes even when an averaged value is displayed. The
                        // window is not empty, so Max and Min cannot throw.
                        List<int> list = new List<int>(firstValues2.Count);
                        foreach (int value in firstValues2)
                        {
                            list.Add(value);
                        }
                        MaxValueCalibratedFirst = list.Max();
                        MinValueCalibratedFirst = list.Min();

                        // CalibratedSecondData is capped before it is scanned, so both scans see
                        // at most GraphMaxPoints entries.
                        if (CalibratedSecondData.Count > GraphMaxPoints)
                        {
                            CalibratedSecondData.RemoveAt(0);
                        }
                        List<int> list1 = new List<int>(CalibratedSecondData.Count);
                        foreach (int value in CalibratedSecondData)
                        {
                            list1.Add(value);
                        }
                        // These extremes serve most products' calibrated Max/Min labels. For PVC,
                        // PMF83, PMF86 and PMF81 they serve the Max/Min beside the second label in
                        // the data-half callback.
                        MaxCalibratedSecond = list1.Max();
                        MinCalibratedSecond = list1.Min();
                        // The micron extremes convert the window's count extremes. Which formula
                        // applies is decided by the current rawData2, not by the window values.
                        if (Resolution_1Micron)
                        {
                            // Equal DataX0 and DataX1 set all six extremes to zero, matching the
                            // zero reading.
                            if (DataX0 == DataX1)

                            {
                                MaxValueCalibratedMicron = 0;
                                MinValueCalibratedMicron = 0;
                                MaxValueCalibratedmBAR = 0;
                                MinValueCalibratedmBAR = 0;
                                MaxValueCalibratedPa = 0;
                                MinValueCalibratedPa = 0;
                            }
                            else
                            {
                                // When the current reading is at or below DataY1, the window
                                // extremes are taken as microns directly, even if the window also
                                // holds counts above DataY1.
                                if (rawData2 <= DataY1)
                                {
                                    MaxValueCalibratedMicron = MaxValueCalibratedFirst;
                                    MinValueCalibratedMicron = MinValueCalibratedFirst;
                                    // change mTorr  to mbar  
                                    MaxValueCalibratedmBAR = MaxValueCalibratedMicron * 0.0013332237;
                                    MinValueCalibratedmBAR = MinValueCalibratedMicron * 0.0013332237;
                                    // change mTorr  to Pa
                                    MaxValueCalibratedPa = MaxValueCalibratedMicron * 0.13332237;
                                    MinValueCalibratedPa = MinValueCalibratedMicron * 0.13332237;
                                }
                                else
                                {
                                    if (rawData2 == ATMmaxY0)
                                    {
                                        // At exactly ATMmaxY0, both extremes become ATMmicron,
                                        // whatever the window holds.
                                        MaxValueCalibratedMicron = ATMmicron;
                                        MinValueCalibratedMicron = ATMmicron;
                                        // change mTorr  to mbar
                                        MaxValueCalibratedmBAR = MaxValueCalibratedMicron * 0.0013332237;
                                        MinValueCalibratedmBAR = MinValueCalibratedMicron * 0.0013332237;
                                        // change mTorr  to Pa
                                        MaxValueCalibratedPa = MaxValueCalibratedMicron * 0.13332237;
                                        MinValueCalibratedPa = MinValueCalibratedMicron * 0.13332237;

                                    }
                                    else
                                    {
                                        // Interpolated extremes are updated only when the whole
                                        // window lies at or above DataY1. A window that straddles
                                        // the break point keeps the previous micron, mbar and Pa
                                        // extremes. Example: DataY1 1000, window min 900 and max
                                        // 3000, current reading 2000: the guard fails and nothing
                                        // changes.
                                        if (MaxValueCalibratedFirst >= DataY1 && MinValueCalibratedFirst >= DataY1)
                                        {
                                            // With the numbers used for the reading above, a
                                            // window max of 3000 maps to 25500, and a min of 2000
                                            // maps to 49000 * 1000 / 4000 + 1000 = 13250.
                                            MaxValueCalibratedMicron = (ATMmicron - DataY1) * (MaxValueCalibratedFirst - DataY1) / (ATMmaxY0 - DataY1) + DataY1;
                                            MinValueCalibratedMicron = (ATMmicron - DataY1) * (MinValueCalibratedFirst - DataY1) / (ATMmaxY0 - DataY1) + DataY1;
                                            // change mTorr  to mbar
                                            MaxValueCalibratedmBAR = MaxValueCalibratedMicron * 0.0013332237;
                                            MinValueCalibratedmBAR = MinValueCalibratedMicron * 0.0013332237;
                                            // change mTorr  to Pa
                                            MaxValueCalibratedPa = MaxValueCalibratedMicron * 0.13332237;
                                            MinValueCalibratedPa = MinValueCalibratedMicron * 0.13332237;

                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The tenth-micron branch has the same structure, with the lower piece
                            // divided by 10 and DataY1tenth as the knee.
                            if (DataX0 == DataX1)

                            {
                                MaxValueCalibratedMicron = 0;
                                MinValueCalibratedMicron = 0;
                                MaxValueCalibratedmBAR = 0;
                                MinValueCalibratedmBAR = 0;
                                MaxValueCalibratedPa = 0;
                                MinValueCalibratedPa = 0;
                            }
                            else
                            {
                                if (rawData2 <= DataY1)
                                {
                                    // Tenth mode divides the window extremes by 10 in floating
                                    // point, so 735 becomes 73.5.
                                    MaxValueCalibratedMicron = MaxValueCalibratedFirst / 10d;
                                    MinValueCalibratedMicron = MinValueCalibratedFirst / 10d;
                                    // change mTorr  to mbar  
                                    MaxValueCalibratedmBAR = MaxValueCalibratedMicron * 0.0013332237;
                                    MinValueCalibratedmBAR = MinValueCalibratedMicron * 0.0013332237;
                                    // change mTorr  to Pa
                                    MaxValueCalibratedPa = MaxValueCalibratedMicron * 0.13332237;
                                    MinValueCalibratedPa = MinValueCalibratedMicron * 0.13332237;
                                }
                                else
                                {
                                    if (rawData2 == ATMmaxY0)
                                    {
                                        // As in the 1-micron branch, ATMmicron is used without
                                        // scaling.
                                        MaxValueCalibratedMicron = ATMmicron;
                                        MinValueCalibratedMicron = ATMmicron;
                                        // change mTorr  to mbar
                                        MaxValueCalibratedmBAR = MaxValueCalibratedMicron * 0.0013332237;
                                        MinValueCalibratedmBAR = MinValueCalibratedMicron * 0.0013332237;
                                        // change mTorr  to Pa
                                        MaxValueCalibratedPa = MaxValueCalibratedMicron * 0.13332237;
                                        MinValueCalibratedPa = MinValueCalibratedMicron * 0.13332237;

                                    }
                                    else
                                    {
                                        if (MaxValueCalibratedFirst >= DataY1 && MinValueCalibratedFirst >= DataY1)
                                        {
                                            // DataY1tenth is recomputed with the same expression
                                            // as in the reading conversion, so the extremes and
                                            // the reading share one knee. With the earlier
                                            // numbers, a window max of 3000 maps to 25050, the
                                            // same as the reading.
                                            DataY1tenth = DataY1 / 10;
                                            MaxValueCalibratedMicron = (ATMmicron - DataY1tenth) * (MaxValueCalibratedFirst - DataY1) / (ATMmaxY0 - DataY1) + DataY1tenth;
                                            MinValueCalibratedMicron = (ATMmicron - DataY1tenth) * (MinValueCalibratedFirst - DataY1) / (ATMmaxY0 - DataY1) + DataY1tenth;
                                            // change mTorr  to mbar
                                            MaxValueCalibratedmBAR = MaxValueCalibratedMicron * 0.0013332237;
                                            MinValueCalibratedmBAR = MinValueCalibratedMicron * 0.0013332237;
                                            // change mTorr  to Pa
                                            MaxValueCalibratedPa = MaxValueCalibratedMicron * 0.13332237;
                                            MinValueCalibratedPa = MinValueCalibratedMicron * 0.13332237;

                                        }
                                    }

                                }
                            }
                        }
                        // The calibrated labels are queued after the data-half callback of the
                        // same pass, and BeginInvoke calls of equal priority run in the order they
                        // were queued. Where both callbacks write a label, as PMF does with
                        // lblData, lblDataMax and lblDataMin, the values from this callback are
                        // the ones left showing.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {                       
                            if (filtered == FILTERED_RAW)
                            {
                                   if (radio_GenericDisplay)
                                    {
                                        // Generic raw display fills the calibrated label group and
                                        // repeats the secondary value with its min/max, as the
                                        // data-half callback does.
                                        TempCompCalibrated.Content = "Frist:  " + rawData2.ToString();
                                        Temperature.Content = "Second:  " + temperatureData2.ToString();
                                        lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                        lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                        CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                        CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                        this.rawbeforecomp.Content = "Secondary: " + rawbeforecomp.ToString();
                                        SecondarydataMax.Content = "Max: " + Maxrawbeforecomp.ToString();
                                        SecondarydataMin.Content = "Min: " + Minrawbeforecomp.ToString();
                                    }
                                        else
                                            switch (sensorV)
                                        {
                                        // PMF shows its calibrated reading on the lblData group,
                                        // replacing the generic values the data-half callback
                                        // wrote there.
                                        case PRODUCT_NUM_PMF:
                                                lblData.Content = "Calibrated:  " + rawData2.ToString();
                                                lblDataMax.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                                lblDataMin.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                                Console.WriteLine("debug000");
                                            break;         
                                        // PLF places its calibrated reading in the lblTemperature
                                        // group, which its data-half labels leave free, and writes
                                        // TempCompCalibrated again with the data-frame second
                                        // value.
                                        case PRODUCT_NUM_PLF:                                                  //PLF
                                              lblTemperature.Content = "Calibrated:  " + rawData2.ToString();
                                              RawSecondDataMax.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                              RawSecondDataMin.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                              TempCompCalibrated.Content = "Raw Temperature:  " + temperatureData.ToString();
                                              Console.WriteLine("debug12");
                                            break;
                                        // With PAV4select, the calibrated X/Y group is used.
                                        // Without it, the single reading takes the lblData group,
                                        // which the data-half callback leaves untouched for PAV.
                                        case PRODUCT_NUM_PAV:                                                    //PAV                                                                                        
                                            if (PAV4select)
                                            {  //  PAV4
                                                  TempCompCalibrated.Content = "Calibrated X:  " + rawData2.ToString();
                                                  Temperature.Content = "Calibrated Y:  " + temperatureData2.ToString();
                                                  lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                                  lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                                  CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                                  CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                                Console.WriteLine("debug10");
                                            }
                                            else
                                            {                                        
                                                 lblData.Content = "Calibrated:  " + rawData2.ToString();
                                                 lblDataMax.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                                 lblDataMin.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                                Console.WriteLine("debug13");
                                            }
                                            break;
                                        // PVC is the only product that fills the Micron, mbar and
                                        // Pa labels. Its second calibrated label shows the
                                        // data-frame value temperatureData with the RawSecond
                                        // extremes.
                                        case PRODUCT_NUM_PVC:                                                       // PVC
                                              TempCompCalibrated.Content = "Comp Calibrated:  " + rawData2.ToString();
                                              Temperature.Content = "Temperature:  " + temperatureData.ToString();
                                              lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                              lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                              CalibratedDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                              CalibratedDataMin.Content = "Min: " + MinRawSecond.ToString();
                                              // this. again selects the control rather than the
                                              // local int of the same name.
                                              this.rawbeforecomp.Content = "Raw: " + rawbeforecomp.ToString();
                                              SecondarydataMax.Content = "Max: " + Maxrawbeforecomp.ToString();
                                              SecondarydataMin.Content = "Min: " + Minrawbeforecomp.ToString();
                                             Console.WriteLine("3PVC Micron");

                                            // Equal calibration points blank the pressure labels
                                            // down to their bare captions, in step with the zero
                                            // values set in the loop.
                                            if (DataX1 == DataX0)
                                            {                                              
                                                Micron.Content = "Micron: ";
                                                mBAR.Content = "mbar: ";
                                                Pa.Content = "Pa: ";
                                                MicronMax.Content = "Max: ";
                                                MicronMin.Content = "Min: ";
                                                mBARMax.Content = "Max: ";
                                                mBARMin.Content = "Min: ";
                                                PaMax.Content = "Max: ";
                                                PaMin.Content = "Min: ";
                                            }
                                            else
                                            {
                                                // 1-micron mode prints whole microns (f0), and tenth
                                                // mode prints one decimal (f1). mbar and Pa always
                                                // get two decimals. Example: 25500 and 33.9972 print
                                                // as "Micron: 25500" and "mbar: 34.00". The decimal
                                                // separator follows the current culture.
                                                if (Resolution_1Micron)
                                                {
                                                    Micron.Content = "Micron: " + mTorr.ToString("f0");
                                                    mBAR.Content = "mbar: " + mBARValue.ToString("f2");
                                                    Pa.Content = "Pa: " + PaValue.ToString("f2");

                                                    MicronMax.Content = "Max: " + MaxValueCalibratedMicron.ToString("f0");
                                                    MicronMin.Content = "Min: " + MinValueCalibratedMicron.ToString("f0");
                                                    mBARMax.Content = "Max: " + MaxValueCalibratedmBAR.ToString("f2");
                                                    mBARMin.Content = "Min: " + MinValueCalibratedmBAR.ToString("f2");
                                                    PaMax.Content = "Max: " + MaxValueCalibratedPa.ToString("f2");
                                                    PaMin.Content = "Min: " + MinValueCalibratedPa.ToString("f2");
                                                }
                                                else
                                                {
                                                    Micron.Content = "Micron: " + mTorr.ToString("f1");
                                                    mBAR.Content = "mbar: " + mBARValue.ToString("f2");
                                                    Pa.Content = "Pa: " + PaValue.ToString("f2");

                                                    MicronMax.Content = "Max: " + MaxValueCalibratedMicron.ToString("f1");
                                                    MicronMin.Content = "Min: " + MinValueCalibratedMicron.ToString("f1");
                                                    mBARMax.Content = "Max: " + MaxValueCalibratedmBAR.ToString("f2");
                                                    mBARMin.Content = "Min: " + MinValueCalibratedmBAR.ToString("f2");
                                                    PaMax.Content = "Max: " + MaxValueCalibratedPa.ToString("f2");
                                                    PaMin.Content = "Min: " + MinValueCalibratedPa.ToString("f2");
                                                }
                                            }
                                            break;
                                        // PAH's calibrated second value is temperatureData2 with
                                        // the calibrated-second extremes, unlike PMF83, PMF86 and
                                        // PMF81 below.
                                        case PRODUCT_NUM_PAH:                                                             //  PAH
                                            Console.WriteLine("debug16");
                                              TempCompCalibrated.Content = "Temp Comp Calibrated:  " + rawData2.ToString();
                                              Temperature.Content = "Temperature:  " + temperatureData2.ToString();
                                              lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                              lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                              CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                              CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                           break;
                                        // PCD1, PGM, PHH and PAV4 share the First/Second layout
                                        // (Calibrated X/Y for PAV4) with calibrated-second
                                        // extremes. PGS and the default also show the secondary
                                        // value.
                                        case PRODUCT_NUM_PCD1:                                                       //PCD1                 
                                             TempCompCalibrated.Content = "Frist:  " + rawData2.ToString();
                                             Temperature.Content = "Second:  " + temperatureData2.ToString();
                                             lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                             lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                             CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                             CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            Console.WriteLine("debug10");
                                            break;                    
                                        // PMF83, PMF86 and PMF81 show temperatureData from the
                                        // data frame beside the calibrated reading, with the
                                        // RawSecond extremes.
                                        case PRODUCT_NUM_PMF83:                                                        // PMF83
                                            TempCompCalibrated.Content = "Temp Comp Calibrated:  " + rawData2.ToString();
                                            Temperature.Content = "Temperature:  " + temperatureData.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinRawSecond.ToString();
                                            break;
                                        case PRODUCT_NUM_PGM:                                                      // PGM
                                            TempCompCalibrated.Content = "Frist:  " + rawData2.ToString();
                                            Temperature.Content = "Second:  " + temperatureData2.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            Console.WriteLine("debug10");
                                            break;
                                        case PRODUCT_NUM_PAV4:                                                      //PAV4
                                             TempCompCalibrated.Content = "Calibrated X:  " + rawData2.ToString();
                                             Temperature.Content = "Calibrated Y:  " + temperatureData2.ToString();
                                             lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                             lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                             CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                             CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            Console.WriteLine("debug10");
                                            break;
                                        case PRODUCT_NUM_PHH:                                                    // PHH
                                            TempCompCalibrated.Content = "Frist:  " + rawData2.ToString();
                                            Temperature.Content = "Second:  " + temperatureData2.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            Console.WriteLine("debug10");
                                            break;
                                         case PRODUCT_NUM_PMF86:                                                      //PMF86
                                            TempCompCalibrated.Content = "Temp Comp Calibrated:  " + rawData2.ToString();
                                            Temperature.Content = "Temperature:  " + temperatureData.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinRawSecond.ToString();
                                            break;
                                        case PRODUCT_NUM_PMF81:                                                     // PMF81
                                            TempCompCalibrated.Content = "Temp Comp Calibrated:  " + rawData2.ToString();
                                            Temperature.Content = "Temperature:  " + temperatureData.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinRawSecond.ToString();
                                            break;
                                        case PRODUCT_NUM_PGS:
                                            Console.WriteLine("debug10");
                                            TempCompCalibrated.Content = "Frist:  " + rawData2.ToString();
                                            Temperature.Content = "Second:  " + temperatureData2.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            this.rawbeforecomp.Content = "Secondary: " + rawbeforecomp.ToString();
                                            SecondarydataMax.Content = "Max: " + Maxrawbeforecomp.ToString();
                                            SecondarydataMin.Content = "Min: " + Minrawbeforecomp.ToString();
                                            break;
                                        default:
                                            Console.WriteLine("debug10");
                                            TempCompCalibrated.Content = "Frist:  " + rawData2.ToString();
                                            Temperature.Content = "Second:  " + temperatureData2.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            this.rawbeforecomp.Content = "Secondary: " + rawbeforecomp.ToString();
                                            SecondarydataMax.Content = "Max: " + Maxrawbeforecomp.ToString();
                                            SecondarydataMin.Content = "Min: " + Minrawbeforecomp.ToString();
                                            break;
                                    }
                            }    
                            else
                            {
                                // Generic averaged display: the secondary label shows
                                // filteredrawbeforecomp, while its Max/Min still come from the
                                // unaveraged rawbeforecompValues window.
                                if (radio_GenericDisplay)
                                {
                                    TempCompCalibrated.Content = "Frist:  " + filteredData1.ToString();
                                    Temperature.Content = "Second:  " + temperatureData2.ToString();
                                    lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                    lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                    CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                    CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                    this.rawbeforecomp.Content = "Secondary: " + filteredrawbeforecomp.ToString();
                                    SecondarydataMax.Content = "Max: " + Maxrawbeforecomp.ToString();
                                    SecondarydataMin.Content = "Min: " + Minrawbeforecomp.ToString();
                                }
                                else
                                    switch (sensorV)
                                    {
                                        case PRODUCT_NUM_PMF:
                                            lblData.Content = "Calibrated:  " + filteredData1.ToString();
                                            lblDataMax.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            Console.WriteLine("debug13");
                                            break;
                                        // Averaged PLF writes only the calibrated group here.
                                        // TempCompCalibrated keeps the text written by the
                                        // data-half callback.
                                        case PRODUCT_NUM_PLF:                                                  //PLF
                                            lblTemperature.Content = "Calibrated:  " + filteredData1.ToString();
                                            RawSecondDataMax.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            RawSecondDataMin.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            Console.WriteLine("debug12");
                                            break;
                                        case PRODUCT_NUM_PAV:                                                    //PAV                                                                                        
                                            if (PAV4select)
                                            {  //  PAV4
                                                TempCompCalibrated.Content = "Calibrated X:  " + filteredData1.ToString();
                                                Temperature.Content = "Calibrated Y:  " + temperatureData2.ToString();
                                                lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                                lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                                CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                                CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                                Console.WriteLine("debug10");
                                            }
                                            else
                                            {
                                                lblData.Content = "Calibrated:  " + filteredData1.ToString();
                                                lblDataMax.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                                lblDataMin.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                                Console.WriteLine("debug13");
                                            }
                                            break;
                                        // Averaged PVC shows filteredData1 and
                                        // filteredrawbeforecomp. The Micron, mbar and Pa labels
                                        // still show mTorr, which is converted from the unaveraged
                                        // rawData2.
                                        case PRODUCT_NUM_PVC:                                                       // PVC                         
                                            Console.WriteLine("PVC Micron");
                                            TempCompCalibrated.Content = "Comp Calibrated:  " + filteredData1.ToString();
                                            Temperature.Content = "Temperature:  " + temperatureData.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinRawSecond.ToString();
                                            this.rawbeforecomp.Content = "Raw: " + filteredrawbeforecomp.ToString();
                                            SecondarydataMax.Content = "Max: " + Maxrawbeforecomp.ToString();
                                            SecondarydataMin.Content = "Min: " + Minrawbeforecomp.ToString();
                                            Console.WriteLine("debug11");                                      
                                            if (DataX1 == DataX0)
                                            {                                             
                                                Micron.Content = "Micron: ";
                                                mBAR.Content = "mbar: ";
                                                Pa.Content = "Pa: ";
                                                MicronMax.Content = "Max: ";
                                                MicronMin.Content = "Min: ";
                                                mBARMax.Content = "Max: ";
                                                mBARMin.Content = "Min: ";
                                                PaMax.Content = "Max: ";
                                                PaMin.Content = "Min: ";
                                            }
                                            else
                                            {
                                                if (Resolution_1Micron)
                                                {
                                                    Micron.Content = "Micron: " + mTorr.ToString("f0");
                                                    mBAR.Content = "mbar: " + mBARValue.ToString("f2");
                                                    Pa.Content = "Pa: " + PaValue.ToString("f2");

                                                    MicronMax.Content = "Max: " + MaxValueCalibratedMicron.ToString("f0");
                                                    MicronMin.Content = "Min: " + MinValueCalibratedMicron.ToString("f0");
                                                    mBARMax.Content = "Max: " + MaxValueCalibratedmBAR.ToString("f2");
                                                    mBARMin.Content = "Min: " + MinValueCalibratedmBAR.ToString("f2");
                                                    PaMax.Content = "Max: " + MaxValueCalibratedPa.ToString("f2");
                                                    PaMin.Content = "Min: " + MinValueCalibratedPa.ToString("f2");
                                                }
                                                else
                                                {
                                                    Micron.Content = "Micron: " + mTorr.ToString("f1");
                                                    mBAR.Content = "mbar: " + mBARValue.ToString("f2");
                                                    Pa.Content = "Pa: " + PaValue.ToString("f2");

                                                    MicronMax.Content = "Max: " + MaxValueCalibratedMicron.ToString("f1");
                                                    MicronMin.Content = "Min: " + MinValueCalibratedMicron.ToString("f1");
                                                    mBARMax.Content = "Max: " + MaxValueCalibratedmBAR.ToString("f2");
                                                    mBARMin.Content = "Min: " + MinValueCalibratedmBAR.ToString("f2");
                                                    PaMax.Content = "Max: " + MaxValueCalibratedPa.ToString("f2");
                                                    PaMin.Content = "Min: " + MinValueCalibratedPa.ToString("f2");
                                                }
                                            }
                                            break;
                                        case PRODUCT_NUM_PAH:                                                             //  PAH
                                            Console.WriteLine("debug16");
                                            TempCompCalibrated.Content = "Temp Comp Calibrated:  " + filteredData1.ToString();
                                            Temperature.Content = "Temperature:  " + temperatureData2.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            break;
                                        case PRODUCT_NUM_PCD1:                                                       //PCD1                 
                                            TempCompCalibrated.Content = "Frist:  " + filteredData1.ToString();
                                            Temperature.Content = "Second:  " + temperatureData2.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            Console.WriteLine("debug10");
                                            break;
                                        case PRODUCT_NUM_PMF83:                                                        // PMF83
                                            Console.WriteLine("debug16");
                                            TempCompCalibrated.Content = "Temp Comp Calibrated:  " + filteredData1.ToString();
                                            Temperature.Content = "Temperature:  " + temperatureData.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinRawSecond.ToString();
                                            break;
                                        case PRODUCT_NUM_PGM:                                                      // PGM
                                            TempCompCalibrated.Content = "Frist:  " + filteredData1.ToString();
                                            Temperature.Content = "Second:  " + temperatureData2.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            Console.WriteLine("debug10");
                                            break;
                                        case PRODUCT_NUM_PAV4:                                                      //PAV4
                                            TempCompCalibrated.Content = "Calibrated X:  " + filteredData1.ToString();
                                            Temperature.Content = "Calibrated Y:  " + temperatureData2.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            Console.WriteLine("debug10");
                                            break;
                                        case PRODUCT_NUM_PHH:                                                    // PHH
                                            TempCompCalibrated.Content = "Frist:  " + filteredData1.ToString();
                                            Temperature.Content = "Second:  " + temperatureData2.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            Console.WriteLine("debug10");
                                            break;
                                        case PRODUCT_NUM_PMF86:                                                      //PMF86
                                            TempCompCalibrated.Content = "Temp Comp Calibrated:  " + filteredData1.ToString();
                                            Temperature.Content = "Temperature:  " + temperatureData.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinRawSecond.ToString();
                                            break;
                                        case PRODUCT_NUM_PMF81:                                                     // PMF81
                                            TempCompCalibrated.Content = "Temp Comp Calibrated:  " + filteredData1.ToString();
                                            Temperature.Content = "Temperature:  " + temperatureData.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxRawSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinRawSecond.ToString();
                                            break;
                                        // Averaged PGS leaves the secondary labels unwritten, so
                                        // they keep their last values.
                                        case PRODUCT_NUM_PGS:
                                            TempCompCalibrated.Content = "Frist:  " + filteredData1.ToString();
                                            Temperature.Content = "Second:  " + temperatureData2.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            Console.WriteLine("debug10");
                                            break;
                                        default:
                                            TempCompCalibrated.Content = "Frist:  " + filteredData1.ToString();
                                            Temperature.Content = "Second:  " + temperatureData2.ToString();
                                            lblDataMax1.Content = "Max: " + MaxValueCalibratedFirst.ToString();
                                            lblDataMin1.Content = "Min: " + MinValueCalibratedFirst.ToString();
                                            CalibratedDataMax.Content = "Max: " + MaxCalibratedSecond.ToString();
                                            CalibratedDataMin.Content = "Min: " + MinCalibratedSecond.ToString();
                                            Console.WriteLine("debug10");
                                            break;
                                    }
                            }                   
                            // The packet counters are refreshed, and the filter and mode
                            // selections are copied again, so a pass whose data frame was invalid
                            // still picks up UI changes.
                            lblPackets.Content = "Packets: " + sensor.Packets;
                            filtered = cmbFilter.SelectedIndex;
                            radio_raw = (rdoRaw.IsChecked == true);
                            radio_GenericDisplay = (GenericDisplay.IsChecked == true);
                            CalibratedPackets.Content = "Packets: " + sensor.CalibratedPackets;
                            filtered = cmbFilter.SelectedIndex;
                            radio_raw = (rdoRaw.IsChecked == true);

                        }), null);
                    }
                    else
                    {
                        // An invalid calibrated frame is checked for the same error pattern. The
                        // check reads sensor.Address after the data half of the same pass may
                        // already have moved it to 40. In that case a second error frame in the
                        // same pass ends the session at once.
                        if (data0[0] == MASK_LOW_BYTE && data0[1] == 0)

                        {
                            if (sensor.Address == 40)
                            {
                                // stopDataStream is called directly, not through the dispatcher.
                                // The loop then ends when IsReading is tested at the top of the
                                // next pass.
                                IsReading = false;
                                stopDataStream();
                                Console.WriteLine("有效数据");
                            }
                            else
                            {
                                Console.WriteLine("Trying 0x28 as I2C address...");
                                // The next pass writes and reads at 40. If the device there
                                // answers validly, reading continues at that address for the rest
                                // of the session.
                                sensor.Address = 40;
                            }
                        }
                        Console.WriteLine("校验和错误？？？");
                    }
                 }
            }
       }
    }
}
