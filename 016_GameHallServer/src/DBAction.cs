using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EntitySet.Common;
using XML.LINQ;

namespace DB.LINQ
{
    /// <summary>
    /// The server's data: games, halls, users and scores in one XML file beside the program
    /// (GameHall.xml), read and written with LINQ to XML. Each change is saved at once; the lock
    /// keeps the file whole when several client threads save together.
    /// </summary>
    public class DBAction
    {
        private static readonly string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameHall.xml");
        private static readonly object locker = new object();

        private DBAction() { }

        /// <summary>
        /// Every hall with its game's name, ordered by game so that the halls of one game stand
        /// together.
        /// </summary>
        public static List<HallInfo> GetHallList()
        {
            lock (locker)
            {
                Dictionary<int, string> games = XDocument.Load(path).Root.Elements("Game")
                    .ToDictionary(g => (int)g.Element("GameId"), g => (string)g.Element("GameName"));
                List<HallInfo> halls = XMLAction.GetHallList(path).OrderBy(h => h.GameId).ThenBy(h => h.HallId).ToList();
                foreach (HallInfo hall in halls)
                {
                    hall.GameName = games[hall.GameId];
                }
                return halls;
            }
        }

        /// <summary>
        /// One entry per hall; nobody is in a hall when the server starts.
        /// </summary>
        public static List<HallCountInfo> GetHallCountList()
        {
            return GetHallList().Select(h => new HallCountInfo { HallId = h.HallId, CurrentCount = 0 }).ToList();
        }

        /// <summary>
        /// The user with that login id and password, or null when there is none.
        /// </summary>
        public static UserInfo LoginUser(string loginUserId, string password)
        {
            lock (locker)
            {
                XElement user = XDocument.Load(path).Root.Elements("User")
                    .SingleOrDefault(u => (string)u.Element("LoginUserId") == loginUserId && (string)u.Element("Password") == password);
                if (user == null)
                {
                    return null;
                }
                return new UserInfo
                {
                    UserId = (int)user.Element("UserId"),
                    UserName = (string)user.Element("UserName"),
                    ImageIndex = (int)user.Element("ImageIndex")
                };
            }
        }

        /// <summary>
        /// Saves the user's login status. A connection that never logged in has user id 0 and
        /// changes nothing.
        /// </summary>
        public static void UpdateStatus(int userId, bool loginStatus)
        {
            lock (locker)
            {
                XDocument doc = XDocument.Load(path);
                XElement user = doc.Root.Elements("User").SingleOrDefault(u => (int)u.Element("UserId") == userId);
                if (user != null)
                {
                    user.SetElementValue("LoginStatus", loginStatus);
                    doc.Save(path);
                }
            }
        }

        /// <summary>
        /// Saves the user's score for that game, adding it where the user has none yet.
        /// </summary>
        public static void UpdateScore(int userId, int gameId, int score)
        {
            lock (locker)
            {
                XDocument doc = XDocument.Load(path);
                XElement gameScore = doc.Root.Elements("GameScore")
                    .SingleOrDefault(s => (int)s.Element("UserId") == userId && (int)s.Element("GameId") == gameId);
                if (gameScore == null)
                {
                    doc.Root.Add(new XElement("GameScore",
                        new XElement("UserId", userId),
                        new XElement("GameId", gameId),
                        new XElement("Score", score)));
                }
                else
                {
                    gameScore.SetElementValue("Score", score);
                }
                doc.Save(path);
            }
        }

        /// <summary>
        /// The user's saved scores, one per game played; empty where there are none.
        /// </summary>
        public static List<GameScoreInfo> GetScoreListByUser(int userId)
        {
            lock (locker)
            {
                return XDocument.Load(path).Root.Elements("GameScore")
                    .Where(s => (int)s.Element("UserId") == userId)
                    .Select(s => new GameScoreInfo { GameId = (int)s.Element("GameId"), Score = (int)s.Element("Score") })
                    .ToList();
            }
        }
    }
}
