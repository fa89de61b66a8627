/*
 * Holds one shared TCP listener on loopback port 5151; callers start it, accept clients one by
 * one, then stop it.
 */
using System.Net;
using System.Net.Sockets;

namespace GameHallServer
{
    internal class ListenerHelper
    {
        private static ListenerHelper mySingleton = null;

        private ListenerHelper() { }

        public static ListenerHelper Instance()
        {
            if (mySingleton == null)
            {
                mySingleton = new ListenerHelper();
            }
            return mySingleton;
        }

        private TcpListener listener;
        public void StartListener()
        {
            // Binding to the loopback address means only connections from this machine are
            // accepted.
            IPAddress address = IPAddress.Parse("127.0.0.1");
            listener = new TcpListener(address, 5151);
            listener.Start();
        }

        public TcpClient AcceptClient()
        {
            // Blocks until a client connects; StartListener must run first, or listener is still
            // null.
            return listener.AcceptTcpClient();
        }

        public void StopListener()
        {
            listener.Stop();
        }
    }
}
