using Microsoft.Win32;
using SolroRix.Class;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The install steps against the stand-ins that stubs/with-standins.sh starts; records are in $STANDIN_RUN.
    /// </summary>
    public class InstallStepTests
    {
        static readonly string run = Environment.GetEnvironmentVariable("STANDIN_RUN");
        const string NdpKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\1033";
        const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{6F1C2B7E-5A0D-4C4B-9E2F-3A8D1B500001}";

        static string[] Devices()
        {
            string file = Path.Combine(run, "devices.log");
            return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        }

        /// <summary>
        /// Mono keeps a registry key as a folder holding values.xml, and caches in this process the keys
        /// that the code under test leaves open, so what the stand-ins wrote is read from the file.
        /// </summary>
        static string RegistryValue(string key, string name)
        {
            string file = "/etc/mono/registry/LocalMachine/" + key.ToLowerInvariant().Replace('\\', '/') + "/values.xml";
            return File.Exists(file) ? XDocument.Load(file).Root.Elements("value").FirstOrDefault(v => (string)v.Attribute("name") == name)?.Value : null;
        }

        static void SetRelease(int release)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(NdpKey))
            {
                key.SetValue("Release", release);
            }
        }

        /// <summary>The code's Windows path, as Mono finds it.</summary>
        static string Local(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        [Fact]
        public async Task UpdateDevice_RecordsTheUsersDetails()
        {
            Assert.True(await QueryApi.updateDevice("500", "ana@example.com", "Ana", "612345678", "31-12-1990", "28001"));

            Dictionary<string, object> device = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(Devices().Last());
            Assert.Equal(500, device["customer_id"]);
            Assert.Equal("ana@example.com", device["account_tag"]);
            Assert.Equal("ana@example.com", device["name_alias"]);
            Assert.Equal("Ana", device["intercom_username"]);
            Assert.Equal("612345678", device["intercom_phone"]);
            Assert.Equal("28001", device["intercom_postcode"]);
            Assert.Equal(QueryApi.DateStringToTimestamp("31/12/1990"), device["intercom_birthdate"]);

            // The stand-in answers an unknown client with 404 and an empty body.
            Assert.False(await QueryApi.updateDevice("501", "ana@example.com"));
        }

        [Fact]
        public async Task UpdateDevice_WithoutEmailUsesTheHostName()
        {
            Assert.True(await QueryApi.updateDevice("500", "Email *", "Ana", "612345678", "31/12/1990", "28001"));

            Dictionary<string, object> device = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(Devices().Last());
            Assert.Equal(System.Net.Dns.GetHostName(), device["account_tag"]);
            Assert.Equal(System.Net.Dns.GetHostName(), device["name_alias"]);
            Assert.Null(device["intercom_phone"]);
        }

        [Fact]
        public async Task UpdateDevice_FailsOnABadBirthdateAndPostsNothing()
        {
            int before = Devices().Length;
            Assert.False(await QueryApi.updateDevice("500", "ana@example.com", "", "", "1990/12/31", ""));
            Assert.Equal(before, Devices().Length);
        }

        [Fact]
        public async Task CheckNetFramework_InstallsOnlyBelow48()
        {
            string folder = Path.Combine(Path.GetTempPath(), "solrorix-net-test");
            string installer = Path.Combine(folder, "ndp48-x86-x64-allos-enu.exe");
            Directory.CreateDirectory(folder);
            File.Delete(installer);

            SetRelease(461814);
            await CommonFunctions.checkNetFramework(folder);
            Assert.True(File.Exists(installer));
            Assert.Equal("528049", RegistryValue(NdpKey, "Release"));

            File.Delete(installer);
            SetRelease(528040);
            await CommonFunctions.checkNetFramework(folder);
            Assert.False(File.Exists(installer));
        }

        [Fact]
        public async Task InstallP9_ThenCheckOlderP9_RemovesIt()
        {
            await CommonFunctions.installP9(Path.GetTempPath());
            Assert.Equal("Solbevio Agent", RegistryValue(UninstallKey, "DisplayName"));
            Assert.True(Directory.Exists(Local(CommonFunctions.GetInstalationFolder())));

            await CommonFunctions.checkOlderP9();
            Assert.Null(RegistryValue(UninstallKey, "DisplayName"));
        }

        [Fact]
        public async Task InstallCertAsync_DownloadsTheClientsCertificate()
        {
            await CertificateController.InstallCertAsync(500);

            string log = File.ReadAllText(Local(HelperTests.LogFile));
            Assert.Contains("Downloading Cert from http://127.0.0.1:8765/certs/500.pfx", log);
            Assert.Contains("Certificate download completed, will now install.", log);
            Assert.Contains("GET /certs/500.pfx -> 200", File.ReadAllText(Path.Combine(run, "server.log")));
        }

        [Fact]
        public void CreateDesktopShortcut_WritesShortcutAndIcon()
        {
            string folder = CommonFunctions.GetInstalationFolder(), icon = folder + "\\p9_ig.ico";
            Directory.CreateDirectory(Local(folder));
            File.Delete(Local(icon));

            CommonFunctions.CreateDesktopShortcut();

            string shortcut = File.ReadAllText(Local(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory) + @"\AnyTech365 IntelliGuard.lnk"));
            Assert.Contains("TargetPath=" + folder + "\\Solbevio.IntelliGuard.exe", shortcut);
            Assert.Contains("Arguments=--show-window", shortcut);
            Assert.Contains("IconLocation=" + icon, shortcut);
            Assert.True(File.Exists(Local(icon)));
        }

        [Fact]
        public void WriteFile_WritesIntoApplicationData()
        {
            QueryApi.writeFile("test.txt", "content");
            Assert.Equal("content", File.ReadAllText(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MediaMarkt IntelliGuard", "test.txt")));
        }

        [Fact]
        public void SelfMoveToTemp_AsksCmdToMoveTheProgram()
        {
            string cmdLog = Path.Combine(run, "cmd.log");
            File.Delete(cmdLog);

            CommonFunctions.SelfMoveToTemp();

            for (int i = 0; i < 50 && !File.Exists(cmdLog); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Contains("/C timeout 2 && move /Y", File.ReadAllText(cmdLog));
        }
    }
}
