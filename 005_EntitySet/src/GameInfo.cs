namespace EntitySet
{
    public class GameInfo
    {
        /// <summary>
        /// The key HallInfo.GameId points at; nothing here keeps it unique.
        /// </summary>
        private int gameId;
        public int GameId
        {
            get { return gameId; }
            set { gameId = value; }
        }
        private int gameName;
        public int GameName
        {
            get { return gameName; }
            set { gameName = value; }
        }

    }
}
