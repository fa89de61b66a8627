/*
 * Hall chat payload narrowed by a desk number, inheriting hall, sender and text.
 */
using Protocol.Base;
using System;

namespace Protocol.Chat
{
    [Serializable]
    public class DeskChatMessage : HallChatMessage
    {
        public int DeskId { get; set; }
    }
}
