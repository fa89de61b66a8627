/*
 * Declares the requests a client sends to the server; replies come back through IClientCallback,
 * and the required session ties each callback channel to its client.
 */
using System.ServiceModel;

namespace ContractLibrary
{
    [ServiceContract(CallbackContract = typeof(IClientCallback), SessionMode = SessionMode.Required)]
    public interface IServer
    {
        [OperationContract(IsOneWay = true)]
        void Login(string userName);
        [OperationContract(IsOneWay = true)]
        void RequestGetUserList();
        /// <summary>
        /// The message comes before the user name here, the reverse of ResponseSendMessage.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void RequestSendMessage(string msg, string userName);
        [OperationContract(IsOneWay = true)]
        void RemoveUser(string userName);
    }
}
