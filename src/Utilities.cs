/*
 * Loads reference text files from the References folder under the working directory into in-memory
 * DataTables and lists, and uses them to fill in ship and coastal-station details keyed by
 * nine-digit MMSI. It also reads and writes LiteDB documents for ships and coastal stations,
 * builds display DataTables from them, and exports data as CSV, JSON and database copies. Several
 * calls depend on earlier setup on the same instance: SetCurrentDBPath before any database call,
 * the make* loaders before the lookups they feed, createPositionsReportDataTable before position
 * records are created, and CreateMMSIListTable before MMSI log rows are saved. CompareDateTime and
 * UpdateFrequencyList keep state in fields between calls, so one instance should serve one pass
 * over the logs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using LiteDB;
using System.Linq.Expressions;

namespace YADDStats
{
    /// <summary>
    /// Holds all shared state in instance fields, so lookups only see what the loaders on the same
    /// instance have filled in.
    /// </summary>
    class Utilities
    {
        /// <summary>
        /// Path handed to every LiteDatabase opened here; it stays empty until SetCurrentDBPath is
        /// called.
        /// </summary>
        private string curDBPath = "";
        /// <summary>
        /// Base name used to build backup file names and the per-database MMSI output folders.
        /// </summary>
        private string curBaseDBName = "";
        /// <summary>
        /// Filled by makeCountryList and searched by the country and continent lookups.
        /// </summary>
        private List<Country> countryList = new List<Country>();
        /// <summary>
        /// Continent names in the order they first appear in CountryList.txt; makeCountryList
        /// appends a name whenever it differs from the previous line's continent.
        /// </summary>
        private List<string> continents = new List<string>();
        /// <summary>
        /// Starts with no columns; CreateMMSIListTable must add MMSI and FullLog before
        /// SaveCoastalMMSIREcord can add rows.
        /// </summary>
        private DataTable MMSICoastalTable = new DataTable();
        /// <summary>
        /// Same as the coastal table: columns come from CreateMMSIListTable, and SaveShipMMSIREcord
        /// depends on them.
        /// </summary>
        private DataTable MMSIShipTable = new DataTable();
        /// <summary>
        /// Filled from MMSI_Ship_List.txt by makeShipInfoTable and searched by getShipInfo.
        /// </summary>
        private DataTable ShipInfoTable = new DataTable();
        /// <summary>
        /// Filled from CoastalStationLocations.txt by makeCoastalInfoTable and searched by
        /// getCoastalInfo.
        /// </summary>
        private DataTable CoastalInfoTable = new DataTable();
        /// <summary>
        /// Filled from CoastalStationExceptions.txt and searched by getCoastalException.
        /// </summary>
        private DataTable CoastalExceptionsTable = new DataTable();

        /// <summary>
        /// Null until createPositionsReportDataTable runs; CreatePositionRecord writes into it, so
        /// that method must be called first.
        /// </summary>
        private DataTable dtPositionsReports;
        /// <summary>
        /// MMSI strings from the exceptions file, tested by CheckIfCoastalException.
        /// </summary>
        private ArrayList coastalExceptions = new ArrayList();
        /// <summary>
        /// Time of the last record that CompareDateTime accepted for prevPosMMSI; the starting
        /// value only matters until the first call replaces it.
        /// </summary>
        private DateTime prevDateTime = new DateTime(2000, 1, 1, 1, 0, 0);
        /// <summary>
        /// MMSI passed to the previous CompareDateTime call; empty at first, so the first call
        /// always counts as a new MMSI.
        /// </summary>
        private string prevPosMMSI = "";
        /// <summary>
        /// Result flag from the most recent UpdateFrequencyList call, read back through
        /// getIsNewFrequency.
        /// </summary>
        private bool IsNewFrequency;
        /// <summary>
        /// Ship count from the most recent GetAndFillShipTable call; zero until that runs.
        /// </summary>
        private int TotalShips;

        /// <summary>
        /// Creates the working folder tree under the current directory, making parents before
        /// children; calling it again is harmless because existing folders are left alone.
        /// </summary>
        public void confirmAllFolders()
        {
            ConfirmFolderExists(Directory.GetCurrentDirectory() + @"\Reports");
            ConfirmFolderExists(Directory.GetCurrentDirectory() + @"\UserData");
            ConfirmFolderExists(Directory.GetCurrentDirectory() + @"\UserData\Databases");
            ConfirmFolderExists(Directory.GetCurrentDirectory() + @"\UserData\Backups");
            ConfirmFolderExists(Directory.GetCurrentDirectory() + @"\UserData\MMSI");
            ConfirmFolderExists(Directory.GetCurrentDirectory() + @"\UserData\UNID");
        }

        /// <summary>
        /// Returns full paths of the files directly in the folder (subfolders are not searched), or
        /// null when the folder does not exist, so callers must check for null rather than for an
        /// empty array.
        /// </summary>
        public string[] getFileList(string thisPath)
        {
            string[] fileList = null;
            if (Directory.Exists(thisPath))
            {
                fileList = Directory.GetFiles(thisPath);
                
            }
            else
            {
                return null;
            }
            return fileList;
        }

        /// <summary>
        /// Plain setter; the value feeds BackUpDatabase and WriteIndividualMMSIFiles.
        /// </summary>
        public void SetCurBaseDBName(string inName)
        {
            curBaseDBName = inName;
        }
        public string getCurBaseDBName()
        {
            return curBaseDBName;
        }
        /// <summary>
        /// Returns the same path the database methods open, whether they read curDBPath directly or
        /// through this getter.
        /// </summary>
        public string GetCurrentDBPath()
        {
            return curDBPath;
        }
        /// <summary>
        /// Every LiteDB method here opens this path fresh on each call, so changing it redirects
        /// every later read and write.
        /// </summary>
        public void SetCurrentDBPath(string dbPath)
        {
            curDBPath = dbPath;
        }
        /// <summary>
        /// Produces a sortable timestamp for file names by splitting the yyyyMMddHHmmss string
        /// after its eight date digits, giving yyyyMMdd_HHmmss; the 14-character string from the
        /// format makes both Substring calls valid.
        /// </summary>
        public string getRightNow()
        {
            // Local time, so two calls within the same second return the same text.
            string retVal = DateTime.Now.ToString("yyyyMMddHHmmss");
            retVal = retVal.Substring(0, 8) + "_" + retVal.Substring(8);
            return retVal;
        }
        /// <summary>
        /// Returns the live list, not a copy; changes by the caller show up here.
        /// </summary>
        public List<string> getContinentList()
        {
            return continents;
        }
        /// <summary>
        /// Also the live list; it is replaced by a new list on each makeCountryList call.
        /// </summary>
        public List<Country> getCountryList()
        {
            return countryList;
        }
        /// <summary>
        /// Reads MMSI, Latitude and Longitude from the coastal locations file, or returns null when
        /// the file is missing.
        /// </summary>
        public DataTable getCoastalLocations()
        {
            string filePath = Directory.GetCurrentDirectory() + @"\References\CoastalStationLocations.txt";
            if (!File.Exists(filePath))
            {
                return null;
            }
            DataTable retTable = new DataTable();
            // Coordinates are kept as text exactly as they appear in the file; nothing is parsed
            // here.
            retTable.Columns.Add("MMSI", typeof(string));
            retTable.Columns.Add("Latitude", typeof(string));
            retTable.Columns.Add("Longitude", typeof(string));
            
            
            string line = "";
            string[] splitData = null;
            using (StreamReader sr = new StreamReader(filePath, System.Text.Encoding.UTF8))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    try
                    {
                        // Lines shorter than ten characters once trimmed cannot hold a nine-digit
                        // MMSI plus data, so they are skipped.
                        if (line.Trim().Length < 10)
                        {
                            continue;
                        }

                        // A row is kept only when its first nine characters parse as an integer,
                        // so headers and comment lines fall out here.
                        if (!ConfirmInteger(line.Substring(0, 9)))
                        {
                            continue;
                        }

                        // Fields 3 and 4 are the coordinates; a line with fewer than five
                        // comma-separated fields throws on the index, which the catch below logs
                        // before moving to the next line.
                        splitData = line.Split(',');
                        DataRow newRow = null;
                        newRow = retTable.NewRow();
                        newRow["MMSI"] = splitData[0].Trim();
                        newRow["Latitude"] = splitData[3].Trim();
                        newRow["Longitude"] = splitData[4].Trim();

                        retTable.Rows.Add(newRow);
                    }
                    catch(Exception ex)
                    {
                        WriteErrorRecord("Error loading line in getCoastalLocations: " + ex.ToString());
                        WriteErrorRecord("Line: " + line);
                        continue;
                    }
                }
            }

            return retTable;
        }
        /// <summary>
        /// Loads station details that override the normal coastal lookups, filling both the
        /// exceptions table and the coastalExceptions MMSI list.
        /// </summary>
        public void makeCoastalExceptionsTable()
        {
            try
            {

                // The table is rebuilt before the file is opened, so if the file is missing it
                // stays empty with its columns and getCoastalException finds no rows instead of
                // failing.
                CoastalExceptionsTable = createCoastalExceptionsTable();
                string filePath = Directory.GetCurrentDirectory() + @"\References\CoastalStationExceptions.txt";
                string line = "";
                string[] splitData = null;
                using (var reader = new StreamReader(filePath, System.Text.Encoding.UTF8))
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Trim().Length < 5)
                        {
                            continue;
                        }

                        //3 commas should be in the line
                        if (line.ToCharArray().Count(c => c == ',') != 3)
                        {
                            continue;
                        }

                        // Exactly four fields result from the comma check above: MMSI,
                        // StationName, Country and Continent.
                        splitData = line.Split(',');

                        // A line whose station-name field parses as an integer is skipped.
                        if (ConfirmInteger(splitData[1].Trim()))
                        {
                            continue;
                        }

                        DataRow newRow = null;
                        newRow = CoastalExceptionsTable.NewRow();
                        newRow["MMSI"] = splitData[0].Trim();
                        newRow["StationName"] = splitData[1].Trim();
                        newRow["Country"] = splitData[2].Trim();
                        newRow["Continent"] = splitData[3].Trim();

                        CoastalExceptionsTable.Rows.Add(newRow);

                        // The MMSI goes into both the table and this list, and
                        // CheckIfCoastalException searches only the list.
                        coastalExceptions.Add(splitData[0].Trim());
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure, including a missing file, ends the load at that point; rows read
                // before it stay in the table and the list.
                WriteErrorRecord("Error in makeCoastalExceptionsTable");
            }
        }
        /// <summary>
        /// Builds the MMSI-to-station lookup used by getCoastalInfo from the same locations file
        /// getCoastalLocations reads, but keeping more fields.
        /// </summary>
        public void makeCoastalInfoTable()
        {
            try
            {
                CoastalInfoTable = new DataTable();
                CoastalInfoTable.Columns.Add("MMSI", typeof(string));
                CoastalInfoTable.Columns.Add("StationName", typeof(string));
                CoastalInfoTable.Columns.Add("Country", typeof(string));
                CoastalInfoTable.Columns.Add("Latitude", typeof(string));
                CoastalInfoTable.Columns.Add("Longitude", typeof(string));

                // This file is read with field 1 as Country and field 2 as StationName;
                // getCoastalInfo returns them in the opposite order.
                string filePath = Directory.GetCurrentDirectory() + @"\References\CoastalStationLocations.txt";
                string line = "";
                string[] splitData = null;
                using (var reader = new StreamReader(filePath, System.Text.Encoding.UTF8))
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Trim().Length < 5)
                        {
                            continue;
                        }

                        //at least 4 commas should be in the line
                        if (line.ToCharArray().Count(c => c == ',') < 4)
                        {
                            continue;
                        }

                        splitData = line.Split(',');

                        // Unlike getCoastalLocations, this tests the whole trimmed first field,
                        // not a fixed nine-character prefix.
                        if (!ConfirmInteger(splitData[0].Trim()))
                        {
                            continue;
                        }

                        // A bad row is logged and skipped without ending the load, while the outer
                        // catch handles a missing file or a read failure.
                        try
                        {
                            DataRow newRow = null;
                            newRow = CoastalInfoTable.NewRow();
                            newRow["MMSI"] = splitData[0].Trim();
                            newRow["Country"] = splitData[1].Trim();
                            newRow["StationName"] = splitData[2].Trim();
                            newRow["Latitude"] = splitData[3].Trim();
                            newRow["Longitude"] = splitData[4].Trim();

                            CoastalInfoTable.Rows.Add(newRow);
                        }
                        catch(Exception exLoad)
                        {
                            WriteErrorRecord("makeCoastalInfoTable load row exception: " + exLoad.ToString());
                            continue;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                WriteErrorRecord("makeCoastalInfoTable exception: " + ex.ToString());
            }
        }
        /// <summary>
        /// Builds the MMSI-to-ship lookup used by getShipInfo, taking field 0 as MMSI, field 1 as
        /// name and field 3 as type; field 2 is not read.
        /// </summary>
        public void makeShipInfoTable()
        {
            try
            {
                // Replaced before the file is opened, so a missing file leaves an empty table and
                // getShipInfo then returns its input unchanged.
                ShipInfoTable = new DataTable();
                ShipInfoTable.Columns.Add("ShipName", typeof(string));
                ShipInfoTable.Columns.Add("MMSI", typeof(string));
                ShipInfoTable.Columns.Add("ShipType", typeof(string));

                string filePath = Directory.GetCurrentDirectory() + @"\References\MMSI_Ship_List.txt";
                string line = "";
                string[] splitData = null;
                using (var reader = new StreamReader(filePath, System.Text.Encoding.UTF8))
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Trim().Length < 5)
                        {
                            continue;
                        }

                        //3 commas should be in the line
                        if (line.ToCharArray().Count(c => c == ',') != 3)
                        {
                            continue;
                        }

                        splitData = line.Split(',');

                        // A line whose ship-name field parses as an integer is skipped, so only
                        // rows with a non-numeric name are kept.
                        if (ConfirmInteger(splitData[1].Trim()))
                        {
                            continue;
                        }

                        DataRow newRow = null;
                        newRow = ShipInfoTable.NewRow();
                        newRow["ShipName"] = splitData[1].Trim();
                        newRow["MMSI"] = splitData[0].Trim();
                        newRow["ShipType"] = splitData[3].Trim();

                        ShipInfoTable.Rows.Add(newRow);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorRecord("Error in makeShipList");
            }
        }
        /// <summary>
        /// Loads Continent, Abbreviation and CountryName from each line and returns false if
        /// anything throws.
        /// </summary>
        public bool makeCountryList()
        {
            try
            {
                // countryList starts over on every call, while the continents list keeps the names
                // it already holds.
                countryList = new List<Country>();
                string filePath = Directory.GetCurrentDirectory() + @"\References\CountryList.txt";
                string line = "";
                string[] splitData = null;

                using (StreamReader sr = new StreamReader(filePath, System.Text.Encoding.UTF8))
                {

                    string thisContinent = "";
                    string compareContinent = "";
                    while ((line = sr.ReadLine()) != null)
                    {
                        // A new Country is created for every line, including lines that are
                        // skipped right after.
                        Country newCountry = new Country();

                        if (line.Trim().Length < 5)
                        {
                            continue;
                        }


                        //2 commas should be in the line
                        if (line.ToCharArray().Count(c => c == ',') != 2)
                        {
                            WriteErrorRecord("getCountryList - Wrong number of fields: " + line);
                        }

                        splitData = line.Split(',');
                        newCountry.Continent = splitData[0].Trim();
                        newCountry.CountryName = splitData[2].Trim();
                        newCountry.Abbreviation = splitData[1].Trim();

                        countryList.Add(newCountry);

                        // The continent list depends on the file being grouped by continent: a
                        // name is appended only when it differs from the line before, so a
                        // continent that comes back after another is listed twice.
                        thisContinent = newCountry.Continent;
                        if (!thisContinent.Equals(compareContinent))
                        {
                            continents.Add(thisContinent);
                            compareContinent = thisContinent;
                        }
                    }
                }

            }
            catch(Exception badEx)
            {
                // Any exception ends up here, and countries read before the failure stay in
                // countryList.
                MessageBox.Show("The CountryList.txt file was not found in the References folder. ");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Lists backup databases by file name without folder or extension, searching every
        /// subfolder of Backups; the folder is created first so the search cannot fail on a missing
        /// path.
        /// </summary>
        public List<string> makeBackUpDBList()
        {
            List<string> retVal = new List<string>();
            string rootDir = Directory.GetCurrentDirectory() + @"\UserData\Backups";
            ConfirmFolderExists(rootDir);
            string[] foundDBs = Directory.GetFiles(rootDir, "*.db", SearchOption.AllDirectories);
            foreach(string db in foundDBs)
            {
                string fileName = Path.GetFileNameWithoutExtension(db);
                // LiteDB 5 keeps its write-ahead log beside each database as <name>-log.db.
                if (!fileName.EndsWith("-log"))
                {
                    retVal.Add(fileName);
                }
            }

            return retVal;
        }
        /// <summary>
        /// Converts a fixed-layout position into "lat,lon" decimal degrees. Characters 0-1 are
        /// latitude degrees, 3-4 its minutes and 6 the hemisphere letter; 8-10 are longitude
        /// degrees and 12-13 its minutes, and the trimmed string ending in W makes longitude
        /// negative. For "51-30 N 004-15 W", 30/60 gives 0.5 and 15/60 gives 0.25, so the result is
        /// "51.5,-4.25".
        /// </summary>
        public string getDecimalCoordinates(string inPosition)
        {
            string retVal = "";
            string decimalMinutes = "";

            //convert degrees
            string latDegrees = inPosition.Substring(0, 2);
            // Leading zeros are dropped so "05" becomes "5" before the decimal part is joined on.
            if (latDegrees.StartsWith("0"))
            {
                latDegrees = latDegrees.Substring(1);
            }

            string lonDegrees = inPosition.Substring(8, 3);
            // Three-digit longitude degrees lose up to two leading zeros, so "004" becomes "4" and
            // "045" becomes "45".
            if (lonDegrees.StartsWith("00"))
            {
                lonDegrees = lonDegrees.Substring(2);
            }
            else if (lonDegrees.StartsWith("0"))
            {
                lonDegrees = lonDegrees.Substring(1);
            }

            //latitude
            if (inPosition.Substring(6, 1).Equals("S"))
            {
                retVal = "-";
            }

            // ConfirmDouble returns -1 for unparsable minutes, which sends the code to the fixed
            // ".30" branch below.
            double minutes = ConfirmDouble(inPosition.Substring(3, 2));
            if (minutes > -1)
            {
                // Substring(1) drops the leading "0" of the invariant-culture fraction, so 0.5 is
                // written as ".5". Whole degrees give "0", which becomes empty, so 51 degrees 00
                // minutes comes out as "51,".
                decimalMinutes = Math.Round(minutes / 60, 6).ToString(CultureInfo.InvariantCulture);
                retVal = retVal + latDegrees + decimalMinutes.Substring(1) + ",";
            }
            else
            {
                retVal = retVal + latDegrees + ".30,";
            }

            //longitude
            if (inPosition.Trim().EndsWith("W"))
            {
                retVal = retVal + "-";
            }

            // Longitude minutes follow the same rules as latitude: rounded to six places, the
            // leading zero dropped, and ".30" written when they cannot be parsed.
            minutes = ConfirmDouble(inPosition.Substring(12, 2));
            if (minutes > -1)
            {
                decimalMinutes = Math.Round(minutes / 60, 6).ToString(CultureInfo.InvariantCulture);
                retVal = retVal + lonDegrees + decimalMinutes.Substring(1);
            }
            else
            {
                retVal = retVal + lonDegrees + ".30";
            }

            return retVal;
        }
        /// <summary>
        /// Directory.CreateDirectory also makes any missing parent folders, so one call covers a
        /// nested path.
        /// </summary>
        public void ConfirmFolderExists(string dir)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
        /// <summary>
        /// Returns every country with the exact, case-sensitive abbreviation; when none match, the
        /// result is an empty list.
        /// </summary>
        public List<Country> getCountryFromAbbreviation(string abb)
        {
            var countries = countryList.Where(country => country.Abbreviation == abb);
            if (countries == null)
            {
                return null;
            }

            return countries.ToList();
        }
        /// <summary>
        /// Returns the continent of the first country whose name matches exactly, or "UNKNOWN" when
        /// none match.
        /// </summary>
        public string getContinentFromCountryName(string ctry)
        {
            var countries = countryList.Where(country => country.CountryName == ctry);
            if(countries == null)
            {
                return "UNKNOWN";
            }
            foreach(var country in countries.ToList())
            {
                return country.Continent;
            }

            return "UNKNOWN";

        }
        /// <summary>
        /// Accepts only strings exactly nine characters long that Int32.TryParse accepts; a
        /// nine-digit value always fits in an Int32.
        /// </summary>
        public bool ValidateMMSI(string MMSI)
        {
            if (MMSI.Length < 9)
            {
                return false;
            }
            if (MMSI.Length > 9)
            {
                return false;
            }
            return ConfirmInteger(MMSI);
        }
        /// <summary>
        /// Parses with the invariant culture, so "." is always the decimal separator and "," is a
        /// thousands separator. A failed parse returns -1, which callers test with "&gt; -1", so a
        /// real value of -1 cannot be told apart from a failure.
        /// </summary>
        public double ConfirmDouble(string inValue)
        {
            double retVal = 0;

            if(!Double.TryParse(inValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out retVal))
            {
                return -1;
            }

            return retVal;
        }
        /// <summary>
        /// Uses the current culture's default integer rules; callers only need the true/false
        /// result and discard the parsed value.
        /// </summary>
        public bool ConfirmInteger(string inValue)
        {
            int retVal = 0;
            return Int32.TryParse(inValue, out retVal);
        }
        /// <summary>
        /// Turns dash-separated log dates into slash-separated text before DateTime.Parse reads
        /// them in AdjustTimeForSDRFile.
        /// </summary>
        public string FormatLogDateString(string logDate)
        {
            return logDate.Replace("-", "/");
        }
        /// <summary>
        /// Writes the same dash-separated layout that AdjustTimeForSDRFile puts back at the start
        /// of each shifted line.
        /// </summary>
        public string getDateTimeString(DateTime dtDate)
        {
            return string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtDate);
            
        }
        /// <summary>
        /// Checks only the length and that the two degree fields parse as integers; minutes and
        /// hemisphere letters are not checked.
        /// </summary>
        public bool ConfirmValidPositionRecord(string posRec)
        {
            if(posRec.Length < 15)
            {
                return false;
            }

            string latDegrees = posRec.Substring(0, 2);
            if(!ConfirmInteger(latDegrees))
            {
                return false;
            }
            string lonDegrees = posRec.Substring(8, 3);
            if(!ConfirmInteger(lonDegrees))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Searches the MMSI list filled by makeCoastalExceptionsTable, so it returns false for
        /// every MMSI until that loader has run.
        /// </summary>
        public bool CheckIfCoastalException(string MMSI)
        {
            if(coastalExceptions.Contains(MMSI))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Thins out position reports to at most one per MMSI every three hours, provided reports
        /// for the same MMSI arrive one after another. For one MMSI logged at 10:00, 12:00 and
        /// 13:00: 10:00 is kept; 12:00 is 120 minutes later and dropped; 13:00 is 180 minutes after
        /// the last kept time and kept. A report for a different MMSI is always kept and starts a
        /// new window, so if two MMSIs alternate, every report is kept.
        /// </summary>
        public bool CompareDateTime(string curPosMMSI, DateTime curDateTime)
        {
            //if not the same mmsi, then save the record
            if(!curPosMMSI.Equals(prevPosMMSI))
            {
                prevPosMMSI = curPosMMSI;
                prevDateTime = curDateTime;
                return true;
            }

            //get timespan
            TimeSpan ts = curDateTime - prevDateTime;

            //update prevPosMMSI
            prevPosMMSI = curPosMMSI;

            //if more than 3 hours, save
            if (ts.TotalMinutes > 179)
            {
                prevDateTime = curDateTime;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Writes only the lines containing "RAW FEC:" to a "_Trimmed" copy beside the source, each
        /// cut at its last tab, and returns the new path.
        /// </summary>
        public string TrimRawData(string FileToLoad)
        {
            // Lines are appended, so running this again on the same source adds to an existing
            // _Trimmed file instead of replacing it.
            string NewFileName = Path.GetDirectoryName(FileToLoad) + @"\" + Path.GetFileNameWithoutExtension(FileToLoad) + "_Trimmed" + Path.GetExtension(FileToLoad);
            using StreamReader sr = new StreamReader(FileToLoad);
            string line = "";
            while((line = sr.ReadLine()) != null)
            {
                try
                {
                    if (line.Trim().Length < 1)
                    {
                        continue;
                    }
                    if (line.IndexOf("RAW FEC:") > -1)
                    {
                        //trim the line before
                        int epos = line.LastIndexOf('\t');
                        line = line.Substring(0, epos);

                        // WriteToSpecificFile opens and closes the output file for every line.
                        WriteToSpecificFile(line, NewFileName);
                    }
                }
                catch(Exception ex)
                {
                    WriteErrorRecord("TrimRawData: " + ex.ToString());
                    continue;
                }
            }

            return NewFileName;
       }
        /// <summary>
        /// Shifts the timestamp at the start of each non-blank line by the given number of seconds
        /// and writes the result to a "_TimeShifted" file next to the source. Unlike TrimRawData,
        /// every line is kept; "RAW FEC:" lines are only cut at their last tab first.
        /// </summary>
        public string AdjustTimeForSDRFile(string fileToAdjust, double numSecondsTimeOffset)
        {
            string NewFileName = Path.GetDirectoryName(fileToAdjust) + @"\" + Path.GetFileNameWithoutExtension(fileToAdjust) + "_TimeShifted" + Path.GetExtension(fileToAdjust);
            using StreamReader sr = new StreamReader(fileToAdjust);
            string line = "";
            while ((line = sr.ReadLine()) != null)
            {
                try
                {

                    if (line.Trim().Length < 1)
                    {
                        continue;
                    }
                    int tabPos;
                    string logDate;
                    string extraData;
                    DateTime dtDate;
                    DateTime adjustedDate;
                    string finalAdjustedDate;

                    if (line.IndexOf("RAW FEC:") > -1)
                    {
                        //trim the line before
                        int epos = line.LastIndexOf('\t');
                        line = line.Substring(0, epos);
                    }

                    //get the first tab pos
                    tabPos = line.IndexOf('\t');
                    // With no tab, tabPos is -1 and Substring throws; the line is then logged and
                    // left out of the output.
                    logDate = line.Substring(0, tabPos - 1).Trim();
                    extraData = line.Substring(tabPos);

                    //convert log to date time
                    dtDate = DateTime.Parse(FormatLogDateString(logDate));

                    //adjust the date
                    adjustedDate = dtDate.AddSeconds(numSecondsTimeOffset);

                    //convert log back to original format
                    string adjustedDateOnlyLogDate = getDateTimeString(adjustedDate).Replace("/", "-");

                    finalAdjustedDate = adjustedDateOnlyLogDate + extraData;

                    WriteToSpecificFile(finalAdjustedDate, NewFileName);

                }
                catch (Exception ex)
                {
                    WriteErrorRecord("AdjustTimeForSDRFile: " + ex.ToString());
                    continue;
                }
            }

            return NewFileName;
        }
        /// <summary>
        /// Opens the database for this call only and returns the first station in the named
        /// collection whose MMSI matches exactly, or null when none do.
        /// </summary>
        public CoastalStation CheckForExistingStationRecord(string MMSI, string tableName)
        {
            using LiteDatabase db = new LiteDatabase(curDBPath);
            ILiteCollection<CoastalStation> coll = db.GetCollection<CoastalStation>(tableName);
            // EnsureIndex does nothing if the index already exists, so calling it on every lookup
            // only adds work the first time.
            coll.EnsureIndex(x => x.MMSI);
            var foundStations = coll.Find(x => x.MMSI.Equals(MMSI));
            if (foundStations == null)
            {
                return null;
            }

            // Only the first match is returned, so any further documents with the same MMSI are
            // never seen here.
            foreach(CoastalStation stn in foundStations)
            {
                return stn;
            }

            return null;

        }
        /// <summary>
        /// LiteDB matches the document by its id, so thisStation should be the object read through
        /// CheckForExistingStationRecord rather than a newly built one.
        /// </summary>
        public void UpdateCoastalStation(CoastalStation thisStation, string tableName)
        {
            using LiteDatabase db = new LiteDatabase(GetCurrentDBPath());
            var collection = db.GetCollection<CoastalStation>(tableName);
            collection.Update(thisStation);
        }
        /// <summary>
        /// Inserts into the named collection; nothing here checks for an existing MMSI, so callers
        /// look one up first with CheckForExistingStationRecord.
        /// </summary>
        public void SaveNewStation(CoastalStation stn, string tableName)
        {
            using LiteDatabase db = new LiteDatabase(GetCurrentDBPath());
            var collection = db.GetCollection<CoastalStation>(tableName);
            collection.Insert(stn);
        }
        /// <summary>
        /// Same lookup as the station version but always in the "Ships" collection: the first match
        /// by exact MMSI, or null.
        /// </summary>
        public Ship CheckForExistingShipRecord(string MMSI)
        {
            using LiteDatabase db = new LiteDatabase(curDBPath);
            ILiteCollection<Ship> coll = db.GetCollection<Ship>("Ships");
            coll.EnsureIndex(x => x.MMSI);
            var foundShips = coll.Find(x => x.MMSI.Equals(MMSI));
            if (foundShips == null)
            {
                return null;
            }

            foreach (Ship ship in foundShips)
            {
                return ship;
            }

            return null;
        }
        /// <summary>
        /// Replaces the stored ship that has the same id; the ship object needs the id it was read
        /// with.
        /// </summary>
        public void UpdateShip(Ship thisShip)
        {
            using LiteDatabase db = new LiteDatabase(GetCurrentDBPath());
            var collection = db.GetCollection<Ship>("Ships");
            collection.Update(thisShip);
        }
        /// <summary>
        /// Starts a position list for a ship that has none yet; like AddNewPositionRecord, it also
        /// adds a row to dtPositionsReports.
        /// </summary>
        public List<PositionRecord> CreateNewPositionsRecords(double FQ, string timeLogged, string position, string ShipName, string MMSI)
        {
            List<PositionRecord> thisList = new List<PositionRecord>();
            thisList.Add(CreatePositionRecord(FQ, timeLogged, position, ShipName, MMSI));

            return thisList;
        }
        /// <summary>
        /// Appends to the list passed in and returns that same list, so the caller's list changes
        /// too.
        /// </summary>
        public List<PositionRecord> AddNewPositionRecord(double FQ, string timeLogged, string position, List<PositionRecord> records, string ShipName, string MMSI)
        {
            records.Add(CreatePositionRecord(FQ, timeLogged, position, ShipName, MMSI));

            return records;
        }
        /// <summary>
        /// Rebuilds the position text in a fixed layout, using "00" for minutes that are not
        /// integers, and records it both in dtPositionsReports and in the returned PositionRecord.
        /// For "51-30 N 004-15 W" the pieces are "51-", "30", " ", "N 004-", "15", " ", "W", so the
        /// text is unchanged; with "??" as latitude minutes it becomes "51-00 N 004-15 W". Reading
        /// index 15 needs a string of at least 16 characters.
        /// </summary>
        private PositionRecord CreatePositionRecord(double FQ, string timeLogged, string position, string ShipName, string MMSI)
        {
            string fullPostionString = position.Substring(0, 3); //additional 102
            string minutes = position.Substring(3, 2); //additional 30
            if (!ConfirmInteger(minutes))
            {
                minutes = "00";
            }
            fullPostionString = fullPostionString + minutes + " ";
            fullPostionString = fullPostionString + position.Substring(6, 6); //additional 104.02
            minutes = position.Substring(12, 2);
            if (!ConfirmInteger(minutes))
            {
                minutes = "00";
            }
            fullPostionString = fullPostionString + minutes + " " + position.Substring(15, 1);

            DataRow newRow = null;
            // Throws if createPositionsReportDataTable has not been called yet, because
            // dtPositionsReports is still null.
            newRow = dtPositionsReports.NewRow();
            newRow["ShipName"] = ShipName;
            newRow["MMSI"] = MMSI;
            newRow["Freq"] = FQ;
            newRow["LogTime"] = timeLogged;
            newRow["Position"] = fullPostionString;

            dtPositionsReports.Rows.Add(newRow);

            PositionRecord record = new PositionRecord();
            record.FQ = FQ;
            record.LogTime = timeLogged;
            record.Position = fullPostionString;
            return record;
        }
        /// <summary>
        /// Widens the frequency's first and most recent log times to include logDate and returns
        /// the same object. All three strings go through DateTime.Parse, so any unparsable one
        /// throws to the caller.
        /// </summary>
        public Frequency CheckFrequencyDates(Frequency freq, string logDate)
        {
            DateTime testDate = DateTime.Parse(logDate);
            DateTime firstDate = DateTime.Parse(freq.FirstLog);
            DateTime recentDate = DateTime.Parse(freq.RecentLog);

            if(firstDate > testDate)
            {
                freq.FirstLog = logDate;
            }
            if(testDate > recentDate)
            {
                freq.RecentLog = logDate;
            }

            return freq;
        }
        public bool getIsNewFrequency()
        {
            return IsNewFrequency;
        }
        /// <summary>
        /// Returns a new list in which a frequency equal to FQ has its count raised by one and its
        /// dates widened; if none matched, a new entry with a count of 1 is added at the end. For a
        /// list holding 2187.5 logged 3 times, FQ 2187.5 gives a count of 4 and IsNewFrequency
        /// false, while FQ 8414.5 adds a new entry and leaves IsNewFrequency true. Read
        /// getIsNewFrequency right after this call, because the next call overwrites the flag.
        /// </summary>
        public List<Frequency> UpdateFrequencyList(List<Frequency> freqs, double FQ, string logDate)
        {
            IsNewFrequency = true; 
            List<Frequency> newFrequencies = new List<Frequency>();

            //go through the current list of freqs, if the FQ match, update the number of logs and dates
            foreach(Frequency fq in freqs)
            {
                // Matches with exact double equality, so a frequency parsed with a tiny rounding
                // difference counts as a separate entry.
                if(fq.FQ.Equals(FQ))
                {
                    //the frequency exists, check our dates
                    Frequency freq = CheckFrequencyDates(fq, logDate);
                    freq.TimesLogged = freq.TimesLogged + 1;
                    newFrequencies.Add(freq);
                    IsNewFrequency = false;
                }
                else
                {
                    newFrequencies.Add(fq);
                }
            }

            //if this is a new frequency, add it to the new list
            if(IsNewFrequency)
            {
                Frequency freq = CreateNewFrequency(logDate, FQ);
                newFrequencies.Add(freq);
            }

            return newFrequencies;
        }
        /// <summary>
        /// First and most recent log start as the same time, and the count starts at 1 because this
        /// log is the first one.
        /// </summary>
        public Frequency CreateNewFrequency(string logDate, double FQ)
        {
            Frequency freq = new Frequency();
            freq.FQ = FQ;
            freq.FirstLog = logDate;
            freq.RecentLog = logDate;
            freq.TimesLogged = 1;

            return freq;
        }
        /// <summary>
        /// Adds a ship to "Ships" without checking for duplicates; CheckForExistingShipRecord is
        /// the lookup to run first.
        /// </summary>
        public void SaveNewShip(Ship ship)
        {
            using LiteDatabase db = new LiteDatabase(GetCurrentDBPath());
            var collection = db.GetCollection<Ship>("Ships");
            collection.Insert(ship);
        }
        /// <summary>
        /// Returns two counts: ships whose PositionRecords list is not null (an empty list still
        /// counts) and the total number of position records across them. Query.GTE on _id takes
        /// documents with an id of 0 or more.
        /// </summary>
        public int[] getPositionStats()
        {
            using LiteDatabase db = new LiteDatabase(curDBPath);
            var collection = db.GetCollection<Ship>("Ships");
            var foundShips = collection.Find(Query.GTE("_id", 0));

            int numShipsWithPositions = 0;
            int totalPositions = 0;
            foreach(Ship ship in foundShips)
            {
                if(ship.PositionRecords != null)
                {
                    numShipsWithPositions++;
                    foreach (var record in ship.PositionRecords) { totalPositions++; }
                }
            }

            int[] counts = new int[2] { numShipsWithPositions, totalPositions };

            return counts;
        }
        public void ExportDGV(DataGridView inDGV)
        {
            try
            {
                var stringBuilder = new StringBuilder();
                // The header row holds each column's header text in double quotes, and each data
                // row below quotes every cell the same way.
                var headers = inDGV.Columns.Cast<DataGridViewColumn>();
                stringBuilder.AppendLine(string.Join(",",
                    headers.Select(column => "\"" + column.HeaderText + "\"").ToArray()));

                foreach (DataGridViewRow row in inDGV.Rows)
                {
                    var cells = row.Cells.Cast<DataGridViewCell>();
                    // A cell with a null value becomes an empty quoted field, because
                    // concatenating null gives an empty string.
                    stringBuilder.AppendLine(string.Join(",",
                        cells.Select(cell => "\"" + cell.Value + "\"").ToArray()));
                }

                SaveCSVFile(stringBuilder);
            }
            catch(Exception ex)
            {
                WriteErrorRecord("ExportDGV: " + ex.ToString());
            }
        }
        /// <summary>
        /// Writes the text to a timestamped DataExport file in the reports folder, which on
        /// Windows' case-insensitive file system is the same folder confirmAllFolders creates as
        /// Reports.
        /// </summary>
        public void SaveCSVFile(StringBuilder sb)
        {
            string filePath = Directory.GetCurrentDirectory() + @"\reports";
            ConfirmFolderExists(filePath);
            filePath = filePath + @"\DataExport_" + getRightNow() + ".csv";
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                sw.WriteLine(sb.ToString());
            }
        }
        /// <summary>
        /// Writes each collection in the database to its own JSON file in Backups, named by
        /// collection plus timestamp. JsonSerializer here is LiteDB's, which turns the BsonArray of
        /// all documents into one JSON array.
        /// </summary>
        public void ExportToJSON()
        {
            using LiteDatabase db = new LiteDatabase(curDBPath);

            //get all collection names
            var collections = db.GetCollectionNames();
            foreach(string collName in collections)
            {
                try
                {
                    string json = JsonSerializer.Serialize(new BsonArray(db.GetCollection(collName).FindAll()));

                    string outFilePath = Directory.GetCurrentDirectory() + @"\UserData\Backups";
                    ConfirmFolderExists(outFilePath);
                    // The file is opened for appending, so a second export within the same second
                    // adds to the same file.
                    StreamWriter sw = new StreamWriter(outFilePath + @"\" + collName + getRightNow() + ".json", true);
                    sw.WriteLine(json);
                    sw.Close();
                }
                catch (Exception ex)
                {
                    // A failure on one collection is logged and the rest are still exported.
                    WriteErrorRecord("ExportToJSON - " + collName + ": " + ex.ToString());
                    continue;
                }
            }
        }
        /// <summary>
        /// Copies the current database file to Backups as "&lt;base name&gt;_&lt;timestamp&gt;.db",
        /// which makeBackUpDBList will later list. File.Copy does not overwrite, so a second backup
        /// within the same second throws and is only logged.
        /// </summary>
        public void BackUpDatabase()
        {
            try
            {
                //confirm folder exists
                string backupsFolder = Directory.GetCurrentDirectory() + @"\UserData\Backups";
                ConfirmFolderExists(backupsFolder);

                //get db
                if (!File.Exists(curDBPath))
                {
                    return;
                }

                //copy db
                string newName = backupsFolder + @"\" + curBaseDBName + "_" + getRightNow() + ".db";
                File.Copy(curDBPath, newName);
            }
            catch(Exception ex)
            {
                WriteErrorRecord("BackUpDatabase: " + ex.ToString());
            }
        }
        /// <summary>
        /// Returns the count from the most recent GetAndFillShipTable call, so it must be called
        /// after that.
        /// </summary>
        public int getTotalShips()
        {
            return TotalShips;
        }
        /// <summary>
        /// Must run before SaveCoastalMMSIREcord or SaveShipMMSIREcord, which write to the MMSI and
        /// FullLog columns created here; calling it again discards rows saved earlier.
        /// </summary>
        public void CreateMMSIListTable()
        {
            MMSICoastalTable = new DataTable();
            MMSICoastalTable.Columns.Add("MMSI", typeof(string));
            MMSICoastalTable.Columns.Add("FullLog", typeof(string));

            MMSIShipTable = new DataTable();
            MMSIShipTable.Columns.Add("MMSI", typeof(string));
            MMSIShipTable.Columns.Add("FullLog", typeof(string));
        }
        /// <summary>
        /// Queues one raw log line under its MMSI; nothing is written to disk until
        /// WriteIndividualMMSIFiles("coastal").
        /// </summary>
        public void SaveCoastalMMSIREcord(string thisLog, string MMSI)
        {
            DataRow newRow = null;
            newRow = MMSICoastalTable.NewRow();
            newRow["MMSI"] = MMSI;
            newRow["FullLog"] = thisLog;
            MMSICoastalTable.Rows.Add(newRow);
        }
        /// <summary>
        /// Same as the coastal version, but the rows go to the ship table that
        /// WriteIndividualMMSIFiles uses for any type other than "coastal".
        /// </summary>
        public void SaveShipMMSIREcord(string thisLog, string MMSI)
        {
            DataRow newRow = null;
            newRow = MMSIShipTable.NewRow();
            newRow["MMSI"] = MMSI;
            newRow["FullLog"] = thisLog;
            MMSIShipTable.Rows.Add(newRow);
        }
        /// <summary>
        /// thisShip[1] must hold the MMSI. When it is found, a new five-element array is returned:
        /// the first two input values, the ship name, "--" and the ship type. Otherwise the input
        /// array comes back unchanged, so the result length depends on whether the lookup matched.
        /// </summary>
        public string[] getShipInfo(string[] thisShip)
        {
            // Single quotes are doubled because DataTable.Select uses quoted string literals in
            // its filter expressions.
            string filter = "MMSI = '" + (thisShip[1] ?? "").Replace("'", "''") + "'";
            DataRow[] theseShips = ShipInfoTable.Select(filter);
            if (theseShips.Count() > 0)
            {
                DataRow thisShipRow = theseShips[0];
                string[] reconstructed = new string[5] { thisShip[0], thisShip[1],
                                                            thisShipRow["ShipName"].ToString(),
                                                            "--", thisShipRow["ShipType"].ToString() 
                                                                                            };

                return reconstructed;
            }
            else
            {
                return thisShip;
            }
            
        }
        /// <summary>
        /// A hit returns four values: the first two inputs, then Country and StationName from
        /// CoastalInfoTable. A miss returns the input array as it was.
        /// </summary>
        public string[] getCoastalInfo(string[] thisStation)
        {
            string filter = "MMSI = '" + (thisStation[1] ?? "").Replace("'", "''") + "'";
            DataRow[] theseStations = CoastalInfoTable.Select(filter);
            if (theseStations.Count() > 0)
            {
                DataRow thisStationRow = theseStations[0];
                string[] reconstructed = new string[4] { thisStation[0], thisStation[1],
                                                         thisStationRow["Country"].ToString(),
                                                         thisStationRow["StationName"].ToString()
                                                                                            };

                return reconstructed;
            }
            else
            {
                return thisStation;
            }

        }
        /// <summary>
        /// Overwrites StationName, Country and Continent on the given object when its MMSI appears
        /// in the exceptions table, and returns the same object either way.
        /// </summary>
        public CoastalStation getCoastalException(CoastalStation stn)
        {
            string filter = "MMSI = '" + (stn.MMSI ?? "").Replace("'", "''") + "'";
            DataRow[] theseStations = CoastalExceptionsTable.Select(filter);
            if (theseStations.Count() > 0)
            {
                DataRow thisStationRow = theseStations[0];

                stn.StationName = thisStationRow["StationName"].ToString();
                stn.Country = thisStationRow["Country"].ToString();
                stn.Continent = thisStationRow["Continent"].ToString();

                return stn;
            }
            else
            {
                return stn;
            }
        }
        /// <summary>
        /// Shared column layout for the exceptions table, which makeCoastalExceptionsTable fills
        /// from the four-field lines.
        /// </summary>
        public DataTable createCoastalExceptionsTable()
        {
            return new DataTable
            {
                Columns =
                {
                    { "MMSI", typeof(string) },
                    { "StationName", typeof(string) },
                    { "Country", typeof(string) },
                    { "Continent", typeof(string) }
                }
            };
        }
        /// <summary>
        /// Creates a fresh positions table and keeps it in dtPositionsReports, so rows added
        /// earlier through CreatePositionRecord are dropped from the field.
        /// </summary>
        public DataTable createPositionsReportDataTable()
        {
            dtPositionsReports = new DataTable();
            dtPositionsReports.Columns.Add("ShipName", typeof(string));
            dtPositionsReports.Columns.Add("MMSI", typeof(string));
            dtPositionsReports.Columns.Add("Freq", typeof(double));
            dtPositionsReports.Columns.Add("LogTime", typeof(string));
            dtPositionsReports.Columns.Add("Position", typeof(string));

            return dtPositionsReports;
        }
        /// <summary>
        /// Lists every stored position record, one row per record with its ship's name and MMSI.
        /// Because it goes through createPositionsReportDataTable, the table it returns also
        /// becomes dtPositionsReports.
        /// </summary>
        public DataTable getPositionsReportsTable()
        {
            DataTable retTable = createPositionsReportDataTable();
            using LiteDatabase db = new LiteDatabase(curDBPath);
            var collection = db.GetCollection<Ship>("Ships");
            var foundShips = collection.Find(Query.GTE("_id", 0));

            foreach (Ship ship in foundShips)
            {
                // Ships with no position records add no rows.
                if(ship.PositionRecords == null)
                {
                    continue;
                }
                
                foreach(PositionRecord record in ship.PositionRecords)
                {
                    DataRow newRow = null;
                    newRow = retTable.NewRow();
                    newRow["ShipName"] = ship.ShipName;
                    newRow["MMSI"] = ship.MMSI;
                    newRow["Freq"] = record.FQ;
                    newRow["LogTime"] = record.LogTime;
                    newRow["Position"] = record.Position;

                    retTable.Rows.Add(newRow);
                }
            }

            return retTable;
        }
        /// <summary>
        /// Returns the shared table holding the rows CreatePositionRecord has added since the last
        /// createPositionsReportDataTable call, or null if that was never called.
        /// </summary>
        public DataTable getNewPositionsReportTable()
        {
            return dtPositionsReports;
        }
        /// <summary>
        /// Flattens the Ships collection into one row per ship and frequency, repeating each ship's
        /// details on each of its rows. TotalShips counts ships, not rows, so a ship with three
        /// frequencies adds three rows but one to the count.
        /// </summary>
        public DataTable GetAndFillShipTable()
        {
            using LiteDatabase db = new LiteDatabase(curDBPath);
            var collection = db.GetCollection<Ship>("Ships");
            DataTable retTable = CreateShipTable();

            var ships = collection.Find(Query.GTE("_id",0));
            this.TotalShips = 0;

            foreach(Ship ship in ships)
            {
                this.TotalShips++;

                foreach(Frequency fq in ship.Frequencies)
                {
                    DataRow newRow = null;
                    newRow = retTable.NewRow();
                    newRow["ShipName"] = ship.ShipName;
                    newRow["MMSI"] = ship.MMSI;
                    newRow["Freq"] = fq.FQ;
                    newRow["ShipType"] = ship.ShipType;
                    newRow["ShipNumLogs"] = ship.TimesLogged;
                    newRow["FirstLog"] = fq.FirstLog;
                    newRow["RecentLog"] = fq.RecentLog;
                    newRow["FQNumLogs"] = fq.TimesLogged;

                    retTable.Rows.Add(newRow);
                }
            }

            return retTable;
        }
        /// <summary>
        /// Flattens the named station collection into one row per station and frequency. Any
        /// exception is logged and null is returned, so callers must handle a null table.
        /// </summary>
        public DataTable CreateFullStationList(string tableName)
        {
            try
            {
                using LiteDatabase db = new LiteDatabase(curDBPath);
                var collection = db.GetCollection<CoastalStation>(tableName);
                var foundStations = collection.Find(Query.GTE("_id", 0));
                DataTable retTable = CreateStationTable();

                foreach(CoastalStation stn in foundStations)
                {
                    foreach(Frequency fq in stn.Frequencies)
                    {
                        DataRow newRow = null;
                        newRow = retTable.NewRow();
                        newRow["Continent"] = stn.Continent;
                        newRow["Country"] = stn.Country;
                        newRow["StationName"] = stn.StationName;
                        newRow["MMSI"] = stn.MMSI;
                        newRow["StnNumLogs"] = stn.TimesLogged;
                        newRow["Freq"] = fq.FQ;
                        newRow["FirstLog"] = fq.FirstLog;
                        newRow["RecentLog"] = fq.RecentLog;
                        newRow["FQNumLogs"] = fq.TimesLogged;

                        retTable.Rows.Add(newRow);
                    }
                }
                return retTable;
            }
            catch(Exception ex)
            {
                WriteErrorRecord("CreateFullStationList: " + ex.ToString());
            }

            return null;
        }
        /// <summary>
        /// Empty two-column layout for counts per country; filling it is left to the caller.
        /// </summary>
        public DataTable CreateCountryCountsTable()
        {
            return new DataTable()
            {
                Columns = 
                {
                    { "Country", typeof(string) },
                    { "Count", typeof(int) }
                }
            };
        }
        /// <summary>
        /// Empty layout for counts per frequency, with the frequency as a double so it sorts
        /// numerically.
        /// </summary>
        public DataTable CreateShipsByFQTable()
        {
            return new DataTable()
            {
                Columns =
                {
                    { "Freq", typeof(double) },
                    { "Count", typeof(int) }
                }
            };
        }
        /// <summary>
        /// Column layout shared by GetAndFillShipTable, with the ship-level count in ShipNumLogs
        /// and the per-frequency count in FQNumLogs.
        /// </summary>
        public DataTable CreateShipTable()
        {
            return new DataTable()
            {
                Columns =
                {
                    {"ShipName", typeof(string) },
                    { "MMSI", typeof(string) },
                    { "ShipType", typeof(string) },
                    { "ShipNumLogs", typeof(int) },
                    { "Freq", typeof(double) },
                    { "FirstLog", typeof(string) },
                    { "RecentLog", typeof(string) },
                    { "FQNumLogs", typeof(int) }
                }
            };
        }
        /// <summary>
        /// Layout that CreateFullStationList fills, with one row for each of a station's
        /// frequencies.
        /// </summary>
        private DataTable CreateStationTable()
        {
            return new DataTable()
            {
                Columns = 
                {
                    { "Continent", typeof(string) },
                    { "Country", typeof(string) },
                    { "StationName", typeof(string) },
                    { "MMSI", typeof(string) },
                    { "StnNumLogs", typeof(int) },
                    { "Freq", typeof(double) },
                    { "FirstLog", typeof(string) },
                    { "RecentLog", typeof(string) },
                    { "FQNumLogs", typeof(int) }
                }
            };
        }
        /// <summary>
        /// Layout for getSimpleTable: one row per station without frequency columns.
        /// </summary>
        public DataTable CreateSimpleStationTable()
        {
            return new DataTable()
            {
                Columns =
                {
                    { "Continent", typeof(string) },
                    { "Country", typeof(string) },
                    { "StationName", typeof(string) },
                    { "MMSI", typeof(string) },
                    { "StnNumLogs", typeof(int) }
                }
            };
        }
        /// <summary>
        /// Collapses the full station list into one row per station by sorting on Country and
        /// StationName, both descending, and skipping a row whose MMSI equals the previous row's.
        /// This removes duplicates only when a station's rows end up next to each other after the
        /// sort.
        /// </summary>
        public DataTable getSimpleTable(string tableName)
        {
            DataTable inTable = CreateFullStationList(tableName);
            DataTable outTable = CreateSimpleStationTable();

            DataView thisView = new DataView(inTable, "", "Country desc, StationName desc", DataViewRowState.CurrentRows);

            // "-1" cannot match any MMSI string read from the table, so the first row is always
            // kept.
            string oldMMSI = "-1";
            foreach(DataRowView row in thisView)
            {
                string newMMSI = row["MMSI"].ToString();
                if(newMMSI.Equals(oldMMSI))
                {
                    continue;
                }

                DataRow newRow = null;
                newRow = outTable.NewRow();
                newRow["Continent"] = row["Continent"].ToString();
                newRow["Country"] = row["Country"].ToString();
                newRow["StationName"] = row["StationName"].ToString();
                newRow["MMSI"] = newMMSI;
                // StnNumLogs is a station-level count, so taking it from the first frequency row
                // loses nothing.
                newRow["StnNumLogs"] = row["StnNumLogs"];

                outTable.Rows.Add(newRow);

                oldMMSI = newMMSI;
            }

            return outTable;
        }
        /// <summary>
        /// Empty layout for newly seen station frequencies; the caller fills it.
        /// </summary>
        public DataTable CreateNewItemTable()
        {
            return new DataTable()
            {
                Columns =
                {
                    { "Country", typeof(string) },
                    { "StationName", typeof(string) },
                    { "MMSI", typeof(string) },
                    { "Freq", typeof(double) },
                    { "FirstLog", typeof(string) }
                }
            };
        }
        /// <summary>
        /// Empty layout for newly seen ships on a frequency; the caller fills it.
        /// </summary>
        public DataTable CreateNewShipTable()
        {
            return new DataTable()
            {
                Columns =
                {
                    {"ShipName", typeof(string) },
                    {"ShipType", typeof(string) },
                    { "MMSI", typeof(string) },
                    { "Freq", typeof(double) },
                    { "FirstLog", typeof(string) }
                }
            };
        }
        /// <summary>
        /// NumCountries and NumStations are typed as short, so values above 32767 cannot be stored
        /// in them.
        /// </summary>
        public DataTable CreateByFreqCountsTable()
        {
            return new DataTable()
            {
                Columns =
                {
                    { "Freq", typeof(double) },
                    { "NumCountries", typeof(short) },
                    { "NumStations", typeof(short) }
                }
            };
        }
        /// <summary>
        /// Same counts as the by-frequency table but keyed by a text item instead of a frequency.
        /// </summary>
        public DataTable CreateByItemCountsTable()
        {
            return new DataTable()
            {
                Columns =
                {
                    { "Item", typeof(string) },
                    { "NumCountries", typeof(short) },
                    { "NumStations", typeof(short) }
                }
            };
        }
        /// <summary>
        /// Writes the queued log lines to one "MMSI_&lt;mmsi&gt;.csv" per MMSI under a folder named
        /// after the base database name, appending to files that already exist. "coastal" picks the
        /// coastal table and any other value picks the ship table.
        /// </summary>
        public void WriteIndividualMMSIFiles(string type)
        {
            DataView thisView = null;
            string outputPath = "";
            if(type.Equals("coastal"))
            {
                thisView = MMSICoastalTable.DefaultView;
                outputPath = Directory.GetCurrentDirectory() + @"\UserData\MMSI\" + curBaseDBName + @"_MMSICoastal\";
            }
            else
            {
                thisView = MMSIShipTable.DefaultView;
                outputPath = Directory.GetCurrentDirectory() + @"\UserData\MMSI\" + curBaseDBName + @"_MMSIShips\";
            }

            ConfirmFolderExists(outputPath);
            // Sorting by MMSI groups each MMSI's rows together, which lets the loop switch files
            // only when the MMSI changes.
            thisView.Sort = "MMSI ASC";
            string curMMSI = "";
            string logStatement = "";
            string oldMMSI = "";
            // A writer on tmp.txt is opened so sw is never null; the first row closes it, and with
            // no rows only an empty tmp.txt is left behind.
            StreamWriter sw = new StreamWriter(outputPath + "tmp.txt", true);
            foreach(DataRowView row in thisView)
            {
                curMMSI = row["MMSI"].ToString();
                logStatement = row["FullLog"].ToString();

                // oldMMSI is empty only on the first row, when the placeholder writer is swapped
                // for that MMSI's file.
                if (oldMMSI.Length < 1)
                {
                    sw.Close();
                    sw = new StreamWriter(outputPath + "MMSI_" + curMMSI + ".csv", true);
                    oldMMSI = curMMSI;
                }

                // Each change of MMSI closes the previous file and opens the next, so only one
                // output file is open at a time.
                if(!curMMSI.Equals(oldMMSI))
                {
                    sw.Close();
                    sw = new StreamWriter(outputPath + "MMSI_" + curMMSI + ".csv", true);
                }

                sw.WriteLine(logStatement);

                oldMMSI = curMMSI;
            }
            sw.Close();

        }
        /// <summary>
        /// Appends one line to the named file in the UNID folder, creating the folder first; a
        /// failure is logged and not rethrown.
        /// </summary>
        public void SaveUNIDRecords(string LineToWrite, string FileName)
        {
            try
            {
                string dir = Directory.GetCurrentDirectory() + @"\UserData\UNID\";
                ConfirmFolderExists(dir);

                StreamWriter sw = new StreamWriter(dir + FileName, true);
                sw.WriteLine(LineToWrite);
                sw.Close();
            }
            catch(Exception ex)
            {
                WriteErrorRecord("SaveUNIDRecords: " + ex.ToString());
            }
        }
        /// <summary>
        /// Appends to Error_Log.txt in the current directory; unlike the other writers it has no
        /// catch, so a write failure goes back to the caller.
        /// </summary>
        public void WriteErrorRecord(string LineToWrite)
        {
            StreamWriter sw = new StreamWriter(Directory.GetCurrentDirectory() + @"\Error_Log.txt", true);
            sw.WriteLine(LineToWrite);
            sw.Close();
        }
        /// <summary>
        /// Appends to App_Log.txt in the same way, also without catching write errors.
        /// </summary>
        public void WriteAppLog(string LineToWrite)
        {
            StreamWriter sw = new StreamWriter(Directory.GetCurrentDirectory() + @"\App_Log.txt", true);
            sw.WriteLine(LineToWrite);
            sw.Close();
        }
        /// <summary>
        /// Opens the file in append mode for each line, creating it if needed; errors are logged to
        /// Error_Log.txt instead of being thrown.
        /// </summary>
        public void WriteToSpecificFile(string LineToWrite, string FilePath)
        {
            try
            {
                StreamWriter sw = new StreamWriter(FilePath, true);
                sw.WriteLine(LineToWrite);
                sw.Close();
            }
            catch(Exception ex)
            {
                WriteErrorRecord("WriteToSpecificFile: " + ex.ToString());
            }
        }
    }
}
