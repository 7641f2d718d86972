using System.Windows;

namespace Wpf.CartesianChart.ConstantChanges
{
    public partial class App : Application
    {
    }
}
