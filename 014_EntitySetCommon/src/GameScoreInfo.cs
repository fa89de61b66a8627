/*
 * Pairs a game ID with an int score; both setters store any value unchecked, and a new instance
 * starts at 0 for each.
 */
using System;

namespace EntitySet.Common
{
    # region 游戏积分实体类
    /// <summary>
    /// 游戏积分实体类
    /// </summary>
    [Serializable]
    public class GameScoreInfo
    {
        private int gameId;

        public int GameId
        {
            get { return gameId; }
            set { gameId = value; }
        }
        private int score;

        public int Score
        {
            get { return score; }
            set { score = value; }
        }
    }
    #endregion
}
