/*
 * Login arguments holding the user id and password strings copied from the login request; both are
 * null until set.
 */
using System;

namespace GameHallServer
{
    public class LoginEventArgs : EventArgs
    {
        string loginUserId;
        string password;

        public string LoginUserId
        {
            get { return loginUserId; }
            set { loginUserId = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }
    }
}
