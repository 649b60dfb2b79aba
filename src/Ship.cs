/*
 * Data record for a logged ship keyed by MMSI, holding a log count plus per-frequency and position
 * histories.
 */
using System.Collections.Generic;

namespace YADDStats
{
    public class Ship
    {
        public int _id { get; set; }
        public string MMSI { get; set; }
        public string ShipName { get; set; }
        public string ShipType { get; set; }
        public string Notes { get; set; }
        public int TimesLogged { get; set; }
        /// <summary>
        /// No initializer exists, so this list is null until a caller assigns one.
        /// </summary>
        public List<Frequency> Frequencies { get; set; }
        public List<PositionRecord> PositionRecords { get; set; }

    }
}
