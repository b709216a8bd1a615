/*
 * Runs whole launches from the main window against scratch databases and checks four things: the
 * grid's status column, the header labels, the task's action states and the tables left in the
 * database. It covers a create script that must not run twice, a plain failure counting as one
 * error while error 50001 marks a script Skipped, answering No after a failure, the server's data
 * folder handed on after a failed create, closing mid-run, empty fields named on launch, and job
 * scripts repeated per database.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ElmeLia.Tests.Support;

namespace ElmeLia.Tests
{
    public class LaunchTests
    {
        /// <summary>
        /// Column 2 of the action grid holds each action's status text, while column 1 holds its
        /// name.
        /// </summary>
        static string Status(Form_Main form, int row) { return Rows(form, 2)[row]; }
        static string Header(Form_Main form) { return Get<Label>(form, "labHeader").Text; }

        [Fact]
        public void LaunchCreatesTheDatabaseRunsItsScriptsAndSkipsTheCreateOnceItExists()
        {
            // Only a name is taken here, not an existing database. DBCreate.sql must create it,
            // with DBTMP standing for that name, as the table query on db afterwards proves.
            string db = NewDbName();
            Versions(new[] { Plan("v1", Action("script", "Create", "DBCreate.sql"), Action("script", "Tables", "Tables.sql")) }, new[]
            {
                "v1/DBCreate.sql", "CREATE DATABASE DBTMP\nGO\n",
                "v1/Tables.sql", "CREATE TABLE customer (id int PRIMARY KEY)\nGO\nCREATE TABLE orders (id int REFERENCES customer(id))\nGO\n",
            }, "db", db);
            Form_Main form = OpenMain();
            try
            {
                Launch(form);
                Assert.Equal(new[] { "Success", "Success" }, Rows(form, 2));
                Assert.Equal("Completed", Header(form));
                Assert.Equal(new[] { "customer", "orders" }, Query(db, "SELECT table_name::text FROM information_schema.tables WHERE table_schema = 'public' ORDER BY 1"));

                // The database exists now: DBCreate.sql is not run again (it would fail).
                Task(form).ActionList.RemoveAt(1);
                Launch(form);
                // With its database already present, the create action still ends as Success
                // rather than Skipped or Failed.
                Assert.Equal(ScriptElement.enumScriptElementStatus.Success, Task(form).ActionList[0].enStatus);
            }
            finally { form.Dispose(); }
        }

        /// <summary>
        /// broken.sql fails with an error, which counts once. done.sql raises SQLSTATE 50001, which
        /// reaches the client as error 50001: that script stops at this batch, so not_reached is
        /// never created, and its row reads Skipped without adding to the count. last.sql still
        /// runs.
        /// </summary>
        [Fact]
        public void AFailedBatchCountsAnErrorAndError50001Skips()
        {
            string db = NewDatabase();
            Versions(new[] { Plan("v1", Action("script", "Broken", "broken.sql"), Action("script", "Done before", "done.sql"), Action("script", "Last", "last.sql")) }, new[]
            {
                "v1/broken.sql", "SELECT * FROM no_such_table\nGO\n",
                "v1/done.sql", "DO $x$ BEGIN RAISE EXCEPTION 'already there' USING ERRCODE = '50001'; END $x$\nGO\nCREATE TABLE not_reached (id int)\nGO\n",
                "v1/last.sql", "CREATE TABLE reached (id int)\nGO\n",
            }, "db", db);
            Form_Main form = OpenMain();
            try
            {
                Launch(form);
                Assert.Equal(ScriptElement.enumScriptElementStatus.Failed, Task(form).ActionList[0].enStatus);
                Assert.Contains("no_such_table", Status(form, 0));
                Assert.Equal("Skipped", Status(form, 1));
                Assert.Equal("Success", Status(form, 2));
                Assert.Equal("Completed", Header(form));
                Assert.Equal("1 errors occurred, please find a solution and try again", Get<Label>(form, "labHeaderSmall").Text);
                Assert.Equal(new[] { "reached" }, Query(db, "SELECT table_name::text FROM information_schema.tables WHERE table_schema = 'public'"));
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void NoToTheQuestionAfterAFailureAbortsTheRun()
        {
            string db = NewDatabase();
            // The database index is 0, and actionIfFail set to question makes a failure ask
            // whether to go on.
            Versions(new[] { Plan("v1", Action("script", "Broken", "broken.sql", 0, "<actionIfFail>question</actionIfFail>"), Action("script", "Next", "next.sql")) }, new[]
            {
                "v1/broken.sql", "SELECT * FROM no_such_table\nGO\n",
                "v1/next.sql", "CREATE TABLE next_one (id int)\nGO\n",
            }, "db", db, "product", "flash");
            Form_Main form = OpenMain();
            try
            {
                var texts = AnswerMessageBoxes(DialogResult.No, () => Launch(form));
                // The question names the action as its name followed by the database in
                // parentheses.
                Assert.StartsWith("Action 'Broken (" + db + ")' FAILED", Assert.Single(texts));
                Assert.Equal("Aborted", Header(form));
                Assert.Equal(enumBuildingProcessStatus.Aborted, Task(form).CurrentStatus);
                // After the No answer the second action is never started, so it keeps its initial
                // ToExec state.
                Assert.Equal(ScriptElement.enumScriptElementStatus.ToExec, Task(form).ActionList[1].enStatus);
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void AFailedCreateScriptHandsTheServersDataFolderToTheNextScript()
        {
            // Both the failed create and the job script need the database to exist. Here
            // DBCreate.sql creates it and then fails on its second batch.
            string db = NewDbName();
            Versions(new[] { Plan("v1", Action("script", "Create", "DBCreate.sql"), Action("script", "Job", "JOB_Path.sql")) }, new[]
            {
                "v1/DBCreate.sql", "CREATE DATABASE DBTMP\nGO\nSELECT * FROM no_such_table\nGO\n",
                "v1/JOB_Path.sql", "CREATE TABLE folder AS SELECT '$PATHDB$'::text AS p\nGO\n",
            }, "db", db, "path", "/nowhere");
            // This is the folder of the master database's file as the server reports it. The test
            // expects it to replace the configured /nowhere both in $PATHDB$ and in the path box.
            string dataFolder = Path.GetDirectoryName(Query("master", "SELECT physical_name FROM sys.master_files where name = 'master'").Single());
            Form_Main form = OpenMain();
            try
            {
                Launch(form);
                Assert.Equal(ScriptElement.enumScriptElementStatus.Failed, Task(form).ActionList[0].enStatus);
                Assert.Equal("Success", Status(form, 1));
                Assert.Equal(new[] { dataFolder }, Query(db, "SELECT p FROM folder"));
                Assert.Equal(dataFolder, Get<TextBox>(form, "tbPath").Text);
            }
            finally { form.Dispose(); }
        }

        /// <summary>
        /// Both actions target database index 1. slow.sql keeps the first one running for about two
        /// seconds, which gives the window time to be closed mid-run.
        /// </summary>
        [Fact]
        public void CloseDuringARunStopsItSavesTheTickedSettingsAndClosesTheWindow()
        {
            string db = NewDatabase();
            // The boxes edit the first database, which the plan does not use: editing it does not
            // change the run.
            Versions(new[] { Plan("v1", Action("script", "Slow", "slow.sql", 1), Action("script", "Second", "second.sql", 1)) }, new[]
            {
                "v1/slow.sql", "SELECT pg_sleep(2)::text\nGO\n",
                "v1/second.sql", "CREATE TABLE after_close (id int)\nGO\n",
            }, "db", db, "numdb", "2", "server1", Shipped("server"), "db1", db, "user1", Shipped("user"), "password1", Shipped("password"));
            Form_Main form = OpenMain();
            try
            {
                Get<CheckBox>(form, "cbSaveConfiguration").Checked = true;
                Click(form, "buttonLaunch_Click");
                // The test waits at most five seconds for the first action to show as running
                // before it edits the box and closes.
                PumpUntil(() => Status(form, 0) == "Work in progress...", System.TimeSpan.FromSeconds(5));
                form.tbDBServer.Text = "otherhost,1433";
                Click(form, "btnClose_Click");

                Assert.True(form.IsDisposed);
                // The server typed after launching is still saved because the save box is ticked,
                // even though the run was cut short.
                Assert.Equal("otherhost,1433", Saved(HostConfigFile, "server"));
                // The abort lands when the running batch returns: the action never ends.
                Assert.True(Task(form).ThreadActionListExecution.Join(10000));
                // The thread ends within ten seconds, yet the first action keeps Running. The
                // second script never runs, so the database has no tables.
                Assert.Equal(ScriptElement.enumScriptElementStatus.Running, Task(form).ActionList[0].enStatus);
                Assert.Empty(Query(db, "SELECT table_name::text FROM information_schema.tables WHERE table_schema = 'public'"));
            }
            finally { form.Dispose(); }
        }

        [Fact]
        public void LaunchWithAnEmptyOrMissingFieldNamesIt()
        {
            // Each case opens a fresh window, clicks Launch and accepts the single message. It
            // expects that message text and expects that no execution thread was started.
            void LaunchNames(string message)
            {
                Form_Main form = OpenMain();
                try
                {
                    var texts = AnswerMessageBoxes(DialogResult.OK, () => Click(form, "buttonLaunch_Click"));
                    Assert.Equal(message, Assert.Single(texts).Trim());
                    Assert.False(Task(form).ThreadActionListExecution.IsAlive);
                }
                finally { form.Dispose(); }
            }

            // An empty user setting stops the launch before any script is read.
            Versions(new[] { Plan("v1", Action("script", "First", "a.sql")) }, new string[0], "user", "");
            LaunchNames("Specify the Username");

            // The second database's config has no db1 key.
            Versions(new[] { Plan("v1", Action("script", "First", "a.sql", 1)) }, new string[0],
                "numdb", "2", "server1", Shipped("server"), "user1", Shipped("user"), "password1", Shipped("password"));
            // With two databases, the missing db1 key leaves the second database's name empty, and
            // that database is checked too.
            LaunchNames("Specify the DataBase Name");
        }

        [Fact]
        public void ARepeatedJobScriptGetsItsDatabaseAndKeepsDoubledMarks()
        {
            string db = NewDatabase();
            // list.sql yields one row, the database name. So the repeat makes one action, with
            // $DBTMP$ in both its name and JOB_Marks.sql set to that name.
            Versions(new[] { Plan("v1", Action("scriptRepeat", "Job on $DBTMP$", "list.sql", 0, "<actionRepeated>JOB_Marks.sql</actionRepeated>")) }, new[]
            {
                "v1/list.sql", "SELECT '" + db + "'",
                "v1/JOB_Marks.sql", "CREATE TABLE marks AS SELECT '$DBTMP$'::text AS target, '##temp ??x $$'::text AS m\nGO\n",
            }, "db", db);
            Form_Main form = OpenMain();
            try
            {
                Launch(form);
                Assert.Equal(new[] { "Success" }, Rows(form, 2));
                Assert.Equal(new[] { db }, Query(db, "SELECT target FROM marks"));
                // Only $DBTMP$ is replaced. Hashes, question marks and a doubled dollar sign reach
                // the database unchanged.
                Assert.Equal(new[] { "##temp ??x $$" }, Query(db, "SELECT m FROM marks"));
            }
            finally { form.Dispose(); }
        }
    }
}
