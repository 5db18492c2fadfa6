using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TPCLDrvSetup
{
    /// <summary>
    /// Waits for the USB printer to be connected, then installs it on the port Windows assigned.
    /// ShowDialog returns OK when the printer is installed, No on error and Cancel when the user
    /// cancels.
    /// </summary>
    public partial class USBDetectForm : Form
    {
        public delegate void UpdateLogEventHandler(LogEventArgs e);
        public event UpdateLogEventHandler UpdateLogEvent;

        public string PrinterModelName { get; set; }
        public string PrinterFriendlyName { get; set; }
        public string USBHardwareID { get; set; }
        /// <summary>
        /// The port assigned to the connected printer, e.g. USB001.
        /// </summary>
        public string PortNumber { get; private set; }

        public USBDetectForm()
        {
            InitializeComponent();
        }

        private void USBDetectForm_Load(object sender, EventArgs e)
        {
            lblMessage.Text = string.Format("Connect the printer {0} ({1}) by USB and switch it on.", PrinterModelName, PrinterFriendlyName);
            timer.Start();
        }

        private void UpdateLog(string message)
        {
            if (UpdateLogEvent != null)
                UpdateLogEvent(new LogEventArgs(message));
        }

        /// <summary>
        /// Each connected USB printer has a subkey under Enum\&lt;hardware ID&gt; whose instance name
        /// ends in its port, e.g. 7&amp;1A2B&amp;0&amp;USB001.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\" + USBHardwareID))
            {
                if (rk == null)
                    return;
                foreach (string instance in rk.GetSubKeyNames())
                {
                    Match match = Regex.Match(instance, @"USB\d+$", RegexOptions.IgnoreCase);
                    if (match.Success)
                    {
                        timer.Stop();
                        PortNumber = match.Value.ToUpperInvariant();
                        UpdateLog("USB device found:" + instance);
                        this.DialogResult = InstallPrinter() ? DialogResult.OK : DialogResult.No;
                        return;
                    }
                }
            }
        }

        private bool InstallPrinter()
        {
            if (!File.Exists(MainForm.DRIVERWIZARD_EXE))
            {
                UpdateLog("Not Found:" + Path.GetFileName(MainForm.DRIVERWIZARD_EXE));
                return false;
            }
            var driverArgs = MainForm.DriverWizardArguments(PrinterFriendlyName, PrinterModelName, PortNumber);
            UpdateLog("Start Process:" + MainForm.DRIVERWIZARD_EXE + " " + driverArgs);
            var DriverWizard = System.Diagnostics.Process.Start(MainForm.DRIVERWIZARD_EXE, driverArgs);
            DriverWizard.WaitForExit();
            UpdateLog(string.Format("ExitCode:{0}", DriverWizard.ExitCode));
            return DriverWizard.ExitCode == 0;
        }
    }
}
