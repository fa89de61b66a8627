/*
 * Runs a lobby server for multiplayer games: a background thread accepts socket clients, and each
 * client raises events that the handlers here answer by updating shared in-memory tables and
 * sending numbered protocol messages back. A client must log in through OnConnected before it is
 * added to the client table, which the other handlers use to find the connection for a user id.
 * Joining a hall adds a user-and-hall row; joining a desk fills that row's desk fields; readiness
 * and game-over events change scores and playing flags. Hall lists and score changes are also
 * written through DBAction, while hall head counts are kept only in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DB.LINQ;
using EntitySet.Common;
using Communication.Server;
using Protocol.Base;
using Protocol.Chat;
using EntitySet.Server;
using Protocol.Common;

namespace GameHallServer
{
    class MainThread
    {
        /// <summary>
        /// Holds only clients that logged in; handlers map a user id to its connection with Single,
        /// so each user id is expected here at most once.
        /// </summary>
        private List<Client> clientTable;
        /// <summary>
        /// One row per user per hall joined, so a user in two halls has two rows; DeskId and
        /// DeskPosition are 0 while the user is not seated.
        /// </summary>
        private List<ServerUserHallInfo> userHallTable;
        /// <summary>
        /// Loaded once at construction and never reloaded, so hall settings such as GameId and
        /// AllowPeopleInDeskCount stay as they were at startup.
        /// </summary>
        private List<HallInfo> hallTable;
        /// <summary>
        /// CurrentCount is kept only in memory: it goes up in OnJoinHall and down in OnLeaveHall
        /// and OnDisconnected.
        /// </summary>
        private List<HallCountInfo> hallCountTable;
        private Thread serverThread;

        public MainThread()
        {
            clientTable = new List<Client>();
            userHallTable = new List<ServerUserHallInfo>();

            // The tables are filled before the listener thread starts, so no handler can run
            // against empty hall data.
            hallTable = DBAction.GetHallList();
            hallCountTable = DBAction.GetHallCountList();
            serverThread = new Thread(new ThreadStart(startListen));
            serverThread.Start();
            AddLog("Socket Server Started");
        }

        // 启用Listener, 并接受Client连接
        public void startListen()
        {
            try
            {

                // Runs on serverThread, so the blocking accept loop below does not hold up the
                // constructor.
                ListenerHelper.Instance().StartListener();
                while (true)
                {
                    //一个连接出错只影响该连接，继续接受其它连接
                    try
                    {
                        // AcceptClient blocks until a connection arrives; every handler is
                        // attached before ReadStream so that no event raised by the first message
                        // is missed.
                        Client client = new Client(ListenerHelper.Instance().AcceptClient());

                        client.Connected += OnConnected;
                        client.Disconnected += OnDisconnected;
                        client.MessageReceived += OnMessageReceived;
                        client.JoinHallEvent += OnJoinHall;
                        client.LeaveHallEvent += OnLeaveHall;
                        client.JoinDeskEvent += OnJoinDesk;
                        client.LeaveDeskEvent += OnLeaveDesk;
                        client.SomeoneIsOKEvent += OnSomeoneIsOK;
                        client.GameOverEvent += OnGameOver;
                        client.RequestHallListEvent += OnRequestHallList;
                        client.RequestHallCountEvent += OnRequestHallCount;
                        client.RequestGameScoreEvent += OnRequestGameScore;
                        client.RequestHallCountFirstTimeEvent += OnRequestHallCountFirstTime;
                        client.ReadStream();
                    }
                    catch (System.Exception ex)
                    {
                        // Logging and looping again keeps one failed accept or setup from stopping
                        // the server.
                        AddLog("Error: " + ex.Message);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Reached only if starting the listener fails, since the inner catch absorbs
                // per-client errors; the listener is then stopped and the thread ends.
                AddLog("Error: " + ex.Message);
                ListenerHelper.Instance().StopListener();
            }
        }

        // 连接处理
        public void OnConnected(object sender, LoginEventArgs e)
        {

            Client CurrentClient = (Client)sender;
            // Returns null when the id and password do not match, which leads to the 502.0 branch.
            UserInfo user = DBAction.LoginUser(e.LoginUserId, e.Password);
            if (user != null)
            {
                //设置登录成功后的参数
                CurrentClient.UserId = user.UserId;
                CurrentClient.UserName = user.UserName;
                CurrentClient.ImageIndex = user.ImageIndex;
                // The identity fields are set before ContinueReading so later messages from this
                // client carry a user id and name.
                CurrentClient.LoginStatus = true;
                CurrentClient.ContinueReading();
                // 通知注册成功
                ResponseLoginSuccessfully response = new ResponseLoginSuccessfully()
                {
                    Protocol = "502.1",
                    UserId = user.UserId,
                    UserName = user.UserName,
                    ImageIndex = user.ImageIndex
                };
                CurrentClient.Send(response);
                //更新玩家登录状态
                DBAction.UpdateStatus(CurrentClient.UserId, true);
                // The client is added only after the 502.1 reply and the status update, and only
                // on success, so a rejected client never appears in clientTable.
                clientTable.Add(CurrentClient);

                AddLog("Client Connected:" + CurrentClient.UserName);

            }
            else
            {
                CommonProtocol m1 = new CommonProtocol()
                {
                    Protocol = "502.0"
                };

                CurrentClient.Send(m1);
                // A failed login closes the connection right after the 502.0 reply; the client was
                // never added to any table.
                CurrentClient.Close();
            }


        }
        //断开连接处理
        public void OnDisconnected(object sender, EventArgs e)
        {
            Client temp = (Client)sender;
            Client client = null;
            DBAction.UpdateStatus(temp.UserId, false);
            // The client is removed before the broadcasts below, which is why the 510 loop uses
            // SingleOrDefault and skips users with no connection.
            clientTable.Remove(temp);
            //掉线后，如果在对局中，则扣分
            if (temp.IsPlaying)
            {
                // The playing penalty uses the score from the row of the hall the user is seated
                // in; for example a stored 200 becomes 140 in the database.
                var findUser = userHallTable.Single(x => x.UserId == temp.UserId && x.HallId == temp.SeatingHallId);
                int gameId = hallTable.Single(x => x.HallId == temp.SeatingHallId).GameId;
                int score = findUser.Score - 60;
                DBAction.UpdateScore(temp.UserId, gameId, score);
                // Other players at the same desk are found by hall and desk id; their ready flag
                // and playing flag are cleared so the game at that desk stops.
                var usersInDesk = userHallTable.Where(x => x.HallId == findUser.HallId && x.DeskId == findUser.DeskId && x.UserId != findUser.UserId);
                foreach (var user in usersInDesk)
                {

                    user.IsPrepareOK = false;
                    client = clientTable.Single(x => x.UserId == user.UserId);
                    client.IsPlaying = false;
                }
            }

            //通知同厅所有成员：成员退出
            var users = userHallTable.Where(x => x.UserId == temp.UserId);


            foreach (var u in users)
            {

                ResponseDisconnect res = new ResponseDisconnect()
                {
                    Protocol = "510",
                    UserId = temp.UserId,
                    HallId = u.HallId,
                    DeskId = u.DeskId,
                    DeskPosition = u.DeskPosition
                };
                // Every user listed in that hall gets 510, including those at other desks, so all
                // clients can clear the seat shown.
                var hallUsers = userHallTable.Where(x => x.HallId == u.HallId);
                foreach (var user in hallUsers)
                {
                    client = clientTable.SingleOrDefault(x => x.UserId == user.UserId);
                    if (client != null)
                    {
                        Console.WriteLine("Send 510 to " + client.UserName + " in " + res.HallId);
                        client.Send(res);
                    }
                }

                //同厅人数减1
                var hallCount = hallCountTable.Single(x => x.HallId == u.HallId);
                hallCount.CurrentCount--;
            }
            //在HallUserTabe中删除记录
            userHallTable.RemoveAll(x => x.UserId == temp.UserId);
            AddLog("Client Disconnected:" + temp.UserName);

        }

        //接收Client信息处理
        public void OnMessageReceived(object sender, ChatMessageEventArgs e)
        {
            Client CurrentClient = (Client)sender;
            AddLog(CurrentClient.UserName + " :" + e.Message);
            IEnumerable<ServerUserHallInfo> users = null;
            ChatMessage message = null;
            Client client = null;

            //桌内聊天
            if (e.GetType() == typeof(DeskChatMessageEventArgs))
            {
                DeskChatMessageEventArgs ev = (DeskChatMessageEventArgs)e;

                DeskChatMessage res = new DeskChatMessage()
                {
                    Protocol = "506",
                    UserName = CurrentClient.UserName,
                    Message = e.Message,
                    HallId = ev.HallId,
                    DeskId = ev.DeskId
                };
                message = res;

                //查看该成员所在的大厅
                users = userHallTable.Where(user => user.HallId == ev.HallId && user.DeskId == ev.DeskId);

                //得到各成员客户连接
                foreach (var user in users)
                {
                    client = clientTable.Single(x => x.UserId == user.UserId);
                    client.Send(message);
                }

            }

            //大厅聊天
            else if (e.GetType() == typeof(HallChatMessageEventArgs))
            {

                HallChatMessageEventArgs ev = (HallChatMessageEventArgs)e;

                HallChatMessage res = new HallChatMessage()
                {
                    Protocol = "504",
                    UserName = CurrentClient.UserName,
                    Message = e.Message,
                    HallId = ev.HallId
                };
                message = res;

                //查看该成员所在的大厅
                users = userHallTable.Where(user => user.HallId == ev.HallId);

                //得到各成员客户连接
                foreach (var user in users)
                {
                    client = clientTable.Single(x => x.UserId == user.UserId);
                    client.Send(message);
                }

            }

            //个人聊天
            else if (e.GetType() == typeof(PersonalChatMessageEventArgs))
            {
                PersonalChatMessageEventArgs ev = (PersonalChatMessageEventArgs)e;

                PersonalChatMessage res = new PersonalChatMessage()
                {
                    Protocol = "542",
                    UserName = CurrentClient.UserName,
                    Message = e.Message,
                    ReceivedUserId = ev.ReceivedUserId
                };
                message = res;

                //收信人不在线则不发送
                client = clientTable.SingleOrDefault(x => x.UserId == ev.ReceivedUserId);
                if (client != null)
                {
                    client.Send(message);
                }

            }
        }
        // 状态处理：准备好了
        public void OnSomeoneIsOK(object sender, SomeonePrepareEvent e)
        {
            Client temp = (Client)sender;

            // A player already in a game cannot change ready state and gets 554 instead.
            if(temp.IsPlaying)
            {
                ResponsePrepareStatusFail fail = new ResponsePrepareStatusFail()
                {
                    Protocol = "554",
                    HallId = e.HallId
                };
                temp.Send(fail);
            }
            else
            {
                Client client = null;
                // Assumes the user has joined this hall; the ready flag is set before the queries
                // below run, so the count includes this change.
                var user = userHallTable.Single(x => x.UserId == temp.UserId && x.HallId == e.HallId);
                user.IsPrepareOK = e.IsPrepareOK;
                var users = userHallTable.Where(x => x.HallId == e.HallId);
                ResponsePrepareStatus response = new ResponsePrepareStatus()
                {
                    Protocol = "522",
                    UserId = temp.UserId,
                    DeskId = e.DeskId,
                    HallId=e.HallId,
                    IsPrepareOK = e.IsPrepareOK
                };

                // The ready state goes to the whole hall, not only to the desk, so every client
                // can show it.
                foreach (var u in users)
                {

                    client = clientTable.Single(x => x.UserId == u.UserId);
                    client.Send(response);
                }
                //同一桌的开始
                var usersInDesk = users.Where(x => x.DeskId == e.DeskId && x.IsPrepareOK);
                int requirePeople = hallTable.Single(x => x.HallId == e.HallId).AllowPeopleInDeskCount;
                // The game starts only when the ready count at the desk equals the hall's seat
                // count exactly; with a count of 4, the fourth player marking ready sets IsPlaying
                // on all four.
                if (usersInDesk.Count() == requirePeople)
                {
                    foreach (var u in usersInDesk)
                    {
                        client = clientTable.Single(x => x.UserId == u.UserId);
                        client.IsPlaying = true;
                    }
                }
            }
        }
        // 通知该Hall中人员：有人进入
        public void OnJoinHall(object sender, JoinHallEventArgs e)
        {
            Client temp = (Client)sender;
            //该厅游戏在数据文件中的得分（客户端送来的是登录时的得分）
            int gameId = hallTable.Single(x => x.HallId == e.HallId).GameId;
            // The score comes from the database for this hall's game, not from the client; with no
            // record, SingleOrDefault gives 0.
            e.Score = DBAction.GetScoreListByUser(temp.UserId).Where(x => x.GameId == gameId).Select(x => x.Score).SingleOrDefault();
            // The row is added before building userList, so the joining user appears in the list
            // sent back in 508.
            userHallTable.Add(new ServerUserHallInfo() { UserId = temp.UserId, HallId = e.HallId, Score = e.Score });
            //回应该User：成功进入该大厅，通知已在该厅的成员，有新人进入
            ResponseJoinHall response = new ResponseJoinHall()
            {
                Protocol = "514",
                HallId = e.HallId,
                Score = e.Score,
                UserId = temp.UserId,
                UserName = temp.UserName,
                ImageIndex = temp.ImageIndex
            };

            // This query is lazy and runs twice, in the foreach and in ToList; both runs see the
            // same rows because nothing changes the table in between.
            var userList =  from user in userHallTable
                            where user.HallId == e.HallId
                            select new UserHallInfo{ UserId=user.UserId,Score=user.Score,
                                                              DeskId=user.DeskId,DeskPosition=user.DeskPosition,
                                                              IsPrepareOK=user.IsPrepareOK};

            //创建一个新的UserInfo来向客户端传递信息
            List<UserInfo> tempUserTable = new List<UserInfo>();
            Client client=null;
            foreach (UserHallInfo user in userList)
            {
                client = clientTable.Single(x => x.UserId == user.UserId);
                tempUserTable.Add(new UserInfo() { UserId = client.UserId, UserName = client.UserName, ImageIndex = client.ImageIndex  });
                // Existing members get 514 about the newcomer, while the newcomer gets the whole
                // list in 508 instead.
                if(client.UserId!=temp.UserId)// 通知已在该厅的成员，除自己之外
                {
                    client.Send(response);
                }
            }

            ResponseUserListInHall res = new ResponseUserListInHall()
            {
                Protocol = "508",
                HallId = e.HallId,
                UserList = tempUserTable,
                UserHallList=userList.ToList()
            };
            temp.Send(res);

            //同厅人数加1
            HallCountInfo hi = hallCountTable.Single(x => x.HallId == e.HallId);
            hi.CurrentCount += 1;
            AddLog(
                   temp.UserName + " join Hall: " + e.HallId);
        }

        // 通知该Hall中人员：有人退出
        public void OnLeaveHall(object sender, LeaveHallEventArgs e)
        {
            Client temp = (Client)sender;

            // Leaving is refused with 550 only when the user is playing in this very hall; leaving
            // another joined hall is allowed during a game.
            if (temp.SeatingHallId == e.HallId && temp.IsPlaying)
            {
                ResponseLeaveHallFail fail = new ResponseLeaveHallFail()
                {
                    Protocol = "550",
                    HallId = e.HallId
                };
                temp.Send(fail);
            }
            else
            {
                ResponseLeaveHallSuccessfully success = new ResponseLeaveHallSuccessfully()
                {
                    Protocol = "552",
                    HallId = e.HallId
                };
                temp.Send(success);
                if (temp.SeatingHallId == e.HallId && !temp.IsPlaying)
                {
                    // SeatingHallId is cleared only when it points to the hall being left, which
                    // frees the user to sit in another hall.
                    temp.SeatingHallId = 0;
                }
                // Only this hall's row is removed; rows for the user's other halls stay.
                userHallTable.RemoveAll(x => x.UserId == temp.UserId && x.HallId == e.HallId);

                ResponseLeaveHall response = new ResponseLeaveHall()
                {
                    Protocol = "512",
                    UserId = temp.UserId,
                    HallId = e.HallId
                };
                Client client = null;
                // 512 goes to each distinct user still in any hall, not only members of the hall
                // being left; Distinct keeps users with several rows from getting it twice.
                foreach (int userId in userHallTable.Select(x => x.UserId).Distinct())
                {
                    client = clientTable.Single(x => x.UserId == userId);
                    client.Send(response);
                }

                //同厅人数减1
                HallCountInfo hi = hallCountTable.Single(x => x.HallId == e.HallId);
                hi.CurrentCount -= 1;
                AddLog(
                    temp.UserName + " leave Hall: " + response.HallId);
            }

        }
        // 通知该Hall中人员：有人入座XXX桌XXX位
        public void OnJoinDesk(object sender, JoinDeskEventArgs e)
        {
            Client temp = (Client)sender;

            // 546 means the user is playing or already seated in another hall; 516 below means the
            // chosen seat is taken.
            if (temp.IsPlaying)
            {
                JoinDeskFail fail = new JoinDeskFail()
                {
                    Protocol = "546",
                    HallId = e.HallId
                };
                temp.Send(fail);
            }
            else
            {
                // The old value is saved so it can be restored if the seat turns out to be taken.
                int seatingHallId = temp.SeatingHallId;
                // A SeatingHallId of 0 means not seated anywhere, so the user may sit in any hall;
                // once seated, new seats are allowed only in the same hall.
                if (temp.SeatingHallId == 0)
                {
                    temp.SeatingHallId = e.HallId;
                }
                else if (temp.SeatingHallId == e.HallId)
                {
                    temp.SeatingHallId = e.HallId;
                }
                else
                {
                    JoinDeskFail fail = new JoinDeskFail()
                    {
                        Protocol = "546",
                        HallId = e.HallId
                    };
                    temp.Send(fail);
                    return;
                }


                // SingleOrDefault assumes at most one row per seat; any row already on that hall,
                // desk and position counts as taken, even the user's own.
                var seatHasTaken = userHallTable.SingleOrDefault(x => x.HallId == e.HallId && x.DeskId == e.DeskId && x.DeskPosition == e.DeskPosition);
                if (seatHasTaken != null)
                {
                    JoinDeskFail fail = new JoinDeskFail()
                    {
                        Protocol = "516",
                        HallId = e.HallId
                    };
                    temp.Send(fail);
                    // Undoes the SeatingHallId change so a refused seat does not tie the user to
                    // this hall.
                    temp.SeatingHallId = seatingHallId;
                }
                else
                {
                    // Requires the user to have joined the hall; the old desk is logged before the
                    // row is changed so moving from one desk to another is visible.
                    var findUser = userHallTable.Single(x => x.UserId == temp.UserId && x.HallId == e.HallId);
                    AddLog(
                    temp.UserName + " left Desk: " + findUser.DeskId + " Position: " + findUser.DeskPosition);

                    findUser.DeskId = e.DeskId;
                    findUser.DeskPosition = e.DeskPosition;
                    // Taking a new seat always clears the ready flag, so the user must mark ready
                    // again at the new desk.
                    findUser.IsPrepareOK = false;

                    AddLog(
                    temp.UserName + " join Desk: " + findUser.DeskId + " Position: " + findUser.DeskPosition);

                    JoinDesk response = new JoinDesk()
                    {
                        Protocol = "518",
                        UserId = temp.UserId,
                        HallId = e.HallId,
                        DeskId = e.DeskId,
                        DeskPosition = e.DeskPosition
                    };

                    // The 518 message goes to the whole hall, the mover included, so all clients
                    // move the seat.
                    var hallUsers = userHallTable.Where(user => user.HallId == e.HallId);
                    Client client = null;
                    foreach (ServerUserHallInfo user in hallUsers)
                    {
                        client = clientTable.Single(x => x.UserId == user.UserId);
                        client.Send(response);
                    }
                }
            }
        }

        // 通知该Hall中人员：有人退出XXX桌XXX位
        public void OnLeaveDesk(object sender, LeaveDeskEventArgs e)
        {
            Client temp = (Client)sender;
            Client client = null;
            // A lazy query over the hall's rows; it is run again in each loop below.
            var users = userHallTable.Where(user => user.HallId == e.HallId);
            // Assumes the user joined this hall.
            var findUser = users.Single(x => x.UserId == temp.UserId);
            //对局中离座则扣分
            if (temp.IsPlaying)
            {



                int gameId = hallTable.Single(x => x.HallId == e.HallId).GameId;
                // The penalty of 60 is applied to the in-memory row and to the database; for
                // example a score of 200 becomes 140.
                int score = findUser.Score - 60;
                findUser.Score = score;
                DBAction.UpdateScore(temp.UserId, gameId, score);
                ForceLeaveDesk res = new ForceLeaveDesk()
                {
                    Protocol = "520.1",
                    UserId = temp.UserId,
                    DeskId = e.DeskId,
                    HallId = e.HallId,
                    Score = score
                };


                //State 0 通知他人
                foreach (var user in users)
                {
                    client = clientTable.Single(x => x.UserId == user.UserId);
                    // Only players at the same desk have their ready and playing flags cleared,
                    // which ends their game; everyone in the hall still gets 520.1 with the new
                    // score.
                    if (user.DeskId == e.DeskId)
                    {
                        user.IsPrepareOK = false;
                        client.IsPlaying = false;
                    }
                    client.Send(res);
                }
                //通知所有的人，有用户数值的变化
                var haveTheUsers = userHallTable.Where(user => user.UserId == temp.UserId && user.HallId != e.HallId)
                    .Join(hallTable,
                                user=>user.HallId,
                                hall=>hall.HallId,
                                (user,hall)=>new {user,hall})
                          .Where(x => x.hall.GameId == gameId)
                    .Select(hallP => hallP.user.HallId).ToArray();

                ResponseUserScore responseUserScore = new ResponseUserScore()
                {
                    Protocol = "532",
                    UserId = temp.UserId,
                    Score = score
                };
                // One message object is reused, with HallId set per hall before sending; each
                // matching row for the user in that hall is given the new score.
                foreach (var id in haveTheUsers)
                {
                    responseUserScore.HallId = id;
                    var users2 = userHallTable.Where(x => x.HallId == id);
                    foreach (var u in users2)
                    {
                        if (u.UserId == responseUserScore.UserId)
                        {
                            u.Score = responseUserScore.Score;
                        }
                        client = clientTable.Single(x => x.UserId == u.UserId);
                        client.Send(responseUserScore);
                    }

                }


            }
            else
            {

                LeaveDesk response = new LeaveDesk()
                {
                    Protocol = "520",
                    UserId = temp.UserId,
                    DeskId = e.DeskId,
                    HallId = e.HallId
                };



                //State 0 通知他人
                foreach (var user in users)
                {
                    client = clientTable.Single(x => x.UserId == user.UserId);

                    client.Send(response);

                }
            }

            // These resets run in both branches, so after leaving the user is unseated, not ready
            // and free to sit in any hall.
            findUser.IsPrepareOK = false;
            findUser.DeskId = 0;
            findUser.DeskPosition = 0;
            temp.SeatingHallId = 0;
            AddLog(temp.UserName + " leave Desk: " + e.DeskId);


        }
        //通知该桌人，整局对局结束
        private void OnGameOver(object sender, GameOverEventArgs e)
        {
            Client client = (Client)sender;
            Client c = null;//客户

            // Single assumes the hall id exists in hallTable.
            int gameId = hallTable.Where(x => x.HallId == e.HallId).Single().GameId;//游戏编号
            // The incoming dictionary is keyed by 1-based position in desk order; its values start
            // as score changes and are replaced with new totals below.
            Dictionary<int, int> scoreList = e.ScoreList;//新分数列表

            //根据该桌号，找出找本桌玩家的桌内位置
            IEnumerable<ServerUserHallInfo> users = userHallTable.Where(user => user.HallId == e.HallId);
            // Sorting by DeskPosition lines up the players with the dictionary keys: the lowest
            // seat number takes key 1, the next takes key 2, and so on.
            var usersInDesk = (from user in users
                               where user.DeskId == e.DeskId
                               orderby user.DeskPosition ascending
                               select user);

            // Count and ElementAt run the query again each time, which works because only Score
            // and flags change, not HallId, DeskId or DeskPosition.
            for (int i = 0; i < usersInDesk.Count(); i++)
            {
                // For example, with a stored score of 100 and scoreList[1] of 10, the total
                // becomes 110 and scoreList[1] is set to 110.
                ServerUserHallInfo user = usersInDesk.ElementAt(i);
                //将数据文件中的用户数值，累加一个该局对局得分
                user.Score += scoreList[i + 1];
                //将该本局数据传送给本局游戏计分服务器客户
                scoreList[i + 1] = user.Score;

                user.IsPrepareOK = false;
                c = clientTable.Single(x => x.UserId == user.UserId);
                c.IsPlaying = false;
                //持久化保存
                DBAction.UpdateScore(user.UserId, gameId, user.Score);
                //通知所有的人，有用户数值的变化
                var haveTheUsers = (from u in userHallTable
                                    where u.UserId == user.UserId && u.HallId != user.HallId
                                    join hall in hallTable on u.HallId equals hall.HallId
                                    where hall.GameId == gameId
                                    select u.HallId).ToArray();

                ResponseUserScore responseUserScore = new ResponseUserScore()
                {
                    Protocol = "532",
                    UserId = user.UserId,
                    Score = user.Score
                };
                // Each listed hall receives 532 with the shared message, whose HallId is reset for
                // each hall, and the user's row there gets the new score.
                foreach (var id in haveTheUsers)
                {
                    responseUserScore.HallId = id;
                    IEnumerable<ServerUserHallInfo> u2 = from u in userHallTable
                                                   where u.HallId == id
                                                   select u;
                    foreach (var u in u2)
                    {
                        if (u.UserId == responseUserScore.UserId)
                        {
                            u.Score = responseUserScore.Score;
                        }
                        c = clientTable.Single(x => x.UserId == u.UserId);
                        c.Send(responseUserScore);
                    }

                }


            }



            //向同厅所有玩家发送该局对局游戏的结果
            GameOver gameOver = new GameOver()
            {
                Protocol = "530",
                HallId = e.HallId,
                DeskId = e.DeskId,
                ScoreList = scoreList
            };
            // Every member of the hall gets the 530 result, not only the desk, and it carries
            // final totals, not the changes.
            foreach (ServerUserHallInfo user in users)
            {
                c = clientTable.Single(x => x.UserId == user.UserId);
                c.Send(gameOver);

            }


        }
        //发送大厅列表
        private void OnRequestHallList(object sender, EventArgs e)
        {
            Client client = (Client)sender;


            // Sends the list loaded at startup as is, with no database read.
            ResponseHallList response = new ResponseHallList()
            {
                Protocol="536",
                HallList=hallTable
            };
            client.Send(response);


        }
        //发送大厅人数列表
        private void OnRequestHallCount(object sender, EventArgs e)
        {
            Client client = (Client)sender;
            // The query selects every row unchanged; ToList copies the list, but the entries are
            // the same HallCountInfo objects that the join, leave and disconnect handlers change.
            var x = (from u in hallCountTable
                    select u);

            ResponseHallCount response = new ResponseHallCount()
            {
                Protocol="538",
                HallCount = x.ToList()
            };

            client.Send(response);


        }
        //发送大厅人数列表
        private void OnRequestHallCountFirstTime(object sender, EventArgs e)
        {
            Client client = (Client)sender;
            var x = (from u in hallCountTable
                     select u);

            // Same contents as the 538 reply; only the protocol code differs, so the client can
            // tell the reply for this request apart from 538.
            ResponseHallCount response = new ResponseHallCount()
            {
                Protocol = "544",
                HallCount = x.ToList()
            };

            client.Send(response);


        }
        //发送个人得分表
        private void OnRequestGameScore(object sender, EventArgs e)
        {
            Client client = (Client)sender;
            // Read fresh from the database on each request, so it includes scores saved by
            // UpdateScore.
            List<GameScoreInfo> gameScoreList = DBAction.GetScoreListByUser(client.UserId);
            //客户初次登入，数据文件中会查询到该客户得分

            ResponseGameScoreByUser response = new ResponseGameScoreByUser()
            {
                Protocol="540",
                GameScoreList = gameScoreList
            };
            client.Send(response);
            Console.WriteLine("Send 540 Protocol to " + client.UserName + " at " + DateTime.Now);

        }

        private void AddLog(string message)
        {
            // All logging goes to the console.
            Console.WriteLine(message);

        }
    }
}
