/*
 * Tests two tool features through the program's own entry points: the main form's database browse
 * button, and the entry point run with a scripts folder and a plan path. The first test rewrites
 * the shipped config file and restores its text in a finally block. The second builds a scripts
 * tree on disk, generates a plan from it, and then loads that plan through MainTask.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using static ElmeLia.Tests.Support;

namespace ElmeLia.Tests
{
    public class ToolTests
    {
        [Fact]
        public void BrowseListsTheServersDatabasesAndTheChoiceGoesToTheConfigFile()
        {
            NewDatabase(); // listed before db
            string db = NewDatabase(), other = NewDatabase();
            // Kept so the finally block can put back the config text that the browse choice
            // rewrites.
            string shipped = File.ReadAllText(ShippedConfig);
            Versions(new[] { Plan("v", Action("script", "First", "a.sql")) }, new string[0], "db", db);
            Form_Main form = OpenMain();
            try
            {
                Click(form, "btnBrowseUndo_Click");
                ComboBox names = Get<ComboBox>(form, "cboxDb");
                List<string> listed = (List<string>)names.DataSource;
                Assert.Contains(db, listed);
                Assert.Contains(other, listed);
                Assert.DoesNotContain("master", listed);
                // The typed name is on the server: it stays the choice.
                Assert.Equal(db, names.SelectedItem);
                Assert.Equal(db, Saved(ShippedConfig, "db"));

                // Changing the selection alone saves the new name, while the server entry keeps
                // its shipped value.
                names.SelectedIndex = listed.IndexOf(other);
                Assert.Equal(other, Saved(ShippedConfig, "db"));
                Assert.Equal(Shipped("server"), Saved(ShippedConfig, "server"));

                Click(form, "btnBrowseUndo_Click");
                // A wrong password makes the next browse fail, and its single message box is
                // answered with OK.
                form.tbDBPwd.Text = "wrong";
                var texts = AnswerMessageBoxes(DialogResult.OK, () => Click(form, "btnBrowseUndo_Click"));
                Assert.StartsWith("Error populating database list!", Assert.Single(texts));
            }
            finally
            {
                form.Dispose();
                File.WriteAllText(ShippedConfig, shipped);
            }
        }

        [Fact]
        public void StartedWithAScriptsFolderAndAPlanFileItWritesAPlanThatLoads()
        {
            string versions = NewFolder(), scripts = Path.Combine(versions, "v9"), plan = Path.Combine(versions, "plan.xml");
            Write(scripts, "first/a.sql", "SELECT 1");
            Write(scripts, "first/notes.txt", "not a script");
            Write(scripts, "first/deeper/c.sql", "SELECT 3");
            Write(scripts, "second/b.sql", "SELECT 2");
            // The file system's folder order sets each action's database index, so the expected
            // indexes come from this same listing instead of being assumed.
            List<string> folders = Directory.GetDirectories(scripts).Select(Path.GetFileName).ToList();

            typeof(MainTask).Assembly.EntryPoint.Invoke(null, new object[] { new[] { scripts, plan } });

            // The actions are sorted because plan order isn't asserted. The text file must yield
            // no action, and the nested c.sql takes its top folder's index.
            var actions = XDocument.Load(plan).Root.Elements("action")
                .Select(a => a.Element("scriptName").Value + "=" + a.Element("actionDBIndex").Value).OrderBy(a => a);
            Assert.Equal(new[]
            {
                "first/a.sql=" + folders.IndexOf("first"),
                "first/deeper/c.sql=" + folders.IndexOf("first"),
                "second/b.sql=" + folders.IndexOf("second"),
            }, actions);

            // The plan names its scripts folder, so the program loads it from the versions folder.
            Configure("pathDbVersions", versions, "numdb", "2");
            MainTask task = new MainTask(null, "gartatro", 0);
            task.PopulateListFromXml(plan);
            // Each loaded action's script name must resolve to a real file, so reading every one
            // returns the SQL written above.
            Assert.Equal(new[] { "SELECT 1", "SELECT 2", "SELECT 3" }, task.ActionList.Select(a => File.ReadAllText(a.ScriptName)).OrderBy(t => t));
        }
    }
}
