/*
 * Personal chat arguments add the receiving user's id to the inherited message text and carry no
 * hall or desk id.
 */
namespace GameHallServer
{
    /// <summary>
    /// 个人聊天消息的事件参数
    /// </summary>
    public class PersonalChatMessageEventArgs : ChatMessageEventArgs
    {
        int receivedUserId;

        public int ReceivedUserId
        {
            get { return receivedUserId; }
            set { receivedUserId = value; }
        }
    }
}
