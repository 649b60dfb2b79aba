/*
 * Imports the sample log and checks each named view's rows, flattened to strings, along with the
 * stats label that some views set. It also checks that an empty database gives views with no data.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace YADDStats.Tests
{
    public class ViewTests : WorkFolder
    {
        private string[] View(string viewName)
        {
            form.ShowView(viewName);
            DataTable table = (DataTable)Control<DataGridView>("dgvMain").DataSource;
            // Each row's values are joined with | so a whole row can be compared as one string.
            return table.Select().Select(row => string.Join("|", row.ItemArray)).ToArray();
        }

        [Fact]
        public void ViewsCountWhatWasImported()
        {
            StartWithDatabase("Test");
            form.ImportLog(WriteLog("sample.txt", SampleLog));

            // Falmouth is heard three times and counts once; Asia has no station.
            Assert.Equal(new[] { "Denmark|1", "France|1", "United Kingdom|1", "United States|1" }, View("Stations by country"));
            // Europe counts three distinct stations, and Asia is still listed with zero.
            Assert.Equal(new[] { "Europe|3|3", "North America|1|1", "Asia|0|0" }, View("Stations by continent"));
            Assert.Equal(new[] { "2187.5|3|3", "8414.5|2|2" }, View("Stations by frequency"));
            Assert.Equal(new[] { "2187.5|1", "8414.5|2" }, View("Ships by frequency"));
            Assert.Equal(4, View("Coast stations").Length);
            Assert.Equal(5, View("Coast stations by frequency").Length);
            Assert.Equal(new[] { "UNKNOWN|UNKNOWN|UNID|002579999|1" }, View("Unidentified stations"));
            Assert.Equal(3, View("Ships").Length);
            Assert.Equal("Total ships: 2", Control<Label>("lblStats").Text);
            // A position row also carries its decimal form, here 51.5,-1.25.
            Assert.Equal("NORTHERN STAR|235012345|2187.5|2026-03-01 10:00:00|51 30 N 001 15 W|51.5,-1.25", View("Positions")[0]);
            Assert.Equal("Ships with positions: 1    Positions: 2", Control<Label>("lblStats").Text);
            Assert.Equal(new[] { "002320001|50.15|-5.07", "002275300|50.87|1.58", "003669991|42.36|-71.05" }, View("Locations"));
            Assert.Equal(2, View("New positions").Length);
        }

        [Fact]
        public void EmptyDatabaseGivesEmptyViews()
        {
            StartWithDatabase("Empty");
            foreach (string viewName in Control<ComboBox>("cboViews").Items)
            {
                form.ShowView(viewName);
                DataTable table = (DataTable)Control<DataGridView>("dgvMain").DataSource;
                // With no data, a view has either no table or only the continent rows, each with a
                // NumStations of 0 stored as a short; an int 0 would not be equal to it.
                Assert.True(table == null || table.Select().All(row => viewName == "Stations by continent" && row["NumStations"].Equals((short)0)), viewName);
            }
        }
    }
}
