/*
 * Writes client events and received protocol payloads to the console as plain text lines. Every
 * method is static and the private constructor blocks instances, so the class is used only as a
 * set of print helpers and keeps no state between calls. The list methods share one pattern: a
 * header line with the protocol code (or hall id) and the item count, then each item's public
 * properties read by name through reflection with the shared binding flags, one indented
 * "Name:value" line each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitySet.Client;
using EntitySet.Common;
using Protocol.Chat;
using Protocol.Common;
using System.Reflection;

namespace PlayCardClient
{
    public class ConsoleOutput
    {
        /// <summary>
        /// Flags passed to InvokeMember so that a name resolves to a public instance property and
        /// its getter is called with no arguments.
        /// </summary>
        const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty;

        /// <summary>
        /// Private so the class can't be instantiated; callers go through the static methods.
        /// </summary>
        private ConsoleOutput() { }

        public static void ShowMessage(string message)
        {
            Console.WriteLine(message);
        }

        public static void ShowLogin(int userId, string userName)
        {
            Console.WriteLine("UserId:" + userId.ToString() + ", UserName:" + userName + " login.");
        }

        public static void ShowRequestProtocol(string protocol)
        {
            // ToString on a string returns the same string, so a null protocol throws
            // NullReferenceException here instead of printing an empty value.
            Console.WriteLine("Send Protocol: " + protocol.ToString());
        }

        public static void ShowRequestLeaveHall(RequestLeaveHall lh)
        {
            Console.WriteLine("Leave hall: " + lh.HallId);
        }

        public static void ShowRequestJoinHall(RequestJoinHall jh)
        {
            Console.WriteLine("Join hall: " + jh.HallId + " Score: " + jh.Score);
        }

        /// <summary>
        /// Prints every public property of every hall, one per line. A null property value prints
        /// as empty.
        /// </summary>
        public static void ShowReceiveHallList(string protocol, List<HallInfo> hallList)
        {
            Console.WriteLine("Receive Protocol: " + protocol);

            // Count() on a List uses its Count property; a null list throws ArgumentNullException
            // before anything after the header is printed.
            Console.WriteLine("     Show HallList:" + hallList.Count());
            var typeHall = typeof(HallInfo);
            foreach (var hall in hallList)
            {
                // GetProperties makes no promise of declaration order, so the order of each item's
                // lines may not follow the class source.
                foreach (var info in typeHall.GetProperties())
                {
                    // Calling the getter by name gives the same value as info.GetValue(hall); if
                    // the getter itself throws, the exception comes back wrapped in
                    // TargetInvocationException and the dump stops partway.
                    var v = typeHall.InvokeMember(info.Name, bf, null, hall, null);
                    Console.WriteLine("          " + info.Name + ":" + v);
                }
            }
        }

        /// <summary>
        /// Same reflection dump as the hall list; null property values print as empty.
        /// </summary>
        public static void ShowReceiveHallCountList(string protocol, List<HallCountInfo> hallCountList)
        {
            Console.WriteLine("Receive Protocol: " + protocol);

            Console.WriteLine("     Show HallCountList:" + hallCountList.Count());
            var typeHall = typeof(HallCountInfo);
            foreach (var hall in hallCountList)
            {
                foreach (var info in typeHall.GetProperties())
                {
                    // Same reflective read as the hall list, with the same flags and failure
                    // behaviour.
                    var v = typeHall.InvokeMember(info.Name, bf, null, hall, null);
                    Console.WriteLine("          " + info.Name + ":" + v);
                }
            }
        }

        public static void ShowReceiveGameScoreList(string protocol, List<GameScoreInfo> gameScoreList)
        {
            Console.WriteLine("Receive Protocol: " + protocol);

            Console.WriteLine("     Show GameScoreList:" + gameScoreList.Count());
            var type = typeof(GameScoreInfo);
            foreach (var g in gameScoreList)
            {
                foreach (var info in type.GetProperties())
                {
                    // Same reflective read as the hall list.
                    var v = type.InvokeMember(info.Name, bf, null, g, null);
                    Console.WriteLine("          " + info.Name + ":" + v);
                }
            }
        }

        public static void ShowReceiveHallChatMessage(HallChatMessage hallChat)
        {
            Console.WriteLine(hallChat.UserName + " in " + hallChat.HallId.ToString() + " says: " + hallChat.Message);
        }

        /// <summary>
        /// Dumps every seated user's properties. Any null property, such as a missing name, prints
        /// as empty.
        /// </summary>
        public static void ShowReceiveUserListInHall(int hallId, List<ClientUserHallInfo> vwUserHallInfoList)
        {
            // Unlike the other list dumps, the header shows the hall id instead of a protocol
            // code.
            Console.WriteLine("Receive UserList in hall " + hallId);

            Console.WriteLine("     Show UserList:" + vwUserHallInfoList.Count());
            var type = typeof(ClientUserHallInfo);
            foreach (var user in vwUserHallInfoList)
            {
                foreach (var info in type.GetProperties())
                {
                    // Same reflective read as the hall list.
                    var v = type.InvokeMember(info.Name, bf, null, user, null);
                    Console.WriteLine("          " + info.Name + ":" + v);
                }
            }
        }

        public static void ShowDisconnectInHall(int userId, int hallId)
        {
            Console.WriteLine("UserId " + userId.ToString() + " disconected Hall " + hallId.ToString());
        }

        public static void ShowUserLeftHall(int userId, int hallId)
        {
            Console.WriteLine("UserId " + userId.ToString() + " left Hall " + hallId.ToString());
        }

        public static void ShowUserCountInHall(int hallId,int count)
        {
            Console.WriteLine("Users in Hall " + hallId.ToString() + " count: " + count);
        }

        public static void ShowUserJoinHall(ResponseJoinHall jh)
        {
            Console.WriteLine("Users " + jh.UserName + " join in Hall " + jh.HallId + " score: " + jh.Score);
        }

    }
}
