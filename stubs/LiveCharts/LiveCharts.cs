// Stand-in for LiveCharts and LiveCharts.Wpf, which no package registry here serves.
// It is a renderer's stand-in: it draws nothing. It holds only the members the chart calls or its view binds,
// and keeps the values it is given: the series and their points, the mappers, the axis limits and formatters.
// On a machine with the real libraries, references to LiveCharts and LiveCharts.Wpf replace this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LiveCharts
{
    /// <summary>
    /// A series as the collection sees it: its points.
    /// </summary>
    public interface ISeriesView
    {
        IList Values { get; set; }
    }

    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }

    public class ChartValues<T> : ObservableCollection<T>
    {
    }

    /// <summary>
    /// Mappers registered for a point type, used for every series whose points are of that type.
    /// </summary>
    public static class Charting
    {
        static readonly Dictionary<Type, object> mappers = new Dictionary<Type, object>();

        public static void For<T>(object mapper)
        {
            mappers[typeof(T)] = mapper;
        }
    }
}

namespace LiveCharts.Configurations
{
    public class CartesianMapper<T>
    {
        Func<T, double> xFunc;
        Func<T, double> yFunc;

        public CartesianMapper<T> X(Func<T, double> x)
        {
            xFunc = x;
            return this;
        }

        public CartesianMapper<T> Y(Func<T, double> y)
        {
            yFunc = y;
            return this;
        }
    }

    public static class Mappers
    {
        public static CartesianMapper<T> Xy<T>()
        {
            return new CartesianMapper<T>();
        }
    }
}

namespace LiveCharts.Wpf
{
    public class LineSeries : UIElement, ISeriesView
    {
        public string Title { get; set; }
        public Geometry PointGeometry { get; set; }
        public double LineSmoothness { get; set; }
        public double StrokeThickness { get; set; }
        public Brush Fill { get; set; }
        public IList Values { get; set; }
    }

    public class Separator : Freezable
    {
        public static readonly DependencyProperty StepProperty =
            DependencyProperty.Register("Step", typeof(double), typeof(Separator), new PropertyMetadata(double.NaN));

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new Separator();
        }
    }

    /// <summary>
    /// An axis is a Freezable held in the chart's axis collection, so its bindings find the chart's DataContext.
    /// </summary>
    public class Axis : Freezable
    {
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty LabelFormatterProperty =
            DependencyProperty.Register("LabelFormatter", typeof(Func<double, string>), typeof(Axis));
        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty SeparatorProperty =
            DependencyProperty.Register("Separator", typeof(Separator), typeof(Axis));

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public Func<double, string> LabelFormatter
        {
            get { return (Func<double, string>)GetValue(LabelFormatterProperty); }
            set { SetValue(LabelFormatterProperty, value); }
        }

        public double Unit
        {
            get { return (double)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        public Separator Separator
        {
            get { return (Separator)GetValue(SeparatorProperty); }
            set { SetValue(SeparatorProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new Axis();
        }
    }

    public class AxesCollection : FreezableCollection<Axis>
    {
    }

    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register("Series", typeof(SeriesCollection), typeof(CartesianChart));
        public static readonly DependencyProperty AxisXProperty =
            DependencyProperty.Register("AxisX", typeof(AxesCollection), typeof(CartesianChart));
        public static readonly DependencyProperty AxisYProperty =
            DependencyProperty.Register("AxisY", typeof(AxesCollection), typeof(CartesianChart));

        public CartesianChart()
        {
            AxisX = new AxesCollection();
            AxisY = new AxesCollection();
        }

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        public AxesCollection AxisX
        {
            get { return (AxesCollection)GetValue(AxisXProperty); }
            set { SetValue(AxisXProperty, value); }
        }

        public AxesCollection AxisY
        {
            get { return (AxesCollection)GetValue(AxisYProperty); }
            set { SetValue(AxisYProperty, value); }
        }
    }
}
