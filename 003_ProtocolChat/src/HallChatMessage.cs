/*
 * Chat payload tagged with a hall number; desk messages derive from it.
 */
using Protocol.Base;
using System;

namespace Protocol.Chat
{
    [Serializable]
    public class HallChatMessage:ChatMessage
    {
        public int HallId { get; set; }
    }
}
