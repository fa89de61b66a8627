/*
 * Holds one hall's id, name, game id, Dll string and MaxCount as unchecked settable properties;
 * strings stay null and ints 0 until set.
 */
namespace EntitySet
{
    public class HallInfo
    {
        private int hallId;
        public int HallId
        {
            get { return hallId; }
            set { hallId = value; }
        }
        private string hallName;
        public string HallName
        {
            get { return hallName; }
            set { hallName = value; }
        }
        /// <summary>
        /// Same type as GameInfo.GameId, so halls can be grouped under a game by comparing the two
        /// values.
        /// </summary>
        private int gameId;
        public int GameId
        {
            get { return gameId; }
            set { gameId = value; }
        }
        private string dll;
        public string Dll
        {
            get { return dll; }
            set { dll = value; }
        }
        /// <summary>
        /// Any int is stored as given, including zero or negative.
        /// </summary>
        private int maxCount;
        public int MaxCount
        {
            get { return maxCount; }
            set { maxCount = value; }
        }
    }
}
