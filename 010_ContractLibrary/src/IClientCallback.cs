/*
 * Declares the calls a server can push back to a connected client, delivering posted messages and
 * the current user list.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace ContractLibrary
{
    public interface IClientCallback
    {
        string UserName
        {
            [OperationContract]
            get;
            [OperationContract]
            set;
        }

        /// <summary>
        /// One-way, so the server does not wait for the client to handle the message.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ResponseSendMessage(string userName, string msg, DateTime posttime);
        [OperationContract(IsOneWay = true)]
        void ResponseGetUserList(List<UserInfo> userList);
    }
}
