/*
 * Common base for the sensor decoders. It holds the last frame, its checksum and the decoded
 * values, and declares the parse and validation steps each format implements. The plain properties
 * receive results from parseData, and the ones ending in 2 from parseReadPrimaryData.
 */
namespace Wpf.CartesianChart.ConstantChanges
{
    public abstract class SensorProtocol
    {
        protected byte[] data;

        protected int checksum  ;

        /// <summary>
        /// Picks between the two checksum layouts in SensorC1; SensorPmf keeps it false.
        /// </summary>
        protected bool isOldPav = false;


        protected SensorProtocol()
        {
        }

        public ushort Address { get; set; }
        public int RawData { get; set; }
        public int calibData { get; set; }

        public int RawData2 { get; set; }
        public int calibData2 { get; set; }
        public string Packets { get; set; }
        public string CalibratedPackets { get; set; }
        public byte Command { get; set; }

        public abstract bool IsChecksumValid();

       public abstract void SetOldPav(bool pav);

        public abstract void parseData(byte[] d, bool isCalibrated);

        public abstract void parseReadPrimaryData(byte[] d, bool isCalibrated);

        public abstract bool IsDataNewAndValid();
    }
}
