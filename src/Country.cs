/*
 * Plain data holder pairing a country abbreviation with its name and continent.
 */
namespace YADDStats
{
   public class Country
    {
        public string Abbreviation { get; set; }
        public string CountryName { get; set; }
        public string Continent { get; set; }
    }
}
