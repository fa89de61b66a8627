/*
 * Runs a chat room that tracks clients by their callback channels in one static list shared by all
 * service instances. Login adds the caller, RequestGetUserList and RequestSendMessage push name
 * lists and messages back over each channel, and RemoveUser drops the caller. Calls may overlap,
 * so every list access is locked.
 */
using ContractLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace ChatRoomServer
{
    /// <summary>
    /// Multiple lets calls run at the same time, which is why each read or change of clientList
    /// takes its lock.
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
            // 將通道加進列表中（多個呼叫可能同時進行，列表的存取都先鎖定）
            lock (clientList)
                clientList.Add(callBack);
            callBack.UserName = userName;
        }
        public void RequestGetUserList()
        {
            IClientCallback[] clients;
            // Copying to an array lets callbacks run outside the lock, so a slow client does not
            // hold up logins or removals.
            lock (clientList)
                clients = clientList.ToArray();
            //使用LINQ to Objects from&select
            foreach (var client in clients)
            {
                // Each client gets the names of all listed clients, its own included.
                var userInfos = from user in clients
                                select new UserInfo() { UserName = user.UserName };
                client.ResponseGetUserList(userInfos.ToList());
            }
        }
        public void RequestSendMessage(string msg, string userName)
        {
            //用戶發給登入時記錄的用戶名稱和訊息
            var callBack = OperationContext.Current.GetCallbackChannel<IClientCallback>();
            // The sender name comes from the caller's channel as set at Login, not from the
            // userName argument.
            var senderName = callBack.UserName;
            IClientCallback[] clients;
            lock (clientList)
                clients = clientList.ToArray();
            foreach (var client in clients)
            {
                //繼續廣播返回訊息回去
                try
                {
                    // A failed send drops only that client and the loop goes on, so one broken
                    // connection does not stop delivery to the others.
                    client.ResponseSendMessage(senderName, msg, DateTime.Now);
                }
                catch (Exception ex) when (ex is CommunicationException || ex is ObjectDisposedException)
                {
                    // 沒有呼叫RemoveUser就斷線的用戶，把通道移出列表，不影響其他用戶
                    lock (clientList)
                        clientList.Remove(client);
                }
            }
        }
        public void RemoveUser(string userName)
        {
            var callBack = OperationContext.Current.GetCallbackChannel<IClientCallback>();
            // If the channel is not in the list, Remove leaves the list unchanged.
            lock (clientList)
                clientList.Remove(callBack);
            Console.WriteLine(callBack.UserName + " Left.");
        }
    }
}
