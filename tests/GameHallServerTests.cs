/*
 * Drives a running GameHallServer through ProtocolClient connections, one per logged-in user. Each
 * exchange is checked by waiting with Next for a reply code and a predicate on its fields. Saved
 * effects are read back through the fixture's User and Score helpers, and hall counts through the
 * 537/538 exchange. Tests in this collection share one server and its data, so they measure counts
 * and scores before acting instead of assuming starting values. Each test sits at hall and desk
 * pairs that no other test uses.
 */
using System.Collections.Generic;
using System.Linq;
using EntitySet.Common;
using Protocol.Base;
using Protocol.Chat;
using Protocol.Common;
using Xunit;

namespace PlayCard.Tests
{
    /// <summary>
    /// GameHallServer's jobs, spoken over TCP. Shipped users: alice (1), bob (2), carol (3),
    /// dave (4, kept out of games), eve (5); halls 1 and 4 have 2 seats a desk, 2 and 3 have 4; halls 1, 2 are game 1.
    /// </summary>
    [Collection("GameHallServer")]
    public class GameHallServerTests
    {
        private readonly GameHallServerFixture server;

        public GameHallServerTests(GameHallServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Points per seat: seat 1 gets +20 and seat 2 gets -20, so saved scores of 100 and 100
        /// become 120 and 80; seats 3 and 4 have no player at the two-seat desks these games use.
        /// </summary>
        private static Dictionary<int, int> Points()
        {
            return new Dictionary<int, int> { { 1, 20 }, { 2, -20 }, { 3, 30 }, { 4, 0 } };
        }

        /// <summary>Both players join the hall, sit at seats 1 and 2 and ready: the game starts.</summary>
        private static void StartGame(int hallId, int deskId, ProtocolClient first, ProtocolClient second)
        {
            first.Sit(hallId, deskId, 1);
            second.Sit(hallId, deskId, 2);
            first.Ready(hallId, deskId, true);
            second.Ready(hallId, deskId, true);
            // Waiting until the first player sees the second player's 522 ensures the second ready
            // has reached the server before the caller goes on.
            first.Next<ResponsePrepareStatus>("522", m => m.UserId == second.UserId);
        }

        /// <summary>Alice in halls 1 and 2 (both game 1), Bob in hall 1, Carol in hall 2 to see Alice's score.</summary>
        private static void JoinHallsOfGameOne(ProtocolClient alice, ProtocolClient bob, ProtocolClient carol)
        {
            alice.JoinHall(1);
            alice.JoinHall(2);
            bob.JoinHall(1);
            carol.JoinHall(2);
        }

        private static int Count(ProtocolClient client, int hallId)
        {
            // Asks for every hall's count and picks one hall from the 538 reply; Single throws if
            // that hall is missing or listed twice.
            client.Send(new CommonProtocol { Protocol = "537" });
            return client.Next<ResponseHallCount>("538").HallCount.Single(x => x.HallId == hallId).CurrentCount;
        }

        [Fact]
        public void Login_answers_the_user_and_saves_the_status_a_wrong_password_is_refused_and_closed()
        {
            // The status is read again after the using block, so the test also covers the status
            // saved on disconnect.
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice"))
            {
                Assert.Equal(new object[] { 1, "Alice", 1 }, new object[] { alice.Login.UserId, alice.Login.UserName, alice.Login.ImageIndex });
                Assert.True((bool)server.User("alice").Element("LoginStatus"));
            }
            Assert.False((bool)server.User("alice").Element("LoginStatus"));

            using (ProtocolClient wrong = new ProtocolClient(server))
            {
                // A real login id paired with a password that is not that account's must be
                // refused.
                wrong.Send(new RequestLogin { Protocol = "501", LoginUserId = "bob", Password = "alice123" });
                wrong.Next<CommonProtocol>("502.0");
                // WaitClosed checks that the server closed the socket after sending 502.0.
                Assert.True(wrong.WaitClosed());
            }
        }

        [Fact]
        public void Score_table_lists_the_saved_score_of_each_game()
        {
            using (ProtocolClient dave = ProtocolClient.LogIn(server, "dave"))
            {
                dave.Send(new CommonProtocol { Protocol = "539" });
                // dave plays in no test, so this single saved score is the same on every run.
                GameScoreInfo score = dave.Next<ResponseGameScoreByUser>("540").GameScoreList.Single();
                Assert.Equal(new[] { 2, 60 }, new[] { score.GameId, score.Score });
            }
        }

        [Fact]
        public void Halls_come_with_their_game_names_grouped_by_game_and_with_people_counts()
        {
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice"))
            {
                alice.Send(new CommonProtocol { Protocol = "535" });
                List<HallInfo> halls = alice.Next<ResponseHallList>("536").HallList;
                // Halls are ordered by game and then by hall id; halls 1 and 2 are game 1, so they
                // come first.
                Assert.Equal(new[] { 1, 2, 3, 4 }, halls.Select(h => h.HallId));
                Assert.Equal(new[] { "Landlord", "Landlord", "Bridge", "Bridge" }, halls.Select(h => h.GameName));
                // Only the first two halls are checked in detail: one two-seat hall and one
                // four-seat hall.
                Assert.Equal(new[] { "DeskLayout.Players2.dll", "DeskLayout.Players4.dll" }, halls.Take(2).Select(h => h.HallDll));
                Assert.Equal(new[] { 2, 4 }, halls.Take(2).Select(h => h.AllowPeopleInDeskCount));

                // 543 and 537 both answer with hall counts, as 544 and 538.
                alice.Send(new CommonProtocol { Protocol = "543" });
                Assert.Equal(new[] { 1, 2, 3, 4 }, alice.Next<ResponseHallCount>("544").HallCount.Select(c => c.HallId));
                alice.Send(new CommonProtocol { Protocol = "537" });
                Assert.Equal(4, alice.Next<ResponseHallCount>("538").HallCount.Count);
            }
        }

        [Fact]
        public void Requests_written_together_are_each_answered_and_one_that_comes_in_two_parts_once_whole()
        {
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice", inTwoParts: true))
            {
                // Each of the three requests sent in one write must get its own reply.
                alice.Send(new CommonProtocol { Protocol = "537" }, new CommonProtocol { Protocol = "539" }, new CommonProtocol { Protocol = "535" });
                alice.Next<ResponseHallCount>("538");
                alice.Next<ResponseGameScoreByUser>("540");
                alice.Next<ResponseHallList>("536");
                // A single request split into two writes must be answered once, after both halves
                // arrive; NoMore checks that no extra 536 follows.
                alice.SendInTwoParts(new CommonProtocol { Protocol = "535" });
                alice.Next<ResponseHallList>("536");
                alice.NoMore("536");
            }
        }

        [Fact]
        public void Players_joining_and_leaving_a_hall_at_the_same_time_keep_its_count_and_their_connections()
        {
            List<ProtocolClient> players = new[] { "alice", "bob", "carol", "eve" }.Select(id => ProtocolClient.LogIn(server, id)).ToList();
            try
            {
                int before = Count(players[0], 4);
                // Each client sends 25 join/leave pairs for hall 4 in one batch, 50 requests in
                // all.
                CommonProtocol[] joinsAndLeaves = Enumerable.Range(0, 25).SelectMany(i => new CommonProtocol[]
                {
                    new RequestJoinHall { Protocol = "513", HallId = 4 }, new RequestLeaveHall { Protocol = "511", HallId = 4 }
                }).ToArray();
                // The four batches go out in parallel, so the server handles joins and leaves of
                // one hall from several connections at once.
                System.Threading.Tasks.Parallel.ForEach(players, p => p.Send(joinsAndLeaves));
                foreach (ProtocolClient p in players)
                {
                    for (int i = 0; i < 25; i++)
                    {
                        // One 552 per pair shows every leave was accepted, 100 replies across the
                        // four clients.
                        p.Next<ResponseLeaveHallSuccessfully>("552");
                    }
                }
                // After 100 joins and 100 leaves, the count must be back where it started.
                Assert.Equal(before, Count(players[0], 4));
            }
            finally
            {
                // Disposing in finally closes every connection even when a reply times out.
                players.ForEach(p => p.Dispose());
            }
        }

        [Fact]
        public void Joining_a_hall_lists_its_people_to_the_joiner_and_tells_the_others()
        {
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice"))
            using (ProtocolClient bob = ProtocolClient.LogIn(server, "bob"))
            {
                // Measured first, since the shared server may already count people in hall 3.
                int before = Count(alice, 3);
                alice.JoinHall(3);
                // alice sits before bob joins, so bob's hall list must show her desk, seat and
                // score.
                alice.Sit(3, 5, 2);
                ResponseUserListInHall list = bob.JoinHall(3);

                Assert.Contains(list.UserList, u => u.UserId == 1 && u.UserName == "Alice");
                UserHallInfo seated = list.UserHallList.Single(u => u.UserId == 1);
                // The score shown is the one alice has saved for hall 3's game.
                Assert.Equal(new[] { 5, 2, alice.SavedScore(3) }, new[] { seated.DeskId, seated.DeskPosition, seated.Score });
                // The 514 that alice receives describes bob, the newcomer to hall 3.
                ResponseJoinHall joined = alice.Next<ResponseJoinHall>("514");
                Assert.Equal(new object[] { 2, "Bob", 2, 3 }, new object[] { joined.UserId, joined.UserName, joined.ImageIndex, joined.HallId });
                // Both joins raise the count, +2 in all.
                Assert.Equal(before + 2, Count(alice, 3));
            }
        }

        [Fact]
        public void Leaving_a_hall_answers_552_and_tells_each_other_user_once()
        {
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice"))
            using (ProtocolClient bob = ProtocolClient.LogIn(server, "bob"))
            {
                alice.JoinHall(1);
                // alice is in two halls, so the test can check that bob's leave of hall 1 reaches
                // her only once.
                alice.JoinHall(2);
                bob.JoinHall(1);
                int before = Count(bob, 1);

                bob.Send(new RequestLeaveHall { Protocol = "511", HallId = 1 });

                bob.Next<ResponseLeaveHallSuccessfully>("552", m => m.HallId == 1);
                alice.Next<ResponseLeaveHall>("512", m => m.UserId == 2 && m.HallId == 1);
                // NoMore ensures alice gets no second 512, even though she is in two halls.
                alice.NoMore("512");
                Assert.Equal(before - 1, Count(alice, 1));
            }
        }

        [Fact]
        public void Chat_reaches_the_hall_the_desk_or_the_one_receiver_and_none_if_the_receiver_is_offline()
        {
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice"))
            using (ProtocolClient bob = ProtocolClient.LogIn(server, "bob"))
            using (ProtocolClient carol = ProtocolClient.LogIn(server, "carol"))
            {
                alice.JoinHall(3);
                bob.JoinHall(3);
                carol.JoinHall(3);
                // alice and bob share desk 2 at seats 1 and 3; carol stays standing, so she gets
                // the hall chat but not the desk chat.
                alice.Sit(3, 2, 1);
                bob.Sit(3, 2, 3);

                alice.Send(new HallChatMessage { Protocol = "503", HallId = 3, Message = "hello hall" });
                foreach (ProtocolClient c in new[] { alice, bob, carol })
                {
                    // The sender receives its own hall message too.
                    c.Next<HallChatMessage>("504", m => m.UserName == "Alice" && m.Message == "hello hall" && m.HallId == 3);
                }

                bob.Send(new DeskChatMessage { Protocol = "505", HallId = 3, DeskId = 2, Message = "hello desk" });
                alice.Next<DeskChatMessage>("506", m => m.UserName == "Bob" && m.Message == "hello desk" && m.DeskId == 2);
                // Desk chat also comes back to its sender.
                bob.Next<DeskChatMessage>("506");
                carol.NoMore("506");

                alice.Send(new PersonalChatMessage { Protocol = "541", ReceivedUserId = 3, Message = "hello carol" });
                carol.Next<PersonalChatMessage>("542", m => m.UserName == "Alice" && m.Message == "hello carol");
                // Only the addressed user, id 3, gets a personal message.
                bob.NoMore("542");

                // User 99 has no connection; the 535 that follows, answered with 536, shows the
                // server still serves alice after the undeliverable message.
                alice.Send(new PersonalChatMessage { Protocol = "541", ReceivedUserId = 99, Message = "anyone?" });
                alice.Send(new CommonProtocol { Protocol = "535" });
                alice.Next<ResponseHallList>("536");
            }
        }

        [Fact]
        public void Sitting_down_tells_the_hall_a_taken_seat_gets_516_and_keeps_other_halls_free_another_hall_546()
        {
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice"))
            using (ProtocolClient bob = ProtocolClient.LogIn(server, "bob"))
            {
                alice.JoinHall(1);
                bob.JoinHall(1);
                alice.Sit(1, 3, 2);
                // Everyone in the hall, bob included, is told of the new seat with 518.
                bob.Next<JoinDesk>("518", m => m.UserId == 1 && m.HallId == 1 && m.DeskId == 3 && m.DeskPosition == 2);

                bob.Send(new JoinDesk { Protocol = "515", HallId = 1, DeskId = 3, DeskPosition = 2 });
                // A seat already taken answers 516 with the hall id.
                bob.Next<JoinDeskFail>("516", m => m.HallId == 1);
                // After the refusal, bob can still join hall 2 and sit there.
                bob.JoinHall(2);
                bob.Sit(2, 2, 1);

                alice.JoinHall(2);
                // Desk 1, seat 1 of hall 2 is free, but alice is already seated in hall 1, so the
                // request is refused with 546.
                alice.Send(new JoinDesk { Protocol = "515", HallId = 2, DeskId = 1, DeskPosition = 1 });
                alice.Next<JoinDeskFail>("546", m => m.HallId == 2);
            }
        }

        [Fact]
        public void Leaving_a_desk_tells_the_hall_and_frees_the_seat()
        {
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice"))
            using (ProtocolClient bob = ProtocolClient.LogIn(server, "bob"))
            {
                alice.JoinHall(1);
                bob.JoinHall(1);
                alice.Sit(1, 4, 2);

                // The LeaveDesk request carries the user id as well as the hall and desk.
                alice.Send(new LeaveDesk { Protocol = "519", UserId = 1, HallId = 1, DeskId = 4 });

                // The user who left also receives the 520.
                alice.Next<LeaveDesk>("520", m => m.UserId == 1 && m.DeskId == 4);
                bob.Next<LeaveDesk>("520", m => m.UserId == 1 && m.DeskId == 4 && m.HallId == 1);
                // bob can sit in seat 2, which shows the seat was freed.
                bob.Sit(1, 4, 2);
            }
        }

        [Fact]
        public void Ready_is_told_to_the_hall_and_a_full_ready_desk_plays_so_ready_sit_and_leave_hall_are_refused()
        {
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice"))
            using (ProtocolClient bob = ProtocolClient.LogIn(server, "bob"))
            {
                alice.JoinHall(1);
                bob.JoinHall(1);
                alice.Sit(1, 5, 1);
                bob.Sit(1, 5, 2);
                alice.Ready(1, 5, true);
                // Each ready change is broadcast as 522 with the flag.
                bob.Next<ResponsePrepareStatus>("522", m => m.UserId == 1 && m.DeskId == 5 && m.IsPrepareOK);
                // Ready can be withdrawn and given again before the game starts.
                alice.Ready(1, 5, false);
                alice.Ready(1, 5, true);
                // Both seats of this two-seat desk are now ready, so the game is running.
                bob.Ready(1, 5, true);

                // During a game, clearing ready is refused with 554, sitting elsewhere with 546,
                // and leaving the hall with 550.
                alice.Send(new RequestPrepareStatus { Protocol = "521", HallId = 1, DeskId = 5, IsPrepareOK = false });
                alice.Next<ResponsePrepareStatusFail>("554", m => m.HallId == 1);
                alice.Send(new JoinDesk { Protocol = "515", HallId = 1, DeskId = 6, DeskPosition = 1 });
                alice.Next<JoinDeskFail>("546", m => m.HallId == 1);
                alice.Send(new RequestLeaveHall { Protocol = "511", HallId = 1 });
                alice.Next<ResponseLeaveHallFail>("550", m => m.HallId == 1);
            }
        }

        [Fact]
        public void Game_over_adds_and_saves_each_seats_points_and_tells_the_hall_and_the_players_other_halls()
        {
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice"))
            using (ProtocolClient bob = ProtocolClient.LogIn(server, "bob"))
            using (ProtocolClient carol = ProtocolClient.LogIn(server, "carol"))
            {
                JoinHallsOfGameOne(alice, bob, carol);
                // Scores are read before the game, since other tests change them in the shared
                // data.
                int aliceScore = alice.SavedScore(1), bobScore = bob.SavedScore(1);
                StartGame(1, 6, alice, bob);

                alice.Send(new GameOver { Protocol = "529", HallId = 1, DeskId = 6, ScoreList = Points() });

                GameOver result = bob.Next<GameOver>("530", m => m.HallId == 1 && m.DeskId == 6);
                // ScoreList in the reply holds each seat's new total, not the points added.
                Assert.Equal(new[] { aliceScore + 20, bobScore - 20 }, new[] { result.ScoreList[1], result.ScoreList[2] });
                alice.Next<GameOver>("530");
                Assert.Equal(new int?[] { aliceScore + 20, bobScore - 20 }, new[] { server.Score(1, 1), server.Score(2, 1) });
                // carol sits in hall 2, which plays the same game, so she gets alice's new score
                // as 532.
                carol.Next<ResponseUserScore>("532", m => m.HallId == 2 && m.UserId == 1 && m.Score == aliceScore + 20);
                // alice can ready again at desk 6, so the finished game no longer blocks her.
                alice.Ready(1, 6, true);
            }
        }

        [Fact]
        public void A_hall_joined_after_a_game_takes_the_saved_score_and_its_next_game_adds_to_it()
        {
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice"))
            using (ProtocolClient bob = ProtocolClient.LogIn(server, "bob"))
            using (ProtocolClient carol = ProtocolClient.LogIn(server, "carol"))
            {
                alice.JoinHall(1);
                bob.JoinHall(1);
                // Taking this first 514 now keeps the later wait for bob's rejoin from matching
                // it.
                alice.Next<ResponseJoinHall>("514", m => m.UserId == 2);
                carol.JoinHall(2);
                StartGame(1, 8, alice, bob);
                alice.Send(new GameOver { Protocol = "529", HallId = 1, DeskId = 8, ScoreList = Points() });
                bob.Next<GameOver>("530");
                int aliceScore = alice.SavedScore(1), bobScore = bob.SavedScore(1);

                // Joining hall 2 after the game reports the new saved score, both in alice's hall
                // list and in carol's 514.
                Assert.Equal(aliceScore, alice.JoinHall(2).UserHallList.Single(u => u.UserId == 1).Score);
                Assert.Equal(aliceScore, carol.Next<ResponseJoinHall>("514", m => m.UserId == 1).Score);
                // bob leaves and rejoins hall 1, so his score in the hall is loaded again from the
                // saved one.
                bob.Send(new RequestLeaveHall { Protocol = "511", HallId = 1 });
                bob.Next<ResponseLeaveHallSuccessfully>("552");
                Assert.Equal(bobScore, bob.JoinHall(1).UserHallList.Single(u => u.UserId == 2).Score);
                Assert.Equal(bobScore, alice.Next<ResponseJoinHall>("514", m => m.UserId == 2 && m.HallId == 1).Score);

                StartGame(1, 9, alice, bob);
                alice.Send(new GameOver { Protocol = "529", HallId = 1, DeskId = 9, ScoreList = Points() });
                bob.Next<GameOver>("530");
                // The second game adds to the reloaded scores: a saved 120 at seat 1 becomes 140.
                Assert.Equal(new int?[] { aliceScore + 20, bobScore - 20 }, new[] { server.Score(1, 1), server.Score(2, 1) });
            }
        }

        [Fact]
        public void Leaving_a_desk_during_a_game_costs_60_points_saved_sent_and_kept_for_the_next_game()
        {
            using (ProtocolClient alice = ProtocolClient.LogIn(server, "alice"))
            using (ProtocolClient bob = ProtocolClient.LogIn(server, "bob"))
            using (ProtocolClient carol = ProtocolClient.LogIn(server, "carol"))
            {
                JoinHallsOfGameOne(alice, bob, carol);
                int aliceScore = alice.SavedScore(1);
                StartGame(1, 7, alice, bob);

                // Leaving during a game answers 520.1 rather than 520, and carries the lowered
                // score.
                alice.Send(new LeaveDesk { Protocol = "519", UserId = 1, HallId = 1, DeskId = 7 });

                // Example: a saved score of 100 becomes 40.
                bob.Next<ForceLeaveDesk>("520.1", m => m.UserId == 1 && m.HallId == 1 && m.DeskId == 7 && m.Score == aliceScore - 60);
                alice.Next<ForceLeaveDesk>("520.1");
                Assert.Equal(aliceScore - 60, server.Score(1, 1));
                // The penalty also reaches carol in hall 2 as 532.
                carol.Next<ResponseUserScore>("532", m => m.HallId == 2 && m.UserId == 1 && m.Score == aliceScore - 60);

                // alice takes her seat back, and the next game starts from the lowered score: 100
                // drops to 40, then rises to 60.
                alice.Sit(1, 7, 1);
                alice.Ready(1, 7, true);
                bob.Ready(1, 7, true);
                alice.Send(new GameOver { Protocol = "529", HallId = 1, DeskId = 7, ScoreList = Points() });
                bob.Next<GameOver>("530");
                Assert.Equal(aliceScore - 60 + 20, server.Score(1, 1));
            }
        }

        [Fact]
        public void Disconnecting_during_a_game_tells_each_hall_lowers_the_counts_costs_60_and_frees_only_that_desk()
        {
            using (ProtocolClient bob = ProtocolClient.LogIn(server, "bob"))
            using (ProtocolClient carol = ProtocolClient.LogIn(server, "carol"))
            using (ProtocolClient eve = ProtocolClient.LogIn(server, "eve"))
            {
                // alice is created outside the using blocks, so the test can drop her connection
                // partway through.
                ProtocolClient alice = ProtocolClient.LogIn(server, "alice");
                alice.JoinHall(1);
                alice.JoinHall(2);
                bob.JoinHall(1);
                eve.JoinHall(2);
                carol.JoinHall(4);
                eve.JoinHall(4);
                // carol and eve play at desk 2 of hall 4, so the test can show that alice's
                // disconnect frees only her own desk 2 in hall 1.
                StartGame(4, 2, carol, eve);
                StartGame(1, 2, alice, bob);
                // The counts come from eve, who stays connected.
                int aliceScore = alice.SavedScore(1), hall1 = Count(eve, 1), hall2 = Count(eve, 2);

                // Disposing closes alice's connection without any leave request.
                alice.Dispose();

                // bob, at the same desk, gets 510 with alice's seat; eve gets one for hall 2.
                bob.Next<ResponseDisconnect>("510", m => m.UserId == 1 && m.HallId == 1 && m.DeskId == 2 && m.DeskPosition == 1);
                eve.Next<ResponseDisconnect>("510", m => m.UserId == 1 && m.HallId == 2);
                // Each hall alice was in drops by one.
                Assert.Equal(new[] { hall1 - 1, hall2 - 1 }, new[] { Count(eve, 1), Count(eve, 2) });
                Assert.Equal(aliceScore - 60, server.Score(1, 1));
                // bob can ready again, so desk 2 of hall 1 is no longer in a game.
                bob.Ready(1, 2, true);
                // Desk 2 of hall 4, with the same desk id, still refuses un-readying with 554, so
                // its game goes on.
                carol.Send(new RequestPrepareStatus { Protocol = "521", HallId = 4, DeskId = 2, IsPrepareOK = false });
                carol.Next<ResponsePrepareStatusFail>("554", m => m.HallId == 4);
            }
        }
    }
}
