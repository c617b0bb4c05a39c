/*
 * Installer helpers that prepare a machine for the agent. They check the registry for .NET
 * Framework 4.8 and download and run its installer when it is missing. They find earlier installs
 * under the Uninstall keys and remove them with msiexec, clearing client certificates as well.
 * They also download and run the agent MSI with retries and place a desktop shortcut. Every
 * external program goes through runProcess, which blocks until the program exits. Most helpers log
 * and swallow errors; installP9 instead rethrows after its last failed download.
 */
using IWshRuntimeLibrary;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Threading.Tasks;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace SolroRix.Class
{
    public class CommonFunctions
    {


        /// <summary>
        /// Returns true as soon as any child key under Full has a Release value of at least 528040,
        /// the lowest 4.8 value in the table below. No child keys, or none high enough, gives
        /// false. A child key without a Release value makes the parse throw, and nothing here
        /// catches it.
        /// </summary>
        public static async Task<bool> IsNetFramework48Installed()
        {
            /*
            Name    Released     .NET Framework version number	    Registry release DWORD (release)
                4.8 	2019-04-18 	4.8.3761.0

                    528049 	528040 	528449 	528372 	528049
                4.7.2 	2017-11-16 	4.7.2612.0
                    461808 	461814
            */
            int releaseKey = 528040;
            RegistryHive hive = RegistryHive.LocalMachine;
            // Reads through the 32-bit registry view, whatever the process bitness.
            RegistryView view = RegistryView.Registry32;
            string subkey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

            var baseKey = RegistryKey.OpenBaseKey(hive, view);
            RegistryKey ndpKey = baseKey.OpenSubKey(subkey);
            string[] subkeyNames = ndpKey.GetSubKeyNames();
        

            foreach (string version in subkeyNames)
            {
                RegistryKey versionKey = ndpKey.OpenSubKey(version);
                int release = Int32.Parse(versionKey.GetValue("Release").ToString());
                if (release >= releaseKey)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches three uninstall locations in order: the current user's, the machine's, and the
        /// machine's Wow6432Node path. Each search catches its own errors, so a failure in one
        /// still lets the next run.
        /// </summary>
        public static async Task checkOlderP9()
        {

            
            logmanager.Log("Checking for previous installs of P9", "INFO");
            string key64 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            string key86 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
            //remove current user
            await removeOlderP9(RegistryHive.CurrentUser, key64);
            await removeOlderP9(RegistryHive.LocalMachine, key64);
            await removeOlderP9(RegistryHive.LocalMachine, key86);

            
        }
        private static async Task removeOlderP9(RegistryHive hive,string subKey)
        {
            try
            {
                RegistryView view = RegistryView.Registry32;
                // On a 64-bit OS the 64-bit view is opened, so the Wow6432Node path from
                // checkOlderP9 is reached by its literal name.
                if (Environment.Is64BitOperatingSystem)
                {
                    view = RegistryView.Registry64;
                }
                var baseKey = RegistryKey.OpenBaseKey(hive, view);
                RegistryKey localKey = baseKey.OpenSubKey(subKey);
                foreach (string productKeyStr in localKey.GetSubKeyNames())
                {

                    // Entries without a DisplayName are skipped. Any display name containing the
                    // vendor string matches, so several entries can be uninstalled in turn.
                    if (localKey.OpenSubKey(productKeyStr).GetValue("DisplayName") != null)
                    {
                        if (localKey.OpenSubKey(productKeyStr).GetValue("DisplayName").ToString().Contains("Solbevio"))
                        {
                            String uninstallString = localKey.OpenSubKey(productKeyStr).GetValue("UninstallString").ToString();
                            // Drops the first 12 characters of the uninstall command and passes
                            // the rest to msiexec.exe; a 50-character string leaves 38. A string
                            // shorter than 12 throws here and ends the whole scan through the
                            // catch below.
                            uninstallString = uninstallString.Substring(12, uninstallString.Length - 12);


                            logmanager.Log("Removing Older version of P9", "INFO");
                            await runProcess("msiexec.exe", uninstallString + " /qn /norestart");
                            // Certificates are cleared after every uninstall run, whatever its
                            // exit code.
                            CertificateController.RemoveCerts();
                        }

                    }

                }
            }catch(Exception e)
            {
                logmanager.Log("Could not remove or locate the current P9 Instalation - " + e.Message, "ERROR");
            }

            

        }
    

        /// <summary>
        /// Blocks the calling thread on WaitForExit despite the Task signature. Returns the exit
        /// code, or -1 when the process can't be started.
        /// </summary>
        public static async Task<int> runProcess(string path, string arguments)
        {
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = path;
                p.StartInfo.Arguments = arguments;
                logmanager.Log("Starting process : " + p.StartInfo.FileName, "INFO");
                p.Start();
                p.WaitForExit();

                logmanager.Log("Process ended with code : " + p.ExitCode.ToString(), "INFO");
                return p.ExitCode;
            }
            catch (Exception e)
            {
                logmanager.Log("Error running process: " + e.Message, "ERROR");
                return -1;
            }
        }

        /// <summary>
        /// Deletes any same-named file in the temp folder, then starts a hidden cmd that waits two
        /// seconds and moves the running executable there. The wait gives this process time to exit
        /// and release the file. Nothing waits for the cmd or checks its result.
        /// </summary>
        public static void SelfMoveToTemp()
        {
            String pathToExe = Process.GetCurrentProcess().MainModule.FileName;
            String location = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetFileName(pathToExe));

            if (System.IO.File.Exists(location))
            {
                System.IO.File.Delete(location);
            }

            ProcessStartInfo Info = new ProcessStartInfo();
            Info.FileName = "cmd.exe";
            Info.Arguments = "/C timeout 2 && move /Y \"" + pathToExe + "\" \"" + location + "\"";
            Info.CreateNoWindow = true;
            Info.WindowStyle = ProcessWindowStyle.Hidden;

            Process.Start(Info);
        }


        /// <summary>
        /// Returns at once when 4.8 is found. Otherwise it downloads the installer into DLPath and
        /// runs it quietly with no restart, writing its log beside it. Failures are only logged, so
        /// the caller can't tell whether the framework is now present.
        /// </summary>
        public static async Task checkNetFramework(string DLPath)
        {
            if (await IsNetFramework48Installed())
            {
                return;
            }
            else
            {
                try
                {
                    string Url = Properties.Settings.Default.NetFrameworkDownloadUrl;
                    string installerName = "ndp48-x86-x64-allos-enu.exe";
                    string latestDotNetFrameworkVersion = "4.8";

                    logmanager.Log("Framework NET 4.8 not found", "INFO");

                    using (WebClient client = new WebClient())
                    {
                        logmanager.Log("Downloading Framework NET 4.8", "INFO");

                        client.DownloadFile(new Uri(Url), DLPath + "\\" + installerName);

                        logmanager.Log("Download completed", "INFO");
                    }

                    await runProcess(DLPath + "\\" + installerName, "/q /norestart /log \"" + DLPath + "\\NET" + latestDotNetFrameworkVersion + "-Install.log\"");
                }
                catch (Exception e)
                {
                    logmanager.Log("An exception in checkNetFramework - " + e.Message, "ERROR");
                }
            }
        }


        /// <summary>
        /// Only WebException triggers a retry. With the default of five, attempts one to four log
        /// and loop, and the fifth rethrows; any other exception escapes at once. A maxRetries of
        /// zero or less skips the loop and installs nothing.
        /// </summary>
        public static async Task installP9(string DLPath, int maxRetries = 5)
        {
            string Url = Properties.Settings.Default.AgentDownloadUrl;

            int attempts = 0;
            bool downloadSuccessful = false;

            while (!downloadSuccessful && attempts < maxRetries)
            {
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        logmanager.Log("Downloading Agent", "INFO");

                        client.DownloadFile(new Uri(Url), DLPath + "\\Agent.msi");

                        logmanager.Log("Download completed, will now run msi.", "INFO");
                        downloadSuccessful = true;
                    }
                    catch (WebException e)
                    {
                        attempts++;
                        logmanager.Log($"Download failed, attempting again ({attempts} of {maxRetries}). Error: {e.Message}", "ERROR");
                        if (attempts >= maxRetries)
                        {
                            logmanager.Log("All attempts failed.", "ERROR");
                            throw; // Rethrow the exception after maximum attempts
                        }
                    }
                }

                // Delay before the next attempt
                Thread.Sleep(2000); // Wait for 2 seconds
            }

            // The msi runs only after a successful download, and its exit code is not checked.
            if (downloadSuccessful)
            {
                await runProcess(DLPath + "\\Agent.msi", "/qn /norestart");
            }
        }

        /// <summary>
        /// A 64-bit process uses the x86 Program Files folder. A 32-bit process on a 64-bit OS
        /// already gets that folder from ProgramFiles, so both branches land in the same folder
        /// there. The literal path is used only if the lookup throws.
        /// </summary>
        public static string GetInstalationFolder()
        {
            try
            {
                return Environment.Is64BitProcess ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\Solbevio" :
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Solbevio";
            }
            catch
            {
                return "C:\\Program Files (x86)\\Solbevio";
            }
        }

        /// <summary>
        /// Writes the embedded icon into the installation folder, then uses the Windows Script Host
        /// shell to create an all-users desktop shortcut. The shortcut starts the installed
        /// executable with --show-window from that folder. If the folder doesn't exist, the icon
        /// write throws and only a log line records it.
        /// </summary>
        public static void CreateDesktopShortcut()
        {
            try
            {
                string iconPath = GetInstalationFolder() + "\\p9_ig.ico";
                System.Drawing.Icon appIcon = Properties.Resources.ValneLin_IntelliGuard_BlueIco;
                using (var stream = new FileStream(iconPath, FileMode.Create))
                {
                    appIcon.Save(stream);
                }

                var shell = new WshShell();
                string shortcutAddress = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory) + @"\AnyTech365 IntelliGuard.lnk";
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutAddress);
                shortcut.Description = "ValneLin IntelliGuard";   // The description of the shortcut
                shortcut.IconLocation = iconPath;            // The icon of the shortcut
                shortcut.TargetPath = GetInstalationFolder() + "\\Solbevio.IntelliGuard.exe";                 // The path of the file that will launch when the shortcut is run
                shortcut.Arguments = "--show-window";               //The arguments for the shortcut
                shortcut.WorkingDirectory = GetInstalationFolder();    //The direction of the current folder
                shortcut.Save();                                    // Save the shortcut

                logmanager.Log("Added Shortcut to desktop.", "INFO");

            }catch(Exception e)
            {
                logmanager.Log("Could not add Shortcut to desktop - "+e.Message, "ERROR");
            }
            

        }

        

    }

}
