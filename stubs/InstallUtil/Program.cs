// Stands in for the Windows Installer custom-action step that runs RegisterAddIn's installers.
// Under Mono, Installer.Install calls neither OnAfterInstall nor OnBeforeUninstall, and InstallContext
// keeps a leading '/' in parameter names, so this host calls the hooks itself with "TargetDir=...".
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

namespace InstallUtil
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || args.Length > 3 || (args[0] != "install" && args[0] != "uninstall"))
            {
                Console.Error.WriteLine("usage: InstallUtil.exe install|uninstall <assembly path> [TargetDir]");
                return 2;
            }
            string hook = args[0] == "install" ? "OnAfterInstall" : "OnBeforeUninstall";
            // Like CustomActionData /TargetDir="[TARGETDIR]\", which hands over one character more than TARGETDIR.
            string[] parameters = args.Length == 3 ? new[] { "TargetDir=" + args[2] + "\\" } : new string[0];
            try
            {
                int count = 0;
                foreach (Type type in Assembly.LoadFrom(args[1]).GetTypes())
                {
                    var run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                    if (run == null || !run.RunInstaller || !typeof(Installer).IsAssignableFrom(type))
                    {
                        continue;
                    }
                    var installer = (Installer)Activator.CreateInstance(type);
                    installer.Context = new InstallContext(null, parameters);
                    typeof(Installer).GetMethod(hook, BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(installer, new object[] { new Hashtable() });
                    count++;
                }
                Console.WriteLine("{0}: {1} installer(s) in {2}", args[0], count, args[1]);
                return count > 0 ? 0 : 1;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("{0} failed: {1}", args[0], (e.InnerException ?? e).Message);
                return 1;
            }
        }
    }
}
