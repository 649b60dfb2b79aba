/*
 * Internal class with an empty constructor and no state or members.
 */
namespace YADDStats
{
    class YADDRecords
    {

        public YADDRecords()
        {

        }

    }
}
