/*
 * Drives a multi-page setup wizard and runs an unattended SQL Server install from it. The view
 * binds to six page flags, the instance name and two password fields, and every page-switching
 * block sets exactly one flag to true. Reaching the install page requires the inputs to pass
 * validation. The installing step calls SilentInstall, which extracts the embedded installer to
 * the user's temp folder, starts it elevated with command-line options, blocks in a modal progress
 * dialog fed by a BackgroundWorker, deletes the extracted file, and then reads the registry to
 * decide success. UpdateProgressText and CancelProcess use the dialog and worker that
 * BgWorkerInstall creates, so they only work while it is running.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;
using Microsoft.Win32;
using Agilent.Jalnezo.SQLServerInstallWrapper.Properties;
using System.Reflection;
using System.IO;

namespace Agilent.Jalnezo.SQLServerInstallWrapper
{
    public class MainWindowViewModel : ObservableBase
    {
        /// <summary>
        /// Each requirement is a lookahead: at least eight characters, one uppercase letter, one
        /// lowercase letter and one digit, in any order. For example, Passw0rd matches, and
        /// password1 fails because it has no uppercase letter.
        /// </summary>
        public const string PASSWORD_REGEXPRESSION = @"^.*(?=.*[A-Z])(?=.{8,})(?=.*[a-z])(?=.*[\d]).*$";
        /// <summary>
        /// The name must begin with an ASCII letter and may then contain only letters, digits,
        /// underscores or hyphens. AriaDatabase matches, while 2Aria or any name with a space
        /// fails, so a validated name can go into the installer arguments without quoting.
        /// </summary>
        public const string INSTANCENAME_REGEXPRESSION = @"^[A-Za-z][A-Za-z0-9_-]*(?:_[A-Za-z0-9]+)*$";

        #region Fields
        /// <summary>
        /// Visibility flags for the wizard pages. The view shows whichever one is true.
        /// </summary>
        private bool m_isIntroPageOpen;
        private bool m_isLicensePageOpen;
        private bool m_isInsertInfoPageOpen;
        private bool m_isInstallPageOpen;
        private bool m_isInstallingPageOpen;
        private bool m_isInstalledPageOpen;
        /// <summary>
        /// Holds the result of the last SilentInstall call that completed inside
        /// OpenInstallingPageExecute. If that call throws, the field keeps its previous value.
        /// </summary>
        private bool m_isInstallationSuccessful;

        /// <summary>
        /// Select which message the installed page shows. They are always set as an opposite pair,
        /// in the same block that opens that page.
        /// </summary>
        private bool m_isInstalledPageSuccessfulTextOpen;
        private bool m_isInstalledPageFailedTextOpen;

        private string m_instanceName;
        private string m_enterPasswordText;
        private string m_confirmPasswordText;

        private RelayCommand m_openIntroPageCommand;
        private RelayCommand m_openLicensePageCommand;
        private RelayCommand m_openInsertInfoPageCommand;
        private RelayCommand m_openInstallPageCommand;
        private RelayCommand m_openInstallingPageCommand;

        /// <summary>
        /// Created anew by each BgWorkerInstall call and read later by UpdateProgressText and
        /// CancelProcess. Calling either of those before BgWorkerInstall would dereference null.
        /// </summary>
        private BackgroundWorker m_bgWorker;
        private ProgressDialog m_prgDialog;

        #endregion

        /// <summary>
        /// Starts on the intro page with a default instance name. Both go through the property
        /// setters, so bound controls are notified.
        /// </summary>
        public MainWindowViewModel()
        {
            OpenIntroPageExecute();
            InstanceName = "AriaDatabase";
        }

        #region View Models

        /// <summary>
        /// Each setter returns early when the value is unchanged, so PropertyChanged fires only on
        /// a real change. The page-switching methods can therefore assign all six flags without
        /// flooding the view with notifications.
        /// </summary>
        public bool IsIntroPageOpen
        {
            get
            {
                return m_isIntroPageOpen;
            }
            set
            {
                if (value == m_isIntroPageOpen) return;

                m_isIntroPageOpen = value;
                RaisePropertyChanged(() => IsIntroPageOpen);
            }
        }

        public bool IsLicensePageOpen
        {
            get
            {
                return m_isLicensePageOpen;
            }
            set
            {
                if (value == m_isLicensePageOpen) return;

                m_isLicensePageOpen = value;
                RaisePropertyChanged(() => IsLicensePageOpen);
            }
        }

        public bool IsInsertInfoPageOpen
        {
            get
            {
                return m_isInsertInfoPageOpen;
            }
            set
            {
                if (value == m_isInsertInfoPageOpen) return;

                m_isInsertInfoPageOpen = value;
                RaisePropertyChanged(() => IsInsertInfoPageOpen);
            }
        }

        public bool IsInstallPageOpen
        {
            get
            {
                return m_isInstallPageOpen;
            }
            set
            {
                if (value == m_isInstallPageOpen) return;

                m_isInstallPageOpen = value;
                RaisePropertyChanged(() => IsInstallPageOpen);
            }
        }

        public bool IsInstallingPageOpen
        {
            get
            {
                return m_isInstallingPageOpen;
            }
            set
            {
                if (value == m_isInstallingPageOpen) return;

                m_isInstallingPageOpen = value;
                RaisePropertyChanged(() => IsInstallingPageOpen);
            }
        }

        public bool IsInstalledPageOpen
        {
            get
            {
                return m_isInstalledPageOpen;
            }
            set
            {
                if (value == m_isInstalledPageOpen) return;

                m_isInstalledPageOpen = value;
                RaisePropertyChanged(() => IsInstalledPageOpen);
            }
        }

        public bool IsInstalledPageSuccessfulTextOpen
        {
            get
            {
                return m_isInstalledPageSuccessfulTextOpen;
            }
            set
            {
                if (value == m_isInstalledPageSuccessfulTextOpen) return;

                m_isInstalledPageSuccessfulTextOpen = value;
                RaisePropertyChanged(() => IsInstalledPageSuccessfulTextOpen);
            }
        }

        public bool IsInstalledPageFailedTextOpen
        {
            get
            {
                return m_isInstalledPageFailedTextOpen;
            }
            set
            {
                if (value == m_isInstalledPageFailedTextOpen) return;

                m_isInstalledPageFailedTextOpen = value;
                RaisePropertyChanged(() => IsInstalledPageFailedTextOpen);
            }
        }

        #endregion

        #region User Input

        /// <summary>
        /// Assignment is not validated here. The name is checked against INSTANCENAME_REGEXPRESSION
        /// only when OpenInstallPageExecute runs.
        /// </summary>
        public string InstanceName
        {
            get
            {
                return m_instanceName;
            }
            set
            {
                if (value == m_instanceName) return;

                m_instanceName = value;
                RaisePropertyChanged(() => InstanceName);
            }
        }

        /// <summary>
        /// Only ConfirmPasswordText reaches the installer. OpenInstallPageExecute first requires it
        /// to equal this value exactly.
        /// </summary>
        public string EnterPasswordText
        {
            get
            {
                return m_enterPasswordText;
            }
            set
            {
                if (value == m_enterPasswordText) return;

                m_enterPasswordText = value;
                RaisePropertyChanged(() => EnterPasswordText);
            }
        }

        public string ConfirmPasswordText
        {
            get
            {
                return m_confirmPasswordText;
            }
            set
            {
                if (value == m_confirmPasswordText) return;

                m_confirmPasswordText = value;
                RaisePropertyChanged(() => ConfirmPasswordText);
            }
        }
        #endregion

        #region MainCommands
        /// <summary>
        /// Writes each manifest resource whose name ends in .exe to the user's Local\Temp folder
        /// under its full resource name, and returns the path of the last one written. If no
        /// resource ends in .exe, the initial placeholder string is returned unchanged.
        /// </summary>
        private string ExtractSqlServerEmbeddedResource()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string[] resourceNames = assembly.GetManifestResourceNames();
            string fullFileName = "dummy";
            foreach (var res in resourceNames)
            {
                if (res.EndsWith(".exe"))
                {
                    // Built from the user profile path rather than the TEMP environment variable.
                    // For a profile at C:\Users\x, the result is C:\Users\x\AppData\Local\Temp.
                    string pathToBaseDir = string.Format("{0}\\AppData\\Local\\Temp", Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
                    fullFileName = Path.Combine(pathToBaseDir, res);

                    //Remove the file if exists for safety's sake:
                    FileInfo fi = new FileInfo(fullFileName);
                    if (fi.Exists)
                    {
                        try
                        {
                            fi.Delete();
                        }
                        catch
                        { }
                    }

                    // Copies in 4096-byte chunks until Read returns 0. A final partial chunk is
                    // written with only the byte count actually read.
                    using (FileStream outFile = fi.OpenWrite())
                    using (System.IO.Stream inStream = assembly.GetManifestResourceStream(res))
                    {
                        const int size = 4096;
                        byte[] bytes = new byte[size];
                        int numBytes;
                        while ((numBytes = inStream.Read(bytes, 0, size)) > 0)
                        {
                            outFile.Write(bytes, 0, numBytes);
                        }
                    }

                }
            }
            return fullFileName;
        }

        /// <summary>
        /// Deletes the extracted installer if it still exists. Any deletion error, for example from
        /// a file still locked by a running process, is ignored.
        /// </summary>
        private void CleanExtractedSqlServer(string extractedSqlServerInstallerFullName)
        {
            FileInfo fi = new FileInfo(extractedSqlServerInstallerFullName);
            if (fi.Exists)
            {
                try
                {
                    fi.Delete();
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Each command is created on first access and then reused. Its canExecute predicate always
        /// returns true, so the buttons are never disabled by the command itself.
        /// </summary>
        public ICommand OpenIntroPageCommand
        {
            get
            {
                if (m_openIntroPageCommand == null)
                    m_openIntroPageCommand = new RelayCommand(param => OpenIntroPageExecute(), param => true);
                return m_openIntroPageCommand;
            }
        }

        private void OpenIntroPageExecute()
        {
            IsIntroPageOpen = true;
            IsLicensePageOpen = false;
            IsInsertInfoPageOpen = false;
            IsInstallPageOpen = false;
            IsInstallingPageOpen = false;
            IsInstalledPageOpen = false;
        }
          
        public ICommand OpenLicensePageCommand
        {
            get
            {
                if (m_openLicensePageCommand == null)
                    m_openLicensePageCommand = new RelayCommand(param => OpenLicensePageExecute(), param => true);
                return m_openLicensePageCommand;
            }
        }

        private void OpenLicensePageExecute()
        {
            IsIntroPageOpen = false;
            IsLicensePageOpen = true;
            IsInsertInfoPageOpen = false;
            IsInstallPageOpen = false;
            IsInstallingPageOpen = false;
            IsInstalledPageOpen = false;
        }
 
        public ICommand OpenInsertInfoPageCommand
        {
            get
            {
                if (m_openInsertInfoPageCommand == null)
                    m_openInsertInfoPageCommand = new RelayCommand(param => OpenInsertInfoPageExecute(), param => true);
                return m_openInsertInfoPageCommand;
            }
        }

        private void OpenInsertInfoPageExecute()
        {
            IsIntroPageOpen = false;
            IsLicensePageOpen = false;
            IsInsertInfoPageOpen = true;
            IsInstallPageOpen = false;
            IsInstallingPageOpen = false;
            IsInstalledPageOpen = false;
        }
       
        public ICommand OpenInstallPageCommand
        {
            get
            {
                if (m_openInstallPageCommand == null)
                    m_openInstallPageCommand = new RelayCommand(param => OpenInstallPageExecute(), param => true);
                return m_openInstallPageCommand;
            }
        }

        /// <summary>
        /// Checks in a fixed order and stops at the first failure, showing one message: any empty
        /// field, then the instance name pattern, then whether the passwords match, then password
        /// strength. The page changes only when all four checks pass.
        /// </summary>
        private void OpenInstallPageExecute()
        {
            if (string.IsNullOrEmpty(InstanceName) || string.IsNullOrEmpty(EnterPasswordText) || string.IsNullOrEmpty(ConfirmPasswordText))
            {
                MessageBox.Show("Some of the textboxes are empty!", "SQL Server 2012 Installation", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                Regex re_instanceName = new Regex(INSTANCENAME_REGEXPRESSION);
                if (!re_instanceName.IsMatch(InstanceName))
                {
                    MessageBox.Show("The specified instance name is invalid", "SQL Server 2012 Installation", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    // string.Equals is an ordinal, case-sensitive comparison, so Passw0rd and
                    // passw0rd count as a mismatch.
                    if (!ConfirmPasswordText.Equals(EnterPasswordText))
                    {
                        MessageBox.Show("The passwords you entered did not match. Retype the passwords.", "SQL Server 2012 Installation", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    else
                    {
                        Regex re_password = new Regex(PASSWORD_REGEXPRESSION);
                        // The strength check is applied only to the confirmation text, which
                        // equals the entered password at this point.
                        if (!re_password.IsMatch(ConfirmPasswordText))
                        {
                            MessageBox.Show("The specified sa password does not meet strong password requirements.", "SQL Server 2012 Installation", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                        else
                        {
                            IsIntroPageOpen = false;
                            IsLicensePageOpen = false;
                            IsInsertInfoPageOpen = false;
                            IsInstallPageOpen = true;
                            IsInstallingPageOpen = false;
                            IsInstalledPageOpen = false;
                        }
                    }
                }
            }
        }
          
        public ICommand OpenInstallingPageCommand
        {
            get
            {
                if (m_openInstallingPageCommand == null)
                    m_openInstallingPageCommand = new RelayCommand(param => OpenInstallingPageExecute(), param => true);
                return m_openInstallingPageCommand;
            }
        }
        /// <summary>
        /// Switches to the installing page and then runs SilentInstall synchronously on the UI
        /// thread. The call returns only after the progress dialog closes. The installed page then
        /// opens with either the success or the failure message.
        /// </summary>
        private void OpenInstallingPageExecute()
        {
            IsIntroPageOpen = false;
            IsLicensePageOpen = false;
            IsInsertInfoPageOpen = false;
            IsInstallPageOpen = false;
            IsInstallingPageOpen = true;
            IsInstalledPageOpen = false;

            // Exceptions thrown by SilentInstall end here. These include extraction or registry
            // errors, which lie outside ProcessTheSQLServerInstallation's own try block. The
            // result is treated like a failed install.
            try
            {
                m_isInstallationSuccessful = SilentInstall();
                if (m_isInstallationSuccessful)
                {
                    IsIntroPageOpen = false;
                    IsLicensePageOpen = false;
                    IsInsertInfoPageOpen = false;
                    IsInstallPageOpen = false;
                    IsInstallingPageOpen = false;
                    IsInstalledPageOpen = true;
                    IsInstalledPageSuccessfulTextOpen = true;
                    IsInstalledPageFailedTextOpen = false;
                }
                else
                {
                    IsIntroPageOpen = false;
                    IsLicensePageOpen = false;
                    IsInsertInfoPageOpen = false;
                    IsInstallPageOpen = false;
                    IsInstallingPageOpen = false;
                    IsInstalledPageOpen = true;
                    IsInstalledPageSuccessfulTextOpen = false;
                    IsInstalledPageFailedTextOpen = true;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                IsIntroPageOpen = false;
                IsLicensePageOpen = false;
                IsInsertInfoPageOpen = false;
                IsInstallPageOpen = false;
                IsInstallingPageOpen = false;
                IsInstalledPageOpen = true;
                IsInstalledPageSuccessfulTextOpen = false;
                IsInstalledPageFailedTextOpen = true;
            } 
        }
        #endregion

        #region Core Methods

        /// <summary>
        /// Success is judged only by whether the instance's registry key exists after the installer
        /// run. A key left by an earlier install of the same instance name also counts as success.
        /// </summary>
        public bool SilentInstall()
        {
            bool isInstallationSuccess = false;
            ProcessTheSQLServerInstallation();

            // The registry key is named with the uppercase instance name, so ariadb is looked up
            // as ARIADB. The invariant culture keeps the conversion independent of the user's
            // locale.
            string SERVERINSTANCE = InstanceName.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

            RegistryKey instanceIDKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\" + SERVERINSTANCE);
            if (instanceIDKey != null)
            {
                isInstallationSuccess = true;
                instanceIDKey.Close();
            }
            else
            {
                isInstallationSuccess = false;
            }
            return isInstallationSuccess;
           
        }

        /// <summary>
        /// Shows a modal progress dialog while a BackgroundWorker estimates progress. The estimate
        /// comes from a loop counter that sleeps 10 ms per step, jumps ahead when certain processes
        /// are seen, and ends early once the installer process exits. ShowDialog blocks the caller
        /// until the worker's completion handler closes the dialog.
        /// </summary>
        public void BgWorkerInstall()
        {
            int maxRecords;
            // The step count sets the expected duration. For example, 110000 steps × 10 ms is
            // about 18 minutes of sleep time, and 30500 steps is about 5 minutes.
            if (CheckIfServerInstalled()) //update due to npenabled tcpenabled change
                maxRecords = 30500;
            else
                maxRecords = 110000; //initial installation

            m_prgDialog = new ProgressDialog();
            m_prgDialog.Cancel += new EventHandler(CancelProcess);
            // Progress updates are posted through the dialog's own dispatcher from the worker
            // thread, because the dialog's properties can only be set on its thread.
            Dispatcher pdDispatcher = m_prgDialog.Dispatcher;
            m_bgWorker = new BackgroundWorker();
            m_bgWorker.WorkerSupportsCancellation = true;
            m_bgWorker.DoWork += delegate(object s, DoWorkEventArgs args)
            {
                // The process lists are captured once when work starts. Processes that start later
                // are never seen, and only the first match of each name is watched or killed.
                // The extracted installer runs under its resource name, namespace prefix included.
                Process[] sqlProcess = Process.GetProcessesByName(typeof(MainWindowViewModel).Namespace + ".SQLEXPR_x86_ENU");
                Process[] scenarioProcess = Process.GetProcessesByName("ScenarioEngine");
                UpdateProgressDelegate updater = new UpdateProgressDelegate(UpdateProgressText);
                for (int i = 1; i < maxRecords; i++)
                {

                    // On cancellation, the first captured installer and ScenarioEngine processes
                    // are killed and the worker returns at once. The completion handler then still
                    // closes the dialog.
                    if (m_bgWorker.CancellationPending)
                    {
                        args.Cancel = true;

                        if (sqlProcess.Length > 0)
                        {
                            sqlProcess[0].Kill();
                            sqlProcess[0].Close();
                        }
                        if (scenarioProcess.Length > 0)
                        {
                            scenarioProcess[0].Kill();
                            scenarioProcess[0].Close();
                        }
                        return;
                    }

                    Thread.Sleep(10);
                    if (sqlProcess != null && sqlProcess.Length > 0)
                    {
                        if (sqlProcess[0] != null)
                        {
                            try
                            {
                                // Setting i to maxRecords makes the loop's i++ end it at the next
                                // test. HasExited can throw for a process this code may not query,
                                // and that case is ignored so the loop keeps counting.
                                if (sqlProcess[0].HasExited)
                                    i = maxRecords;
                            }
                            catch
                            { }
                        }
                    }

                    // While a mofcomp process is running and the counter is below 69%, the counter
                    // jumps to 71%, or to 73% if that process has already exited. With 110000
                    // steps, that means below 75900 the counter becomes 77000 or 80300. Once past
                    // 69%, no further jumps happen.
                    Process[] mofcompProcess = Process.GetProcessesByName("mofcomp");
                    if (mofcompProcess != null)
                    {
                        if (mofcompProcess.Length > 0 && i < (maxRecords * .69))
                        {
                            i = (int)(maxRecords * .71);
                            try
                            {
                                if (mofcompProcess[0].HasExited)
                                    i = (int)(maxRecords * .73);
                            }
                            catch
                            { }
                        }
                    }
                    // Scales the counter to 0–99 so that 100 is shown only after the loop. For
                    // example, i = 11000 of 110000 gives 9.9, which Convert rounds to 10.
                    pdDispatcher.BeginInvoke(updater, Convert.ToInt32(((decimal)i / maxRecords) * 99));
                }

                // Even after the counter runs out, the worker waits for the captured processes to
                // exit before reporting 100%.
                if (sqlProcess.Length > 0)
                    sqlProcess[0].WaitForExit();
                if (scenarioProcess.Length > 0)
                    scenarioProcess[0].WaitForExit();
                pdDispatcher.BeginInvoke(updater, 100);
            };
            
            // Runs after DoWork returns, whether it finished or was cancelled. Closing the dialog
            // here is what releases the blocked ShowDialog call.
            m_bgWorker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
            {
                m_prgDialog.Close();
            };
            m_bgWorker.RunWorkerAsync();
            m_prgDialog.ShowDialog();
        }

        public delegate void UpdateProgressDelegate(int percentage);
        /// <summary>
        /// Invoked through the dialog's dispatcher, never directly from the worker thread. It sets
        /// the label text, for example 42%, and the bar value together.
        /// </summary>
        public void UpdateProgressText(int percentage)
        {
            m_prgDialog.ProgressText = string.Format("{0}%", percentage.ToString());
            m_prgDialog.ProgressValue = percentage;
        }

        /// <summary>
        /// Hooked to the dialog's Cancel event. It only requests cancellation, and the worker loop
        /// notices the request at its next iteration.
        /// </summary>
        public void CancelProcess(object sender, EventArgs e)
        {
            m_bgWorker.CancelAsync();
        }

        /// <summary>
        /// Runs extraction, launch, progress wait and cleanup in that order. The installer is
        /// started with the shell's runas verb, which requests elevation and needs UseShellExecute.
        /// Only launch and progress errors are caught here, and they are reported in a message box.
        /// </summary>
        public void ProcessTheSQLServerInstallation()
        {
            string extractedSqlServerInstallerFullName = ExtractSqlServerEmbeddedResource();
            // The password is the only free-form text in the argument string, so it is escaped by
            // QuoteArgument. The account names contain spaces or backslashes and are wrapped in
            // fixed quotes.
            string pwd = QuoteArgument(ConfirmPasswordText);
            string account1 = "\"" + @"NT AUTHORITY\SYSTEM" + "\"";
            string account2 = "\"" + @"BUILTIN\administrators" + "\"";
            string account3 = "\"" + @"NT AUTHORITY\Network Service" + "\"";

            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = extractedSqlServerInstallerFullName;
            psi.CreateNoWindow = false;
            psi.WindowStyle = ProcessWindowStyle.Hidden;
            psi.UseShellExecute = true; // have to use this for use of Verb
            psi.Arguments = "/Q /ACTION=Install /FEATURES=SQLENGINE /INSTANCENAME="
                            + InstanceName
                            + " /SECURITYMODE=SQL /SAPWD=" + pwd
                            + " /SQLSVCACCOUNT=" + account1
                            + " /SQLSYSADMINACCOUNTS=" + account2
                            + " /AGTSVCACCOUNT=" + account3
                            + " /TCPENABLED=1 /NPENABLED=1 /IACCEPTSQLSERVERLICENSETERMS /SkipRules=RebootRequiredCheck";
            psi.Verb = "runas"; // kind of sudo command

            try
            {
                // Process.Start can return null with shell execution when no new process is
                // started. In that case the progress dialog and cleanup are skipped. A declined
                // elevation prompt throws instead and is caught below.
                if (Process.Start(psi) != null)
                {
                    BgWorkerInstall();
                    CleanExtractedSqlServer(extractedSqlServerInstallerFullName);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            } 
        }

        /// <summary>
        /// Quotes a value so that a program splitting its command line by the usual Windows rules
        /// gets it back unchanged. Backslashes are buffered and emitted only once the next
        /// character is known. Before a quote they are doubled and one more escapes the quote, so
        /// a"b becomes "a\"b". Before other characters they are kept as-is, so a\b stays a\b. Null
        /// gives an empty pair of quotes.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            StringBuilder quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                quoted.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                quoted.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so that they do not escape the closing quote. For
            // example, C:\dir\ becomes "C:\dir\\".
            quoted.Append('\\', backslashes * 2);
            return quoted.Append('"').ToString();
        }

        /// <summary>
        /// Tests for one fixed registry key under the SQL Server 2012 branch of HKLM.
        /// BgWorkerInstall uses the answer only to pick the shorter progress estimate.
        /// </summary>
        public bool CheckIfServerInstalled()
        {
            bool isCheckSuccess = false;

            RegistryKey instanceIDKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\110\SQLServer2012");
            if (instanceIDKey != null)
            {
                isCheckSuccess = true;
                instanceIDKey.Close();
            }
            else
            {
                isCheckSuccess = false;
            }
            return isCheckSuccess;
        }

        
        #endregion
    }
}
