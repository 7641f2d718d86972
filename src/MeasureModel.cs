/*
 * Holds one chart sample: a timestamp plus two numeric values.
 */
using System;

namespace Wpf.CartesianChart.ConstantChanges
{
    public class MeasureModel
    {
        public DateTime DateTime { get; set; }
        public double Value { get; set; }
        public double Value2 { get; set; }
    }
}
