/*
 * Tests the file tools that trim raw FEC data and shift log times, and the grid CSV export, JSON
 * export and database backup buttons.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace YADDStats.Tests
{
    public class ToolTests : WorkFolder
    {
        [Fact]
        public void TrimKeepsCallLinesWithoutRawFec()
        {
            // The middle line holds no call, so trimming drops it.
            string log = WriteLog("raw.txt", new[] { SampleLog[0], "2026-03-01 09:00:01 \tnoise only", SampleLog[7] });

            string trimmed = new Utilities().TrimRawData(log);

            Assert.EndsWith("raw_Trimmed.txt", trimmed);
            // Each kept line is cut at its last tab, which removes the raw FEC column.
            Assert.Equal(new[] { SampleLog[0].Substring(0, SampleLog[0].LastIndexOf('\t')), SampleLog[7].Substring(0, SampleLog[7].LastIndexOf('\t')) },
                File.ReadAllLines(trimmed));
        }

        [Fact]
        public void ShiftedTimesMoveAndImport()
        {
            Utilities utils = new Utilities();
            // Shifts are given in seconds: +3600 moves 09:00:00 to 10:00:00, and -90 moves it to
            // 08:58:30.
            string later = utils.AdjustTimeForSDRFile(WriteLog("later.txt", SampleLog), 3600);
            string earlier = utils.AdjustTimeForSDRFile(WriteLog("earlier.txt", SampleLog), -90);

            Assert.EndsWith("later_TimeShifted.txt", later);
            Assert.Equal("2026-03-01 10:00:00\t2187.5\tCOAST,002320001\t--", File.ReadLines(later).First());
            Assert.Equal("2026-03-01 08:58:30\t2187.5\tCOAST,002320001\t--", File.ReadLines(earlier).First());
            // The file shifted back by 90 seconds ends up with one line fewer than the sample log.
            Assert.Equal(SampleLog.Length - 1, File.ReadAllLines(earlier).Length);

            StartWithDatabase("Shifted");
            form.ImportLog(later);
            form.ShowView("Coast stations by frequency");
            DataGridView grid = Control<DataGridView>("dgvMain");
            Assert.Equal(5, grid.Rows.Count);
            // Falmouth's latest call, 12:00 before the shift, shows as 13:00 after it.
            Assert.Contains(grid.Rows.Cast<DataGridViewRow>(), row => "2026-03-01 13:00:00".Equals(row.Cells["RecentLog"].Value));
        }

        [Fact]
        public void ExportsAndBackupKeepTheData()
        {
            StartWithDatabase("Test");
            form.ImportLog(WriteLog("sample.txt", SampleLog));
            form.ShowView("Coast stations");

            Control<Button>("btnExportGrid").PerformClick();
            string[] csv = File.ReadAllLines(Directory.GetFiles(Path.Combine(folder, "Reports"), "DataExport_*.csv").Single());
            // The export writes the grid's column headers and every value in double quotes.
            Assert.Equal("\"Continent\",\"Country\",\"StationName\",\"MMSI\",\"StnNumLogs\"", csv[0]);
            Assert.Contains("\"Europe\",\"United Kingdom\",\"Falmouth Coastguard\",\"002320001\",\"3\"", csv);

            Control<Button>("btnExportJSON").PerformClick();
            string backups = Path.Combine(folder, "UserData", "Backups");
            Assert.Contains("Falmouth Coastguard", File.ReadAllText(Directory.GetFiles(backups, "CoastalStations*.json").Single()));
            Assert.Contains("NORTHERN STAR", File.ReadAllText(Directory.GetFiles(backups, "Ships*.json").Single()));

            Control<Button>("btnBackUp").PerformClick();
            ComboBox backupList = Control<ComboBox>("cboBackups");
            // The backup is named after the current database with a Test_ prefix.
            Assert.StartsWith("Test_", backupList.Items.Cast<string>().Single());
            // Choosing the backup switches the current database to it, and the backup still holds
            // all four coast stations.
            backupList.SelectedIndex = 0;
            Assert.StartsWith("Current database: Test_", Control<Label>("lblCurrentDB").Text);
            form.ShowView("Coast stations");
            Assert.Equal(4, Control<DataGridView>("dgvMain").Rows.Count);
        }
    }
}
