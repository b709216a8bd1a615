/*
 * Checks how plan files turn into the task's action list and the grid. It covers each action type,
 * including per-database repetition from a query's rows and nested plans, as well as the rules
 * that drop actions. It also checks how settings for two databases are read into DbList. Some
 * cases parse plan files straight into a MainTask without opening the window.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ElmeLia.Tests.Support;

namespace ElmeLia.Tests
{
    public class PlanTests
    {
        /// <summary>
        /// The two rows, alpha and beta, act as the database list for the repeating action types
        /// below.
        /// </summary>
        const string TwoNames = "SELECT 'alpha' UNION ALL SELECT 'beta'";

        [Fact]
        public void EachActionTypeFillsTheGridInPlanOrder()
        {
            Versions(new[]
            {
                Plan("p",
                    Action("script", "Install", "a.sql", 0, "<actionIfFail>question</actionIfFail>"),
                    Action("scriptSequenceRepeat", "Per database", "list.sql", 0, "<actionRepeated>repeat.xml</actionRepeated>"),
                    Action("scriptSequence", "Nested plan", "nested.xml"),
                    Action("scriptRepeat", "Fix $DBTMP$", "list.sql", 0, "<actionRepeated>fix.sql</actionRepeated>")),
            }, new[]
            {
                "p/list.sql", TwoNames,
                "p/repeat.xml", Plan("p", Action("script", "Upgrade", "upgrade.sql")),
                "p/nested.xml", Plan("p", Action("script", "Nested", "b.sql")),
            }, "db", "master");
            Form_Main form = OpenMain();
            try
            {
                // scriptSequenceRepeat runs repeat.xml once per row, adding each name in
                // parentheses. scriptRepeat puts each name in place of $DBTMP$. A plain
                // scriptSequence inlines nested.xml once.
                Assert.Equal(new[] { "Install", "Upgrade (alpha)", "Upgrade (beta)", "Nested", "Fix alpha", "Fix beta" }, Rows(form, 1));
                var actions = Task(form).ActionList;
                Assert.Equal(new[] { true, false, false, false, false, false }, actions.Select(a => a.QuestionIfFail));
                // Only actions made by repetition are marked as repeat actions: the nested plan's
                // action is not.
                Assert.Equal(new[] { false, true, true, false, true, true }, actions.Select(a => a.IsRepeatAction));
                Assert.Equal(new[] { "alpha", "beta" }, new[] { actions[1].DbName, actions[2].DbName });
                Assert.Equal(new[] { "alpha", "beta" }, new[] { actions[4].DbName, actions[5].DbName });
                // A scriptRepeat action runs the repeated script, fix.sql, not the list.sql that
                // only supplies the names.
                Assert.EndsWith("fix.sql", actions[4].ScriptName);
            }
            finally { form.Dispose(); }
        }

        /// <summary>
        /// The list is marked as the root before PopulateListFromXml runs, and the MASTER_CMD rule
        /// tested below depends on that mark. The default product is anything but flash.
        /// </summary>
        static MainTask Parse(string folder, string plan, string product = "gartatro")
        {
            MainTask task = new MainTask(null, product, 0);
            task.bRootActionList = true;
            task.PopulateListFromXml(Path.Combine(folder, plan));
            return task;
        }

        [Fact]
        public void ParsingRules()
        {
            // No versions are written, only loose plan files, and the returned folder is where
            // they lie.
            string folder = Versions(new string[0], new[]
            {
                "wrongindex.xml", Plan("p", Action("script", "Kept", "a.sql", 0), Action("script", "Second database", "b.sql", 1)),
                "noroot.xml", Plan(null, Action("script", "Lost", "a.sql")),
                "full.xml", "<actions><fullStorage>true</fullStorage><rootPath>p</rootPath>"
                    + Action("script", "Root master", "MASTER_CMD_root.sql") + Action("scriptSequence", "Nested", "nested.xml") + Action("script", "Root master after", "MASTER_CMD_after.sql") + "</actions>",
                "p/nested.xml", Plan("p", Action("script", "Nested master", "MASTER_CMD_nested.sql"), Action("script", "Nested other", "other.sql")),
            });

            // An actionDBIndex beyond the configured databases drops that action.
            Assert.Equal(new[] { "Kept" }, Parse(folder, "wrongindex.xml").ActionList.Select(a => a.ActionName));
            // A plan without rootPath yields no action.
            Assert.Empty(Parse(folder, "noroot.xml").ActionList);
            // Flash with fullStorage: a MASTER_CMD script of a nested plan is skipped, the root's stay.
            Assert.Equal(new[] { "Root master", "Nested other", "Root master after" },
                Parse(folder, "full.xml", "flash").ActionList.Select(a => a.ActionName.Substring(0, a.ActionName.IndexOf(" ("))));
            // Without flash, nothing is skipped: Root master, Nested master, Nested other and Root
            // master after make four actions.
            Assert.Equal(4, Parse(folder, "full.xml").ActionList.Count);
        }

        [Fact]
        public void TwoDatabasesReadThePlainAndTheSuffixedKeysAndHideTheNameField()
        {
            // Settings for the first database use the plain keys. Those for the second carry the
            // suffix 1, and that includes its collation and locale.
            Versions(new[] { Plan("p", Action("script", "First", "a.sql"), Action("script", "Second", "b.sql", 1)) }, new string[0],
                "numdb", "2", "db", "first", "server1", "host2,1433", "db1", "second", "user1", "builder2", "password1", "secret2",
                "enableCollation1", "true", "collation1", "Greek_CI_AS", "locale1", "Greek (Greece)");
            Form_Main form = OpenMain();
            try
            {
                DBDataList dbs = Task(form).DbList;
                Assert.Equal(2, dbs.Count);
                Assert.Equal("first", dbs[0].Db);
                Assert.Equal(new[] { "host2,1433", "second", "builder2", "secret2", "Greek_CI_AS", "Greek (Greece)" },
                    new[] { dbs[1].Server, dbs[1].Db, dbs[1].User, dbs[1].Password, dbs[1].Collation, dbs[1].Locale });
                Assert.True(dbs[1].EnableCollation);
                Assert.Equal(new[] { "First", "Second" }, Rows(form, 1));
                // With two databases the single name box and the undo browse button are hidden.
                Assert.False(form.tbDBName.Visible);
                Assert.False(Get<Button>(form, "btnBrowseUndo").Visible);
            }
            finally { form.Dispose(); }
        }
    }
}
