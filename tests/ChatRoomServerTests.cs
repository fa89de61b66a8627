/*
 * Starts ChatRoomServer.exe under mono, connects to it as a WCF duplex client over net.tcp, and
 * checks login, the message echo and the user list through the callback contract. Callback signals
 * an AutoResetEvent on each call, so every request is followed by one Wait. A second client then
 * shows that aborting one connection does not stop the server from reaching the other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using ContractLibrary;
using Xunit;

namespace PlayCard.Tests
{
    public class ChatRoomServerTests
    {
        /// <summary>
        /// With UseSynchronizationContext off, callbacks run on pool threads, so they are delivered
        /// while the test thread is blocked in Wait.
        /// </summary>
        [CallbackBehavior(UseSynchronizationContext = false)]
        private class Callback : IClientCallback
        {
            public readonly AutoResetEvent Called = new AutoResetEvent(false);
            private string userName;
            public string Received;
            public List<UserInfo> UserList;

            public string UserName
            {
                get { return userName; }
                // Setting UserName signals Called, just as the two callback methods do.
                set { userName = value; Called.Set(); }
            }

            /// <summary>Waits for a callback, and for its reply to reach the service.</summary>
            public bool Wait()
            {
                // Returns false after 20 seconds with no callback; the half-second sleep after it
                // runs either way.
                bool called = Called.WaitOne(20000);
                Thread.Sleep(500);
                return called;
            }

            public void ResponseSendMessage(string userName, string msg, DateTime posttime)
            {
                // Only the latest message is kept, and the posting time is ignored.
                Received = userName + ": " + msg;
                Called.Set();
            }

            public void ResponseGetUserList(List<UserInfo> userList)
            {
                UserList = userList;
                Called.Set();
            }
        }

        private static DuplexChannelFactory<IServer> Connect(Callback callback)
        {
            // SecurityMode.None must match the service binding on port 8731; each factory has its
            // own InstanceContext, so callbacks reach only this client's Callback.
            return new DuplexChannelFactory<IServer>(new InstanceContext(callback),
                new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://localhost:8731/SystemChat"));
        }

        [Fact]
        public void A_client_logs_in_gets_its_message_back_under_its_login_name_and_the_user_list_and_one_gone_stops_no_other()
        {
            // Started as the README starts it; Start returns at the first key read, so stdin stays open.
            Process server = Process.Start(new ProcessStartInfo("mono", "ChatRoomServer.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            try
            {
                // ReadLine blocks until the server writes its first line, which must be the start
                // banner.
                Assert.Equal("Server Started", server.StandardOutput.ReadLine());
                Callback callback = new Callback();
                DuplexChannelFactory<IServer> factory = Connect(callback);
                IServer chat = factory.CreateChannel();

                chat.Login("tester");
                Assert.True(callback.Wait());
                // The echo must carry the login name "tester", not the second argument.
                chat.RequestSendMessage("hello", "someone else");
                Assert.True(callback.Wait());
                Assert.Equal("tester: hello", callback.Received);
                chat.RequestGetUserList();
                Assert.True(callback.Wait());
                // Assert.Single also checks that exactly one user is logged in at this point.
                Assert.Equal("tester", Assert.Single(callback.UserList).UserName);

                // A client that goes away without RemoveUser doesn't stop the others' messages.
                Callback second = new Callback();
                DuplexChannelFactory<IServer> secondFactory = Connect(second);
                IServer secondChat = secondFactory.CreateChannel();
                secondChat.Login("second");
                Assert.True(second.Wait());
                // Abort closes the first connection at once, with no logout.
                factory.Abort();
                secondChat.RequestSendMessage("still here", "second");
                Assert.True(second.Wait());
                Assert.Equal("second: still here", second.Received);
                secondFactory.Abort();
            }
            finally
            {
                // Kill runs even when an assertion fails, so no server process outlives the test.
                server.Kill();
            }
        }
    }
}
