/*
 * Carries a hall ID with that hall's current head count as a serializable pair; setters accept any
 * int, including negatives, and both start at 0.
 */
using System;

namespace EntitySet.Common
{
    # region 大厅当前人数实体类
    /// <summary>
    /// 大厅当前人数实体类
    /// </summary>
    [Serializable]
    public class HallCountInfo
    {
        private int hallId;

        public int HallId
        {
            get { return hallId; }
            set { hallId = value; }
        }
        private int currentCount;

        public int CurrentCount
        {
            get { return currentCount; }
            set { currentCount = value; }
        }
    }
    # endregion
}
