/*
 * Decodes six-byte sensor frames into a 16-bit raw reading and a 16-bit calibration word, checked
 * by an 8-bit additive checksum. parseData fills RawData, calibData and Packets.
 * parseReadPrimaryData fills RawData2, calibData2 and CalibratedPackets from the same two layouts.
 * Both leave the checksum byte and a payload total in fields that IsChecksumValid compares, so a
 * check refers to whichever parse ran last. SetOldPav must be called before parsing, since it
 * decides whether byte 3 counts toward the total in the six-byte layout.
 */
using FTD2XX_NET;
using System;

namespace Wpf.CartesianChart.ConstantChanges
{
    public class SensorC1 : SensorProtocol
    {
        const ushort HIGH_BYTE_SHIFT = 8;
        const ushort HIGH_BYTE_SHIFT_20_BIT = 16;
        const ushort MID_BYTE_SHIFT = 8;
        const ushort CHECKSUM_IDX = 0;
        const ushort HIGH_BYTE_IDX = 1;
        const ushort LOW_BYTE_IDX = 2;
        const ushort LOW_BYTE_20_BIT_IDX = 3;
        const ushort CALIB_HIGH_IDX = 4;
        const ushort CALIB_LOW_IDX = 5;


        /// <summary>
        /// Set by parseData when byte 3 is not 255 on the uncalibrated path; nothing shown clears
        /// it again.
        /// </summary>
        bool isSensor20Bit = false;

        // For the Y-Axis max value on the graph
        // cz: 1023, rawdata: 65536 = 1024 * 64
        public const double Y_AXIS_MAX = 65536.0;
        public const double Y_AXIS_Min = 16838.0;
        /// <summary>
        /// Byte sum of the payload from the last parse, wrapped to 8 bits.
        /// </summary>
        byte total;

        public SensorC1()
        {
            Address = 0x50;
        }

        /// <summary>
        /// The checksum byte must be the two's complement of the payload sum. With total 0x13, the
        /// frame passes only if byte 0 is 0xED, since 0x13 + 0xED = 0x100.
        /// </summary>
        public override bool IsChecksumValid()
        {
            return (((total + checksum) & 0xFF) == 0);
        }

        /// <summary>
        /// This format has no freshness flag, so a frame counts as new whenever its checksum
        /// passes.
        /// </summary>
        public override bool IsDataNewAndValid()
        {
            return IsChecksumValid();
        }

        public override void SetOldPav(bool pav)
        {
            isOldPav = pav;
        }
        public override void parseData(byte[] d, bool isCalibrated)
        {
            Console.WriteLine("parseData：rawdata");
            if (d != null)
            {
                // Calibrated frames use a five-byte layout. Bytes 1-2 are the reading and bytes
                // 3-4 the calibration word; byte 5 is only logged.
                if (isCalibrated)
                {
                    data = d;
                    checksum = data[CHECKSUM_IDX];
                    int highByte = data[HIGH_BYTE_IDX];
                    int lowByte = data[LOW_BYTE_IDX];
                    int calHigh = data[LOW_BYTE_20_BIT_IDX];
                    int calLow = data[CALIB_HIGH_IDX];
              
                    // Big-endian pair: bytes 0x12 and 0x34 give 0x1234, which is 4660.
                    RawData = highByte << HIGH_BYTE_SHIFT | lowByte;
                    calibData = calHigh << HIGH_BYTE_SHIFT | calLow;
                    total = (byte)(highByte + lowByte + calHigh + calLow);
                }
                else
                {
                    // Data set Format:
                    // checksumm 
                    // 14-to-8 bit MSBs
                    // 14-to-8 bit LSBs and 8-to-0 bit MSBs
                    // 8-to-0 bit LSBs 
                    // calData0 MSBs; 20-to-12 bit MSBs for Short Bit Length
                    // calData0 LSBs; 20-to-12 bit LSBs for Short Bit Length

                    data = d;
                    checksum = d[CHECKSUM_IDX];
                    int highByte = d[HIGH_BYTE_IDX];
                    int lowByte = d[LOW_BYTE_IDX];
                    int lowByte20Bit = d[LOW_BYTE_20_BIT_IDX];
                    // Inside this branch isCalibrated is always false, so the test depends only on
                    // byte 3.
                    if (isCalibrated != true)
                    {
                        // for int 20 bit sensor, bit 20 is the high bit;
                        if (lowByte20Bit != 255 )
                            isSensor20Bit = true; 
                    }
                    RawData = highByte << HIGH_BYTE_SHIFT | lowByte;
                       
                    int calHigh = d[CALIB_HIGH_IDX];
                    int calLow = d[CALIB_LOW_IDX];
                    // Uncalibrated frames take the calibration word from bytes 4-5, one position
                    // later than the calibrated layout.
                    calibData = calHigh << HIGH_BYTE_SHIFT | calLow;

                    // The newer layout counts byte 3 in the sum. For frame 10 12 34 FF 56 78,
                    // 0x12+0x34+0xFF+0x56+0x78 = 531, which wraps to 0x13. The older layout leaves
                    // out 0xFF and gives 0x14.
                    if (isOldPav == false)
                    {
              
                       total = (byte)(highByte + lowByte + lowByte20Bit + calHigh + calLow);
                        Console.WriteLine("total = (byte)(highByte + lowByte + lowByte20Bit + calHigh + calLow)");
                    }
                    else
                    {
                        total = (byte)(highByte + lowByte + calHigh + calLow);
                        Console.WriteLine("total = (byte)(highByte + lowByte + calHigh + calLow)");
                    }
                    
                }
                // The log and Packets both index d[0] to d[5], so any non-null input shorter than
                // six bytes throws here, on the calibrated path too.
                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02}  0x{5:X02} ", d[0], d[1], d[2], d[3], d[4], d[5]);
                Packets = string.Format("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", d[0], d[1], d[2], d[3], d[4], d[5]);
            }
        }
        /// <summary>
        /// Same decoding as parseData with the branches swapped. Here calibrated input uses the
        /// six-byte layout and uncalibrated input the five-byte one, and results go to the second
        /// set of properties.
        /// </summary>
        public override void parseReadPrimaryData(byte[] d, bool isCalibrated)
        {
            Console.WriteLine("parseReadPrimaryData：calibrated data");
            if (d != null)
            {
                if (isCalibrated)
                {
                    // data = { checksum, highByte, lowByte, lowByte20Bit, calHigh, calLow }
                    data = d;
                    checksum = d[CHECKSUM_IDX];
                    int highByte = d[HIGH_BYTE_IDX];
                    int lowByte = d[LOW_BYTE_IDX];
                    int lowByte20Bit = d[LOW_BYTE_20_BIT_IDX];
                    if (isCalibrated != true)
                    {
                        // for int 20 bit sensor, bit 20 is the high bit;
                        if (lowByte20Bit != 255)
                            isSensor20Bit = true;
                    }
                    RawData2 = highByte << HIGH_BYTE_SHIFT | lowByte;

                    int calHigh = d[CALIB_HIGH_IDX];
                    int calLow = d[CALIB_LOW_IDX];
                    calibData2 = calHigh << HIGH_BYTE_SHIFT | calLow;

                    // Same byte-3 rule as in parseData, so SetOldPav affects both parsers.
                    if (isOldPav == false)
                    {

                        total = (byte)(highByte + lowByte + lowByte20Bit + calHigh + calLow);
                        Console.WriteLine("total = (byte)(highByte + lowByte + lowByte20Bit + calHigh + calLow)");
                    }
                    else
                    {
                        total = (byte)(highByte + lowByte + calHigh + calLow);
                        Console.WriteLine("total = (byte)(highByte + lowByte + calHigh + calLow)");
                    }
                }
                else
                {
                    data = d;
                    checksum = data[CHECKSUM_IDX];
                    int highByte = data[HIGH_BYTE_IDX];
                    int lowByte = data[LOW_BYTE_IDX];
                    int calHigh = data[LOW_BYTE_20_BIT_IDX];
                    int calLow = data[CALIB_HIGH_IDX];
                    RawData2 = highByte << HIGH_BYTE_SHIFT | lowByte;
                    calibData2 = calHigh << HIGH_BYTE_SHIFT | calLow;
                    total = (byte)(highByte + lowByte + calHigh + calLow);
                }
                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02}  0x{5:X02}", d[0], d[1], d[2], d[3], d[4], d[5]);
                CalibratedPackets = string.Format("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", d[0], d[1], d[2], d[3], d[4], d[5]);
            }
        }
    }
}
