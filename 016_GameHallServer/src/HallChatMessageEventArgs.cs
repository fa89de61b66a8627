/*
 * Hall chat arguments add a hall id to the inherited message text; desk chat arguments derive from
 * this class.
 */
namespace GameHallServer
{
    /// <summary>
    /// 大厅聊天消息的事件参数
    /// </summary>
    public class HallChatMessageEventArgs : ChatMessageEventArgs
    {
        int hallId;

        public int HallId
        {
            get { return hallId; }
            set { hallId = value; }
        }

        public HallChatMessageEventArgs() { }

    }
}
