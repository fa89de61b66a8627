using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Communication.Common;
using EntitySet.Common;
using Protocol.Base;
using Protocol.Common;
using Xunit;

namespace PlayCard.Tests
{
    /// <summary>
    /// A player that speaks GameHallServer's protocol over TCP: the same serialized objects the
    /// client's SocketHelper sends, read back one object at a time.
    /// </summary>
    public class ProtocolClient : IDisposable
    {
        private readonly GameHallServerFixture server;
        private readonly TcpClient tcp = new TcpClient("127.0.0.1", 5151);
        private readonly List<CommonProtocol> received = new List<CommonProtocol>();
        private List<GameScoreInfo> scoreTable;
        private bool closed;

        public string LoginUserId { get; private set; }
        public ResponseLoginSuccessfully Login { get; private set; }
        public int UserId => Login.UserId;

        public ProtocolClient(GameHallServerFixture server)
        {
            this.server = server;
            new Thread(Read) { IsBackground = true }.Start();
        }

        /// <summary>Logs in with the shipped password (login id + "123").</summary>
        public static ProtocolClient LogIn(GameHallServerFixture server, string loginUserId, bool inTwoParts = false)
        {
            ProtocolClient client = new ProtocolClient(server) { LoginUserId = loginUserId };
            RequestLogin login = new RequestLogin { Protocol = "501", LoginUserId = loginUserId, Password = loginUserId + "123" };
            if (inTwoParts)
            {
                client.SendInTwoParts(login);
            }
            else
            {
                client.Send(login);
            }
            client.Login = client.Next<ResponseLoginSuccessfully>("502.1");
            client.Send(new CommonProtocol { Protocol = "539" }); // the score table, read once as the client does
            client.scoreTable = client.Next<ResponseGameScoreByUser>("540").GameScoreList;
            return client;
        }

        private void Read()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            try
            {
                while (true)
                {
                    CommonProtocol message = (CommonProtocol)formatter.Deserialize(tcp.GetStream());
                    lock (received) { received.Add(message); Monitor.PulseAll(received); }
                }
            }
            catch (Exception)
            {
                lock (received) { closed = true; Monitor.PulseAll(received); }
            }
        }

        /// <summary>Sends the messages in one write.</summary>
        public void Send(params CommonProtocol[] messages)
        {
            BinaryWriter writer = new BinaryWriter(tcp.GetStream());
            writer.Write(messages.SelectMany(SerializationHelper.GetSerializationBytes).ToArray());
            writer.Flush();
        }

        /// <summary>Sends the message in two writes, a moment apart, as a network may deliver it.</summary>
        public void SendInTwoParts(CommonProtocol message)
        {
            WriteInTwoParts(tcp.GetStream(), message);
        }

        /// <summary>Writes the message to the stream in two writes, a moment apart.</summary>
        public static void WriteInTwoParts(Stream stream, CommonProtocol message)
        {
            byte[] bytes = SerializationHelper.GetSerializationBytes(message);
            stream.Write(bytes, 0, 10);
            Thread.Sleep(300);
            stream.Write(bytes, 10, bytes.Length - 10);
        }

        /// <summary>The first unread message with this protocol (and match), waiting for it.</summary>
        public T Next<T>(string protocol, Func<T, bool> match = null) where T : CommonProtocol
        {
            Stopwatch watch = Stopwatch.StartNew();
            lock (received)
            {
                while (true)
                {
                    CommonProtocol found = received.FirstOrDefault(m => m.Protocol == protocol && (match == null || match((T)m)));
                    if (found != null)
                    {
                        received.Remove(found);
                        return (T)found;
                    }
                    TimeSpan left = TimeSpan.FromSeconds(10) - watch.Elapsed;
                    if (closed || left <= TimeSpan.Zero)
                    {
                        throw new Xunit.Sdk.XunitException(LoginUserId + " got no " + protocol + "; unread: "
                            + string.Join(",", received.Select(m => m.Protocol)) + (closed ? " (closed)" : ""));
                    }
                    Monitor.Wait(received, left);
                }
            }
        }

        /// <summary>Asserts that no further message with this protocol arrives.</summary>
        public void NoMore(string protocol)
        {
            Thread.Sleep(500);
            lock (received)
            {
                Assert.DoesNotContain(received, m => m.Protocol == protocol);
            }
        }

        /// <summary>True once the server has closed the connection.</summary>
        public bool WaitClosed()
        {
            lock (received)
            {
                return closed || Monitor.Wait(received, 10000) && closed;
            }
        }

        public ResponseUserListInHall JoinHall(int hallId)
        {
            // the client sends the score of its score table, read at login
            Send(new RequestJoinHall { Protocol = "513", HallId = hallId, Score = scoreTable.Where(s => s.GameId == GameId(hallId)).Select(s => s.Score).SingleOrDefault() });
            return Next<ResponseUserListInHall>("508", m => m.HallId == hallId);
        }

        /// <summary>Halls 1, 2 are game 1; 3, 4 are game 2.</summary>
        private static int GameId(int hallId)
        {
            return hallId <= 2 ? 1 : 2;
        }

        /// <summary>The saved score of this user for the game of that hall.</summary>
        public int SavedScore(int hallId)
        {
            return server.Score(UserId, GameId(hallId)) ?? 0;
        }

        public void Sit(int hallId, int deskId, int deskPosition)
        {
            Send(new JoinDesk { Protocol = "515", HallId = hallId, DeskId = deskId, DeskPosition = deskPosition });
            Next<JoinDesk>("518", m => m.UserId == UserId);
        }

        public void Ready(int hallId, int deskId, bool isPrepareOK)
        {
            Send(new RequestPrepareStatus { Protocol = "521", HallId = hallId, DeskId = deskId, IsPrepareOK = isPrepareOK });
            Next<ResponsePrepareStatus>("522", m => m.UserId == UserId && m.IsPrepareOK == isPrepareOK);
        }

        /// <summary>Closes the connection and waits until the server has done with the logout.</summary>
        public void Dispose()
        {
            string line = "Client Disconnected:" + Login?.UserName;
            int before = server.Printed(line);
            tcp.Close();
            if (Login != null)
            {
                server.WaitPrinted(line, before + 1);
            }
        }
    }
}
