/*
 * Wraps one client connection and turns each parsed protocol object into a typed server-side
 * event. SocketHelper raises BuildText with a CommonProtocol as sender. OnBuildText switches on
 * its Protocol code, casts it to the matching request type, copies the fields into an EventArgs
 * object and raises the event with this Client as sender. Disconnects from the helper come back
 * through OnDisconnected. Both handlers take one static lock shared by every Client, so messages
 * and disconnects from all connections are handled one at a time. Send, ContinueReading and Close
 * pass straight through to the helper.
 */
using System;
using System.Linq;
using Communication.Server;
using Protocol.Common;
using EntitySet.Common;
using Protocol.Chat;
using Protocol.Base;
using EntitySet.Server;
using System.Net.Sockets;

namespace GameHallServer
{
    class Client : UserInfo
    {
        #region 事件：登录时、聊天时发布的事件
        /// <summary>
        /// 用户登录时发布的事件
        /// </summary>
        public event EventHandler<LoginEventArgs> Connected;
        /// <summary>
        /// 用户断开连接时发布的事件
        /// </summary>
        public event EventHandler Disconnected;
        /// <summary>
        /// 聊天信息到达时发布的事件
        /// </summary>
        public event EventHandler<ChatMessageEventArgs> MessageReceived;
        #endregion

        #region 事件
        /// <summary>
        /// 加入游戏厅时发生的事件
        /// </summary>
        public event EventHandler<JoinHallEventArgs> JoinHallEvent;
        /// <summary>
        /// 离开游戏厅时发生的事件
        /// </summary>
        public event EventHandler<LeaveHallEventArgs> LeaveHallEvent;
        /// <summary>
        /// 加入游戏桌时发生的事件
        /// </summary>
        public event EventHandler<JoinDeskEventArgs> JoinDeskEvent;
        /// <summary>
        /// 离开游戏桌时发生的事件
        /// </summary>
        public event EventHandler<LeaveDeskEventArgs> LeaveDeskEvent;
        /// <summary>
        /// 某个用户准备就绪时发生的事件
        /// </summary>
        public event EventHandler<SomeonePrepareEvent> SomeoneIsOKEvent;
        /// <summary>
        /// 游戏结束时发生的事件
        /// </summary>
        public event EventHandler<GameOverEventArgs> GameOverEvent;
        #region 发出请求时对应的事件
        /// <summary>
        /// 请求获得大厅列表时发生的事件
        /// </summary>
        public event EventHandler RequestHallListEvent;
        /// <summary>
        /// 请求获得大厅人数的事件
        /// </summary>
        public event EventHandler RequestHallCountEvent;
        /// <summary>
        /// 请求获得游戏分数时发生的事件
        /// </summary>
        public event EventHandler RequestGameScoreEvent;
        /// <summary>
        /// 首次请求获得大厅人数时发生的事件
        /// </summary>
        public event EventHandler RequestHallCountFirstTimeEvent;
        #endregion
        #endregion

        #region 字段
        /// <summary>
        /// Holds the socket for this connection. It is assigned only in the constructor and used by
        /// every other member.
        /// </summary>
        SocketHelper socketHelper = null;
        /// <summary>
        /// 各连接的读取线程共用大厅的数据，一次只处理一条消息或一次断开
        /// </summary>
        static readonly object messageLock = new object();
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="myClient">TCPClient对象</param>
        public Client(object myClient)
        {
            // The helper's events are wired here, before ReadStream can be called. Subscribers to
            // this Client's own events should also attach before ReadStream, because OnBuildText
            // drops any message whose event has no subscriber.
            socketHelper = new SocketHelper(myClient);
            socketHelper.Disconnected += new EventHandler(this.OnDisconnected);
            socketHelper.BuildText += new EventHandler(this.OnBuildText);
        }

        /// <summary>
        /// Delegates to the helper, whose BuildText and Disconnected events lead back into
        /// OnBuildText and OnDisconnected.
        /// </summary>
        public void ReadStream()
        {
            socketHelper.ReadStream();
        }

        #region 事件激发器
        /// <summary>
        /// 用于当前对象的断开连接之后，发出断开连接的消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnDisconnected(object sender, EventArgs e)
        {
            // The lock covers only the following if statement. Because it is static, a disconnect
            // waits for any message being handled on another connection, and subscribers run while
            // it is held. The sender is replaced by this Client so subscribers know which
            // connection closed.
            lock (messageLock)
            if (Disconnected != null)
                Disconnected(this, e);
        }

        /// <summary>
        /// 用于处理当成功构建对象后，向上传递解析的结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ex"></param>
        public void OnBuildText(object sender, EventArgs ex)
        {
            // The helper passes the parsed protocol object as sender. Any other type throws
            // InvalidCastException here, before the lock is taken.
            CommonProtocol cp = (CommonProtocol)sender;
            // The whole switch runs under the shared lock, so every subscriber below runs while
            // holding it. A subscriber that blocks stalls every other connection once its reading
            // thread reaches the lock.
            lock (messageLock)
            switch (cp.Protocol)
            {
                // Each case checks for subscribers before casting. With no subscriber, the object
                // is neither cast nor turned into event args, and the message is silently dropped.
                // If the Protocol code and the object's runtime type disagree, the cast throws
                // InvalidCastException.
                case "501":
                    {
                        if (Connected != null)
                        {
                            #region 解析Protocol对象
                            RequestLogin _rl = (RequestLogin)cp;
                            LoginEventArgs lea = new LoginEventArgs
                            {
                                LoginUserId = _rl.LoginUserId,
                                Password = _rl.Password
                            };
                            #endregion

                            Connected(this, lea);
                        }
                        break;
                    }
                case "503":
                    {
                        if (MessageReceived != null)
                        {
                            #region 解析Protocol对象
                            HallChatMessage hcm = (HallChatMessage)cp;
                            // Hall, desk and personal chat all go out through the single
                            // MessageReceived event. Subscribers tell them apart by the runtime
                            // type of the args.
                            ChatMessageEventArgs cmea = new HallChatMessageEventArgs
                            {
                                HallId = hcm.HallId,
                                Message = hcm.Message
                            };
                            #endregion

                            MessageReceived(this, cmea);
                        }
                        break;
                    }
                case "505":
                    {
                        if (MessageReceived != null)
                        {
                            #region 解析Protocol对象
                            DeskChatMessage dcm = (DeskChatMessage)cp;
                            // DeskChatMessageEventArgs derives from HallChatMessageEventArgs. A
                            // subscriber must therefore test for the desk type before the hall
                            // type, or desk messages are handled as hall messages.
                            ChatMessageEventArgs cmea = new DeskChatMessageEventArgs
                            {
                                HallId = dcm.HallId,
                                DeskId = dcm.DeskId,
                                Message = dcm.Message
                            };
                            #endregion

                            MessageReceived(this, cmea);
                        }
                        break;
                    }
                case "541":
                    {
                        if (MessageReceived != null)
                        {
                            #region 解析Protocol对象
                            PersonalChatMessage pcm = (PersonalChatMessage)cp;
                            // Carries only the target user id and the text. The speaking user is
                            // identified by this Client, passed as the event's sender.
                            ChatMessageEventArgs cmea = new PersonalChatMessageEventArgs
                            {
                                ReceivedUserId = pcm.ReceivedUserId,
                                Message = pcm.Message
                            };
                            #endregion

                            MessageReceived(this, cmea);
                        }
                        break;
                    }
                case "511":
                    {
                        if (LeaveHallEvent != null)
                        {
                            #region 解析协议对象
                            RequestLeaveHall rlh = (RequestLeaveHall)cp;
                            LeaveHallEventArgs lhea = new LeaveHallEventArgs 
                            {
                                HallId = rlh.HallId
                            };
                            #endregion

                            LeaveHallEvent(this, lhea);
                        }
                        break;
                    }
                case "513":
                    {
                        if (JoinHallEvent != null)
                        {
                            #region 解析协议对象
                            RequestJoinHall rjh = (RequestJoinHall)cp;
                            JoinHallEventArgs jhea = new JoinHallEventArgs
                            {
                                HallId = rjh.HallId,
                                Score = rjh.Score
                            };
                            #endregion

                            JoinHallEvent(this, jhea);
                        }
                        break;
                    }       
                case "515":
                    {
                        if (JoinDeskEvent != null)
                        {
                            #region 解析协议对象
                            // JoinDeskEventArgs extends LeaveDeskEventArgs. HallId and DeskId are
                            // inherited, and DeskPosition is the only added field.
                            JoinDesk jd = (JoinDesk)cp;
                            JoinDeskEventArgs jdea = new JoinDeskEventArgs
                            {
                                HallId = jd.HallId,
                                DeskId = jd.DeskId,
                                DeskPosition = jd.DeskPosition
                            };
                            #endregion

                            JoinDeskEvent(this, jdea);
                        }
                        break;
                    }
                case "519":
                    {
                        if (LeaveDeskEvent != null)
                        {
                            #region 解析协议对象
                            LeaveDesk ld = (LeaveDesk)cp;
                            LeaveDeskEventArgs ldea = new LeaveDeskEventArgs
                            {
                                HallId = ld.HallId,
                                DeskId = ld.DeskId
                            };
                            #endregion

                            LeaveDeskEvent(this, ldea);
                        }
                        break;
                    }
                case "521":
                    {
                        if (SomeoneIsOKEvent != null)
                        {
                            #region 解析协议对象
                            RequestPrepareStatus ps = (RequestPrepareStatus)cp;
                            // IsPrepareOK is copied as sent, so the same event reports both a
                            // ready and a not-ready status.
                            SomeonePrepareEvent ssoe = new SomeonePrepareEvent
                            {
                                DeskId = ps.DeskId,
                                HallId = ps.HallId,
                                IsPrepareOK = ps.IsPrepareOK
                            };
                            #endregion

                            SomeoneIsOKEvent(this, ssoe);
                        } 
                        break;
                    }
                case "529":
                    {
                        if (GameOverEvent != null)
                        {
                            #region 解析协议对象
                            GameOver gr = (GameOver)cp;
                            // ScoreList is the same Dictionary instance held by the protocol
                            // object, not a copy. Changes made by a subscriber are visible through
                            // both.
                            GameOverEventArgs gr_e = new GameOverEventArgs
                            {
                                HallId = gr.HallId,
                                DeskId = gr.DeskId,
                                ScoreList = gr.ScoreList
                            };
                            #endregion

                            GameOverEvent(this, gr_e);
                        }

                        break;
                    }
                case "535":
                    {
                        // The four request codes from here on read no fields from the protocol
                        // object. Subscribers get EventArgs.Empty and rely on the sender Client to
                        // know who asked.
                        if (RequestHallListEvent != null)
                        {
                            RequestHallListEvent(this, EventArgs.Empty);
                        }
                        break;
                    }
                case "537":
                    {
                        if (RequestHallCountEvent != null)
                        {
                            RequestHallCountEvent(this, EventArgs.Empty);
                        }
                        break;
                    }
                case "539":
                    {
                        if (RequestGameScoreEvent != null)
                        {
                            // Logs the local time and this user's UserName, inherited from the
                            // UserInfo base, before raising the event.
                            Console.WriteLine("Send 539 Protocol is received from " + this.UserName + " at "+DateTime.Now);
                            RequestGameScoreEvent(this, EventArgs.Empty);
                        }
                        break;
                    }
                case "543":
                    {
                        if (RequestHallCountFirstTimeEvent != null)
                        {
                            RequestHallCountFirstTimeEvent(this, EventArgs.Empty);
                        }
                        break;
                    }
                // Codes not listed above are ignored without error or logging.
                default:
                    break;
            }
        }

        #endregion

        #region 发送接收信息
        /// <summary>
        /// 用于发送消息
        /// </summary>
        /// <param name="protocol"></param>
        public void Send(CommonProtocol protocol)
        {
            // Sends without taking messageLock, so it can be called from inside an event
            // subscriber while the lock is held.
            socketHelper.Send(protocol);
        }
        #endregion

        /// <summary>
        /// 设置登录状态，继续读取
        /// </summary>
        public void ContinueReading()
        {
            // Only sets the helper's LoginStatus to true. It starts no read itself; that stays
            // with ReadStream.
            socketHelper.LoginStatus = true;
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            //释放资源
            socketHelper.Close();
        }

    }
}
