/*
 * Starts the SystemChat service host and keeps the process running so it can serve chat clients.
 */
using System;
using System.ServiceModel;

namespace ChatRoomServer
{
    class Program
    {
        /// <summary>
        /// 主方法，使用 Start 方法用於啟動
        /// </summary>
        /// <param name="args"></param>
        static void Main(string[] args)
        {
            Start();
        }
        /// <summary>
        /// 啟動程式碼
        /// </summary>
        public static void Start()
        {
            ServiceHost _host = new ServiceHost(typeof(SystemChat));
            _host.Open();
            Console.WriteLine("Server Started");
            // Blocks on console input, and the host stays open only while this waits.
            Console.Read();
        }
    }
}
