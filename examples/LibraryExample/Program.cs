/*
 * Runs three separate checks and prints each result: the hall list read from halls.xml beside the
 * program, a GetUsersMessage round-tripped through FormatterHelper's byte serialization, and a
 * name look-up in a UserCollection.
 */
using System;
using System.IO;
using System.Net;
using EntitySet.Common;
using NATClassLibrary;
using XML.LINQ;

namespace LibraryExample
{
    /// <summary>
    /// The library parts that no program uses: XML.LINQ's hall list, a NATClassLibrary message
    /// through FormatterHelper, and a UserCollection look-up.
    /// </summary>
    class Program
    {
        static void Main()
        {
            foreach (HallInfo hall in XMLAction.GetHallList(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "halls.xml")))
            {
                Console.WriteLine("Hall " + hall.HallId + " " + hall.HallName + ": " + hall.MaxDeskCount + " desks of "
                    + hall.AllowPeopleInDeskCount + " seats, " + hall.HallDll);
            }

            byte[] bytes = FormatterHelper.Serialize(new GetUsersMessage("Alice"));
            GetUsersMessage message = (GetUsersMessage)FormatterHelper.Deserialize(bytes);
            // bytes.Length is the size of the serialized message.
            Console.WriteLine(message.GetType().Name + " from " + message.UserName + ", " + bytes.Length + " bytes");

            UserCollection users = new UserCollection();
            // The two users share an address and differ only in port: SRV_PORT and the one after
            // it.
            users.Add(new User("Alice", new IPEndPoint(IPAddress.Parse("127.0.0.1"), P2PConsts.SRV_PORT)));
            users.Add(new User("Bob", new IPEndPoint(IPAddress.Parse("127.0.0.1"), P2PConsts.SRV_PORT + 1)));
            // The look-up key is upper-case, while the user was added as "Bob".
            User found = users.Find("BOB");
            Console.WriteLine("Find(\"BOB\"): " + found.UserName + " at " + found.NetPoint);
        }
    }
}
