/*
 * Base chat payload carrying a sender name and text, marked serializable.
 */
using Protocol.Base;
using System;

namespace Protocol.Chat
{
    [Serializable]
    public class ChatMessage:CommonProtocol
    {
        public string UserName { get; set; }
        public string Message { get; set; }
    }
}
