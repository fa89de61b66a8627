/*
 * Abstract base for chat event arguments. It holds the message text, which starts null, and is
 * created only through derived classes.
 */
using System;

namespace GameHallServer
{
    /// <summary>
    /// 聊天消息的事件参数的基类
    /// </summary>
    public abstract class ChatMessageEventArgs : EventArgs
    {
        string message = null;
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        protected ChatMessageEventArgs()
        {
        }
    }
}
