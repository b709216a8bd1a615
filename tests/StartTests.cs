/*
 * Opens the main window on prepared settings and plan files, then checks the results. Start-up
 * fills the fields, lists the versions and loads the last version's actions. A missing plan file
 * only warns. Ticking the save box writes the settings at once. The folder pickers fill their
 * boxes, every database and the saved keys, while cancel leaves them alone. The logo opens the
 * about box. The assembly attribute below makes all tests of the assembly run one after another.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ElmeLia.Tests.Support;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElmeLia.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartFillsSettingsVersionsAndTheLastVersionsActions()
        {
            Versions(new[]
            {
                Plan("v1", Action("script", "Old action", "a.sql")),
                Plan("v2", Action("script", "Create tables", "a.sql"), Action("script", "Fill tables", "b.sql")),
            }, new string[0], "server", "dbhost,1500", "db", "startdb");

            Form_Main form = OpenMain();
            try
            {
                Assert.Equal("DbBuilder", form.Text);
                Assert.Equal("dbhost,1500", form.tbDBServer.Text);
                Assert.Equal("startdb", form.tbDBName.Text);
                ComboBox versions = Get<ComboBox>(form, "cbVersion");
                // Two plan files give versions 1.0 and 2.0, counted from one, whatever folder
                // names the plans use.
                Assert.Equal(new[] { "1.0", "2.0" }, versions.Items.Cast<string>());
                // The last version starts selected, so the grid shows the second plan's two
                // actions.
                Assert.Equal(1, versions.SelectedIndex);
                Assert.Equal(new[] { "Create tables", "Fill tables" }, Rows(form, 1));
                // A control reports Visible only while its tab is shown, so tab 1 is selected
                // before the check.
                Get<TabControl>(form, "tabControl1").SelectedIndex = 1;
                Assert.True(Get<Button>(form, "btnLaunch").Visible);
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void AMissingPlanFileWarnsAndKeepsTheGrid()
        {
            // Both plans share folder v1, and plan0.xml, the file of version 1.0, is then deleted.
            string folder = Versions(new[] { Plan("v1", Action("script", "First", "a.sql")), Plan("v1", Action("script", "Second", "a.sql")) }, new string[0]);
            System.IO.File.Delete(System.IO.Path.Combine(folder, "plan0.xml"));

            Form_Main form = OpenMain();
            try
            {
                // Choosing the version whose file is gone shows one warning and leaves the grid on
                // the previous plan.
                var texts = AnswerMessageBoxes(DialogResult.OK, () => {  Get<ComboBox>(form, "cbVersion").SelectedIndex = 0; });
                Assert.StartsWith("DB Actions file not found!", Assert.Single(texts));
                Assert.Equal(new[] { "Second" }, Rows(form, 1));
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void WithSaveConfigurationTickedTheSettingsGoToTheConfigFile()
        {
            Versions(new[] { Plan("v1", Action("script", "First", "a.sql")) }, new string[0]);
            Form_Main form = OpenMain();
            try
            {
                form.tbDBServer.Text = "otherhost,1600";
                form.tbDBName.Text = "saveddb";
                form.tbDBUser.Text = "builder";
                Get<TextBox>(form, "tbPath").Text = "/data/sql";
                Get<CheckBox>(form, "cbSaveConfiguration").Checked = true;

                // The settings are found in the file right after the box is ticked, without any
                // launch.
                Assert.Equal("otherhost,1600", Saved(HostConfigFile, "server"));
                Assert.Equal("saveddb", Saved(HostConfigFile, "db"));
                Assert.Equal("builder", Saved(HostConfigFile, "user"));
                Assert.Equal("/data/sql", Saved(HostConfigFile, "path"));

                // A database built from field values keeps its locale apart from its collation.
                new DBData("h", "d", "u", "p", "French (France)", "French_CI_AS", "", "", "").SaveConfiguration();
                // The locale is saved under its own key and is not mixed with the collation passed
                // beside it.
                Assert.Equal("French (France)", Saved(HostConfigFile, "locale"));
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void TheFolderPickersFillTheirBoxAndEveryDatabaseAndSaveWhileCancelKeepsThem()
        {
            // The second database starts with /old as its data path and with empty log and backup
            // paths, so all six keys are checked.
            Versions(new[] { Plan("v1", Action("script", "First", "a.sql")) }, new string[0],
                "numdb", "2", "path", "/old", "path1", "/old", "pathLog1", "", "pathBkp1", "");
            string[] handlers = { "btnBrowseDbPath_Click", "btnBrowseDbLog_Click", "btnBrowseBkp_Click" };
            string[] boxes = { "tbPath", "tbPathLog", "tbPathBkp" };
            string[] keys = { "path", "pathLog", "pathBkp", "path1", "pathLog1", "pathBkp1" };
            string picked = NewFolder();
            Form_Main form = OpenMain();
            System.Action browseAll = () => { foreach (string handler in handlers) Click(form, handler); };
            try
            {
                Get<CheckBox>(form, "cbSaveConfiguration").Checked = true;
                // A null answer cancels each dialog: the boxes keep /old, empty and empty, and the
                // saved path stays /old.
                AnswerFolderDialogs(null, browseAll);
                Assert.Equal(new[] { "/old", "", "" }, boxes.Select(box => Get<TextBox>(form, box).Text));
                Assert.Equal("/old", Saved(HostConfigFile, "path"));

                // A picked folder goes to the matching box and to that path of every database, and
                // is saved under both the plain and the suffixed key.
                AnswerFolderDialogs(picked, browseAll);
                Assert.All(boxes, box => Assert.Equal(picked, Get<TextBox>(form, box).Text));
                Assert.All(Task(form).DbList.Cast<DBData>(), db => Assert.Equal(new[] { picked, picked, picked }, new[] { db.Path, db.PathLog, db.PathBkp }));
                Assert.All(keys, key => Assert.Equal(picked, Saved(HostConfigFile, key)));
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void DoubleClickOnTheLogoOpensTheAboutBox()
        {
            Versions(new[] { Plan("v1", Action("script", "First", "a.sql")) }, new string[0], "product", "Flash");
            Form_Main form = OpenMain();
            try
            {
                Click(form, "pictureBox_DoubleClick");
                // The handler does not wait for the about box, so pending messages are pumped a
                // few times before it is looked for.
                for (int i = 0; i < 5; i++) Application.DoEvents();
                Form about = Application.OpenForms.OfType<Form_About>().Single();
                Assert.Equal("Flash AVM Platform", Get<Label>(about, "lblProductName").Text);
                // The description and the version come from the assembly's attributes, joined with
                // a dash.
                Assert.Equal("Database Builder Application - 1.10.0.0", Get<Label>(about, "lblAppDescriptionVer").Text);
                Assert.Equal("Copyright © 1997 - 2013", Get<Label>(about, "lblCopyright").Text);
                about.Close();
            }
            finally { form.Dispose(); }
        }
    }
}
