/*
 * Desk chat arguments extend hall chat arguments with a desk id, so they carry hall, desk and
 * message.
 */
namespace GameHallServer
{
    /// <summary>
    /// 桌子聊天消息的事件参数
    /// </summary>
    public class DeskChatMessageEventArgs : HallChatMessageEventArgs
    {
        int deskId;

        public int DeskId
        {
            get { return deskId; }
            set { deskId = value; }
        }
    }
}
