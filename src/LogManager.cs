/*
 * Appends text lines to a log file in the application base directory, named after the assembly
 * that holds this class. The constructor sets the path, encoding and flags. It then writes a start
 * banner, the machine name and operating system details read through WMI. Each WriteLog call opens
 * the file in append mode, writes one line and closes it, so no handle stays open between calls. A
 * shared lock serialises writers inside this process, and every failure is swallowed silently.
 */
using System;
using System.IO;
using System.Text;
using System.Management;

namespace TPCLDrvSetup
{
    /// <summary>
    /// ログ管理
    /// </summary>
    public class LogManager
    {
        /// <summary>
        /// ログ出力先フォルダ
        /// </summary>
        private string sTargetFolder { get; set; }
        /// <summary>
        /// ログファイルパス
        /// </summary>
        public string filepath { get; set; }
        /// <summary>
        /// ログエンコード
        /// </summary>
        public System.Text.Encoding encode { get; set; }
        /// <summary>
        /// ログ有効フラグ（無効化ととりあえずの形式不正）
        /// </summary>
        public bool bEnable { get; set; }
        /// <summary>
        /// ログファイル出力有効フラグ（ファイルアクセスロックを回避するため）
        /// </summary>
        public bool bEnableFile { get; set; }      

        private object lockobj = new object();
        private object evtLockObj = new object();

        /// <summary>
        /// ログ操作クラスをインスタンス作成する
        /// </summary>
        public LogManager(Encoding enc)
        {
            // Any failure here, including WMI being unavailable, is swallowed, so this block does
            // not throw; fields assigned before the failure keep their values.
            try
            {
                //出力先フォルダ名をフルパスで
                sTargetFolder = System.AppDomain.CurrentDomain.BaseDirectory + "\\";
                //ファイル名とパス
                filepath = sTargetFolder + Path.GetFileNameWithoutExtension(this.GetType().Assembly.Location) + ".log";
                //ログエンコード
                encode = enc;
                //ログ有効状態
                bEnable = false;
                //ログファイル
                bEnableFile = true;

                // The path, encoding and bEnableFile must be assigned before this first write,
                // because WriteLog reads all three.
                WriteLog("Application Start **************************************************");

                //PC情報取得
                WriteLog("MachineName        ," + Environment.MachineName);
                // Each returned instance writes its seven lines and is disposed right after,
                // before the collection and class are disposed.
                ManagementClass mc = new ManagementClass("Win32_OperatingSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    WriteLog(string.Format("Caption            ,{0}", mo["Caption"]));
                    WriteLog(string.Format("Version            ,{0}", mo["Version"]));
                    WriteLog(string.Format("ServicePack　　　　,{0}.{1}", mo["ServicePackMajorVersion"], mo["ServicePackMinorVersion"]));
                    WriteLog(string.Format("BuildNumber        ,{0}", mo["BuildNumber"]));
                    WriteLog(string.Format("Locale             ,{0}", mo["Locale"]));
                    WriteLog(string.Format("OSLanguage         ,{0}", mo["OSLanguage"]));
                    WriteLog(string.Format("OSArchitecture     ,{0}", mo["OSArchitecture"]));
                    mo.Dispose();
                }
                moc.Dispose();
                mc.Dispose();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 文字列のログ出力
        /// </summary>
        /// <param name="data">出力するデータ</param>
        public void WriteLog(string data)
        {
            // Nothing is written when bEnableFile is false. I/O errors, such as the file being
            // locked by another process, are swallowed, so a lost line is never reported.
            try
            {
                //ログファイル出力が有効なら
                if (this.bEnableFile)
                {
                    //ログデータをログファイルに出力
                    lock (lockobj)
                    {
                        // Append mode (true) creates the file if it is missing and otherwise adds
                        // to its end; opening the file on each call leaves it unlocked between
                        // writes.
                        using (StreamWriter sw = new StreamWriter(this.filepath, true, this.encode))
                        {
                            sw.WriteLine(data);
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// バイト配列のログ出力
        /// </summary>
        /// <param name="data">出力するデータ</param>
        public void WriteLog(byte[] data)
        {
            // Decodes the bytes with the same encoding used for writing, so they are logged as
            // text.
            this.WriteLog(encode.GetString(data));
        }

    }
}
