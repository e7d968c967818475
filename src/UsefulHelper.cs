using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace AppAgent
{
    public static class UsefulHelper
    {
        /// <summary>
        /// Adds every file under path, subfolders included, to list and returns it.
        /// </summary>
        public static List<string> GetFiles(string path, List<string> list)
        {
            foreach (FileInfo file in new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories))
            {
                list.Add(file.FullName);
            }
            return list;
        }
        /// <summary>
        /// As GetFiles, for files last written more than seven days ago.
        /// </summary>
        public static List<string> GetOldFiles(string path, List<string> list)
        {
            foreach (FileInfo file in new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories))
            {
                if (file.LastWriteTime < DateTime.Now.AddDays(-7))
                {
                    list.Add(file.FullName);
                }
            }
            return list;
        }
        /// <summary>
        /// Deletes each listed file; one that can't be deleted is passed over.
        /// </summary>
        public static void ClearDirectory(List<string> list)
        {
            foreach (string file in list)
            {
                try
                {
                    File.Delete(file);
                }
                catch { }
            }
        }
        /// <summary>
        /// Runs the command line through the command shell and waits for it.
        /// </summary>
        public static void fnExecProc(string command)
        {
            using (Process p = new Process())
            {
                p.StartInfo.FileName = "cmd";
                p.StartInfo.Arguments = "/c " + command;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                p.WaitForExit();
            }
        }
        /// <summary>
        /// The folders of the SQL Server instances on this machine, from the registry.
        /// </summary>
        public static List<string> SQLPath
        {
            get
            {
                List<string> paths = new List<string>();
                using (RegistryKey names = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL"))
                {
                    if (names == null)
                    {
                        return paths;
                    }
                    foreach (string name in names.GetValueNames())
                    {
                        using (RegistryKey setup = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\" + names.GetValue(name) + @"\Setup"))
                        {
                            if (setup != null && setup.GetValue("SQLPath") != null)
                            {
                                paths.Add(setup.GetValue("SQLPath").ToString());
                            }
                        }
                    }
                }
                return paths;
            }
        }
    }
}
