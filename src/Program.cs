/*
 * Starts the Windows Forms message loop on an STA thread with MainForm; the process ends when that
 * form closes.
 */
using System;
using System.Windows.Forms;

namespace TPCLDrvSetup
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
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
