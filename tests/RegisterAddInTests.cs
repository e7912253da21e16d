using System;
using System.IO;
using Microsoft.Win32;
using RegisterAddIn;
using Xunit;

// XDG_CONFIG_HOME is set for the whole process here and in ShareRibbonTests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JaltaFen.Tests
{
    public class RegisterAddInTests
    {
        private const string TargetDir = "/opt/jaltafen/";
        private static readonly string[] Apps = { "Word", "Excel", "PowerPoint" };
        private static readonly (RegistryView View, string Version)[] Settings =
        {
            (RegistryView.Registry64, "14.0"), (RegistryView.Registry32, "14.0"), (RegistryView.Registry32, "12.0")
        };

        private static RegistryKey OpenSettings(int i)
        {
            TestEnvironment.Ensure();
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Settings[i].View)
                .CreateSubKey("Software\\Microsoft\\Office\\" + Settings[i].Version + "\\User Settings\\JaltaFen.AddIn");
        }

        private static int[] Counts()
        {
            int[] counts = new int[Settings.Length];
            for (int i = 0; i < counts.Length; i++)
            {
                counts[i] = (int?)OpenSettings(i).GetValue("Count") ?? 0;
            }
            return counts;
        }

        private static string AddInKey(string app)
        {
            return string.Format("Software\\Microsoft\\Office\\{0}\\Addins\\JaltaFen.MS{0}_AddIn", app);
        }

        private static string NewHome()
        {
            return Path.Combine(Path.GetTempPath(), "jaltafen-tests-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>Runs the given steps through the installer stand-in with ApplicationData in a temporary folder.</summary>
        private static void Run(string configHome, params string[] steps)
        {
            TestEnvironment.Ensure();
            string oldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            try
            {
                foreach (string step in steps)
                {
                    Assert.Equal(0, InstallUtil.Program.Main(new[] { step, typeof(AddInInstaller).Assembly.Location, TargetDir }));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldHome);
            }
        }

        [Fact]
        public void Install_WritesCreateKeysAndRaisesCount()
        {
            int[] before = Counts();
            Run(NewHome(), "install");

            int[] after = Counts();
            for (int i = 0; i < Settings.Length; i++)
            {
                Assert.True(after[i] > before[i]);
                foreach (string app in Apps)
                {
                    RegistryKey key = OpenSettings(i).OpenSubKey("Create\\" + AddInKey(app));
                    Assert.Equal("JaltaFen.MS" + app + "_AddIn", key.GetValue("FriendlyName"));
                    Assert.Equal("JaltaFen.MS" + app + "_AddIn", key.GetValue("Description"));
                    Assert.Equal(3, key.GetValue("LoadBehavior"));
                    Assert.Equal(TargetDir + "AddInFor" + app + ".vsto|vstolocal", key.GetValue("Manifest"));
                }
            }
        }

        [Fact]
        public void Uninstall_WritesDeleteKeysAndRemovesAppDataFolder()
        {
            string home = NewHome();
            Directory.CreateDirectory(Path.Combine(home, "JaltaFen", "Users"));
            File.WriteAllText(Path.Combine(home, "JaltaFen", "Users", "user.config"), "<configuration />");
            try
            {
                Run(home, "install");
                int[] before = Counts();
                Run(home, "uninstall");

                int[] after = Counts();
                for (int i = 0; i < Settings.Length; i++)
                {
                    Assert.True(after[i] > before[i]);
                    Assert.Null(OpenSettings(i).OpenSubKey("Create"));
                    foreach (string app in Apps)
                    {
                        Assert.NotNull(OpenSettings(i).OpenSubKey("Delete\\" + AddInKey(app)));
                    }
                }
                Assert.False(Directory.Exists(Path.Combine(home, "JaltaFen")));
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void Reinstall_DropsDeleteKeys()
        {
            string home = NewHome();
            Run(home, "install", "uninstall", "install");

            for (int i = 0; i < Settings.Length; i++)
            {
                Assert.Null(OpenSettings(i).OpenSubKey("Delete"));
                Assert.NotNull(OpenSettings(i).OpenSubKey("Create\\" + AddInKey("Word")));
            }
        }

        [Fact]
        public void IncrementCounter_StopsAtMaxValue()
        {
            TestEnvironment.Ensure();
            RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\JaltaFenTests\\" + Guid.NewGuid().ToString("N"));
            key.SetValue("Count", int.MaxValue);

            new AddInInstaller().IncrementCounter(key);

            Assert.Equal(int.MaxValue, key.GetValue("Count"));
        }
    }
}
