/*
 * Starts the form on a new database and checks that the database list, the current-database label,
 * the UNID folder and the continents loaded from the references are all ready.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace YADDStats.Tests
{
    public class StartTests : WorkFolder
    {
        [Fact]
        public void StartListsDatabasesAndLoadsReferences()
        {
            Directory.CreateDirectory(Path.Combine(folder, "UserData", "Databases"));
            File.WriteAllText(Path.Combine(folder, "UserData", "Databases", "Atlantic.db"), "");
            // The -log.db file sits beside Atlantic.db but must not be listed as a database of its
            // own.
            File.WriteAllText(Path.Combine(folder, "UserData", "Databases", "Atlantic-log.db"), "");

            StartWithDatabase("Baltic");

            ComboBox databases = Control<ComboBox>("cboDatabases");
            // Baltic is listed beside the Atlantic database that already existed.
            Assert.Equal(new[] { "Atlantic", "Baltic" }, databases.Items.Cast<string>());
            Assert.Equal("Current database: Baltic", Control<Label>("lblCurrentDB").Text);
            Assert.True(Directory.Exists(Path.Combine(folder, "UserData", "UNID")));

            // The continents of CountryList.txt, each once, in a new and empty database.
            form.ShowView("Stations by continent");
            DataTable continents = (DataTable)Control<DataGridView>("dgvMain").DataSource;
            Assert.Equal(new[] { "Europe", "North America", "Asia" }, continents.Select().Select(row => (string)row["Item"]));
        }
    }
}
