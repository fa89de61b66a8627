/*
 * Holds a game's integer id and name as plain settable properties with no checks; they stay 0 and
 * null until assigned.
 */
namespace EntitySet
{
    public class GameInfo
    {
        private int gameId;
        public int GameId
        {
            get { return gameId; }
            set { gameId = value; }
        }
        private string gameName;
        public string GameName
        {
            get { return gameName; }
            set { gameName = value; }
        }

    }
}
