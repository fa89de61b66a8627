/*
 * Starts the WinForms message loop with MainForm as the main window; the application ends when
 * that form closes.
 */
using System;
using System.Windows.Forms;

namespace PlayCardClient
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。MainForm 加载时自己显示登录窗口。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
