using ContractLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace ChatRoomServer
{
    /// <summary>
    /// Multiple concurrency lets this service call back into clients while an incoming call is
    /// still being handled.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SystemChat : IServer
    {
        /// <summary>
        /// 聊天室的用戶列表
        /// </summary>
        static List<IClientCallback> clientList = new List<IClientCallback>();
        /// <summary>
        /// 登入程式碼
        /// </summary>
        /// <param name="userName"></param>
        public void Login(string userName)
        {
            // 取得使用者的通道
            var callBack = OperationContext.Current.GetCallbackChannel<IClientCallback>();
            // 將通道加進列表中
            clientList.Add(callBack);
            // The name is stored on the callback channel so later calls from this session can read
            // it back.
            callBack.UserName = userName;
        }
        public void RequestGetUserList()
        {
            //使用LINQ to Objects from&select
            foreach (var client in clientList)
            {
                // Every client receives the full room list, including its own entry.
                var userInfos = from user in clientList
                                select new UserInfo() { UserName = user.UserName };
                client.ResponseGetUserList(userInfos.ToList());
            }
        }
        public void RequestSendMessage(string msg, string userName)
        {
            //用戶發給登入時記錄的用戶名稱和訊息
            var callBack = OperationContext.Current.GetCallbackChannel<IClientCallback>();
            // The sender name comes from the login, not from the userName argument.
            var senderName = callBack.UserName;
            foreach (var client in clientList)
            {
                //繼續廣播返回訊息回去
                client.ResponseSendMessage(senderName, msg, DateTime.Now);
            }
        }
        public void RemoveUser(string userName)
        {
            var callBack = OperationContext.Current.GetCallbackChannel<IClientCallback>();
            // Removes this session's channel, the same one added at login.
            clientList.Remove(callBack);
            Console.WriteLine(callBack.UserName + " Left.");
        }
    }
}
