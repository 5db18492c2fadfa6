/*
 * Runs a printer driver setup sequence on a background worker as soon as the form loads, showing
 * progress and a timestamped log while it works. The worker reads the XML configuration, runs the
 * installer unless a known product GUID is registered, and runs the import tool when no matching
 * oem*.inf is present. Then, for each configured printer, it hands USB printers to USBDetectForm
 * or creates a TCP/IP port through WMI and runs DriverWizard, and finally imports that printer's
 * settings with ssdal. Every step logs through UpdateLog, which marshals to the UI thread and also
 * writes to LogManager. Each failure throws, RunWorkerCompleted reports the outcome, and the form
 * closes in every case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Management;
using System.Reflection;
using Microsoft.Win32;
using System.Security.Permissions;

namespace TPCLDrvSetup
{
    public partial class MainForm : Form
    {
        #region constant
        /// <summary>
        /// Compared as strings with the ProductGuid value of each uninstall entry in
        /// CheckProductGuid; a match with either constant counts as installed and skips running the
        /// installer.
        /// </summary>
        private static readonly string PRODUCT_QM = "{06216D8D-027A-4116-B2E6-32328FA688BC}";
        private static readonly string PRODUCT_JP = "{DF85A0FB-329A-4DD4-B8F9-EDC10BB5297B}";
        /// <summary>
        /// Ends in a backslash so executable names can be appended directly. DoWork also makes this
        /// folder the current directory before running the import tool. The INSTALLDIR environment
        /// variable, when set, points it at another folder.
        /// </summary>
        private static readonly string INSTALLDIR = System.Environment.GetEnvironmentVariable("INSTALLDIR") ?? @"C:\TEC_DRV\";
        /// <summary>
        /// A relative file name, so ReadXmlDeserialize opens it against the process current
        /// directory as it is when DoWork starts, before DoWork may switch that directory to
        /// INSTALLDIR.
        /// </summary>
        private static readonly string TPCLDRVSETUP_XML = "TPCLDrvSetup.xml";
        /// <summary>
        /// Built once at type initialization from INSTALLDIR, so a change to the environment
        /// variable after startup has no effect on this path.
        /// </summary>
        internal static readonly string DRIVERWIZARD_EXE = INSTALLDIR + "DriverWizard.exe";
        private static readonly string TECDRVIN_EXE = INSTALLDIR + "TECDRVIn.exe";
        #endregion

        #region field
        /// <summary>
        /// Each UpdateLog line is also written here as "time,message", using the system default
        /// encoding.
        /// </summary>
        LogManager Log = new LogManager(System.Text.Encoding.Default);
        #endregion

        public delegate void OnCancelEventHandler(System.EventArgs e);
        public MainForm()
        {
            InitializeComponent();
            // Set after InitializeComponent so it overrides the designer's position, and the label
            // is cleared so the designer's placeholder text is not shown before the first progress
            // report.
            this.StartPosition = FormStartPosition.CenterScreen;
            this.lblMessage.Text = string.Empty;
        }
        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.Demand,
                                Flags = SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;
                // CS_NOCLOSE disables the title-bar close button and the Close menu item, so the
                // user cannot close the window mid-install; Close calls from code still work.
                cp.ClassStyle |= 0x0200;  // CS_NOCLOSE フラグを有効にする
                return cp;
            }
        }

        /// <summary>
        /// The designer keeps this button hidden. The form is closed first and cancellation is
        /// requested afterwards.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
            OnCancel();
        }

        private void OnCancel()
        {
            // The designer sets WorkerSupportsCancellation to true, so this branch runs unless
            // that setting changes.
            if (backgroundWorker.WorkerSupportsCancellation)
            {
                System.Diagnostics.Debug.WriteLine("CancelAsync() - Start");
                backgroundWorker.CancelAsync();
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The guard keeps RunWorkerAsync from being called while the worker is already
            // running, which would throw InvalidOperationException.
            if (!backgroundWorker.IsBusy)
                backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread, so all UI access goes through UpdateLog. Progress values are
        /// fixed steps. Any exception thrown here ends the run and reaches RunWorkerCompleted as
        /// e.Error. The bare exceptions carry only a generic message, so the log line written just
        /// before each throw gives the reason.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;

            // XML
            worker.ReportProgress(5);
            UpdateLog(new LogEventArgs("XML read Start"));
            // Returns null for any read or parse failure, including a missing file.
            TPCLDrvSetup conf = ReadXmlDeserialize(TPCLDRVSETUP_XML);
            if (conf == null)
            {
                UpdateLog(new LogEventArgs("XML read error"));
                throw new Exception();
            }
            worker.ReportProgress(10);
            UpdateLog(new LogEventArgs("XML read End"));

            worker.ReportProgress(20);
            UpdateLog(new LogEventArgs("TPCL Printer Driver Start"));
            UpdateLog(new LogEventArgs(string.Format("Installer:{0}",conf.installer.FileName)));

            // Searches the native and the WOW6432Node uninstall keys. Finding either GUID skips
            // the installer entirely.
            if (!ProductExists())
            {
                worker.ReportProgress(25);
                UpdateLog(new LogEventArgs("TPCL Printer Driver installing..."));

                // exists installer?
                string installerPath = FileExists(conf.installer.FileName);
                if (string.IsNullOrEmpty(installerPath))
                {
                    UpdateLog(new LogEventArgs("Not Found:" + conf.installer.FileName));
                    e.Cancel = true;
                    throw new Exception();
                }

                // install driver
                var args = @"/o";
                UpdateLog(new LogEventArgs("Start Process:" + conf.installer.FileName + " " + args));
                // Runs the installer with the "/o" argument and blocks the worker until it exits.
                // Only exit code 0 counts as success.
                var DriverInstaller = System.Diagnostics.Process.Start(installerPath, args);
                DriverInstaller.WaitForExit();
                UpdateLog(new LogEventArgs(string.Format("ExitCode:{0}", DriverInstaller.ExitCode)));
                if (DriverInstaller.ExitCode != 0)
                {
                    UpdateLog(new LogEventArgs("Error:" + conf.installer.FileName));
                    throw new Exception();
                }
            }
            else
            {
                UpdateLog(new LogEventArgs("TPCL Printer Driver already installed."));
            }

            worker.ReportProgress(30);
            UpdateLog(new LogEventArgs("TPCL Printer Driver End"));

            // TECDRVIn.exe
            if (GetTPCLDrvIniFiles() == null)
            {
                // Changes the process-wide current directory, so any relative path resolved later,
                // such as a printer's SettingFile in FileExists, resolves against INSTALLDIR from
                // here on.
                System.Environment.CurrentDirectory = INSTALLDIR;
                worker.ReportProgress(35);
                UpdateLog(new LogEventArgs("Start Process:" + TECDRVIN_EXE));
                if (!File.Exists(TECDRVIN_EXE))
                {
                    UpdateLog(new LogEventArgs("Not Found:" + Path.GetFileName(TECDRVIN_EXE)));
                    throw new Exception();
                }
                var DriverImport = System.Diagnostics.Process.Start(TECDRVIN_EXE);
                DriverImport.WaitForExit();
                UpdateLog(new LogEventArgs(string.Format("ExitCode:{0}", DriverImport.ExitCode)));
                if (DriverImport.ExitCode != 0)
                {
                    UpdateLog(new LogEventArgs("Error:" + Path.GetFileName(TECDRVIN_EXE)));
                    throw new Exception();
                }
            }

            // install print driver
            int num = 1;
            // Printers are handled in XML order. A failure stops the loop, so later printers are
            // not processed, while earlier ones stay installed.
            foreach (var p in conf.printers)
            {
                worker.ReportProgress(40);
                UpdateLog(new LogEventArgs(string.Format("Installing printer:{0}/{1}", num++, conf.printers.Count)));
                UpdateLog(new LogEventArgs(string.Format("Model:{0}", p.Model)));
                UpdateLog(new LogEventArgs(string.Format("Friendly Name:{0}", p.FriendlyName)));
                UpdateLog(new LogEventArgs(string.Format("Port:{0}", p.Port.PortName)));

                // Exact, case-sensitive match against installed printer names. A match skips the
                // whole printer, including its settings import.
                if (CheckPrinterName(p.FriendlyName))
                {
                    UpdateLog(new LogEventArgs(string.Format("{0} is already installed.", p.FriendlyName)));
                    continue;
                }

                // valid model
                worker.ReportProgress(45);
                // The model must be listed by at least one matching inf file. CheckModelName
                // re-reads every oem*.inf on each call.
                if (!CheckModelName(p.Model))
                {
                    UpdateLog(new LogEventArgs("Invalid Model:" + p.Model));
                    throw new Exception();
                }

                // USB PnP
                worker.ReportProgress(50);
                // Case-sensitive comparison. "USB" goes to the detect dialog. Any other value
                // takes the port path, where only "LAN" creates a TCP/IP port and other values
                // pass Port.Name straight to DriverWizard.
                if (p.Port.PortName.Equals("USB"))
                {
                    worker.ReportProgress(60);
                    UpdateLog(new LogEventArgs("USB PnP Install Start"));

                    // Takes the hardware ID for this model from the first inf file that has one.
                    // The result is empty when none does or reading fails.
                    var USBHardwareID = GetHardwareIDfromOemInf(p.Model);
                    if (string.IsNullOrEmpty(USBHardwareID))
                    {
                        UpdateLog(new LogEventArgs("Not found HardwareID:" + USBHardwareID));
                        throw new Exception();
                    }
                    worker.ReportProgress(70);

                    DialogResult res = DialogResult.OK;
                    USBDetectForm f = new USBDetectForm();
                    f.StartPosition = FormStartPosition.CenterScreen;
                    f.PrinterModelName = p.Model;
                    f.PrinterFriendlyName = p.FriendlyName;
                    f.USBHardwareID = USBHardwareID;
                    // The dialog title is the executable's file name without its extension.
                    f.Text = Path.GetFileNameWithoutExtension(this.GetType().Assembly.Location);
                    // Lets the dialog write to this form's log. UpdateLog marshals each line to
                    // this form's UI thread.
                    f.UpdateLogEvent += new USBDetectForm.UpdateLogEventHandler(UpdateLog);
                    // USB Detect
                    res = f.ShowDialog();
                    if (res == DialogResult.Cancel)
                    {
                        UpdateLog(new LogEventArgs("Printer install canceled."));
                        e.Cancel = true;
                        return;
                    }
                    else if (res == DialogResult.No)
                    {
                        // USB Detect error
                        UpdateLog(new LogEventArgs("Printer install error."));
                        throw new Exception();
                    }
                    UpdateLog(new LogEventArgs(string.Format("Assigned port:{0}", f.PortNumber)));
                    UpdateLog(new LogEventArgs("USB PnP Install End"));
                }
                else
                {
                    worker.ReportProgress(50);
                    UpdateLog(new LogEventArgs("Create TCP/IP Port Start"));
                    // For non-LAN ports this only logs and returns true. Its return value is not
                    // used here; for LAN ports, the WMI query below decides whether the port now
                    // exists.
                    CreatePrinterPort(p.Port);
                    if (p.Port.PortName.Equals("LAN") && !CheckPrinterPort(p.Port.Name))
                    {
                        UpdateLog(new LogEventArgs("Create TCP/IP Port Failed"));
                        throw new Exception();
                    }
                    UpdateLog(new LogEventArgs("Create TCP/IP Port End"));

                    worker.ReportProgress(60);

                    worker.ReportProgress(70);
                    UpdateLog(new LogEventArgs("Add Printer Start"));
                    // Checked again for every non-USB printer, not once up front.
                    if (!File.Exists(DRIVERWIZARD_EXE))
                    {
                        UpdateLog(new LogEventArgs("Not Found:" + Path.GetFileName(DRIVERWIZARD_EXE)));
                        throw new Exception();
                    }
                    // For example, name Label 1, model M and port P produce: install /name:"Label
                    // 1" /model:"M" /port:"P".
                    var driverArgs = DriverWizardArguments(p.FriendlyName, p.Model, p.Port.Name);
                    UpdateLog(new LogEventArgs("Start Process:" + DRIVERWIZARD_EXE + " " + driverArgs));
                    var DriverWizard = System.Diagnostics.Process.Start(DRIVERWIZARD_EXE, driverArgs);
                    DriverWizard.WaitForExit();
                    UpdateLog(new LogEventArgs(string.Format("ExitCode:{0}", DriverWizard.ExitCode)));
                    if (DriverWizard.ExitCode != 0)
                    {
                        UpdateLog(new LogEventArgs("Error:" + Path.GetFileName(DRIVERWIZARD_EXE)));
                        throw new Exception();
                    }
                    UpdateLog(new LogEventArgs("Add Printer End"));
                }

                // ssdal.exe
                worker.ReportProgress(80);
                UpdateLog(new LogEventArgs("Import file Start"));
                // Uses the same lookup as the installer: the path as given, which is relative to
                // the current directory, then the application base directory.
                string path = FileExists(p.SettingFile);
                if (string.IsNullOrEmpty(path))
                {
                    UpdateLog(new LogEventArgs("Not Found:" + p.SettingFile));
                    throw new Exception();
                }
                // An ssdal path from the XML wins and is used exactly as written, so it must name
                // the executable itself. Otherwise the printer's DriverPackage registry value is
                // used as a folder, with windir as the fallback, and "\ssdal.exe" is appended. For
                // example, folder F gives F\ssdal.exe.
                string ssdalPath = conf.ssdal;
                if (string.IsNullOrEmpty(conf.ssdal))
                {
                    ssdalPath = GetPackageDriverDirectory(p.FriendlyName);
                    if (string.IsNullOrEmpty(ssdalPath))
                    {
                        ssdalPath = System.Environment.GetEnvironmentVariable("windir");
                    }
                    ssdalPath += @"\ssdal.exe";
                }
                // For example, friendly name P1 and settings file C:\s.dat produce: /p "P1" /q
                // settings import "C:\s.dat". Embedded double quotes are backslash-escaped.
                var ssdalArgs = @"/p """ + EscapeArgument(p.FriendlyName) + @""" /q settings import """ + EscapeArgument(path) + @"""";

                UpdateLog(new LogEventArgs("Start Process:" + ssdalPath + " " + ssdalArgs));
                var SettingImport = System.Diagnostics.Process.Start(ssdalPath, ssdalArgs);
                SettingImport.WaitForExit();
                // Progress reaches 90 for each printer and drops back to 40 when the next printer
                // starts.
                worker.ReportProgress(90);
                UpdateLog(new LogEventArgs(string.Format("ExitCode:{0}", SettingImport.ExitCode)));
                if (SettingImport.ExitCode != 0)
                {
                    UpdateLog(new LogEventArgs("Error:" + Path.GetFileName(ssdalPath)));
                    throw new Exception();
                }
                UpdateLog(new LogEventArgs("Import file End"));
            }

            // Reached only when every printer was installed or skipped. The USB cancel path
            // returns earlier.
            worker.ReportProgress(100);
        }
        /// <summary>
        /// Only double quotes are changed, each one prefixed with a backslash; for example, a"b
        /// becomes a\"b. Null becomes empty so callers can always wrap the value in quotes.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (value == null)
                return string.Empty;
            return value.Replace("\"", "\\\"");
        }
        /// <summary>
        /// The DriverWizard arguments that add a printer, for the LAN port in DoWork and the USB
        /// port in USBDetectForm.
        /// </summary>
        internal static string DriverWizardArguments(string name, string model, string port)
        {
            return @"install /name:""" + EscapeArgument(name) + @""" /model:""" + EscapeArgument(model) + @""" /port:""" + EscapeArgument(port) + @"""";
        }
        /// <summary>
        /// Linear scan over the names from PrinterSettings.InstalledPrinters, using an ordinal,
        /// case-sensitive comparison.
        /// </summary>
        private bool CheckPrinterName(string sPrinterName)
        {
            foreach (string sPrinter in PrinterSettings.InstalledPrinters)
            {
                if (sPrinter.Equals(sPrinterName))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true without any WMI work for non-LAN ports and for LAN ports that already
        /// exist. Otherwise it creates a Win32_TCPIPPrinterPort instance from Port's fields. Any
        /// exception is logged and turned into false.
        /// </summary>
        private bool CreatePrinterPort(PrinterPort Port)
        {
            try
            {
                if (!Port.PortName.Equals("LAN"))
                {
                    UpdateLog(new LogEventArgs("Not LAN port"));
                    return true;
                }

                // Used only to create the class instance. CheckPrinterPort queries through
                // ManagementObjectSearcher's default scope, which is the local root\cimv2.
                ManagementScope objScope = new ManagementScope(@"root\cimv2");
                if (CheckPrinterPort(Port.Name))
                {
                    UpdateLog(new LogEventArgs(Port.Name + " already exists"));
                    return true;
                }

                ManagementClass mcObj = new ManagementClass(objScope,
                                        new ManagementPath("Win32_TCPIPPrinterPort"),
                                        new ObjectGetOptions());

                // Binds the class definition, which CreateInstance needs before it can build an
                // instance with the class's properties.
                mcObj.Get();

                ManagementObject newObj = mcObj.CreateInstance();

                // Add parameter.
                Dictionary<string, object> objParam = new Dictionary<string, object>()
        {
            {"Caption", Port.Caption},
            {"Description", Port.Description},
            {"Status", Port.Status},
            {"CreationClassName", Port.CreationClassName},
            {"Name", Port.Name},
            {"SystemCreationClassName", Port.SystemCreationClassName},
            {"SystemName", Port.SystemName},
            {"Type", Port.Type},
            {"ByteCount", Port.ByteCount},
            {"HostAddress", Port.HostAddress},
            {"PortNumber", Port.PortNumber},
            {"Protocol", Port.Protocol},
            {"Queue", Port.Queue},
            {"SNMPCommunity", Port.SNMPCommunity},
            {"SNMPDevIndex", Port.SNMPDevIndex},
            {"SNMPEnabled", Port.SNMPEnabled}
        };

                // パラメータを書いたオブジェクトを登録する
                foreach (KeyValuePair<string, object> p in objParam)
                {
                    // Null entries are skipped, so the new instance keeps its own values for
                    // properties the configuration leaves unset.
                    if (p.Value != null)
                    {
                        newObj.SetPropertyValue(p.Key, p.Value);
                    }
                }
                // Put commits the new port to the system. Only after this can CheckPrinterPort
                // find it.
                newObj.Put();
                UpdateLog(new LogEventArgs("Create TCP/IP Port Successfully"));
                return true;
            }
            catch (Exception e)
            {
                UpdateLog(new LogEventArgs("Exception:Create TCP/IP Port"));
                UpdateLog(new LogEventArgs(e.Message));
                return false;
            }
        }

        /// <summary>
        /// Enumerates every TCP/IP printer port and compares each Name exactly, with case-sensitive
        /// string equality. Ports without a Name are skipped.
        /// </summary>
        private bool CheckPrinterPort(string PrinterPortName)
        {
            // Win32_TCPIPPrinterPortのデータをすべて取得
            string fields = @"SELECT * FROM Win32_TCPIPPrinterPort";
            ObjectQuery query = new ObjectQuery(fields);
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection printerPortCollection = searcher.Get();

            // 同じ名前のポートを探す
            foreach (ManagementObject printerPort in printerPortCollection)
            {
                if (printerPort["Name"] != null)
                {
                    if (printerPort["Name"].ToString() == PrinterPortName)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns null for any failure, such as a missing file, an access error or XML that does
        /// not match the type, so callers only test for null. On success the deserialized object
        /// replaces the empty one created up front.
        /// </summary>
        public TPCLDrvSetup ReadXmlDeserialize(string sFileName)
        {
            TPCLDrvSetup conf = new TPCLDrvSetup();
            try
            {
                XmlSerializer Serializer = new XmlSerializer(typeof(TPCLDrvSetup));
                using (FileStream sr = new FileStream(sFileName, FileMode.Open, FileAccess.Read))
                {
                    conf = (TPCLDrvSetup)Serializer.Deserialize(sr);
                    sr.Close();
                }
            }
            catch (Exception)
            {
                return null;
            }
            return conf;
        }

        private void backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // DoWork's ReportProgress calls pass only a percentage, so UserState is null and the
            // cast yields null for the label text.
            UpdateProgress(e.ProgressPercentage, (string)e.UserState);
        }
        private delegate void UpdateProgressCallback(int value, string message);
        private delegate void UpdateLogDelegate(LogEventArgs e);

        /// <summary>
        /// Called from the worker, from the UI thread and from USBDetectForm's event. Off the UI
        /// thread it re-invokes itself with the synchronous Invoke, so the caller waits until the
        /// line has been added to the list and written to the file.
        /// </summary>
        private void UpdateLog(LogEventArgs e)
        {
            if (this.InvokeRequired)
            {
                UpdateLogDelegate ud = new UpdateLogDelegate(UpdateLog);
                this.Invoke(ud, new object[] { e });
                return;
            }

            ListViewItem item = new ListViewItem();
            // Local time in the current culture's format. The same string becomes the first
            // comma-separated field in the log file.
            item.Text = DateTime.Now.ToString();
            item.SubItems.Add(e.Message);
            LogListView.Items.Add(item);
            if (LogListView.Items.Count > 0)
            {
                // Scrolls so the newest line stays visible.
                LogListView.EnsureVisible(LogListView.Items.Count - 1);
            }
            Log.WriteLog(string.Format("{0},{1}", item.Text, e.Message));
        }

        public void UpdateProgress(int value, string message)
        {
            // ProgressBar's default range is 0 to 100, and a value outside the range throws.
            // DoWork reports only values inside it.
            progressBar.Value = value;
            this.Text = string.Format("{0} %", value);
            lblMessage.Text = message;
        }
        /// <summary>
        /// Runs on the UI thread. Cancelled comes from the USB dialog's Cancel. Error holds any
        /// exception thrown in DoWork, and its message is logged before "Error Complete".
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                UpdateLog(new LogEventArgs("Cancel Complete"));
            }
            else if (e.Error != null)
            {
                UpdateLog(new LogEventArgs(e.Error.Message));
                UpdateLog(new LogEventArgs("Error Complete"));
            }
            else
            {
                UpdateLog(new LogEventArgs("Complete"));
            }

            // Closes the main form in every outcome, which ends the message loop started by
            // Application.Run.
            this.Close();
        }

        /// <summary>
        /// Checks the native uninstall key first and the WOW6432Node key only when the first finds
        /// no match.
        /// </summary>
        private bool ProductExists()
        {
            // 64bit
            string registry_key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            var f = CheckProductGuid(registry_key);
            if (!f)
            {
                //32bit
                registry_key = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                f = CheckProductGuid(registry_key);
            }
            return f;
        }

        /// <summary>
        /// Opens each uninstall subkey and compares its ProductGuid text with the two constants,
        /// skipping subkeys that have no such value. A missing parent key gives false.
        /// </summary>
        private bool CheckProductGuid(string registry_key)
        {
            // RegistryKeyのオブジェクトを作成（必ずusing文内で使用する事）
            using (RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registry_key))
            {
                if (regkey == null)
                {
                    // RegistryKey取得に失敗
                    return false;
                }

                // 指定キー以下に存在するすべてのサブキーを取得
                foreach (string subkey in regkey.GetSubKeyNames())
                {
                    RegistryKey f = regkey.OpenSubKey(subkey);
                    try
                    {
                        if (f.GetValue("ProductGuid") == null)
                            continue;
                        if (f.GetValue("ProductGuid").ToString() == PRODUCT_QM)
                        {
                            UpdateLog(new LogEventArgs("ProductGuid=QM:" + PRODUCT_QM));
                            return true;
                        }
                        if (f.GetValue("ProductGuid").ToString() == PRODUCT_JP)
                        {
                            UpdateLog(new LogEventArgs("ProductGuid=JA:" + PRODUCT_JP));
                            return true;
                        }
                    }
                    finally
                    {
                        // Releases each subkey handle, including when the loop returns early from
                        // inside the try block.
                        if (f != null)
                            f.Dispose();
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// The first non-empty ID, in inf file order, wins. Every exception is swallowed, so the
        /// caller only ever sees an ID or an empty string.
        /// </summary>
        private string GetHardwareIDfromOemInf(string model)
        {
            try
            {
                List<TPCLDrvIniFile> files = GetTPCLDrvIniFiles();
                if (files == null)
                    return string.Empty;
                foreach (var file in files)
                {
                    var id = file.GetUSBHardwareID(model);
                    if (!string.IsNullOrEmpty(id))
                    {
                        UpdateLog(new LogEventArgs("oem.inf=" + Path.GetFileName(file.filePath)));
                        return id;
                    }
                }
            }
            catch (Exception)
            {

            }
            return string.Empty;
        }
        /// <summary>
        /// Scans windir\inf for oem*.inf and keeps files whose Version section's Provider contains
        /// either of two substrings, using a case-sensitive Contains. Returns null, not an empty
        /// list, when nothing matches or the scan throws, and logs the same line in both cases.
        /// DoWork, CheckModelName and GetHardwareIDfromOemInf each trigger a fresh scan.
        /// </summary>
        private List<TPCLDrvIniFile> GetTPCLDrvIniFiles()
        {
            List<TPCLDrvIniFile> files = new List<TPCLDrvIniFile>();
            try
            {
                string WindowsDirectory = System.Environment.GetEnvironmentVariable("windir");
                string infDirectory = WindowsDirectory + @"\inf";
                string[] fileNames = Directory.GetFileSystemEntries(infDirectory, "oem*.inf");
                if (fileNames != null)
                {
                    foreach (var f in fileNames)
                    {
                        TPCLDrvIniFile ini = new TPCLDrvIniFile(f);
                        if (ini.ReadIniFile())
                        {
                            var provider = ini["Version", "Provider", string.Empty];
                            if (!string.IsNullOrEmpty(provider))
                            {
                                if (provider.Contains("TEC") || provider.Contains("Seagull"))
                                {
                                    files.Add(ini);
                                }
                            }
                        }
                    }
                    if (files.Count > 0)
                        return files;
                }
            }
            catch
            {
            }
            UpdateLog(new LogEventArgs("Not found *.inf file in DriverStore."));
            return null;
        }

        /// <summary>
        /// True when any matching inf file lists the model. Also returns false when no inf file
        /// matches at all.
        /// </summary>
        private bool CheckModelName(string model)
        {
            List<TPCLDrvIniFile> files = GetTPCLDrvIniFiles();
            if (files == null)
                return false;
            foreach (var file in files)
            {
                if (file.CheckModelName(model))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gives the first existing path, either the argument or its file name joined to the
        /// application base directory, or an empty string when neither exists. Callers test the
        /// result with IsNullOrEmpty.
        /// </summary>
        private string FileExists(string path)
        {
            string installPath = path;
            if (!File.Exists(installPath))
            {
                installPath = AppDomain.CurrentDomain.BaseDirectory + @"\" + Path.GetFileName(path);
                if (!File.Exists(installPath))
                {
                    return string.Empty;
                }
            }
            return installPath;
        }
        private string GetPackageDriverDirectory(string PrinterName)
        {
            // The printer name becomes part of the registry path under HKLM's Print\Printers key.
            string subKey = @"SYSTEM\CurrentControlSet\Control\Print\Printers\" + PrinterName + @"\PrinterDriverData";
            using (RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey))
            {
                if (rk == null)
                {
                    return string.Empty;
                }
                // Null when the key exists but has no DriverPackage value. DoWork treats null and
                // empty the same and falls back to windir.
                return (string)rk.GetValue("DriverPackage");
            }
        }
    }
}
