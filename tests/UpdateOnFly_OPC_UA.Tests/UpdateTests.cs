/*
 * These tests drive the updater form end to end against a throwaway folder and registry keys named
 * from a random prefix. The constructor builds an install folder holding an old exe, plus a
 * downloaded shell script that creates a marker file when run. Each test runs the form through
 * RunUpdater, then checks the exe swap, the registry values and whether the marker appears.
 * Dispose removes the keys and the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace UpdateOnFly_OPC_UA.Tests
{
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// "N" formats the Guid as 32 hex digits with no hyphens; the first eight name the folder,
        /// the exe, the running processes and the registry keys.
        /// </summary>
        string name = "upd" + Guid.NewGuid().ToString("N").Substring(0, 8);
        string dir;
        string install;
        string download;
        string marker;
        string userKey;
        string uninstallKey;
        string[] args;

        public UpdateTests()
        {
            dir = Path.Combine(Path.GetTempPath(), name);
            install = Path.Combine(dir, "install");
            Directory.CreateDirectory(install);
            File.WriteAllText(Path.Combine(install, name + ".exe"), "old");
            download = Path.Combine(dir, name + ".exe");
            marker = Path.Combine(dir, "started");
            File.WriteAllText(download, "#!/bin/sh\ntouch '" + marker + "'\n");
            // Marks the script executable so it can be started as a process.
            Process.Start("chmod", "+x " + download).WaitForExit();
            userKey = @"Software\" + name;
            // The tests append " OPC", which matches the seventh argument, to reach the key that
            // is actually written.
            uninstallKey = @"SOFTWARE\" + name + @"\Uninstall\Sim";
            args = new[] { name, install, download, "2.1.5", userKey, uninstallKey, "OPC", "2.1", "Sim" };
        }

        public void Dispose()
        {
            // Passing false means a missing key is not an error, since some tests never create
            // these keys.
            Registry.CurrentUser.DeleteSubKeyTree(userKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\" + name, false);
            Directory.Delete(dir, true);
        }

        // Runs the updater as Program does, on its own thread, and answers each message box.
        // False if it has not quit within a minute.
        bool RunUpdater(string[] arguments)
        {
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // ToList takes a snapshot, because closing a form changes
                    // Application.OpenForms during the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!(f is Form1))
                        {
                            f.Close();
                        }
                    }
                };
                timer.Start();
                Application.Run(new Form1(arguments));
                timer.Dispose();
            });
            // A background thread does not keep the test host alive if the updater hangs.
            thread.IsBackground = true;
            // Uses STA, the same apartment that Program's Main runs in.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Join returns false once 60000 ms pass without the thread ending.
            return thread.Join(60000);
        }

        bool Started()
        {
            // The new exe starts asynchronously, so this polls for up to 50 × 100 ms, about 5 s.
            for (int i = 0; i < 50 && !File.Exists(marker); i++)
            {
                Thread.Sleep(100);
            }
            return File.Exists(marker);
        }

        void AssertExeReplaced()
        {
            Assert.StartsWith("#!/bin/sh", File.ReadAllText(Path.Combine(install, name + ".exe")));
            // The download being gone shows that it was moved into place rather than copied.
            Assert.False(File.Exists(download));
        }

        [Fact]
        public void WholeUpdateStopsOldProcessesReplacesExeFixesRegistryAndStartsNewExe()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(userKey))
            {
                key.SetValue("Ver", "1.0");
            }
            using (var key = Registry.LocalMachine.CreateSubKey(uninstallKey + " OPC"))
            {
                key.SetValue("DisplayVersion", "1.0");
                key.SetValue("DisplayName", "Sim 1.0");
            }
            string sleep = Path.Combine(dir, name);
            // A copy of sleep carrying the updater's name stands for two running old instances,
            // which must exit within 5 s each.
            File.Copy("/bin/sleep", sleep);
            Process.Start("chmod", "+x " + sleep).WaitForExit();
            var start = new ProcessStartInfo(sleep, "600") { UseShellExecute = false };
            Process[] old = { Process.Start(start), Process.Start(start) };

            Assert.True(RunUpdater(args));

            Assert.All(old, p => Assert.True(p.WaitForExit(5000)));
            AssertExeReplaced();
            // Ver takes the fourth argument, "2.1.5".
            Assert.Equal("2.1.5", Registry.CurrentUser.OpenSubKey(userKey).GetValue("Ver"));
            RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(uninstallKey + " OPC");
            Assert.Equal("2.1", uninstall.GetValue("DisplayVersion"));
            // DisplayName is the ninth argument plus a space plus the eighth: "Sim" + " " + "2.1".
            Assert.Equal("Sim 2.1", uninstall.GetValue("DisplayName"));
            Assert.True(Started());
        }

        [Fact]
        public void MissingRegistryKeysAreSkippedAndNotCreated()
        {
            Assert.True(RunUpdater(args));

            AssertExeReplaced();
            Assert.Null(Registry.CurrentUser.OpenSubKey(userKey));
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + name));
            Assert.True(Started());
        }

        [Fact]
        public void TooFewArgumentsEndTheUpdateWithoutStartingTheNewExe()
        {
            // Even with only three arguments, the form must still exit within a minute, and the
            // new exe must not run.
            Assert.True(RunUpdater(args.Take(3).ToArray()));

            Assert.False(Started());
        }
    }
}
