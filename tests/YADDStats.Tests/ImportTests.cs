/*
 * Runs the form's log import against a test database and checks what it stores in the database, in
 * the per-MMSI CSV files, in the UNID text file and in the app log. It also checks the Utilities
 * helpers behind an import: merging frequencies, spacing ship positions, turning positions into
 * decimal coordinates and skipping reference lines that don't fit. The import tests read the
 * database file directly with LiteDB after each import, so every assertion sees what was written
 * to disk rather than the form's in-memory state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using LiteDB;
using Xunit;

namespace YADDStats.Tests
{
    public class ImportTests : WorkFolder
    {
        /// <summary>
        /// Opens the Test database file under the work folder for one read; the using declaration
        /// closes it before the list is returned.
        /// </summary>
        private List<T> ReadAll<T>(string collection)
        {
            using LiteDatabase db = new LiteDatabase(Path.Combine(folder, "UserData", "Databases", "Test.db"));
            return db.GetCollection<T>(collection).FindAll().ToList();
        }

        [Fact]
        public void ImportKeepsStationsShipsPositionsAndFiles()
        {
            StartWithDatabase("Test");
            string log = WriteLog("sample.txt", SampleLog);
            form.ImportLog(log);

            List<CoastalStation> stations = ReadAll<CoastalStation>("CoastalStations");
            // MMSI values are compared as strings, so leading zeros such as 00232 must match
            // exactly.
            CoastalStation falmouth = stations.Single(s => s.MMSI == "002320001");
            Assert.Equal(new[] { "Falmouth Coastguard", "United Kingdom", "Europe" }, new[] { falmouth.StationName, falmouth.Country, falmouth.Continent });
            // Falmouth is logged three times over two frequencies: two calls on 2187.5 and one on
            // another frequency.
            Assert.Equal(3, falmouth.TimesLogged);
            Frequency first = falmouth.Frequencies.Single(f => f.FQ == 2187.5);
            // FirstLog and RecentLog are the earliest and latest of the two 2187.5 calls, 09:00
            // and 12:00.
            Assert.Equal(new object[] { 2, "2026-03-01 09:00:00", "2026-03-01 12:00:00" }, new object[] { first.TimesLogged, first.FirstLog, first.RecentLog });
            Assert.Equal(2, falmouth.Frequencies.Count);
            CoastalStation lyngby = stations.Single(s => s.MMSI == "002191000");
            Assert.Equal(new[] { "Lyngby Radio", "Denmark", "Europe" }, new[] { lyngby.StationName, lyngby.Country, lyngby.Continent });
            // An MMSI found in neither reference list goes to the UNIDStations collection, with
            // UNID as its name and UNKNOWN as its country and continent.
            CoastalStation unid = ReadAll<CoastalStation>("UNIDStations").Single();
            Assert.Equal(new[] { "002579999", "UNID", "UNKNOWN", "UNKNOWN" }, new[] { unid.MMSI, unid.StationName, unid.Country, unid.Continent });

            List<Ship> ships = ReadAll<Ship>("Ships");
            Assert.Equal(2, ships.Count);
            Ship star = ships.Single(s => s.MMSI == "235012345");
            Assert.Equal(new[] { "NORTHERN STAR", "Cargo" }, new[] { star.ShipName, star.ShipType });
            // Both positions of this ship are kept, four hours apart, in the order they were
            // logged.
            Assert.Equal(new[] { "2026-03-01 10:00:00", "2026-03-01 14:00:00" }, star.PositionRecords.Select(p => p.LogTime));
            // A ship missing from the ship list is stored with UNID as both its name and its type.
            Assert.Equal(new[] { "UNID", "UNID" }, ships.Where(s => s.MMSI == "211999999").Select(s => s.ShipName + "," + s.ShipType).Single().Split(','));

            string userData = Path.Combine(folder, "UserData");
            Assert.Equal(new[] { SampleLog[6], SampleLog[10] }, File.ReadAllLines(Path.Combine(userData, "UNID", "Test_UNID.txt")));
            // Each coastal MMSI gets its own CSV of raw log lines; Falmouth's file holds the first
            // three lines, which are its three calls.
            Assert.Equal(SampleLog.Take(3), File.ReadAllLines(Path.Combine(userData, "MMSI", "Test_MMSICoastal", "MMSI_002320001.csv")));
            Assert.Equal(5, Directory.GetFiles(Path.Combine(userData, "MMSI", "Test_MMSICoastal"), "MMSI_*.csv").Length);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(userData, "MMSI", "Test_MMSIShips"), "MMSI_*.csv").Length);
            Assert.Contains("11 calls", File.ReadAllText(Path.Combine(folder, "App_Log.txt")));

            // The same log a second time in the same run: counts go up, nothing is new.
            form.ImportLog(log);
            // The station is read again because the earlier object is a snapshot from before the
            // second import.
            falmouth = ReadAll<CoastalStation>("CoastalStations").Single(s => s.MMSI == "002320001");
            // A repeated import adds to the counts again, so 3 becomes 6 and 2 becomes 4.
            Assert.Equal(6, falmouth.TimesLogged);
            Assert.Equal(4, falmouth.Frequencies.Single(f => f.FQ == 2187.5).TimesLogged);
            form.ShowView("New stations");
            // No station is new on the second import, so the New stations grid is empty.
            Assert.Empty(((DataTable)Control<System.Windows.Forms.DataGridView>("dgvMain").DataSource).Rows);
        }

        [Fact]
        public void FrequencyListCountsAndWidensDates()
        {
            Utilities utils = new Utilities();
            List<Frequency> freqs = new List<Frequency> { utils.CreateNewFrequency("2026-03-01 10:00:00", 2187.5) };

            // 08:00 is earlier than the stored 10:00, so FirstLog moves back; the 12:00 call then
            // moves RecentLog forward. The count reaches 3.
            freqs = utils.UpdateFrequencyList(freqs, 2187.5, "2026-03-01 08:00:00");
            freqs = utils.UpdateFrequencyList(freqs, 2187.5, "2026-03-01 12:00:00");
            Assert.False(utils.getIsNewFrequency());
            Assert.Equal(new object[] { 3, "2026-03-01 08:00:00", "2026-03-01 12:00:00" }, new object[] { freqs[0].TimesLogged, freqs[0].FirstLog, freqs[0].RecentLog });

            // 2187.50001 is not treated as 2187.5, so a second entry is added with a count of 1.
            freqs = utils.UpdateFrequencyList(freqs, 2187.50001, "2026-03-01 09:00:00");
            Assert.True(utils.getIsNewFrequency());
            Assert.Equal(2, freqs.Count);
            Assert.Equal(1, freqs[1].TimesLogged);
        }

        [Fact]
        public void PositionsOfOneShipAreKeptThreeHoursApart()
        {
            Utilities utils = new Utilities();
            DateTime ten = new DateTime(2026, 3, 1, 10, 0, 0);
            // The first position of a ship is always accepted. A later one is accepted only once
            // at least 180 minutes have passed, so 179 minutes fails and exactly 180 passes.
            Assert.True(utils.CompareDateTime("235012345", ten));
            Assert.False(utils.CompareDateTime("235012345", ten.AddMinutes(179)));
            Assert.True(utils.CompareDateTime("235012345", ten.AddMinutes(180)));
            // Another MMSI is timed on its own, so its first position is accepted.
            Assert.True(utils.CompareDateTime("244123456", ten.AddMinutes(181)));
        }

        [Fact]
        public void PositionsGiveDecimalCoordinates()
        {
            Utilities utils = new Utilities();
            // 51 30 N gives 51 + 30/60 = 51.5. 001 15 W gives 1 + 15/60 = 1.25, which becomes
            // negative because it is west.
            Assert.Equal("51.5,-1.25", utils.getDecimalCoordinates("51 30 N 001 15 W"));
            // South turns 33 into -33; 151 12 E gives 151 + 12/60 = 151.2.
            Assert.Equal("-33,151.2", utils.getDecimalCoordinates("33 00 S 151 12 E"));
            Assert.True(utils.ConfirmValidPositionRecord("51 30 N 001 15 W"));
            Assert.False(utils.ConfirmValidPositionRecord("--"));
            Assert.False(utils.ConfirmValidPositionRecord("5x 30 N 001 15 W"));

            // A culture with a decimal comma reads and writes the same numbers.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, which would change both the parsed value and the
            // joined output if the culture were used.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("51.5,-1.25", utils.getDecimalCoordinates("51 30 N 001 15 W"));
                Assert.Equal(2187.5, utils.ConfirmDouble("2187.5"));
            }
            finally
            {
                // The culture is restored in finally so a failed assertion can't leak de-DE into
                // other tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ReferenceLinesThatDoNotFitArePassedOver()
        {
            string references = Path.Combine(folder, "References");
            File.WriteAllLines(Path.Combine(references, "MMSI_Ship_List.txt"), new[]
            {
                "235000001,GOOD SHIP,MAAA1,Cargo",
                "235000002,12345,MAAA2,Cargo",
                "235000003,TOO,MANY,FIELDS,Cargo",
            });
            File.WriteAllLines(Path.Combine(references, "CoastalStationExceptions.txt"), new[]
            {
                "002190001,Good Radio,Denmark,Europe",
                "002190002,Bad, Radio,Denmark,Europe",
            });
            File.WriteAllLines(Path.Combine(references, "CoastalStationLocations.txt"), new[]
            {
                "MMSI,country,name,latitude,longitude",
                "002320001,G,Falmouth Coastguard,50.15,-5.07",
                "002320002,G,Short",
            });
            Utilities utils = new Utilities();
            utils.makeShipInfoTable();
            utils.makeCoastalExceptionsTable();
            utils.makeCoastalInfoTable();

            // A ship line that fits gives five fields; a numeric name or a wrong field count
            // leaves only the two fields that were passed in.
            Assert.Equal(5, utils.getShipInfo(new[] { "SHIP", "235000001" }).Length);
            Assert.Equal(2, utils.getShipInfo(new[] { "SHIP", "235000002" }).Length);
            Assert.Equal(2, utils.getShipInfo(new[] { "SHIP", "235000003" }).Length);
            Assert.True(utils.CheckIfCoastalException("002190001"));
            // An extra comma inside the name makes the exception line unusable, so that MMSI is
            // not treated as an exception.
            Assert.False(utils.CheckIfCoastalException("002190002"));
            Assert.Equal("Falmouth Coastguard", utils.getCoastalInfo(new[] { "COAST", "002320001" })[3]);
            Assert.Equal(2, utils.getCoastalInfo(new[] { "COAST", "002320002" }).Length);
            // The header line and the short line are both skipped, which leaves one location row.
            Assert.Single(utils.getCoastalLocations().Rows);
        }
    }
}
