using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ElmeLia.Tests
{
    /// <summary>
    /// What the tests share: the settings that ConfigurationManager reads in this test host, the
    /// folders and plans that a test writes, the main window and its controls, message boxes, and
    /// the SQL Server stand-in that setup.sh starts.
    /// </summary>
    static class Support
    {
        public static readonly string ShippedConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DbBuilder.exe.config");
        static readonly string HostConfig = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

        public static string Shipped(string key)
        {
            return Saved(ShippedConfig, key);
        }

        /// <summary>Gives this host the shipped settings with the given keys and values changed.</summary>
        public static void Configure(params string[] keyValues)
        {
            XDocument host = XDocument.Load(HostConfig);
            host.Root.Elements("appSettings").Remove();
            XElement settings = new XElement(XDocument.Load(ShippedConfig).Root.Element("appSettings"));
            host.Root.AddFirst(settings);
            for (int i = 0; i < keyValues.Length; i += 2)
            {
                XElement add = settings.Elements("add").FirstOrDefault(a => (string)a.Attribute("key") == keyValues[i]);
                if (add == null) settings.Add(add = new XElement("add", new XAttribute("key", keyValues[i])));
                add.SetAttributeValue("value", keyValues[i + 1]);
            }
            host.Save(HostConfig);
            // Mono's RefreshSection keeps the settings read first; dropping its cached
            // configuration makes the next read load the file again.
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            system.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(system, null);
        }

        /// <summary>A setting as the file holds it now.</summary>
        public static string Saved(string file, string key)
        {
            return XDocument.Load(file).Descendants("add").First(a => (string)a.Attribute("key") == key).Attribute("value").Value;
        }

        public static string HostConfigFile { get { return HostConfig; } }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dbbuilder-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void Write(string folder, string relativePath, string text)
        {
            string file = Path.Combine(folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        public static string Plan(string rootPath, params string[] actions)
        {
            return "<actions>" + (rootPath == null ? "" : "<rootPath>" + rootPath + "</rootPath>") + string.Concat(actions) + "</actions>";
        }

        public static string Action(string type, string name, string script, int dbIndex = 0, string more = "")
        {
            return string.Format("<action><actionType>{0}</actionType><actionDBIndex>{1}</actionDBIndex><actionName>{2}</actionName><scriptName>{3}</scriptName>{4}</action>",
                type, dbIndex, name, script, more);
        }

        /// <summary>
        /// A versions folder with one plan a version, the last one selected at start; files holds
        /// further files (path, text, path, text...) under the folder. The host is configured for it.
        /// </summary>
        public static string Versions(string[] plans, string[] files, params string[] settings)
        {
            string folder = NewFolder();
            string versions = "<versions>";
            for (int i = 0; i < plans.Length; i++)
            {
                Write(folder, "plan" + i + ".xml", plans[i]);
                versions += string.Format("<version><versionNumber>{0}.0</versionNumber><versionConfigFile>plan{1}.xml</versionConfigFile></version>", i + 1, i);
            }
            Write(folder, "versionConfig.xml", versions + "</versions>");
            for (int i = 0; i < files.Length; i += 2) Write(folder, files[i], files[i + 1]);
            Configure(new[] { "pathDbVersions", folder }.Concat(settings).ToArray());
            return folder;
        }

        public static Form_Main OpenMain()
        {
            Form_Main form = new Form_Main();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static MainTask Task(Form_Main form) { return Get<MainTask>(form, "_Task"); }

        /// <summary>Runs one of the form's event handlers, as a click does.</summary>
        public static void Click(Form form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        public static string[] Rows(Form_Main form, int column)
        {
            return Get<DataGridView>(form, "dgwActionListTable").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[column].Value).ToArray();
        }

        /// <summary>Launches the build and pumps the window's messages until the worker thread ends.</summary>
        public static void Launch(Form_Main form)
        {
            Click(form, "buttonLaunch_Click");
            Thread worker = Task(form).ThreadActionListExecution;
            PumpUntil(() => !worker.IsAlive && !Get<Label>(form, "labHeader").Text.StartsWith("Running"), TimeSpan.FromMinutes(3));
            Xunit.Assert.False(worker.IsAlive, "the build did not end");
            for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(20); }
        }

        /// <summary>Pumps the window's messages until done answers true or the time is up.</summary>
        public static void PumpUntil(Func<bool> done, TimeSpan time)
        {
            DateTime end = DateTime.Now + time;
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Runs act and answers each message box that any thread shows meanwhile with answer;
        /// returns the boxes' texts.
        /// </summary>
        public static List<string> AnswerMessageBoxes(DialogResult answer, Action act)
        {
            List<string> texts = new List<string>();
            Answer("MessageBoxForm", box =>
            {
                lock (texts) texts.Add(Get<string>(box, "msgbox_text"));
                box.DialogResult = answer;
                box.Close();
            }, act);
            return texts;
        }

        /// <summary>
        /// Runs act and answers each folder dialog that opens meanwhile: chooses folder and presses
        /// OK, or presses Cancel when folder is null.
        /// </summary>
        public static void AnswerFolderDialogs(string folder, Action act)
        {
            Answer("DialogForm", form =>
            {
                FolderBrowserDialog dialog = (FolderBrowserDialog)Get<CommonDialog>(form, "owner");
                if (folder != null) dialog.SelectedPath = folder;
                Get<Button>(dialog, folder == null ? "cancelButton" : "okButton").PerformClick();
            }, act);
        }

        /// <summary>Runs act and, on each window of the named type that opens meanwhile, runs answer on its thread.</summary>
        static void Answer(string formType, Action<Form> answer, Action act)
        {
            HashSet<Form> answered = new HashSet<Form>();
            bool done = false;
            Thread watcher = new Thread(() =>
            {
                while (!done)
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray().Where(f => f.GetType().Name == formType && f.Visible))
                    {
                        if (answered.Add(form)) form.BeginInvoke(new Action(() => answer(form)));
                    }
                    Thread.Sleep(50);
                }
            });
            watcher.IsBackground = true;
            watcher.Start();
            try { act(); }
            finally { done = true; watcher.Join(); }
        }

        // The SQL Server stand-in, through this host's SqlClient.

        public static List<string> Query(string db, string sql)
        {
            List<string> values = new List<string>();
            using (SqlConnection cnn = new SqlConnection(string.Format("Data Source = {0}; Initial Catalog = {1}; User Id = {2}; Password = {3}",
                Shipped("server"), db, Shipped("user"), Shipped("password"))))
            {
                cnn.Open();
                using (SqlDataReader reader = new SqlCommand(sql, cnn).ExecuteReader())
                {
                    while (reader.Read()) values.Add(reader.IsDBNull(0) ? null : reader.GetString(0));
                }
            }
            return values;
        }

        /// <summary>A database name that no other test run uses.</summary>
        public static string NewDbName()
        {
            return "dbbtest_" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        public static string NewDatabase()
        {
            string db = NewDbName();
            Query("master", "CREATE DATABASE " + db);
            return db;
        }
    }
}
