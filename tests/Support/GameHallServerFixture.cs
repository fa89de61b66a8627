using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace PlayCard.Tests
{
    /// <summary>
    /// GameHallServer started as the README starts it (mono GameHallServer.exe in its folder), from a
    /// fresh copy of its folder and data file, so no run depends on the one before.
    /// </summary>
    public class GameHallServerFixture : IDisposable
    {
        private readonly Process server;
        private readonly List<string> printed = new List<string>();
        public string Folder { get; }

        public GameHallServerFixture()
        {
            string output = AppDomain.CurrentDomain.BaseDirectory;
            Folder = Path.Combine(Path.GetTempPath(), "GameHallServer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            foreach (string file in Directory.GetFiles(output, "*.dll").Concat(new[] { "GameHallServer.exe", "GameHall.xml" }))
            {
                File.Copy(Path.Combine(output, file), Path.Combine(Folder, Path.GetFileName(file)));
            }
            server = Process.Start(new ProcessStartInfo("mono", "GameHallServer.exe")
            {
                WorkingDirectory = Folder,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            server.OutputDataReceived += (s, e) => { lock (printed) { printed.Add(e.Data); Monitor.PulseAll(printed); } };
            server.BeginOutputReadLine();
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 5151)) { }
                    break;
                }
                catch (SocketException) when (watch.Elapsed < TimeSpan.FromSeconds(30))
                {
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>How many times the server has printed this line.</summary>
        public int Printed(string line)
        {
            lock (printed)
            {
                return printed.Count(l => l == line);
            }
        }

        /// <summary>Waits until the server has printed this line the given number of times.</summary>
        public void WaitPrinted(string line, int times)
        {
            lock (printed)
            {
                while (Printed(line) < times && Monitor.Wait(printed, 10000)) { }
            }
        }

        /// <summary>The saved record of one user in the server's data file.</summary>
        public XElement User(string loginUserId)
        {
            return Data().Root.Elements("User").Single(u => (string)u.Element("LoginUserId") == loginUserId);
        }

        /// <summary>The saved score of a user for a game, or null.</summary>
        public int? Score(int userId, int gameId)
        {
            return (int?)Data().Root.Elements("GameScore")
                .SingleOrDefault(s => (int)s.Element("UserId") == userId && (int)s.Element("GameId") == gameId)?.Element("Score");
        }

        private XDocument Data()
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    return XDocument.Load(Path.Combine(Folder, "GameHall.xml"));
                }
                catch (Exception) when (i < 50)
                {
                    Thread.Sleep(50); // the server is saving it
                }
            }
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("GameHallServer")]
    public class GameHallServerCollection : ICollectionFixture<GameHallServerFixture> { }
}
