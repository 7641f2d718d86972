/*
 * Buffers CSV lines in memory and writes them to disk, either when a periodic check finds the save
 * interval has passed or when the user picks a file in a save dialog. A caller must call
 * checkSaveInterval repeatedly for interval saves to happen. Each save clears the buffer, so each
 * file holds only the lines added since the previous save.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Text;

namespace Wpf.CartesianChart.ConstantChanges
{
    class Logging
    {
        private String defaultFileName;
        private StringBuilder csv;
        private DateTime saveIntervalTimer;
        private Int32 saveIntervalMinutes;
        private Int32 saveIntervalCounter;


        public Logging()
        {
            defaultFileName = "lanrito_" + DateTime.Now.ToString("MM_dd_yyy.HH_mm_ss");
            csv = new StringBuilder();
            saveIntervalMinutes = 60;
            saveIntervalTimer = DateTime.UtcNow;
            saveIntervalCounter = 0;
        }

        /// <summary>
        /// Converts hours to minutes, so 2 gives 120.
        /// </summary>
        public void SetSaveInterval(Int32 hours)
        {
            saveIntervalMinutes = 60 * hours;
        }

        public void appendData(String data)
        {
            csv.AppendLine(data);
        }

        public void checkSaveInterval()
        {
            // If the interval has passed but the buffer is empty, the timer stays unchanged, so
            // the first check after new data arrives saves at once.
            if(saveIntervalTimer.AddMinutes(saveIntervalMinutes) < DateTime.UtcNow)
            {
                if (csv.Length > 0)
                {
                    saveDataInterval();
                    saveIntervalTimer = DateTime.UtcNow;
                } 
            }
        }

        private void saveDataInterval() {
            // The name is relative to the current working directory, and the first interval file
            // ends in -0.csv.
            String saveFile = defaultFileName + "-" + saveIntervalCounter.ToString() + ".csv";
            saveIntervalCounter += 1;
            File.WriteAllText(saveFile, csv.ToString());
            csv.Clear();
        }

        public void SaveCsv()
        {
            String saveFile = "lanrito_" + DateTime.Now.ToString("MM_dd_yyy.HH_mm_ss") + ".csv";
            var dialog = new SaveFileDialog();
            dialog.FileName = saveFile;
            dialog.Filter = "CSV File | *.csv";
            if (dialog.ShowDialog() == true)
            {
                File.WriteAllText(dialog.FileName, csv.ToString());
                csv.Clear();
                // A manual save also restarts the interval.
                saveIntervalTimer = DateTime.UtcNow;
            }
        }

        public void StartLogging()
        {
            // The interval file counter is not reset, so files saved earlier under the same
            // base name are not overwritten.
            saveIntervalTimer = DateTime.UtcNow;
            csv.Clear();
        }

        public void StopLogging()
        {
            saveIntervalTimer = DateTime.UtcNow;
        }
    }
}
