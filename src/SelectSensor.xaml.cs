/*
 * Start-up window that picks a sensor index and opens the graph window for it. The index comes
 * either straight from a saved number in lanrito.cfg or from the combo box selection. Both paths
 * go through LoadProgram, which checks the index against the combo box items, so those items must
 * exist after InitializeComponent before the file is read.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Interaction logic for SelectSensor.xaml
    /// </summary>
    public partial class SelectSensor : Window
    {
        public SelectSensor()
        {
            InitializeComponent();

            // Relative path, so the file is looked up in the current working directory; only its
            // first line is used.
            string filepath = "lanrito.cfg";
            if (System.IO.File.Exists(filepath) == true)
            {
                StreamReader reader = new StreamReader(filepath);
                string line = reader.ReadLine();
                reader.Close();
                // An empty or non-numeric first line leaves the picker open; an out-of-range
                // number is dropped by LoadProgram.
                int idx;
                if (System.Int32.TryParse(line, out idx))
                {
                    LoadProgram(idx);
                }
            }
        }

        void BtnSelect_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is chosen.
            if (cmbSelect.SelectedIndex < 0) return;
            LoadProgram(cmbSelect.SelectedIndex);
        }
        private void LoadProgram(int idx)
        {
            // 범위 체크
            if (idx < 0 || idx > cmbSelect.Items.Count - 1) return;
            Graph graphWindow = new Graph();
            // The index is given to the graph's chart before it is shown, then this picker closes.
            graphWindow.chart.SelectedSensor = idx;
            graphWindow.Show();
            this.Close();
        }

        private void cmbSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

    }
}
