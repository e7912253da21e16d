using System;
using Microsoft.Win32;
using System.ComponentModel;
using System.Configuration.Install;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

namespace RegisterAddIn
{

    public enum AddInType
    {
        Word,
        Excel,
        PowerPoint
    }

    [RunInstaller(true)]
    public class AddInInstaller : Installer
    {
        /// <summary>
        /// Any value outside the three enum members yields an empty name. That would produce paths
        /// such as "Software\Microsoft\Office\\Addins\...".
        /// </summary>
        private string AddInName(AddInType type)
        {
            string addInName = "";

            switch (type)
            {
                case  AddInType.Word:
                    addInName = "Word";
                    break;
                case AddInType.Excel:
                    addInName = "Excel";
                    break;
                case AddInType.PowerPoint:
                    addInName = "PowerPoint";
                    break;
                default:
                    break;
            }

            return addInName;
        }


        /// <summary>
        /// Word, for example, gives "JaltaFen.MSWord_AddIn".
        /// </summary>
        private string AddInFullName(AddInType type)
        {
            return string.Format("JaltaFen.MS{0}_AddIn", AddInName(type));
        }


        private string KeyPath(AddInType type)
        {
            // This is the RegistryKey Path Used by Office
            return String.Format(
                "Software\\Microsoft\\Office\\{0}\\Addins\\{1}",
                AddInName(type), AddInFullName(type));
        }


        private string KeyManagerPath(string version, string addInName){
            return String.Format(
                "Software\\Microsoft\\Office\\{0}\\User Settings\\{1}",
                version,
                addInName);
        }

        /// <summary>
        /// Raises the DWORD "Count" under a User Settings key so Office treats the instruction set
        /// as new. A missing value starts at 1. The value stops at int.MaxValue instead of wrapping
        /// to a negative number. The cast assumes the stored value is a DWORD.
        /// </summary>
        public void IncrementCounter(RegistryKey instructionKey)
        {
            int counter = 1;

            // Check if counter has already been set
            Object counterValue = instructionKey.GetValue("Count");
            if (counterValue != null)
            {

                // Since RegistryValueKind is of type Dword,
                // and has up limit of 
                // int.MaxValue, counter is capped at int.MaxValue
                counter = (int)counterValue;
                if (counter != int.MaxValue)
                {
                    counter = counter + 1;
                }

            }
            instructionKey.SetValue("Count", counter);
        }


        // Installs AddIn to the computer(Registers the AddIn)
        private void InstallAddIn(RegistryKey key, AddInType type, string targetDir, string version, string addInName)
        {

            RegistryKey subKey = null;

            string manifestPath = "";

            // The "Manifest" path is how you add the Managed COM Addin 
            // to the registry with VSTO 3.0+
            manifestPath = String.Format("{0}AddInFor{1}.vsto|vstolocal",
                 targetDir, AddInName(type));

            // Create the Setting instructions to tell Office to load the AddIn and Registery Key Paths
            
            subKey = key.CreateSubKey(KeyManagerPath(version, addInName));

            // Delete previous commands, if they exist
            try
            {
                subKey.DeleteSubKeyTree("Delete");
            }
            catch
            {
                // great, the tree was not there to remove
            }
            
            // The counter is raised before "Create" is written. Each reinstall therefore yields a
            // different Count, for example 1, then 2 after a reinstall.
            IncrementCounter(subKey);

            subKey = subKey.CreateSubKey("Create");
            // Create the "AddIn Key" under the Office RegistryKey 
            subKey = subKey.CreateSubKey(KeyPath(type));

            // Set the Path to the Application Manifest File
            subKey.SetValue("FriendlyName", AddInFullName(type), RegistryValueKind.String);
            subKey.SetValue("Description", AddInFullName(type), RegistryValueKind.String);
            // LoadBehavior 3 asks Office to load the add-in at startup.
            subKey.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
            // For VSTO 3.0 

            subKey.SetValue("Manifest", manifestPath, RegistryValueKind.String);

        }


        // UnInstall the AddIn
        private void UninstallAddIn(RegistryKey key, AddInType type, string version, string addInName)
        {
            // change the settings to tell office to remove the AddIn-Key
            RegistryKey subKey = null;
            subKey = key.OpenSubKey(KeyManagerPath(version, addInName), true); // read-write to delete

            // Remove a command, if it exists
            try
            {
                subKey.DeleteSubKeyTree("Create");
            }
            catch
            {
                // great, the tree was not there to remove
            }

            IncrementCounter(subKey);
            
            subKey = subKey.CreateSubKey("Delete");


            // Delete has always the full path
            subKey = subKey.CreateSubKey(KeyPath(type));
        }


        /// <summary>
        /// TargetDir is expected to carry one trailing character that is cut off here. A null value
        /// or an empty string makes this line throw, which aborts the install step.
        /// </summary>
        protected override void OnAfterInstall(System.Collections.IDictionary savedState)
        {
            base.OnAfterInstall(savedState);
            string targetDir = Context.Parameters["TargetDir"];
            targetDir = targetDir.Substring(0, targetDir.Length - 1);

            RegistryKey localMachineRegistry;

            //office 2010 x64
            localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            InstallAddIn(localMachineRegistry, AddInType.Excel, targetDir, "14.0", "JaltaFen.AddIn");
            InstallAddIn(localMachineRegistry, AddInType.Word, targetDir, "14.0", "JaltaFen.AddIn");
            InstallAddIn(localMachineRegistry, AddInType.PowerPoint, targetDir, "14.0", "JaltaFen.AddIn");
            
            //office 2010 x32 os x64
            localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            InstallAddIn(localMachineRegistry, AddInType.Excel, targetDir, "14.0", "JaltaFen.AddIn");
            InstallAddIn(localMachineRegistry, AddInType.Word, targetDir, "14.0", "JaltaFen.AddIn");
            InstallAddIn(localMachineRegistry, AddInType.PowerPoint, targetDir, "14.0", "JaltaFen.AddIn");
            
            //office 2007 os x32 or x64
            localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            InstallAddIn(localMachineRegistry, AddInType.Excel, targetDir, "12.0", "JaltaFen.AddIn");
            InstallAddIn(localMachineRegistry, AddInType.Word, targetDir, "12.0", "JaltaFen.AddIn");
            InstallAddIn(localMachineRegistry, AddInType.PowerPoint, targetDir, "12.0", "JaltaFen.AddIn");
            
        }


        protected override void OnBeforeUninstall(System.Collections.IDictionary savedState)
        {
            base.OnBeforeUninstall(savedState);

            // Names are matched as case-insensitive substrings. Any process whose name merely
            // contains "excel", "winword" or "powerpnt" also blocks uninstall.
            string[] processNames = new string[3]{"excel", "winword", "powerpnt"};
            // This loop blocks until no matching process remains. The user closes Office and
            // dismisses the box to check again.
            while(SearchProcesses(processNames) == true){
                MessageBox.Show("无法卸载，请检查是否已退出所有Office客户端");
            }

            RegistryKey localMachineRegistry;

            //office 2010 x64
            localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            UninstallAddIn(localMachineRegistry, AddInType.Excel, "14.0", "JaltaFen.AddIn");
            UninstallAddIn(localMachineRegistry, AddInType.Word, "14.0", "JaltaFen.AddIn");
            UninstallAddIn(localMachineRegistry, AddInType.PowerPoint, "14.0", "JaltaFen.AddIn");
            
            //office 2010 x32 os x64
            localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            UninstallAddIn(localMachineRegistry, AddInType.Excel, "14.0", "JaltaFen.AddIn");
            UninstallAddIn(localMachineRegistry, AddInType.Word, "14.0", "JaltaFen.AddIn");
            UninstallAddIn(localMachineRegistry, AddInType.PowerPoint, "14.0", "JaltaFen.AddIn");
            
            //office 2007 os x32 or x64
            localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            UninstallAddIn(localMachineRegistry, AddInType.Excel, "12.0", "JaltaFen.AddIn");
            UninstallAddIn(localMachineRegistry, AddInType.Word, "12.0", "JaltaFen.AddIn");
            UninstallAddIn(localMachineRegistry, AddInType.PowerPoint, "12.0", "JaltaFen.AddIn");

            // 清理残留文件
            string appDataPath = string.Format("{0}\\\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JaltaFen\\");
            // The folder is removed recursively. Any failure, including the folder being absent,
            // is ignored so the uninstall still completes.
            try
            {
                System.IO.Directory.Delete(appDataPath, true);
            }
            catch
            {}
        }

        /// <summary>
        /// Returns true on the first matching process. If enumerating processes throws, it reports
        /// false, so the uninstall continues.
        /// </summary>
        private bool SearchProcesses(string[] processNames)
        {
            try
            {
                foreach (Process process in Process.GetProcesses())
                {
                    foreach (string name in processNames)
                    {
                        if (process.ProcessName.IndexOf(name, StringComparison.OrdinalIgnoreCase) != -1)
                            return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
    }

}
