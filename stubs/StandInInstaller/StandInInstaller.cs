// Stand-in for the agent's MSI and for the .NET Framework 4.8 installer, both served by the
// stand-in dashboard server. Run as the MSI ("/qn /norestart") it registers the Uninstall entry
// that Windows Installer would and creates the agent's folder; run as the framework installer
// ("/q /norestart /log ...") it writes the 4.8 Release number.
using Microsoft.Win32;
using System;
using System.IO;

static class StandInInstaller
{
    const string ProductCode = "{6F1C2B7E-5A0D-4C4B-9E2F-3A8D1B500001}";

    static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "/qn")
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + ProductCode))
            {
                key.SetValue("DisplayName", "Solbevio Agent");
                key.SetValue("UninstallString", "MsiExec.exe /X" + ProductCode);
            }
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.Is64BitProcess
                ? Environment.SpecialFolder.ProgramFilesX86 : Environment.SpecialFolder.ProgramFiles) + "\\Solbevio");
        }
        else
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\1033"))
            {
                key.SetValue("Release", 528049);
            }
        }
    }
}
