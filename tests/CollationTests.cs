/*
 * Checks the collation choice in the main window. The locale list has nine entries with the
 * database default first and no unavailable ones. Launching with the default leaves a COLLATE
 * column without a collation. Choosing French_CI_AS sets it on both configured databases and
 * replaces $DB_COLLATION$ in the script, both in the COLLATE clause and inside the string literal.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ElmeLia.Tests.Support;

namespace ElmeLia.Tests
{
    public class CollationTests
    {
        [Fact]
        public void TheChosenCollationGoesToEveryDatabaseAndIntoTheScripts()
        {
            string db = NewDatabase();
            Versions(new[]
            {
                Plan("v", Action("script", "Collated", "collated.sql")),
                Plan("v", Action("script", "Plain", "plain.sql")),
            }, new[]
            {
                "v/collated.sql", "CREATE TABLE collated (name varchar(20) COLLATE $DB_COLLATION$)\nGO\nINSERT INTO collated VALUES ('$DB_COLLATION$')\nGO\n",
                "v/plain.sql", "CREATE TABLE plain (name varchar(20) COLLATE $DB_COLLATION$)\nGO\n",
            }, "enableCollation", "true", "db", db, "numdb", "2",
                "server1", Shipped("server"), "db1", db, "user1", Shipped("user"), "password1", Shipped("password"));
            // Columns with no recorded collation read as 'none', which is how a dropped COLLATE
            // clause shows up.
            const string ColumnCollation = "SELECT coalesce(collation_name::text, 'none') FROM information_schema.columns WHERE table_name = '{0}'";
            Form_Main form = OpenMain();
            try
            {
                ComboBox locales = Get<ComboBox>(form, "cbLocale");
                string[] shown = locales.Items.Cast<LocaleAndCollationInfo>().Select(i => i.LocaleAndCollation).ToArray();
                Assert.Equal("SQL SERVER DATABASE DEFAULT - database_default", shown[0]);
                Assert.Contains("French (France) - French_CI_AS", shown);
                Assert.Equal(9, shown.Length);
                Assert.DoesNotContain(shown, s => s.Contains("Not available"));

                // The database default drops the COLLATE clause.
                Launch(form);
                // The last version is selected on opening, so this launch ran plain.sql, the
                // second plan.
                Assert.Equal(new[] { "none" }, Query(db, string.Format(ColumnCollation, "plain")));

                locales.SelectedIndex = shown.ToList().IndexOf("French (France) - French_CI_AS");
                Assert.All(Task(form).DbList, d => Assert.Equal("French (France)|French_CI_AS", d.Locale + "|" + d.Collation));
                // Version 0 is the first plan, the one holding collated.sql, so the next launch
                // runs that script with the French collation.
                Get<ComboBox>(form, "cbVersion").SelectedIndex = 0;
                Launch(form);
                // PostgreSQL folds the unquoted collation name to lower case, while the inserted
                // string literal below keeps French_CI_AS as written.
                Assert.Equal(new[] { "french_ci_as" }, Query(db, string.Format(ColumnCollation, "collated")));
                Assert.Equal(new[] { "French_CI_AS" }, Query(db, "SELECT name FROM collated"));
            }
            finally { form.Dispose(); }
        }
    }
}
