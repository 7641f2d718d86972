/*
 * Hosts a WPF user control that plots sensor readings against wall-clock time with LiveCharts. The
 * constructor registers a mapper that places each MeasureModel by its DateTime ticks and its
 * Value. It then builds four empty line series and sets the X axis to one-second steps labelled as
 * minutes and seconds. Last, it makes the control its own DataContext so the XAML binds to its
 * properties. AxisMax, AxisMin and YAxisMax raise PropertyChanged on every set, so the visible
 * window moves just by assigning them. The remaining fields and constants hold addresses, filter
 * indexes, value ranges and buffered readings kept on the control.
 */
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Wpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Wpf.CartesianChart.ConstantChanges
{
    public partial class ConstantChangesChart : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Declared dynamic, so member calls on this field are resolved at run time, and a missing
        /// member surfaces as a runtime exception rather than a build error.
        /// </summary>
        private dynamic usb;
        private UsbComms usbflag;
        private double _axisMax;
        private double _axisMin;
        private double _yAxisMax;
        private int filtered = 0;
        /// <summary>
        /// The constructor creates rawDataList, rawData2List, rawbeforecompList,
        /// filteredrawbeforecompList and mTorrDataList, but leaves mBARDataList and PaDataList
        /// null.
        /// </summary>
        private ArrayList rawDataList, rawData2List, rawbeforecompList, filteredrawbeforecompList, mTorrDataList, mBARDataList, PaDataList;
        private ArrayList YAxisMaxValueList;
        /// <summary>
        /// FILTERED_RAW to FILTERED_256 run 0 to 5, while FILTERED_F1 to FILTERED_F128 run 0 to 7,
        /// so the same integer means a different entry depending on which set it is read against.
        /// </summary>
        private const int FILTERED_RAW = 0;
        private const int FILTERED_16 = 1;
        private const int FILTERED_32 = 2;
        private const int FILTERED_64 = 3;
        private const int FILTERED_128 = 4;
        private const int FILTERED_256 = 5;
        private const int VAL_16 = 16;
        private const int VAL_32 = 32;
        private const int VAL_64 = 64;
        private const int VAL_128 = 128;
        private const int VAL_256 = 256;
        /// <summary>
        /// This second index set reuses the values 0 to 5 of the set above and extends them to 7.
        /// </summary>
        private const int FILTERED_F1 = 0;
        private const int FILTERED_F2 = 1;
        private const int FILTERED_F4 = 2;
        private const int FILTERED_F8 = 3;
        private const int FILTERED_F16 = 4;
        private const int FILTERED_F32 = 5;
        private const int FILTERED_F64 = 6;
        private const int FILTERED_F128 = 7;
        private const ushort MAF_DATA_NOT_READ = 0;
        private const ushort SLEEP_TIME_MS = 20;
        /// <summary>
        /// Unlike the YAXIS_ limits, which are 2^n - 1, this value is exactly 2^20 = 1048576.
        /// </summary>
        private const int Y_AXIS_20_BIT = 0x100000;
        private const int DATA_FIRST_IDX = 0;
        private const int DATA_SECOND_IDX = 1;
        private const int CALDATA_FIRST_IDX = 2;
        private const int CALDATA_SECOND_IDX = 3;
        public ushort I2C_ADDRESS;
        private const int CMD_PRIMARY_RAW_READ = 0xD0;
        private const int CMD_SECONDARY_READ = 0xD6;
        private const int CMD_FIRMWARE_VER_READ = 0xD5;
        public const int READ_EMA_NBR = 0xD7;
        public const int WRITE_EMA_NBR = 0xE7;
        private const int PRODUCT_NUM_PMF = 0x00;
        private const int PRODUCT_NUM_PLF = 0x01;
        private const int PRODUCT_NUM_PAV = 0x02;
        private const int PRODUCT_NUM_PVC = 0x03;
        private const int PRODUCT_NUM_PAH = 0x04;
        private const int PRODUCT_NUM_PCD1 = 0x05;
        private const int PRODUCT_NUM_PMF83 = 0x06;
        private const int PRODUCT_NUM_PGM = 0x07;
        private const int PRODUCT_NUM_PAV4 = 0x08;
        private const int PRODUCT_NUM_PHH = 0x09;
        private const int PRODUCT_NUM_PMF86 = 0x0A;
        private const int PRODUCT_NUM_PMF81 = 0x0B;
        private const int PRODUCT_NUM_PGS = 0x0C;
        /// <summary>
        /// MASK_LOW_BYTE keeps the low 8 bits of a byte sum. The YAXIS_ values are Y-axis upper
        /// limits for readings of the given bit width. For example, 9 bits gives 0x1FF = 511.
        /// </summary>
        private const int MASK_LOW_BYTE = 0xFF;
        private const int YAXIS_9_BIT = 0x1FF;
        private const int YAXIS_10_BIT = 0x3FF;
        private const int YAXIS_11_BIT = 0x7FF;
        private const int YAXIS_12_BIT = 0xFFF;
        private const int YAXIS_13_BIT = 0x1FFF;
        private const int YAXIS_14_BIT = 0x3FFF;
        private const int YAXIS_15_BIT = 0x7FFF;
        private const int YAXIS_16_BIT = 0xFFFF;
        private const int MILLISECONDS_IN_SECOND = 1000;
        /// <summary>
        /// Both start at the 16-bit limit of 65535, which differs from the 16384 that the
        /// constructor assigns to YAxisMax.
        /// </summary>
        private double YAxisMaxTemp = YAXIS_16_BIT;
        private double YAxisMaxState = YAXIS_16_BIT;
        private bool radio_raw = false;
        private bool PAV4select = false;
        private bool radio_GenericDisplay = false;
        private bool radio_SensorDisplay = false;
        private bool Resolution_1Micron = true;
        private bool Resolution_1in10Micron = false;
        private bool radio_show_msg = false;
        private bool SensorSpecificDisplay = false;
        private double SamplingPeriod = 1;
        /// <summary>
        /// Copies the ushort constant into an int field, so the delay starts at 20 ms and can later
        /// be changed without touching the constant.
        /// </summary>
        private int SleepTime = SLEEP_TIME_MS;
        private int GraphMaxPoints = 100;
        private int SaveInterval = 1;
        private int MaxValueFirst = 0;
        private int MinValueFirst = 0;
        private int MaxRawSecond = 0;
        private int MinRawSecond = 0;
        private int Maxrawbeforecomp = 0;
        private int Minrawbeforecomp = 0;
        private int Maxfilteredrawbeforecomp = 0;
        private int Minfilteredrawbeforecomp = 0;
        private int MaxCalibratedSecond = 0;
        private int MinCalibratedSecond = 0;
        private double MaxValueCalibratedFirst = 0.0;
        private double MinValueCalibratedFirst = 0.0;
        private double MaxValueCalibratedMicron = 0.0;
        private double MinValueCalibratedMicron = 0.0;
        private double MaxValueCalibratedmBAR = 0.0;
        private double MinValueCalibratedmBAR = 0.0;
        private double MaxValueCalibratedPa = 0.0;
        private double MinValueCalibratedPa = 0.0;
        private byte[] dataX0_14 = null;
        private byte[] dataY0_14 = null;
        private int DataY1 = 0;
        private int DataX0 = 0;
        private int DataX1 = 0;
        private double DataY1tenth = 0;
        private int CalibratedAxis = 5000;
        private ArrayList firstValues = new ArrayList();
        private ArrayList rawbeforecompValues = new ArrayList();
        private ArrayList filteredrawbeforecompValues = new ArrayList();
        private ArrayList firstValues2 = new ArrayList();
        private ArrayList RawSecondData = new ArrayList();
        private ArrayList CalibratedSecondData = new ArrayList();
        private ArrayList mTorrValues = new ArrayList();
        private ArrayList PaValues = new ArrayList();
        private ArrayList mBARValues = new ArrayList();
        /// <summary>
        /// Not assigned in the constructor, so it stays null until set from outside or by another
        /// member.
        /// </summary>
        public List<int> YAxisMaxValue;

        public ushort Address { get; set; }
        public int SelectedSensor { get; set; }
        public SeriesCollection SeriesCollection { get; set; }
        public Func<double, string> DateTimeFormatter { get; set; }
        public double AxisStep { get; set; }
        public double AxisUnit { get; set; }
        public bool IsReading { get; set; }
        public bool RdoGenericDisplay { get; set; }
        public double AxisMax
        {
            get { return _axisMax; }
            // The name passed to OnPropertyChanged must match the property name exactly, or a
            // bound chart axis will not pick up the new limit.
            set
            {
                _axisMax = value;
                OnPropertyChanged("AxisMax");
            }
        }
        public double AxisMin
        {
            get { return _axisMin; }
            set
            {
                _axisMin = value;
                OnPropertyChanged("AxisMin");
            }
        }
        public double YAxisMax
        {
            get { return _yAxisMax; }
            // Same pattern as AxisMax: the value is stored first and the change is then announced,
            // so a binding reading it back already sees the new value.
            set
            {
                _yAxisMax = value;
                OnPropertyChanged("YAxisMax");
            }
        }
        public int I2Caddress { get; set; }
        private Logging log = new Logging();
        public const int PMF5X = 0;
        public const int PLF1X = 1;
        public const int PTCD = 2;
        private int Sensorspecifictype = 0;
        private const double ATMmicron = 760000.0;
        private const double ATMmaxY0 = 65535.0;
        private SensorProtocol sensor;
        private RadioButton selectedrb;
        /// <summary>
        /// Like usb, this is dynamic, so its members are bound at run time.
        /// </summary>
        private dynamic maf;
        private UsbComms usbDevice;
        private int deviceflag;
        private int Update_I2C_ADDRESS;
        public ConstantChangesChart()
        {
            InitializeComponent();
            Console.WriteLine("debug-1");
            rawDataList = new ArrayList();
            rawData2List = new ArrayList();
            rawbeforecompList = new ArrayList();
            filteredrawbeforecompList = new ArrayList();
            mTorrDataList = new ArrayList();
            // Takes the object exposed by UsbComms.Instance rather than constructing one, so this
            // control uses whatever that property returns.
            usbDevice = UsbComms.Instance;
            // 16384 is 2^14, which is not one of the YAXIS_ limits.
            YAxisMax = 16384;

            // X is the DateTime in 100-nanosecond ticks. A reading taken one second after another
            // therefore lies 10,000,000 units to its right.
            var mapper = Mappers.Xy<MeasureModel>()
               .X(model => model.DateTime.Ticks)
               .Y(model => model.Value);
            // Charting.For registers the mapper for the MeasureModel type as a whole, so every
            // series holding MeasureModel values uses it without naming a configuration.
            Charting.For<MeasureModel>(mapper);

            // create a set of series to show. Add a new row of code to support a new series.
            SeriesCollection = new SeriesCollection
            {
                new
                LineSeries
        {
            // The series order fixes their indexes: 0 Raw First, 1 Raw Second, 2 Calibrated First,
            // 3 Calibrated Second.
            Title = "Raw First",
                        PointGeometry = null,
                        LineSmoothness = 1,
                        StrokeThickness = 1,
                        Fill = System.Windows.Media.Brushes.Transparent,
                        Values = new ChartValues<MeasureModel>(),
                        
        },
      
                new LineSeries
                {
                    Title = "Raw Second",
                    PointGeometry = null,
                    LineSmoothness = 1,
                    StrokeThickness = 1,
                    Fill = System.Windows.Media.Brushes.Transparent,
                    Values = new ChartValues<MeasureModel>()
                },
             new LineSeries
                {
                Title = "Calibrated First",
                PointGeometry = null,
                LineSmoothness = 1,
                StrokeThickness = 1,
                Fill = System.Windows.Media.Brushes.Transparent,
                Values = new ChartValues<MeasureModel>()
            },
               
            new LineSeries
                {
                Title = "Calibrated Second",
                PointGeometry = null,
                LineSmoothness = 1,
                StrokeThickness = 1,
                Fill = System.Windows.Media.Brushes.Transparent,
                Values = new ChartValues<MeasureModel>()
            }
            };


            //lets set how to display the X Labels
            DateTimeFormatter = value => new DateTime((long)value).ToString("mm:ss");
            // One second in ticks is 10,000,000, so the X axis draws a separator every second of
            // elapsed time.
            AxisStep = TimeSpan.FromSeconds(1).Ticks;
            // AxisUnit matches AxisStep, so the axis treats one second as its base unit when
            // placing and labelling points.
            AxisUnit = TimeSpan.TicksPerSecond;
            // Gives AxisMin and AxisMax their first values from the current time, before the
            // control is bound.
            SetAxisLimits(DateTime.Now);
            IsReading = false;
            RdoGenericDisplay = false;
            // This assignment comes last because SeriesCollection and DateTimeFormatter are plain
            // auto-properties that raise no PropertyChanged. Bindings read them only when the
            // DataContext is set, so values assigned after this line would not reach the view.
            DataContext = this;

        }


    }

}
