/*
 * Handles one accepted TCP connection. It reads bytes asynchronously into 1024-byte buffers and
 * collects them in a SplitBytes buffer. Once the stream has nothing pending, it decodes the
 * objects SerializationHelper can extract, raises BuildText for each one, and keeps the undecoded
 * tail for the next read. Call ReadStream to start the read loop; a zero-byte read or any
 * exception closes the client and raises Disconnected.
 */
using Communication.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace Communication.Server
{
    public class SocketHelper
    {
        public event EventHandler Disconnected;

        public event EventHandler BuildText;

        private TcpClient myClient;
        private SplitBytes sb;
        private byte[] recByte;
        private bool loginStatus;
        /// <summary>
        /// Write-only; while false, reading stops after a batch unless a partial message is still
        /// buffered.
        /// </summary>
        public bool LoginStatus { set { loginStatus = value; } }
        /// <summary>
        /// The argument must be a TcpClient, or the cast throws InvalidCastException.
        /// </summary>
        public SocketHelper(object myClient)
        {
            this.myClient = (TcpClient)myClient;
            sb = new SplitBytes();
            recByte = new byte[1024];
            loginStatus = false;
        }
        public void ReadStream()
        {
            AsyncCallback asynCallBack
                = new AsyncCallback(myReadCallBack);
            myClient.GetStream().BeginRead(recByte, 0
                , 1024, asynCallBack, null);
        }

        private void myReadCallBack(IAsyncResult ar)
        {
            try
            {
                int readNumber;
                // GetStream returns the same NetworkStream each time, so this lock orders EndRead
                // against the later BeginRead.
                lock (myClient.GetStream())
                {
                    readNumber = myClient.GetStream().EndRead(ar);
                    // Zero bytes means the remote side closed the connection.
                    if (readNumber < 1)
                    {
                        myClient.Close();
                        if (Disconnected != null)
                        {
                            EventArgs e = new EventArgs();
                            // The sender is null, so handlers cannot tell from it which connection
                            // dropped.
                            Disconnected(null, e);
                        }
                        return;
                    }
                }
                sb.AddBytes(recByte, readNumber);
                recByte = new byte[1024];
                // If more bytes are already queued, keep reading and postpone parsing until the
                // stream is drained.
                if (myClient.GetStream().DataAvailable)
                {
                    myClient.GetStream().BeginRead(recByte, 0
                        , recByte.Length,
                        new AsyncCallback(myReadCallBack),
                        myClient.GetStream());
                }
                else
                {
                    byte[] objectByte = sb.ReceiveAllByte;
                    int count;
                    // count is the number of leading bytes consumed by the decoded objects.
                    List<object> objects = SerializationHelper.GetDeserializationObjects(objectByte, out count);
                    //还没收全的消息留在sb中，与下次读到的字节合并
                    sb.RemoveBytes(count);
                    if (BuildText != null)
                    {
                        // Each object is passed as the sender, with null event args.
                        foreach (object obj in objects)
                            BuildText(obj, null);
                    }
                    //登录前只读登录消息，它还没收全时也继续读取
                    if (loginStatus || sb.ReceiveAllByte != null)
                    {
                        lock (myClient.GetStream())
                        {
                            AsyncCallback asyncCallBack = new AsyncCallback(myReadCallBack);
                            myClient.GetStream().BeginRead(recByte, 0
                                , 1024, asyncCallBack, null);
                        }
                    }
                }
            }
            catch
            {
                // Failures in parsing or in BuildText handlers also end the connection.
                myClient.Close();
                if (Disconnected != null)
                {
                    EventArgs e = new EventArgs();
                    Disconnected(null, e);
                }
            }
        }

        public void Close()
        {
            myClient.Close();
        }

        public void Send(object obj)
        {
            BinaryWriter bw = new BinaryWriter(myClient.GetStream());
            // Write(byte[]) adds no length prefix, so any framing must come from the serialized
            // bytes.
            bw.Write(SerializationHelper.GetSerializationBytes(obj));
            bw.Flush();
        }
    }
}
