/*
 * Runs every client action on the single UI thread through OnUi, which starts that thread on first
 * use and marshals delegates to it with the tab control's Invoke. Until polls a condition from the
 * test thread, so tests wait on the client's socket replies without blocking the UI. LogIn must
 * run before OpenHall and CloseHall, because they use the logged-in settings and socket. CloseHall
 * waits on the 552 signal that LogIn's handler raises.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Communication.Client;
using EntitySet.Client;
using PlayCardClient;

namespace PlayCard.Tests
{
    /// <summary>
    /// The client program in the test process: one UI thread with a message loop holding a tab
    /// control with a main tab (where MainForm runs), and one login as frank through LoginForm,
    /// first with a wrong password. The client's SocketHelper keeps one connection, so the session
    /// is made once. Every form and control of the tests is made on that thread.
    /// </summary>
    public static class ClientSession
    {
        /// <summary>
        /// Makes startup and the single login run once across tests.
        /// </summary>
        private static readonly object gate = new object();
        /// <summary>
        /// Stays null until the host form has loaded. OnUi invokes through it.
        /// </summary>
        private static TabControl tabs;
        /// <summary>
        /// Set when a 552 arrives. CloseHall waits on it.
        /// </summary>
        private static readonly AutoResetEvent leftHall = new AutoResetEvent(false);

        public static string WrongPasswordMessage { get; private set; }
        public static bool LoginStatusAfterWrongPassword { get; private set; }

        private static bool loggedIn;

        private static void StartUi()
        {
            lock (gate)
            {
                if (tabs != null)
                {
                    return;
                }
                // Holds the caller until Load has stored the tab control, so Invoke has a handle
                // to run on.
                ManualResetEventSlim started = new ManualResetEventSlim();
                Thread ui = new Thread(() =>
                {
                    Form host = new Form();
                    TabControl tabControl = new TabControl { Dock = DockStyle.Fill };
                    tabControl.TabPages.Add(new TabPage("Main"));
                    host.Controls.Add(tabControl);
                    host.Load += (s, e) => { tabs = tabControl; started.Set(); };
                    Application.Run(host);
                }) { IsBackground = true };
                // Windows Forms needs a single-threaded apartment.
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                started.Wait();
            }
        }

        public static void LogIn()
        {
            lock (gate)
            {
                if (loggedIn)
                {
                    return;
                }
                // Set first, so a later call returns even if this login throws partway.
                loggedIn = true;
                UserSettings.FilePath = "PlayCard.Tests.dat";
                // Removes any settings file left over, so the saved values checked later come from
                // this login.
                UserSettings.Delete();
                LoginForm form = OnUi(() => { LoginForm f = new LoginForm(); f.Show(); return f; });
                OnUi(() =>
                {
                    form.Controls["txtLoginUserId"].Text = "frank";
                    form.Controls["txtPassword"].Text = "wrong";
                    ((Button)form.Controls["btnLogin"]).PerformClick();
                });
                // The wrong password is considered answered once the message label shows any text.
                Until(() => OnUi(() => form.Controls["lblMessage"].Text) != "");
                WrongPasswordMessage = OnUi(() => form.Controls["lblMessage"].Text);
                // Captured before the right password is tried.
                LoginStatusAfterWrongPassword = UserSettings.Instance.LoginStatus;

                OnUi(() =>
                {
                    form.Controls["txtPassword"].Text = "frank123";
                    ((CheckBox)form.Controls["chkRememberPassword"]).Checked = true;
                    ((Button)form.Controls["btnLogin"]).PerformClick();
                });
                // The form disposes itself on a successful login, so disposal marks the login as
                // done.
                Until(() => form.IsDisposed);
                // MainForm's handler keeps the socket reading from here on, and takes the 552.
                SocketHelper.Instance().BuildText += (s, e) =>
                {
                    // 552 is taken as the server's answer to the 511 sent by CloseHall.
                    if (((Protocol.Base.CommonProtocol)s).Protocol == "552")
                    {
                        leftHall.Set();
                    }
                };
            }
        }

        /// <summary>Opens a hall as MainForm does on a double-click.</summary>
        public static HallTabPage OpenHall(EntitySet.Common.HallInfo hallInfo)
        {
            return OnUi(() =>
            {
                // Records frank's membership in the hall in the settings, which CloseHall removes
                // again.
                UserSettings.Instance.UserHallList.Add(new EntitySet.Common.UserHallInfo { UserId = UserSettings.Instance.UserId, HallId = hallInfo.HallId });
                HallTabPage tab = new HallTabPage(hallInfo);
                tabs.Controls.Add(tab);
                tabs.SelectedTab = tab;
                return tab;
            });
        }

        /// <summary>Leaves the hall and drops its tab.</summary>
        public static void CloseHall(HallTabPage tab)
        {
            OnUi(() =>
            {
                // The tab's events are removed before the leave request goes out.
                tab.RemoveEvent();
                SocketHelper.Instance().Send(new Protocol.Common.RequestLeaveHall { Protocol = "511", HallId = tab.HallInfo.HallId });
                // The main tab is selected before the hall tab is removed.
                tabs.SelectedIndex = 0;
                tabs.Controls.Remove(tab);
                UserSettings.Instance.UserHallList.RemoveAll(x => x.HallId == tab.HallInfo.HallId);
                // Returning a value selects the Func overload of OnUi.
                return 0;
            });
            // WaitOne returns false after 10 seconds without throwing, so a missing 552 only
            // delays the test.
            leftHall.WaitOne(10000);
        }

        public static T OnUi<T>(Func<T> action)
        {
            StartUi();
            return (T)tabs.Invoke(action);
        }

        public static void OnUi(Action action)
        {
            StartUi();
            tabs.Invoke(action);
        }

        /// <summary>
        /// Polls every 50 ms from the calling thread and throws after 10 seconds.
        /// </summary>
        public static void Until(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(10))
                {
                    throw new TimeoutException("The client did not get there.");
                }
                Thread.Sleep(50);
            }
        }
    }
}
