/*
 * On startup, registers Excel, Word and Outlook add-ins in the registry, each pointing at a .vsto
 * manifest in the application's base directory, before the main window is shown. RegExtensions
 * builds each manifest path and calls the four-argument Create. That Create writes the same four
 * values under the per-user hive in both the regular and Wow6432Node views, then tries the same
 * for the machine-wide hive. EnsureRegPath creates the key path segment by segment and hands the
 * last key to the caller, who disposes it.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using System.IO;

namespace SyveToOfficeStartup
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {

            // A registration failure is shown, and the window still opens.
            try
            {
                // An exception from one host ends the loop, so the hosts after it are not
                // registered.
                RegExtensions();
            }catch (Exception ex)
            { MessageBox.Show(ex.Message, "SyveTo"); }
            
            
            base.OnStartup(e);
        }

        /// <summary>
        /// Returns the deepest key, opened or created. For
        /// "Software\Microsoft\office\Excel\Addins\SyveTo.Excel" it makes six calls and disposes
        /// the five intermediate keys, but never the caller-owned root.
        /// </summary>
        private static RegistryKey EnsureRegPath(RegistryKey startingRootKey, string pathToAdd)
        {
            RegistryKey key = startingRootKey;

            string[] paths = pathToAdd.Split(new []{'\\'});

            foreach (string path in paths)
            {
                var parent = key;
                key = key.CreateSubKey(path);
                if (parent != startingRootKey) parent.Dispose();
            }

            return key;
        }

        private static void Create(Microsoft.Win32.RegistryKey key, string vstoFile, string extName, string desc)
        {
            key.SetValue("Description", desc);
            key.SetValue("FriendlyName", extName);
            // In Office add-in registration, 3 means load at application startup.
            key.SetValue("LoadBehavior", 3);
            // The "|vstolocal" suffix tells the VSTO runtime to run the add-in from this folder
            // rather than from the ClickOnce cache.
            key.SetValue("Manifest", string.Format("file:///{0}|vstolocal", vstoFile));
        }

        private static void Create(string vstoFile, string appName, string extName, string desc)
        {
            
            using (var key = EnsureRegPath(Registry.CurrentUser, string.Format(@"Software\Microsoft\office\{0}\Addins\{1}", appName, extName)))
            {
                Create(key, vstoFile, extName, desc);
            }

            // The Wow6432Node view is written as well, so the entry is found under either registry
            // view.
            using (var key = EnsureRegPath(Registry.CurrentUser, string.Format(@"Software\Wow6432Node\Microsoft\office\{0}\Addins\{1}", appName, extName)))
            {
                Create(key, vstoFile, extName, desc);
            }

            // Writing LocalMachine needs elevation; without it only the per-user entries above are
            // written, and the next add-in is registered all the same.
            try
            {
                using (var key = EnsureRegPath(Registry.LocalMachine, string.Format(@"Software\Microsoft\office\{0}\Addins\{1}", appName, extName)))
                {
                    Create(key, vstoFile, extName, desc);
                }

                using (var key = EnsureRegPath(Registry.LocalMachine, string.Format(@"Software\Wow6432Node\Microsoft\office\{0}\Addins\{1}", appName, extName)))
                {
                    Create(key, vstoFile, extName, desc);
                }
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is System.Security.SecurityException)
            { }
        }

        private void RegExtensions()
        {
            var syveToPath = AppDomain.CurrentDomain.BaseDirectory;

            var vstoFile = Path.Combine(syveToPath, "SyveTo.Excel.vsto");
            Create(vstoFile, "Excel", "SyveTo.Excel", "SyveTo From Excel");

            vstoFile = Path.Combine(syveToPath, "SyveTo.Word.vsto");
            Create(vstoFile, "Word", "SyveTo.Word", "SyveTo From Word");

            vstoFile = Path.Combine(syveToPath, "SyveTo.Outlook.vsto");
            Create(vstoFile, "Outlook", "SyveTo.Outlook", "SyveTo From Outlook");

        }
    }
}
