/*
 * Carries a user's name between client and server as a serializable data contract.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ContractLibrary
{
    [DataContract]
    public class UserInfo
    {
        private string userName;

        public UserInfo()
        {
        }

        /// <summary>
        /// Only DataMember members are serialized, so the name is all that travels.
        /// </summary>
        [DataMember]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
    }

}
