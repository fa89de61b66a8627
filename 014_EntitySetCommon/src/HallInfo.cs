/*
 * Describes one hall: its ID and name, the game it hosts with that game's name and DLL string, a
 * hall DLL string, and capacity figures. Every property is a plain pass-through over a private
 * field, so nothing keeps the counts consistent with each other.
 */
using System;

namespace EntitySet.Common
{
    # region 大厅实体类
    /// <summary>
    /// With formatter-based serialization the private field names, not the property names, form the
    /// stored shape, so renaming a field changes how earlier serialized data maps back.
    /// </summary>
    [Serializable]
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
        /// <summary>
        /// Spelled GameDll here but GameDLL on DeskInfo, so any name-based mapping between the two
        /// must handle the different casing.
        /// </summary>
        private string gameDll;

        public string GameDll
        {
            get { return gameDll; }
            set { gameDll = value; }
        }
        private string hallDll;

        public string HallDll
        {
            get { return hallDll; }
            set { hallDll = value; }
        }
        private int allowPeopleInDeskCount;

		/// <summary>
		/// 允许在桌人数
		/// </summary>
        public int AllowPeopleInDeskCount
        {
            get { return allowPeopleInDeskCount; }
            set { allowPeopleInDeskCount = value; }
        }
        private int maxDeskCount;

		/// <summary>
		/// 最大桌数
		/// </summary>
        public int MaxDeskCount
        {
            get { return maxDeskCount; }
            set { maxDeskCount = value; }
        }
        private int maxPeopleCount;
        /// <summary>
        /// 最大人数
        /// </summary>
        public int MaxPeopleCount
        {
            get { return maxPeopleCount; }
            set { maxPeopleCount = value; }
        }
        private int currentPeopleCount;
        /// <summary>
        /// 目前人数
        /// </summary>
        public int CurrentPeopleCount
        {
            get { return currentPeopleCount; }
            set { currentPeopleCount = value; }
        }
    }
    #endregion
}
