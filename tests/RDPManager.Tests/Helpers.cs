using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RDPManager.Tests
{
    /// <summary>Reaches the program's private members, as its own event handlers do.</summary>
    static class Priv
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        static object Invoke(Type t, object target, string name, object[] args)
        {
            try { return t.GetMethod(name, All).Invoke(target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public static object CallStatic(Type t, string name, params object[] args) => Invoke(t, null, name, args);

        public static object Call(object target, string name, params object[] args) => Invoke(target.GetType(), target, name, args);

        public static void Set(Type t, object target, string name, object value) => t.GetField(name, All).SetValue(target, value);

        public static T Get<T>(Type t, object target, string name) => (T)t.GetField(name, All).GetValue(target);

        public static T Get<T>(object target, string name) => Get<T>(target.GetType(), target, name);

        public static void Click(object form, string button) => Get<Button>(form, button).PerformClick();
    }

    static class Wait
    {
        /// <summary>Pumps this thread's events until done holds or ms have passed; returns done.</summary>
        public static bool Until(Func<bool> done, int ms)
        {
            for (int waited = 0; !done() && waited < ms; waited += 20) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            return done();
        }

        /// <summary>The checkout's stubs folder, found upward from the test assembly.</summary>
        public static string StubsDir()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "stubs");
        }
    }

    /// <summary>
    /// Answers the message boxes that open on this thread, in order, and records their captions.
    /// </summary>
    sealed class MessageBoxAnswerer : IDisposable
    {
        readonly Timer timer = new Timer { Interval = 50 };
        readonly Queue<DialogResult> answers;
        public readonly List<string> Captions = new List<string>();

        public MessageBoxAnswerer(params DialogResult[] answers)
        {
            this.answers = new Queue<DialogResult>(answers);
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.GetType().Name == "MessageBoxForm" && f.Visible && f.DialogResult == DialogResult.None)
                    {
                        Captions.Add(f.Text);
                        f.DialogResult = this.answers.Count > 0 ? this.answers.Dequeue() : DialogResult.OK;
                        return;
                    }
            };
            timer.Start();
        }

        public void Dispose() => timer.Dispose();
    }

    /// <summary>
    /// Points the tray program's data files at a new folder and gives it a Default machine and
    /// Default credentials, as Main does.
    /// </summary>
    static class Tray
    {
        public static string Reset()
        {
            string dir = Path.Combine(Path.GetTempPath(), "rdpm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Type t = typeof(RdpManager);
            RdpManager.DataPath = dir;
            Priv.Set(t, null, "credFileName", dir + @"\Passwords.bin");
            Priv.Set(t, null, "recentFileName", dir + @"\RecentMachs.bin");
            Priv.Set(t, null, "MUsFileName", dir + @"\MUs.bin");
            RdpManager.ConfigFiles = new List<string>();
            RdpManager.RecentMaxCount = 10;
            RdpManager.MUMaxCount = 4;
            RdpManager.ShowPasswords = false;

            Machine def = new Machine();
            def.Clear();
            def.MachineName = "Default";
            def.DisplayName = "Default";
            RdpManager.Machines = new Dictionary<int, Machine> { { 0, def } };
            RdpManager.CurCredentials = new Dictionary<string, Credentials>
            {
                { "Default", new Credentials { UserName = "Administrator", Password = RdpManager.GetEncodedPassword("Password") } }
            };
            // An existing file is what SaveCreds writes over without its reset message.
            File.WriteAllText(dir + "/Passwords.bin", "");
            RdpManager.SaveCreds();
            RdpManager.RecentMachines = new Dictionary<int, Machine>();
            RdpManager.MostUsedMachines = new Dictionary<int, int>();
            return dir;
        }

        public static Menu.MenuItemCollection Load(string xml)
        {
            string file = Path.Combine(RdpManager.DataPath, "RDPManager.xml");
            File.WriteAllText(file, xml);
            RdpManager.ConfigFiles.Add(file);
            // Into the tray icon's own menu, as Main loads it.
            Icon.ContextMenu = new ContextMenu();
            Priv.CallStatic(typeof(RdpManager), "LoadFile", file, Icon.ContextMenu.MenuItems, RdpManager.Machines);
            return Icon.ContextMenu.MenuItems;
        }

        public static NotifyIcon Icon => Priv.Get<NotifyIcon>(typeof(RdpManager), null, "_icon");

        /// <summary>Runs the action in the folder and waits for the named files to appear there.</summary>
        public static void RunAndWait(string dir, Action action, params string[] files)
        {
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try { action(); }
            finally { Environment.CurrentDirectory = cwd; }
            Wait.Until(() => files.All(f => File.Exists(Path.Combine(dir, f))), 5000);
        }
    }
}
