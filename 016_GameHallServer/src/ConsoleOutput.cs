/*
 * Static console helper with a private constructor; ShowUserLogin prints one line naming the
 * logged-in user.
 */
using System;

namespace GameHallServer
{
    public class ConsoleOutput
    {
        private ConsoleOutput()
        {
        }

        public static void ShowUserLogin(int userId, string userName)
        {
            Console.WriteLine("UserId:" + userId + ", UserName:" + userName + " login.");

        }
    }
}
