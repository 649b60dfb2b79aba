/*
 * Runs the main window of a statistics tool. A database is picked or created, tab-separated
 * decoder log lines are imported into it as coast station and ship records, and stored data is
 * shown in a grid through a list of views. The current database path and name, the reference
 * tables and the per-import bookkeeping live in the shared Utilities instance. The form keeps only
 * the three New tables from the latest import. Load must run first so folders and reference tables
 * exist, and most actions then check that a database was chosen; ImportLine routes each log line
 * to the coastal or ship handler, and ShowView maps each view name to a table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace YADDStats
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Every helper call goes through this one instance, so state set by one call, such as the
        /// current database path or the new-frequency flag, is seen by later calls.
        /// </summary>
        private Utilities utils = new Utilities();
        /// <summary>
        /// These three tables start as null and are replaced on each import, so the New views show
        /// only the latest import and show an empty grid before any import.
        /// </summary>
        private DataTable newStationsTable;
        private DataTable newShipsTable;
        private DataTable newPositionsTable;

        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Folders are confirmed before the database folder is listed, and the reference tables
            // are built here so imports can look up countries, coastal info, exceptions and ship
            // info.
            utils.confirmAllFolders();
            utils.makeCountryList();
            utils.makeCoastalInfoTable();
            utils.makeCoastalExceptionsTable();
            utils.makeShipInfoTable();

            string[] dbFiles = utils.getFileList(Directory.GetCurrentDirectory() + @"\UserData\Databases");
            // The ?? guard treats a null file list as empty, so a missing or unreadable folder
            // leaves the combo box empty instead of throwing.
            foreach (string dbFile in dbFiles ?? new string[0])
            {
                // The extension test is case-sensitive, so a file ending in ".DB" is not listed;
                // files ending in "-log.db" are kept out of the list as well.
                if (Path.GetExtension(dbFile).Equals(".db") && !dbFile.EndsWith("-log.db"))
                {
                    cboDatabases.Items.Add(Path.GetFileNameWithoutExtension(dbFile));
                }
            }
            // Backups are listed at load and again after each backup, so the combo box reflects
            // the Backups folder as of those moments.
            LoadBackupList();
        }

        private void LoadBackupList()
        {
            cboBackups.Items.Clear();
            cboBackups.Items.AddRange(utils.makeBackUpDBList().ToArray());
        }

        private void cboDatabases_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboDatabases.SelectedItem != null)
            {
                SelectDatabase(cboDatabases.SelectedItem.ToString());
            }
        }

        private void btnUseDatabase_Click(object sender, EventArgs e)
        {
            // Uses the typed text rather than the selected item, which is how a name not yet in
            // the list becomes a new database.
            SelectDatabase(cboDatabases.Text);
        }

        /// <summary>
        /// Makes a listed database, or a new one of that name, the current database. LiteDB makes
        /// the file on first use.
        /// </summary>
        internal void SelectDatabase(string dbName)
        {
            // A name of spaces trims to empty and is ignored, leaving the current database
            // unchanged.
            dbName = dbName.Trim();
            if (dbName.Length < 1)
            {
                return;
            }
            // Adding the name to Items does not select it, so this does not raise
            // SelectedIndexChanged and cause a second call.
            if (!cboDatabases.Items.Contains(dbName))
            {
                cboDatabases.Items.Add(dbName);
            }
            SetDatabase(@"\UserData\Databases\", dbName);
        }

        private void cboBackups_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboBackups.SelectedItem != null)
            {
                // A backup is opened the same way as a main database, so later imports, views and
                // backups all work on the backup file until another database is chosen.
                SetDatabase(@"\UserData\Backups\", cboBackups.SelectedItem.ToString());
            }
        }

        private void SetDatabase(string folder, string dbName)
        {
            // For example, folder "\UserData\Backups\" and name "test" give the working directory
            // followed by "\UserData\Backups\test.db".
            utils.SetCurrentDBPath(Directory.GetCurrentDirectory() + folder + dbName + ".db");
            // The base name is used later in the UNID file name and in the import summary.
            utils.SetCurBaseDBName(dbName);
            lblCurrentDB.Text = "Current database: " + dbName;
        }

        private bool CheckDatabaseChosen()
        {
            // An empty path is taken to mean that no database has been chosen yet.
            if (utils.GetCurrentDBPath().Length < 1)
            {
                lblStatus.Text = "Choose a database, or type a name for a new one, first.";
                return false;
            }
            return true;
        }

        private string ChooseLogFile()
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Log files (*.txt;*.log)|*.txt;*.log|All files (*.*)|*.*";
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    // Null means the dialog was cancelled; each caller checks for it and does
                    // nothing.
                    return null;
                }
                return dlg.FileName;
            }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            if (!CheckDatabaseChosen())
            {
                return;
            }
            string fileName = ChooseLogFile();
            if (fileName == null)
            {
                return;
            }
            ImportLog(fileName);
            // Clearing the selection first makes the next assignment raise SelectedIndexChanged
            // even when "New stations" was already shown, so the grid picks up the freshly built
            // table.
            cboViews.SelectedIndex = -1;
            cboViews.SelectedItem = "New stations";
        }

        /// <summary>
        /// Reads a decoder log into the current database, one call a line, and keeps the new
        /// stations, ships and positions for the "New ..." views.
        /// </summary>
        internal void ImportLog(string fileToLoad)
        {
            // These tables are set up before any line is read; the MMSI files and the new
            // positions table are collected from them only after the loop ends.
            utils.CreateMMSIListTable();
            utils.createPositionsReportDataTable();
            newStationsTable = utils.CreateNewItemTable();
            newShipsTable = utils.CreateNewShipTable();

            int numCalls = 0;
            int numSkipped = 0;
            using (StreamReader sr = new StreamReader(fileToLoad))
            {
                string line = "";
                while ((line = sr.ReadLine()) != null)
                {
                    // Blank lines are skipped without being counted as calls or as lines passed
                    // over.
                    if (line.Trim().Length < 1)
                    {
                        continue;
                    }
                    // A failing line, such as one whose date will not parse, is logged with its
                    // text and counted as passed over, and the import carries on with the next
                    // line.
                    try
                    {
                        if (ImportLine(line))
                        {
                            numCalls++;
                        }
                        else
                        {
                            numSkipped++;
                        }
                    }
                    catch (Exception ex)
                    {
                        utils.WriteErrorRecord("ImportLog: " + ex.ToString());
                        utils.WriteErrorRecord("Line: " + line);
                        numSkipped++;
                    }
                }
            }

            // Per-MMSI files are written once after the whole log is read, not line by line.
            utils.WriteIndividualMMSIFiles("coastal");
            utils.WriteIndividualMMSIFiles("ships");
            newPositionsTable = utils.getNewPositionsReportTable();

            string summary = utils.getRightNow() + " " + fileToLoad + " into " + utils.getCurBaseDBName() + ": "
                + numCalls + " calls, " + numSkipped + " lines passed over, "
                + newStationsTable.Rows.Count + " new stations or frequencies, "
                + newShipsTable.Rows.Count + " new ships or frequencies, "
                + newPositionsTable.Rows.Count + " new positions";
            utils.WriteAppLog(summary);
            lblStatus.Text = summary;
        }

        /// <summary>
        /// Fields: log time, frequency in kHz, "COAST,MMSI" or "SHIP,MMSI", position or "--".
        /// Returns false for a line that does not fit.
        /// </summary>
        private bool ImportLine(string line)
        {
            // For example, "time<TAB>kHz<TAB>SHIP,123456789<TAB>--" splits into four fields, and
            // fields[2] splits into "SHIP" and "123456789".
            string[] fields = line.Split('\t');
            if (fields.Length < 4)
            {
                return false;
            }
            string[] caller = fields[2].Split(',');
            double FQ = utils.ConfirmDouble(fields[1].Trim());
            // A line is rejected when the caller field has no comma, the MMSI fails validation or
            // the frequency is negative; a rejected line is counted as passed over, not as an
            // error.
            if (caller.Length < 2 || !utils.ValidateMMSI(caller[1]) || FQ < 0)
            {
                return false;
            }
            // DateTime.Parse throws on a date it cannot read, and ImportLog's catch handles that
            // case.
            DateTime logDate = DateTime.Parse(utils.FormatLogDateString(fields[0].Trim()));
            string logTime = utils.getDateTimeString(logDate);

            // The caller type is matched case-sensitively, so "coast" or any other word returns
            // false.
            if (caller[0].Equals("COAST"))
            {
                ImportCoastalCall(line, caller, FQ, logTime);
                return true;
            }
            if (caller[0].Equals("SHIP"))
            {
                ImportShipCall(line, caller, FQ, logTime, logDate, fields[3].Trim());
                return true;
            }
            return false;
        }

        private void ImportCoastalCall(string line, string[] caller, double FQ, string logTime)
        {
            string MMSI = caller[1];
            string tableName = "CoastalStations";
            utils.SaveCoastalMMSIREcord(line, MMSI);

            CoastalStation stn = new CoastalStation();
            stn.MMSI = MMSI;
            string[] info = utils.getCoastalInfo(caller);
            // A coastal exception takes precedence over the looked-up info; otherwise the info
            // needs at least four entries, with the country abbreviation at index 2 and the
            // station name at index 3.
            if (utils.CheckIfCoastalException(MMSI))
            {
                stn = utils.getCoastalException(stn);
            }
            else if (info.Length > 3)
            {
                List<Country> countries = utils.getCountryFromAbbreviation(info[2]);
                // With no matching country the raw abbreviation is kept as the country; with
                // several matches the first one wins.
                stn.Country = countries.Count > 0 ? countries[0].CountryName : info[2];
                stn.StationName = info[3];
                stn.Continent = utils.getContinentFromCountryName(stn.Country);
            }
            else
            {
                // Stations with too little info are logged to the UNID file and kept in the
                // UNIDStations table, so the existing-record lookup below searches that table
                // instead.
                utils.SaveUNIDRecords(line, utils.getCurBaseDBName() + "_UNID.txt");
                tableName = "UNIDStations";
                stn.StationName = "UNID";
                stn.Country = "UNKNOWN";
                stn.Continent = "UNKNOWN";
            }

            CoastalStation found = utils.CheckForExistingStationRecord(MMSI, tableName);
            if (found == null)
            {
                stn.Frequencies = new List<Frequency>();
                stn.Frequencies.Add(utils.CreateNewFrequency(logTime, FQ));
                stn.TimesLogged = 1;
                utils.SaveNewStation(stn, tableName);
                // The argument order must match the column order of the table made by
                // CreateNewItemTable.
                newStationsTable.Rows.Add(stn.Country, stn.StationName, MMSI, FQ, logTime);
                return;
            }

            found.Frequencies = utils.UpdateFrequencyList(found.Frequencies, FQ, logTime);
            found.TimesLogged = found.TimesLogged + 1;
            utils.UpdateCoastalStation(found, tableName);
            // This flag is held in utils between calls and is read here only after
            // UpdateFrequencyList has run for this station.
            if (utils.getIsNewFrequency())
            {
                newStationsTable.Rows.Add(found.Country, found.StationName, MMSI, FQ, logTime);
            }
        }

        private void ImportShipCall(string line, string[] caller, double FQ, string logTime, DateTime logDate, string position)
        {
            string MMSI = caller[1];
            utils.SaveShipMMSIREcord(line, MMSI);

            string[] info = utils.getShipInfo(caller);
            // Known ships need more than four entries because the name is read from index 2 and
            // the type from index 4.
            bool isKnown = info.Length > 4;
            if (!isKnown)
            {
                utils.SaveUNIDRecords(line, utils.getCurBaseDBName() + "_UNID.txt");
            }

            Ship ship = utils.CheckForExistingShipRecord(MMSI);
            bool isNewShip = ship == null;
            // The record is built or updated in memory first, so position records can be attached
            // before it is saved once below.
            if (isNewShip)
            {
                ship = new Ship();
                ship.MMSI = MMSI;
                ship.ShipName = isKnown ? info[2] : "UNID";
                ship.ShipType = isKnown ? info[4] : "UNID";
                ship.Frequencies = new List<Frequency>();
                ship.Frequencies.Add(utils.CreateNewFrequency(logTime, FQ));
                ship.TimesLogged = 1;
            }
            else
            {
                ship.Frequencies = utils.UpdateFrequencyList(ship.Frequencies, FQ, logTime);
                ship.TimesLogged = ship.TimesLogged + 1;
            }

            // CompareDateTime is called only for a valid position, because the && stops at the
            // first false test.
            if (utils.ConfirmValidPositionRecord(position) && utils.CompareDateTime(MMSI, logDate))
            {
                // The first position for a ship creates its record list; later ones are appended
                // to it.
                if (ship.PositionRecords == null)
                {
                    ship.PositionRecords = utils.CreateNewPositionsRecords(FQ, logTime, position, ship.ShipName, MMSI);
                }
                else
                {
                    ship.PositionRecords = utils.AddNewPositionRecord(FQ, logTime, position, ship.PositionRecords, ship.ShipName, MMSI);
                }
            }

            if (isNewShip)
            {
                utils.SaveNewShip(ship);
            }
            else
            {
                utils.UpdateShip(ship);
            }
            // New ships are always listed; an existing ship is listed only when this call added a
            // new frequency.
            if (isNewShip || utils.getIsNewFrequency())
            {
                newShipsTable.Rows.Add(ship.ShipName, ship.ShipType, MMSI, FQ, logTime);
            }
        }

        private void cboViews_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboViews.SelectedItem != null)
            {
                ShowView(cboViews.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Fills the grid with one of the views listed in cboViews.
        /// </summary>
        internal void ShowView(string viewName)
        {
            if (!CheckDatabaseChosen())
            {
                return;
            }
            // The stats label is cleared first so views that do not set it never show figures left
            // over from another view.
            lblStats.Text = "";
            DataTable table = null;
            // The case strings must match the cboViews items exactly; an unmatched name leaves
            // table null, which empties the grid.
            switch (viewName)
            {
                case "Coast stations":
                    table = utils.getSimpleTable("CoastalStations");
                    break;
                case "Coast stations by frequency":
                    table = utils.CreateFullStationList("CoastalStations");
                    break;
                case "Unidentified stations":
                    table = utils.getSimpleTable("UNIDStations");
                    break;
                case "Unidentified stations by frequency":
                    table = utils.CreateFullStationList("UNIDStations");
                    break;
                case "Ships":
                    table = utils.GetAndFillShipTable();
                    lblStats.Text = "Total ships: " + utils.getTotalShips();
                    break;
                case "Positions":
                    table = GetPositionsTable();
                    break;
                case "Locations":
                    table = GetLocationsTable();
                    break;
                case "Stations by country":
                    table = utils.CreateCountryCountsTable();
                    // Rows are grouped by country and ordered by name; for example three France
                    // rows and two Norway rows give ("France", 3) then ("Norway", 2).
                    foreach (var country in utils.getSimpleTable("CoastalStations").Rows.Cast<DataRow>().GroupBy(row => row["Country"].ToString()).OrderBy(g => g.Key))
                    {
                        table.Rows.Add(country.Key, country.Count());
                    }
                    break;
                case "Stations by continent":
                    table = utils.CreateByItemCountsTable();
                    // Select() takes the rows once, so every continent filter below works over the
                    // same array.
                    DataRow[] stations = utils.getSimpleTable("CoastalStations").Select();
                    foreach (string continent in utils.getContinentList())
                    {
                        AddStationCounts(table, continent, stations.Where(row => row["Continent"].ToString().Equals(continent)));
                    }
                    break;
                case "Stations by frequency":
                    table = utils.CreateByFreqCountsTable();
                    // The cast needs the Freq column to hold doubles; any other type throws
                    // InvalidCastException here.
                    foreach (var freq in utils.CreateFullStationList("CoastalStations").Rows.Cast<DataRow>().GroupBy(row => (double)row["Freq"]).OrderBy(g => g.Key))
                    {
                        AddStationCounts(table, freq.Key, freq);
                    }
                    break;
                case "Ships by frequency":
                    table = utils.CreateShipsByFQTable();
                    foreach (var freq in utils.GetAndFillShipTable().Rows.Cast<DataRow>().GroupBy(row => (double)row["Freq"]).OrderBy(g => g.Key))
                    {
                        table.Rows.Add(freq.Key, freq.Count());
                    }
                    break;
                case "New stations":
                    table = newStationsTable;
                    break;
                case "New ships":
                    table = newShipsTable;
                    break;
                case "New positions":
                    table = newPositionsTable;
                    break;
            }
            dgvMain.DataSource = table;
            dgvMain.AutoResizeColumns();
        }

        /// <summary>
        /// Adds a row of item, the number of countries and the number of station rows.
        /// </summary>
        private void AddStationCounts(DataTable counts, object item, IEnumerable<DataRow> stationRows)
        {
            // The lazy stationRows sequence is enumerated twice. For example, rows from France,
            // France and Norway give (item, 2, 3), both counts stored as short.
            counts.Rows.Add(item, (short)stationRows.Select(row => row["Country"].ToString()).Distinct().Count(), (short)stationRows.Count());
        }

        private DataTable GetPositionsTable()
        {
            DataTable table = utils.getPositionsReportsTable();
            // Rows whose position does not pass validation keep an empty Coordinates cell.
            table.Columns.Add("Coordinates", typeof(string));
            foreach (DataRow row in table.Rows)
            {
                string position = row["Position"].ToString();
                if (utils.ConfirmValidPositionRecord(position))
                {
                    row["Coordinates"] = utils.getDecimalCoordinates(position);
                }
            }
            int[] stats = utils.getPositionStats();
            // The first stats entry is shown as the ship count and the second as the position
            // count.
            lblStats.Text = "Ships with positions: " + stats[0] + "    Positions: " + stats[1];
            return table;
        }

        /// <summary>
        /// The reference locations of the coast stations heard in the current database.
        /// </summary>
        private DataTable GetLocationsTable()
        {
            DataTable locations = utils.getCoastalLocations();
            if (locations == null)
            {
                // A null table passes straight to the grid and clears it.
                return null;
            }
            List<string> heard = utils.getSimpleTable("CoastalStations").Select().Select(row => row["MMSI"].ToString()).ToList();
            // Looping over the Select() copy rather than Rows lets rows be deleted during the loop
            // without changing the collection being enumerated.
            foreach (DataRow row in locations.Select())
            {
                if (!heard.Contains(row["MMSI"].ToString()))
                {
                    row.Delete();
                }
            }
            // AcceptChanges removes the deleted rows for good, so the grid shows only locations
            // whose MMSI was heard.
            locations.AcceptChanges();
            return locations;
        }

        private void btnTrim_Click(object sender, EventArgs e)
        {
            // Trimming and time shifting work on a chosen file alone and do not need a current
            // database.
            string fileName = ChooseLogFile();
            if (fileName != null)
            {
                lblStatus.Text = "Trimmed file: " + utils.TrimRawData(fileName);
            }
        }

        private void btnShift_Click(object sender, EventArgs e)
        {
            string fileName = ChooseLogFile();
            if (fileName != null)
            {
                // The spinner allows minus to plus 86400 seconds; its decimal value is converted
                // to double for the shift.
                lblStatus.Text = "Time shifted file: " + utils.AdjustTimeForSDRFile(fileName, (double)nudSeconds.Value);
            }
        }

        private void btnExportGrid_Click(object sender, EventArgs e)
        {
            // Exports whatever the grid currently shows, with no database check, so it also works
            // on an empty grid.
            utils.ExportDGV(dgvMain);
            lblStatus.Text = "The grid was exported to the Reports folder.";
        }

        private void btnExportJSON_Click(object sender, EventArgs e)
        {
            if (CheckDatabaseChosen())
            {
                utils.ExportToJSON();
                lblStatus.Text = "The database was exported to JSON in UserData\\Backups.";
            }
        }

        private void btnBackUp_Click(object sender, EventArgs e)
        {
            if (CheckDatabaseChosen())
            {
                utils.BackUpDatabase();
                // The backup list is rebuilt so the new backup can be picked straight away.
                LoadBackupList();
                lblStatus.Text = "The database was backed up to UserData\\Backups.";
            }
        }
    }
}
