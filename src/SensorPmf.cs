/*
 * Decodes a frame made of a checksum byte, a 14-bit reading, and a 16-bit coefficient, with the
 * top bit of byte 1 used as a read flag. parseData and parseReadPrimaryData decode the same layout
 * into the first and second set of base properties. Both leave checksum, total and readFlag for
 * IsDataNewAndValid, which accepts a frame only when the sum checks and the flag is 0.
 */
using System;

namespace Wpf.CartesianChart.ConstantChanges
{
    public class SensorPmf : SensorProtocol
    {
        // For the Y-Axis max value on the graph
        // 16384 = 1024 * 16 - all meassures are aggregated
        public const double Y_AXIS_MAX = 16384.0;


        // While primary command gives 6 bytes, read memory command gives 5 bytes
        const ushort NEW_MAF_DATA = 0;
        const int CHECKSUM_VALUE = 256;
        /// <summary>
        /// Keeps the low six bits of byte 1, so the reading tops out at 0x3FFF = 16383, just under
        /// Y_AXIS_MAX.
        /// </summary>
        const byte HIGH_BYTE_MASK = 0b00111111;
        const ushort HIGH_BYTE_SHIFT = 8;
        const byte READFLAG_MASK = 0b10000000;
        const ushort READFLAG_SHIFT = 7;
        const ushort CHECKSUM_IDX = 0;
        const ushort HIGH_BYTE_IDX = 1;
        const ushort READFLAG_IDX = 1;
        const ushort LOW_BYTE_IDX = 2;
        const ushort COEFF_HIGH_IDX = 3;
        const ushort COEFF_LOW_IDX = 4;

        int readFlag;
        byte coeffLow;
        byte coeffHigh;

        /// <summary>
        /// Kept as a plain int sum; IsChecksumValid masks it to 8 bits.
        /// </summary>
        int total;
        public SensorPmf()
        {
            Address = 0x50;
        }


        public override bool IsChecksumValid()
        {
            // Example: byte 1 = 0x85, byte 2 = 0x20 and coefficient 01 02 give a total of 168, so
            // checksum 0x58 (88) brings the sum to 256 and passes.
            return (((checksum + total) & 0xFF) == 0);


        }

        /// <summary>
        /// Ignores the argument: this format has one checksum rule, so isOldPav stays false.
        /// </summary>
        public override void SetOldPav(bool pav)
        {
           isOldPav = false;
        }

        public override void parseData(byte[] d, bool isCalibrated)
        {
            if (d != null)
            {
                Console.WriteLine("parseDataTW  rawdata");
                data = d;
                checksum = d[CHECKSUM_IDX];
                // Bit 7 of byte 1. For 0x85 the flag is 1 and the high bits are 0x05, so RawData
                // becomes 0x0520 = 1312.
                readFlag = (d[HIGH_BYTE_IDX] & READFLAG_MASK) >> READFLAG_SHIFT;

                // SUMMARIZING: New data is available only if readFlag==0
                int highByte = (d[HIGH_BYTE_IDX] & HIGH_BYTE_MASK);
                int lowByte = d[LOW_BYTE_IDX];

                RawData = highByte << HIGH_BYTE_SHIFT | lowByte;

                coeffHigh = d[COEFF_HIGH_IDX];
                coeffLow = d[COEFF_LOW_IDX];
                calibData = coeffHigh << HIGH_BYTE_SHIFT | coeffLow;

                // Sums byte 1 whole, flag bits included, not the masked high byte.
                total = (d[HIGH_BYTE_IDX] + lowByte + coeffHigh + coeffLow);
                Packets =  string.Format("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", d[0], d[1], d[2], d[3], d[4], d[5]);

                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", d[0], d[1], d[2], d[3], d[4], d[5]);
            }
            Console.WriteLine("parseDataTW rawdata");
        }



        public override void parseReadPrimaryData(byte[] d, bool isCalibrated)
        {
            if (d != null)
            {
                Console.WriteLine("parseDataTW calibrated data");
                data = d;
                checksum = d[CHECKSUM_IDX];
                readFlag = (d[HIGH_BYTE_IDX] & READFLAG_MASK) >> READFLAG_SHIFT;

                // SUMMARIZING: New data is available only if readFlag==0
                int highByte = (d[HIGH_BYTE_IDX] & HIGH_BYTE_MASK);
                int lowByte = d[LOW_BYTE_IDX];

                RawData2 = highByte << HIGH_BYTE_SHIFT | lowByte;

                coeffHigh = d[COEFF_HIGH_IDX];
                coeffLow = d[COEFF_LOW_IDX];
                calibData2 = coeffHigh << HIGH_BYTE_SHIFT | coeffLow;

                total = (d[HIGH_BYTE_IDX] + lowByte + coeffHigh + coeffLow);

                // Only five bytes are logged, but the next line still reads d[5], so input must
                // hold six bytes.
                Console.WriteLine("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02}", d[0], d[1], d[2], d[3], d[4]);
                CalibratedPackets = string.Format("0x{0:X02} 0x{1:X02} 0x{2:X02} 0x{3:X02} 0x{4:X02} 0x{5:X02}", d[0], d[1], d[2], d[3], d[4], d[5]);
            }
            Console.WriteLine("parseDataTW calibrated data");
        }

        public override bool IsDataNewAndValid()
        {
            // A correct checksum with flag 1 still fails, as in the 0x85 example.
            return (IsChecksumValid() && (readFlag == NEW_MAF_DATA));
        }

    }
}
