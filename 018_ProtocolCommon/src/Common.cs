/*
 * Defines the message payloads for halls, desks, readiness, login, scores and reconnection as
 * plain data classes. Every class derives from CommonProtocol, directly or through another
 * message, and is marked Serializable. Each exposes private fields through get/set properties with
 * no checks, so unset ints read as 0, bools as false, and lists or dictionaries as null. Several
 * classes extend another message, so the derived message carries all of its base's fields plus its
 * own. For example, JoinDesk and ForceLeaveDesk both reuse LeaveDesk's user, hall and desk
 * identifiers.
 */
using System;
using System.Collections.Generic;
using EntitySet.Common;
using Protocol.Base;

// 服务器使用的协议对象
namespace Protocol.Common
{
    #region 1101 返回房间总览
    /// <summary>
    /// 1101(上位信息) 返回房间总览
    /// </summary>
    [Serializable]
    public class ResponseHallList : CommonProtocol
    {
        /// <summary>
        /// Null until set. The setter stores the caller's list reference without copying it, so
        /// later changes to that list show through HallList.
        /// </summary>
        private List<HallInfo> m_hallList;

        /// <summary>
        /// 房间一览
        /// </summary>
        public List<HallInfo> HallList { get => m_hallList; set => m_hallList = value; }
    }
    #endregion

    #region 1102 汇总房间用户数
    /// <summary>
    /// 1102(上位信息) 汇总房间用户数
    /// </summary>
    [Serializable]
    public class ResponseHallCount : CommonProtocol
    {
        /// <summary>
        /// Like HallList, this holds whatever list reference was assigned and is null by default,
        /// so readers should handle a null as well as an empty list.
        /// </summary>
        private List<HallCountInfo> m_hallCount;

        /// <summary>
        /// 房间人数一览
        /// </summary>
        public List<HallCountInfo> HallCount { get => m_hallCount; set => m_hallCount = value; }
    }
    #endregion

    #region 1103 返回一个房间内的所有玩家
    /// <summary>
    /// 1103(上位信息) 返回一个房间内的所有玩家
    /// </summary>
    [Serializable]
    public class ResponseUserListInHall : CommonProtocol
    {
        /// <summary>
        /// The hall these users belong to, or 0 if the sender never sets it.
        /// </summary>
        private int m_hallId;
        /// <summary>
        /// UserList and UserHallList are separate lists with no link enforced here. Nothing checks
        /// that they match in length or order, so pairing entries is left to the code that builds
        /// and reads this message.
        /// </summary>
        private List<UserInfo> m_userList;
        /// <summary>
        /// Null by default and independent of UserList. An empty hall may be sent as empty lists or
        /// as nulls, and readers must cope with both.
        /// </summary>
        private List<UserHallInfo> m_userHallList;

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
        /// <summary>
        /// 用户信息一览
        /// </summary>
        public List<UserInfo> UserList { get => m_userList; set => m_userList = value; }
        /// <summary>
        /// 用户所在房间位置一览
        /// </summary>
        public List<UserHallInfo> UserHallList { get => m_userHallList; set => m_userHallList = value; }
    }
    #endregion

    #region 1105 用户退出房间请求
    /// <summary>
    /// 1105(下位信息) 用户退出房间请求
    /// </summary>
    [Serializable]
    public class RequestLeaveHall : CommonProtocol
    {
        /// <summary>
        /// ResponseLeaveHall inherits this field, so changing it also changes what that response
        /// carries.
        /// </summary>
        private int m_hallId;

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
    }
    #endregion

    #region 1106 返回其他用户退出信号
    /// <summary>
    /// 1106 返回其他用户退出信号
    /// </summary>
    [Serializable]
    public class ResponseLeaveHall : RequestLeaveHall
    {
        /// <summary>
        /// Sits on top of the inherited HallId, so one object tells other clients which user left
        /// which hall.
        /// </summary>
        private int m_userId;

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserId { get => m_userId; set => m_userId = value; }
    }
    #endregion

    #region 1107 加入房间请求
    /// <summary>
    /// 1107(下位信息) 加入房间请求
    /// </summary>
    [Serializable]
    public class RequestJoinHall : CommonProtocol
    {
        /// <summary>
        /// ResponseJoinHall inherits both this and Score. A join notice therefore echoes the
        /// request's hall and score alongside the joining user's identity.
        /// </summary>
        private int m_hallId;
        /// <summary>
        /// Stored as given. The class does not compare it with any user's points, so no limit is
        /// enforced here.
        /// </summary>
        private int m_score;

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
        /// <summary>
        /// 最低积分
        /// </summary>
        public int Score { get => m_score; set => m_score = value; }
    }
    #endregion

    #region 1108 返回其他用户进入房间信号
    /// <summary>
    /// 1108(上位信息) 返回其他用户进入房间信号
    /// </summary>
    [Serializable]
    public class ResponseJoinHall : RequestJoinHall
    {
        /// <summary>
        /// These three mirror the identity fields of ResponseLoginSuccessfully. The two classes
        /// share no base beyond CommonProtocol, so a change to one is not picked up by the other.
        /// </summary>
        private int m_userId;
        private String m_userName;
        private int m_imageIndex;

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserId { get => m_userId; set => m_userId = value; }
        /// <summary>
        /// 用户名
        /// </summary>
        public String UserName { get => m_userName; set => m_userName = value; }
        /// <summary>
        /// 头像显示编号
        /// </summary>
        public int ImageIndex { get => m_imageIndex; set => m_imageIndex = value; }
    }
    #endregion

    #region 1109 用户退出房间失败
    /// <summary>
    /// 1109(上位信息) 用户退出房间失败
    /// </summary>
    [Serializable]
    public class ResponseLeaveHallFail : CommonProtocol
    {
        /// <summary>
        /// ResponseLeaveHallSuccessfully derives from this class and adds nothing. Success and
        /// failure therefore carry the same HallId field and differ only by their runtime type.
        /// </summary>
        private int m_hallId;

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
    }
    #endregion

    #region 1110 用户退出房间成功
    /// <summary>
    /// 1110(上位信息) 用户退出房间成功
    /// </summary>
    [Serializable]
    public class ResponseLeaveHallSuccessfully : ResponseLeaveHallFail
    {
    }
    #endregion

    #region 1111 用户退出桌子-不异常
    /// <summary>
    /// 1111(下位信息) 用户退出桌子-不异常
    /// </summary>
    [Serializable]
    public class LeaveDesk : CommonProtocol
    {
        /// <summary>
        /// Base for JoinDesk and ForceLeaveDesk, which both send all three identifiers declared
        /// here. Renaming or retyping one of these fields changes three message shapes at once.
        /// </summary>
        private int m_userId;
        private int m_hallId;
        private int m_deskId;

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserId { get => m_userId; set => m_userId = value; }
        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
        /// <summary>
        /// 桌子ID
        /// </summary>
        public int DeskId { get => m_deskId; set => m_deskId = value; }
    }
    #endregion

    #region 1111.1 用户在游戏中强制退出桌子
    /// <summary>
    /// 1111.1(上位信息) 用户在游戏中强制退出桌子，附带扣分后的积分
    /// </summary>
    [Serializable]
    public class ForceLeaveDesk : LeaveDesk
    {
        /// <summary>
        /// Holds the score after the deduction named in the summary. The class only stores the
        /// value and does no arithmetic, so the deduction is computed by whoever fills this
        /// message.
        /// </summary>
        private int m_score;

        /// <summary>
        /// 用户扣分后的积分
        /// </summary>
        public int Score { get => m_score; set => m_score = value; }
    }
    #endregion

    #region 1112 加入桌子
    /// <summary>
    /// 1112(下位信息) 加入桌子
    /// </summary>
    [Serializable]
    public class JoinDesk : LeaveDesk
    {
        /// <summary>
        /// Together with the inherited UserId, HallId and DeskId, this names one seat at one desk.
        /// JoinDesk and ForceLeaveDesk are siblings, so a JoinDesk has no Score.
        /// </summary>
        private int m_deskPosition;

        /// <summary>
        /// 用户在桌子上的位置
        /// </summary>
        public int DeskPosition { get => m_deskPosition; set => m_deskPosition = value; }
    }
    #endregion

    #region 1116 加入桌子失败
    /// <summary>
    /// 1116(上位信息) 加入桌子失败
    /// </summary>
    [Serializable]
    public class JoinDeskFail : CommonProtocol
    {
        /// <summary>
        /// JoinDeskFail and LeaveDeskFail have identical shapes but are unrelated classes, so only
        /// their type tells them apart.
        /// </summary>
        private int m_hallId;

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
    }
    #endregion

    #region 1117 离开桌子失败
    /// <summary>
    /// 1117(上位信息) 离开桌子失败
    /// </summary>
    [Serializable]
    public class LeaveDeskFail : CommonProtocol
    {
        private int m_hallId;

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
    }
    #endregion

    #region 1119 准备状态的上下位信息
    /// <summary>
    /// 1119 准备状态的上下位信息
    /// </summary>
    [Serializable]
    public class RequestPrepareStatus : CommonProtocol
    {
        /// <summary>
        /// ResponsePrepareStatus inherits these three fields and adds UserId, so a relayed status
        /// keeps the hall and desk of the original request.
        /// </summary>
        private int m_hallId;
        private int m_deskId;
        /// <summary>
        /// Defaults to false, so a message whose flag was never set reads as not ready.
        /// </summary>
        private bool m_isPrepareOK;

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
        /// <summary>
        /// 桌子ID
        /// </summary>
        public int DeskId { get => m_deskId; set => m_deskId = value; }
        /// <summary>
        /// 准备状态--true(已准备)/false(未准备)
        /// </summary>
        public bool IsPrepareOK { get => m_isPrepareOK; set => m_isPrepareOK = value; }
    }
    #endregion

    #region 1120 返回其他玩家的准备状态
    /// <summary>
    /// 1120 返回其他玩家的准备状态
    /// </summary>
    [Serializable]
    public class ResponsePrepareStatus : RequestPrepareStatus
    {
        /// <summary>
        /// Identifies whose readiness changed, or 0 if unset.
        /// </summary>
        private int m_userId;

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserId { get => m_userId; set => m_userId = value; }
    }
    #endregion

    #region 1122 准备状态失败
    /// <summary>
    /// 1122(上位信息) 准备状态失败
    /// </summary>
    [Serializable]
    public class ResponsePrepareStatusFail : CommonProtocol
    {
        /// <summary>
        /// Same single-field shape as the other failure replies; only the type says which step
        /// failed.
        /// </summary>
        private int m_hallId;

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
    }
    #endregion

    #region 1002 登陆请求
    /// <summary>
    /// 登陆请求(下位信息)
    /// </summary>
    [Serializable]
    public class RequestLogin : CommonProtocol
    {
        /// <summary>
        /// Both values are kept exactly as assigned, with no trimming or null checks. Any handling
        /// of empty or missing credentials happens where the message is consumed.
        /// </summary>
        private String m_loginUserId;
        private String m_password;

        /// <summary>
        /// 登录名
        /// </summary>
        public String LoginUserId { get => m_loginUserId; set => m_loginUserId = value; }
        /// <summary>
        /// 密码
        /// </summary>
        public String Password { get => m_password; set => m_password = value; }
    }
    #endregion

    #region 1004 正常登陆成功
    /// <summary>
    /// 1004(上位信息) 正常登陆成功
    /// </summary>
    [Serializable]
    public class ResponseLoginSuccessfully: CommonProtocol
    {
        /// <summary>
        /// The identity returned after login. ImageIndex is a plain int with no range check in this
        /// class.
        /// </summary>
        private int m_userId;
        private String m_userName;
        private int m_imageIndex;

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserId { get => m_userId; set => m_userId = value; }
        /// <summary>
        /// 用户名
        /// </summary>
        public String UserName { get => m_userName; set => m_userName = value; }
        /// <summary>
        /// 头像显示编号
        /// </summary>
        public int ImageIndex { get => m_imageIndex; set => m_imageIndex = value; }
    }
    #endregion

    #region 1201 返回玩家历史游戏成绩
    /// <summary>
    /// 1201 返回玩家历史游戏成绩
    /// </summary>
    [Serializable]
    public class ResponseGameScoreByUser : CommonProtocol
    {
        /// <summary>
        /// Null by default. The list is stored by reference, and its order is whatever the sender
        /// produced.
        /// </summary>
        private List<GameScoreInfo> m_gameScoreList;

        /// <summary>
        /// 用户历史游戏成绩一览
        /// </summary>
        public List<GameScoreInfo> GameScoreList { get => m_gameScoreList; set => m_gameScoreList = value; }
    }
    #endregion
    
    #region 1201 检查玩家是否好了
    /// <summary>
    /// 1201 检查玩家是否好了
    /// </summary>
    [Serializable]
    public class SomeoneIsOK : CommonProtocol
    {
        /// <summary>
        /// The only payload of this message; the summary describes it as a check of whether a
        /// player is ready.
        /// </summary>
        private int m_userId;

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserId { get => m_userId; set => m_userId = value; }
    }
    #endregion
    
    #region 3001 游戏开始
    /// <summary>
    /// 3001 游戏开始
    /// </summary>
    [Serializable]
    public class GameStart : CommonProtocol
    {
        /// <summary>
        /// GameStart, GameOver and RequestPrepareStatus all locate a desk by this same hall and
        /// desk pair.
        /// </summary>
        private int m_hallId;
        private int m_deskId;
        private int m_Vulnerability;

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
        /// <summary>
        /// 桌子ID
        /// </summary>
        public int DeskId { get => m_deskId; set => m_deskId = value; }

        /// <summary>
        /// Carried as a plain int; the class places no restriction on its value.
        /// </summary>
        public int Vulnerability { get => m_Vulnerability; set => m_Vulnerability = value; }
    }
    #endregion
    
    #region 3002 玩家返回分数
    /// <summary>
    /// 3002 玩家返回分数
    /// </summary>
    [Serializable]
    public class GameOver : CommonProtocol
    {
        private int m_hallId;
        private int m_deskId;
        /// <summary>
        /// Null by default. As a Dictionary it holds at most one value per key: assigning through
        /// the indexer to an existing key replaces the old value, while Add with a duplicate key
        /// throws.
        /// </summary>
        private Dictionary<int, int> m_scoreList;

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
        /// <summary>
        /// 桌子ID
        /// </summary>
        public int DeskId { get => m_deskId; set => m_deskId = value; }

        public Dictionary<int, int> ScoreList { get => m_scoreList; set => m_scoreList = value; }
    }
    #endregion
    
    #region 1303 返回分数
    /// <summary>
    /// 1303 返回分数
    /// </summary>
    [Serializable]
    public class ResponseUserScore : CommonProtocol
    {
        /// <summary>
        /// Unlike the desk messages, this carries a score with only a hall and a user, and no desk.
        /// </summary>
        private int m_hallId;
        private int m_userId;
        private int m_score;

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserId { get => m_userId; set => m_userId = value; }
        /// <summary>
        /// 用户分数
        /// </summary>
        public int Score { get => m_score; set => m_score = value; }
    }
    #endregion

    #region 1009 返回断线后用户位置信息
    /// <summary>
    /// 1009 返回断线后用户位置信息
    /// </summary>
    [Serializable]
    public class ResponseDisconnect : CommonProtocol
    {
        /// <summary>
        /// All four location fields default to 0. A receiver therefore cannot tell an unset field
        /// from a real ID or position of 0 using this class alone.
        /// </summary>
        private int m_userId;
        private int m_hallId;
        private int m_deskId;
        private int m_deskPosition;

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserId { get => m_userId; set => m_userId = value; }
        /// <summary>
        /// 房间ID
        /// </summary>
        public int HallId { get => m_hallId; set => m_hallId = value; }
        /// <summary>
        /// 桌子ID
        /// </summary>
        public int DeskId { get => m_deskId; set => m_deskId = value; }
        /// <summary>
        /// 用户在桌子上的位置
        /// </summary>
        public int DeskPosition { get => m_deskPosition; set => m_deskPosition = value; }
    }
    #endregion
}
