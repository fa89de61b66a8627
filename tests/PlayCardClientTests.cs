/*
 * End-to-end tests of PlayCardClient's login and hall tabs. The client is driven through
 * ClientSession on its one UI thread, while ProtocolClient connections for other users act on the
 * running GameHallServer. Helpers read the client's controls by name, and read a desk's private
 * status field by reflection. Login happens once, and later tests reuse it. Each hall test opens a
 * tab and closes it again through CloseHall.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EntitySet.Client;
using EntitySet.Common;
using PlayCardClient;
using Protocol.Base;
using Protocol.Common;
using Xunit;

namespace PlayCard.Tests
{
    /// <summary>
    /// PlayCardClient's login and hall tabs against the running GameHallServer, under xvfb-run.
    /// The client logs in as frank.
    /// </summary>
    [Collection("GameHallServer")]
    public class PlayCardClientTests
    {
        private readonly GameHallServerFixture server;

        public PlayCardClientTests(GameHallServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Logs in as dave, sends 535 and reads the hall list from the 536 reply.
        /// </summary>
        private List<HallInfo> Halls()
        {
            using (ProtocolClient dave = ProtocolClient.LogIn(server, "dave"))
            {
                dave.Send(new CommonProtocol { Protocol = "535" });
                return dave.Next<ResponseHallList>("536").HallList;
            }
        }

        /// <summary>
        /// Desks are named "desk" plus their id inside the container called deskContainer.
        /// </summary>
        private static Control Desk(HallTabPage tab, int deskId)
        {
            return tab.Controls.Find("deskContainer", true).Single().Controls["desk" + deskId];
        }

        /// <summary>
        /// How many users the tab's list shows: the tab has done with a 508 or 514 once it shows them.
        /// </summary>
        private static int Listed(HallTabPage tab)
        {
            // Until the grid gets a list as DataSource, the count reads 0.
            return ClientSession.OnUi(() => (((DataGridView)tab.Controls.Find("dgUsers", true).Single()).DataSource as System.Collections.IList)?.Count ?? 0);
        }

        private static string DeskStatus(Control desk)
        {
            // The desk's private deskStatus string holds one character per seat, left to right.
            // Seat 4 ready gives "0001".
            return ClientSession.OnUi(() => (string)desk.GetType().GetField("deskStatus", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(desk));
        }

        [Fact]
        public void Login_tells_a_wrong_password_then_fills_and_saves_the_settings()
        {
            ClientSession.LogIn();

            Assert.Contains("wrong", ClientSession.WrongPasswordMessage);
            Assert.False(ClientSession.LoginStatusAfterWrongPassword);
            UserSettings settings = UserSettings.Instance;
            // Settings are filled from the server's reply after the right password: user 6,
            // "Frank".
            Assert.Equal(new object[] { 6, "Frank", 1, true, "frank", "frank123" },
                new object[] { settings.UserId, settings.UserName, settings.ImageIndex, settings.LoginStatus, settings.LoginUserId, settings.Password });
            UserSettings saved = UserSettings.Deserialize();
            Assert.Equal(new object[] { 6, "frank", true, "frank123" }, new object[] { saved.UserId, saved.LoginUserId, saved.RememberPassword, saved.Password });
            // The saved file is read as Base64 of UTF-8 text, and the password must not appear in
            // it as plain text.
            string file = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(System.IO.File.ReadAllText(Application.UserAppDataPath + @"\PlayCard.Tests.dat")));
            Assert.DoesNotContain("frank123", file);
        }

        [Fact]
        public void A_hall_tab_draws_the_desks_of_its_plug_in_in_rows()
        {
            ClientSession.LogIn();
            // Checks the first two halls, which can use different plug-ins.
            foreach (HallInfo hall in Halls().Take(2))
            {
                HallTabPage tab = ClientSession.OpenHall(hall);
                Control container = tab.Controls.Find("deskContainer", true).Single();

                Assert.Equal(hall.MaxDeskCount, container.Controls.Count);
                Control first = Desk(tab, 1), second = Desk(tab, 2), last = Desk(tab, hall.MaxDeskCount);
                // The desk control's type comes from the assembly named in HallDll.
                Assert.Equal(hall.HallDll, first.GetType().Assembly.GetName().Name + ".dll");
                // Each desk has one btn control per person allowed at it.
                Assert.Equal(hall.AllowPeopleInDeskCount, first.Controls.Cast<Control>().Count(c => c.Name.StartsWith("btn")));
                // Desks go in rows: desk 2 is right of desk 1 on the same row, and the last desk
                // is lower.
                Assert.True(second.Left > first.Left && second.Top == first.Top && last.Top > first.Top);
                ClientSession.CloseHall(tab);
            }
        }

        [Fact]
        public void Seated_users_from_508_and_518_show_on_their_desk_and_seat_and_ready_reaches_the_desk()
        {
            ClientSession.LogIn();
            HallInfo hall = Halls()[1];
            using (ProtocolClient bob = ProtocolClient.LogIn(server, "bob"))
            using (ProtocolClient carol = ProtocolClient.LogIn(server, "carol"))
            {
                bob.JoinHall(hall.HallId);
                // Bob sits at desk 3, seat 4, before the tab is opened, so the tab has to learn of
                // him from the server.
                bob.Sit(hall.HallId, 3, 4);
                bob.Ready(hall.HallId, 3, true);

                HallTabPage tab = ClientSession.OpenHall(hall);
                Control bobsDesk = Desk(tab, 3);
                ClientSession.Until(() => ClientSession.OnUi(() => bobsDesk.Controls["label4"].Text) == "Bob");
                Assert.Equal("0001", DeskStatus(bobsDesk));
                Assert.Equal("", ClientSession.OnUi(() => bobsDesk.Controls["label1"].Text));
                // Two users are listed, frank and bob.
                ClientSession.Until(() => Listed(tab) == 2);

                carol.JoinHall(hall.HallId);
                ClientSession.Until(() => Listed(tab) == 3);
                carol.Sit(hall.HallId, 5, 2);
                Control carolsDesk = Desk(tab, 5);
                // Carol sits at desk 5, seat 2, after the tab is open, so this arrives as an
                // update.
                ClientSession.Until(() => ClientSession.OnUi(() => carolsDesk.Controls["label2"].Text) == "Carol");
                Assert.NotNull(ClientSession.OnUi(() => carolsDesk.Controls["btn2"].Tag));

                carol.Ready(hall.HallId, 5, true);
                // Carol's seat 2 ready gives "0100", while Bob's desk keeps "0001".
                ClientSession.Until(() => DeskStatus(carolsDesk) == "0100");
                Assert.Equal("0001", DeskStatus(bobsDesk));
                ClientSession.CloseHall(tab);
                // Both users left in the hall get a 512 for frank, user 6, once he leaves.
                bob.Next<ResponseLeaveHall>("512", m => m.UserId == 6);
                carol.Next<ResponseLeaveHall>("512", m => m.UserId == 6);
            }
        }
    }
}
