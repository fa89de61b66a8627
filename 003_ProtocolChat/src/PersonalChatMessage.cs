/*
 * Chat payload addressed to one recipient by numeric user id.
 */
using Protocol.Base;
using System;

namespace Protocol.Chat
{
    [Serializable]
    public class PersonalChatMessage : ChatMessage
    {
        public int ReceivedUserId { get; set; }
        
    }
}
