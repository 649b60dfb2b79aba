/*
 * Data shapes for coastal-station logs: each station holds Frequency entries counting logs with
 * first and latest times as strings, PositionRecord ties a position to a frequency and time, and
 * CoastalLocation links an MMSI to coordinates.
 */
using System.Collections.Generic;

namespace YADDStats
{
    public class CoastalStation
    {
        public int _id { get; set; } 
        public string MMSI { get; set; }

        public string Continent { get; set; }

        public string Country { get; set; }
        public string StationName { get; set; }
        public string Notes { get; set; }
        public int TimesLogged { get; set; }
        /// <summary>
        /// Null until assigned, since the property has no initializer.
        /// </summary>
        public List<Frequency> Frequencies { get; set; }

    }

    public class Frequency
    {
        public double FQ { get; set; }
        public string FirstLog { get; set; }
        public string RecentLog { get; set; }
        public int TimesLogged { get; set; }

    }

    public class PositionRecord
    {
        public double FQ { get; set; }
        public string LogTime { get; set; }
        public string Position { get; set; }
    }

    public class CoastalLocation
    {
        public string MMSI { get; set; }
        /// <summary>
        /// Latitude and longitude are stored as text, so they must be parsed before any numeric
        /// use.
        /// </summary>
        public string latitude { get; set; }
        public string longitude { get; set; }
    }
}
