/*
 * Unit tests for the shared libraries, run without the game hall server: hall XML parsing, the two
 * serialization helpers, the client socket's message framing and BaseDesk's ready mask. Each test
 * writes through the one temporary file created per test instance, and Dispose deletes it. The
 * socket test plays the server itself on port 5151. The desk test runs on ClientSession's UI
 * thread, because the desk is a Windows Forms control.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using Communication.Common;
using Desk.Interface;
using EntitySet.Client;
using EntitySet.Common;
using NATClassLibrary;
using Protocol.Base;
using XML.LINQ;
using Xunit;

namespace PlayCard.Tests
{
    public class LibraryTests : IDisposable
    {
        private readonly string file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(file);
        }

        /// <summary>
        /// Builds one HallList element. When omit is given, it strips the element of that name
        /// whose value is 8, and only MaxDeskCount has that value.
        /// </summary>
        private static string Hall(int id, string name, string omit = null)
        {
            string xml = "<HallList><HallId>" + id + "</HallId><HallName>" + name + "</HallName><GameId>1</GameId><GameDLL></GameDLL>"
                + "<HallDLL>DeskLayout.Players4.dll</HallDLL><MaxDeskCount>8</MaxDeskCount><MaxPeopleCount>32</MaxPeopleCount>"
                + "<AllowPeopleInDeskCount>4</AllowPeopleInDeskCount></HallList>";
            return omit == null ? xml : xml.Replace("<" + omit + ">8</" + omit + ">", "");
        }

        [Fact]
        public void GetHallList_reads_every_hall_of_the_file_and_throws_on_a_missing_child()
        {
            File.WriteAllText(file, "<NewDataSet>" + Hall(1, "North") + Hall(2, "South") + "</NewDataSet>");
            List<HallInfo> halls = XMLAction.GetHallList(file);
            Assert.Equal(new[] { "North", "South" }, halls.ConvertAll(h => h.HallName));
            // Checks each field of the second hall. For example, HallId is 2, the empty GameDLL
            // element reads back as "", and the three counts come back as ints.
            Assert.Equal(new object[] { 2, 1, "", "DeskLayout.Players4.dll", 8, 32, 4 }, new object[] { halls[1].HallId, halls[1].GameId,
                halls[1].GameDll, halls[1].HallDll, halls[1].MaxDeskCount, halls[1].MaxPeopleCount, halls[1].AllowPeopleInDeskCount });

            File.WriteAllText(file, "<NewDataSet>" + Hall(1, "North", "MaxDeskCount") + "</NewDataSet>");
            // With MaxDeskCount missing, the test expects a NullReferenceException rather than a
            // default value.
            Assert.Throws<NullReferenceException>(() => XMLAction.GetHallList(file));
        }

        [Fact]
        public void FormatterHelper_round_trips_a_user_list_message_and_Find_ignores_case()
        {
            UserCollection users = new UserCollection();
            users.Add(new User("Alice", new IPEndPoint(IPAddress.Parse("127.0.0.1"), 2280)));
            users.Add(new User("Bob", new IPEndPoint(IPAddress.Parse("127.0.0.1"), 2281)));

            GetUsersResponseMessage back = (GetUsersResponseMessage)FormatterHelper.Deserialize(
                FormatterHelper.Serialize(new GetUsersResponseMessage(users)));

            Assert.Equal(2, back.UserList.Count);
            // "bOB" finds Bob, port 2281, so the lookup ignores case.
            Assert.Equal(2281, back.UserList.Find("bOB").NetPoint.Port);
            Assert.Null(back.UserList.Find("carol"));
            // Index 0 is Alice, so the list keeps insertion order through the round trip.
            back.UserList.Remove(back.UserList[0]);
            Assert.Null(back.UserList.Find("alice"));
        }

        [Fact]
        public void SerializationHelper_round_trips_through_a_Base64_file_and_a_missing_or_broken_file_gives_null()
        {
            SerializationHelper.Serialize(new GameScoreInfo { GameId = 2, Score = 75 }, file);
            Assert.Equal(75, ((GameScoreInfo)SerializationHelper.Deserialize(file)).Score);
            Assert.Equal(2, ((GameScoreInfo)SerializationHelper.GetDeserializationObject(
                SerializationHelper.GetSerializationBytes(new GameScoreInfo { GameId = 2 }))).GameId);

            // Text that is not Base64, and a file that does not exist, both come back as null
            // rather than throwing.
            File.WriteAllText(file, "not base64 at all");
            Assert.Null(SerializationHelper.Deserialize(file));
            Assert.Null(SerializationHelper.Deserialize(file + ".missing"));
        }

        /// <summary>
        /// Serializable, but not one of the message types. OnDeserialized records whether an
        /// instance was ever fully rebuilt.
        /// </summary>
        [Serializable]
        private class NotAMessage
        {
            public static bool Made;

            [OnDeserialized]
            private void Deserialized(StreamingContext context)
            {
                Made = true;
            }
        }

        [Fact]
        public void Received_bytes_are_made_only_into_the_types_of_the_messages()
        {
            int count;
            Assert.Throws<SerializationException>(() => SerializationHelper.GetDeserializationObjects(
                SerializationHelper.GetSerializationBytes(new NotAMessage()), out count));
            Assert.Throws<SerializationException>(() => FormatterHelper.Deserialize(FormatterHelper.Serialize(new NotAMessage())));
            // Made stays false only if both helpers refuse the type before the deserialization
            // callback would run.
            Assert.False(NotAMessage.Made);
        }

        [Fact]
        public void Client_SocketHelper_raises_BuildText_for_each_object_of_one_write_in_order_and_for_one_in_two_writes_once_whole()
        {
            // The client's SocketHelper connects to this loopback port, so the test stands in as
            // the server.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 5151);
            listener.Start();
            try
            {
                Communication.Client.SocketHelper.Instance().Dispose(); // not the connection of an earlier client session
                // The test relies on Instance() handing out a helper that connects anew after the
                // Dispose above.
                Communication.Client.SocketHelper client = Communication.Client.SocketHelper.Instance();
                List<string> got = new List<string>();
                // The sender is the decoded CommonProtocol. The handler runs on the helper's
                // reading thread, so the list is locked.
                client.BuildText += (s, e) => { lock (got) { got.Add(((CommonProtocol)s).Protocol); } };
                client.Listen();
                using (TcpClient server = listener.AcceptTcpClient())
                {
                    // Two serialized objects in one write. Both must be split apart and raised in
                    // order, 532 then 530.
                    byte[] both = SerializationHelper.GetSerializationBytes(new CommonProtocol { Protocol = "532" })
                        .Concat(SerializationHelper.GetSerializationBytes(new CommonProtocol { Protocol = "530" })).ToArray();
                    server.GetStream().Write(both, 0, both.Length);
                    ClientSession.Until(() => { lock (got) { return got.Count == 2; } });
                    Assert.Equal(new[] { "532", "530" }, got);

                    // One object split across two writes must be raised once, only after its
                    // second part arrives.
                    ProtocolClient.WriteInTwoParts(server.GetStream(), new CommonProtocol { Protocol = "510" });
                    ClientSession.Until(() => { lock (got) { return got.Count == 3; } });
                    Assert.Equal("510", got[2]);
                }
                client.Dispose(); // the closed connection ends its reading
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// Records which seats the BaseDesk hooks report, so the test can see adds and removes.
        /// </summary>
        private class Desk : BaseDesk
        {
            public readonly List<int> Seats = new List<int>();

            public Desk(DeskInfo deskInfo) : base(deskInfo) { }

            protected override void BindingControlsForAddUser(ClientUserHallInfo user)
            {
                Seats.Add(user.DeskPosition);
            }

            protected override void BindingControlsForRemoveUser(int deskPosition)
            {
                Seats.Remove(deskPosition);
            }
        }

        [Fact]
        public void BaseDesk_keeps_the_ready_seats_as_a_bit_mask()
        {
            // The desk is a control, so it is built on the shared UI thread.
            ClientSession.OnUi(() => SeatAndReady());
        }

        private static void SeatAndReady()
        {
            Desk desk = new Desk(new DeskInfo { DeskId = 1 });
            // Reading Handle creates the window handle, so the desk is a live control before users
            // are added.
            Assert.NotEqual(IntPtr.Zero, desk.Handle);
            ClientUserHallInfo first = new ClientUserHallInfo { UserId = 1, DeskPosition = 1 };
            ClientUserHallInfo third = new ClientUserHallInfo { UserId = 3, DeskPosition = 3 };
            desk.AddDeskUser(first);
            desk.AddDeskUser(third);
            Assert.Equal(new[] { 1, 3 }, desk.Seats);

            third.IsPrepareOK = true;
            // The ready mask sets bit 1 << (position - 1). Seat 3 gives 4, and adding seat 1 gives
            // 4 | 1 = 5.
            desk.UpdateDeskUserPrepareStatus(3, true);
            Assert.Equal(4, desk.DeskInfo.DeskStatus);
            first.IsPrepareOK = true;
            desk.UpdateDeskUserPrepareStatus(1, true);
            Assert.Equal(5, desk.DeskInfo.DeskStatus);

            // A new object with the same ids is passed, so removal is expected to match by those
            // values, not by instance.
            desk.RemoveDeskUser(new ClientUserHallInfo { UserId = 3, DeskPosition = 3 });
            desk.ResetDeskStatus();
            // Only seat 1's bit is left once seat 3's user is gone, so the mask is 1.
            Assert.Equal(1, desk.DeskInfo.DeskStatus);
            Assert.Equal(new[] { 1 }, desk.Seats);
        }
    }
}
