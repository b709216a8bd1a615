/*
 * Holds the connection and file-location settings for one SQL Server database and moves them
 * between the application's appSettings and the instance. LoadConfiguration reads keys whose names
 * are plain for index 0 and carry the index as a suffix otherwise. SaveConfiguration_SetKey writes
 * them back under the same names, and SaveConfiguration persists the file. IsConfigurationOk
 * checks the required connection fields without connecting, while IsDbAccessible actually opens a
 * connection. The error paths of load and save, and the connection check, all log through the
 * static oLog, so it has to be assigned before they run.
 */
using System;

using System.Configuration;
using System.Data.SqlClient;
using System.IO;

using System.Windows.Forms;

namespace ElmeLia
{
    public class DBData
    {
        private string _strServer;
        private string _strDb;
        private string _strUser;
        private string _strPassword;
        private bool _enableCollation;
        private string _strLocale;
        private string _strCollation;
        private string _strPath;
        private string _strPathLog;
        private string _strPathBkp;
        /// <summary>
        /// Selects which appSettings keys this instance maps to: 0 means the unsuffixed keys, and N
        /// greater than 0 means keys ending in N. For example, 2 reads and writes "server2", "db2"
        /// and so on.
        /// </summary>
        private int _DbIndex;

        public string Server { get { return _strServer; } set { _strServer = value; } }
        public string Db { get { return _strDb; } set { _strDb = value; } }
        public string User { get { return _strUser; } set { _strUser = value; } }
        public string Password { get { return _strPassword; } set { _strPassword = value; } }
        /// <summary>
        /// Null or empty input is replaced by a fixed text, so reading Locale after assigning
        /// through this property never gives null or empty.
        /// </summary>
        public string Locale { get { return _strLocale; } set {
            _strLocale = value;
            if ( _strLocale == null || _strLocale == string.Empty)
            {
                _strLocale = "SQL SERVER DATABASE DEFAULT";
            }
        } }
        public bool EnableCollation
        {
            get { return _enableCollation; }
            set
            {
                _enableCollation = value;
            }
        }
        /// <summary>
        /// Same rule as Locale: null or empty becomes "database_default", so a missing collation
        /// key in the config still yields a non-empty value.
        /// </summary>
        public string Collation { get { return _strCollation; } set {
            _strCollation = value;
            if ( _strCollation == null || _strCollation == string.Empty) 
            {
                _strCollation = "database_default";
            }
        } }
        public string Path { get { return _strPath; } set { _strPath = value; } }
        public string PathLog { get { return _strPathLog; } set { _strPathLog = value; } }
        /// <summary>
        /// Only null falls back, not empty: assigning null copies the current Path, so Path must be
        /// set first for the fallback to pick up its new value; an empty string is kept as is.
        /// </summary>
        public string PathBkp { get { return _strPathBkp; } set { 
            _strPathBkp = value;
            if (_strPathBkp == null)
            {
                _strPathBkp = Path;
            }
        } }

        /// <summary>
        /// Shared by every instance; nothing here creates it, so callers must assign it before any
        /// method that traces, including the error paths of load and save.
        /// </summary>
        public static CLog oLog = null;


        //=========================================================================
        public DBData()
        {
            _DbIndex = 0;

            // Fields are set directly rather than through the properties, so Locale and Collation
            // start empty here instead of taking their substituted defaults.
            _strServer = string.Empty;
            _strDb = string.Empty;
            _strUser = string.Empty;
            _strPassword = string.Empty;

            _strLocale = string.Empty;
            _strCollation = string.Empty;
            _strPath = string.Empty;
            _strPathLog = string.Empty;
            _strPathBkp = string.Empty;
        }

        public DBData(string server, string db, string user, string password, string locale, string collation, string path, string pathLog, string pathBkp)
        {
            _DbIndex = 0;
            CommonConstructor(server, db, user, password, locale, collation, path, pathLog, pathBkp);
        } 

        public DBData(int iDbIndex, string server, string db, string user, string password, string locale, string collation, string path, string pathLog, string pathBkp)
        {
            _DbIndex = iDbIndex;
            CommonConstructor(server, db, user, password, locale, collation, path, pathLog, pathBkp);
        }
        
        /// <summary>
        /// Assigns the fields directly, bypassing the property setters, so a null or empty locale,
        /// collation or pathBkp is stored as given rather than replaced. The index is set by the
        /// calling constructor before this runs.
        /// </summary>
        public void CommonConstructor(string server, string db, string user, string password, string locale, string collation, string path, string pathLog, string pathBkp)
        {
            _strServer = server;
            _strDb = db;
            _strUser = user;
            _strPassword = password;

            _strLocale = locale;
            _strCollation = collation;
            _strPath = path;
            _strPathLog = pathLog;
            _strPathBkp = pathBkp;
        }
	
        //=========================================================================
        public void SaveConfiguration_SetKey(System.Configuration.Configuration config, string keyName, string value)
        {
            try
            {
                string sName = keyName;
                // With _DbIndex 3 the key "path" becomes "path3"; index 0 or below keeps the plain
                // name, matching the keys LoadConfiguration reads.
                if (_DbIndex > 0) sName = sName + _DbIndex.ToString();

                // Only updates a key that already exists in appSettings; for an absent key the
                // indexer gives null, the assignment throws, and the catch logs the plain key name
                // so the caller moves on to the next key.
                config.AppSettings.Settings[sName].Value = value;
            }
            catch (Exception e)
            { 
                oLog.Trace(string.Format("###ERROR: Saving the config file - key: {0} - Error Details: {1}",keyName,e.Message));
            }
        }

        public void SaveConfiguration()
        {
            // Special Indexes:
            // 0: resolve whit the single DB
            // 1...N: resolve for current DB

            try
            {
                // Opens the executable's own config file for writing, so keys written here land in
                // the application config rather than a per-user file.
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                SaveConfiguration_SetKey(config, "server", Server);
                SaveConfiguration_SetKey(config, "db", Db);
                SaveConfiguration_SetKey(config, "user", User);
                SaveConfiguration_SetKey(config, "password", Password);
                SaveConfiguration_SetKey(config, "locale", Locale);
                SaveConfiguration_SetKey(config, "collation", Collation);
                SaveConfiguration_SetKey(config, "path", Path);
                SaveConfiguration_SetKey(config, "pathLog", PathLog);
                SaveConfiguration_SetKey(config, "pathBkp", PathBkp);

                // Modified mode writes only the changed settings; RefreshSection then drops the
                // cached appSettings so later ConfigurationManager.AppSettings reads, such as
                // LoadConfiguration, see the saved values.
                config.Save(ConfigurationSaveMode.Modified );
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception e)
            {
                oLog.Trace(string.Format("###ERROR: Saving the config file - Error Details: {0}", e.Message));
            }
        }
	
        //=========================================================================
        public bool LoadConfiguration(int iDbIndex)
        {
            // Special Indexes:
            // 0: resolve whit the single DB
            // 1...N: resolve for current DB

            _DbIndex = iDbIndex;
            // Returns false only when reading throws; missing keys just leave properties null or
            // at their substituted defaults and still return true.
            bool bRet = true;
            try
            {
                if (_DbIndex <= 0)
                {
                    Server = ConfigurationManager.AppSettings["server"];
                    Db = ConfigurationManager.AppSettings["db"];
                    User = ConfigurationManager.AppSettings["user"];
                    Password = ConfigurationManager.AppSettings["password"];
                    bool bEnableCollation = false;
                    // TryParse fails on a missing or non-boolean value, in which case
                    // EnableCollation keeps what it held before, e.g. false for a new instance.
                    if (bool.TryParse(ConfigurationManager.AppSettings["enableCollation"], out bEnableCollation))
                    {
                        EnableCollation = bEnableCollation;
                    }
                    // Path is assigned before PathBkp so that a missing pathBkp key falls back to
                    // the path just read.
                    Path = ConfigurationManager.AppSettings["path"];
                    PathBkp = ConfigurationManager.AppSettings["pathBkp"];
                    PathLog = ConfigurationManager.AppSettings["pathLog"];
                    Collation = ConfigurationManager.AppSettings["collation"];
                    Locale = ConfigurationManager.AppSettings["locale"];
                }
                else
                    {
                    // Keys for index N are the base names with N appended, e.g. N = 1 gives
                    // "server1" and "pathBkp1".
                    string strServer    = "server"+ _DbIndex;
		            string strDb        = "db"+ _DbIndex;
		            string strUser      = "user"+ _DbIndex;
		            string strPassword  = "password"+ _DbIndex;
		            string strEnableCollation = "enableCollation"+ _DbIndex;
		            string strLocale    = "locale"+ _DbIndex;
		            string strCollation = "collation"+ _DbIndex;
		            string strPath      = "path"+ _DbIndex;
		            string strPathLog   = "pathLog"+ _DbIndex;
		            string strPathBkp   = "pathBkp"+ _DbIndex;
		
		            Server = ConfigurationManager.AppSettings[strServer];
                    Db = ConfigurationManager.AppSettings[strDb];
                    User = ConfigurationManager.AppSettings[strUser];
                    Password = ConfigurationManager.AppSettings[strPassword];
                    Path = ConfigurationManager.AppSettings[strPath];
                    PathBkp = ConfigurationManager.AppSettings[strPathBkp];
                    PathLog = ConfigurationManager.AppSettings[strPathLog];
                    Collation = ConfigurationManager.AppSettings[strCollation];
                    Locale = ConfigurationManager.AppSettings[strLocale];

                    bool bEnableCollation = false;
                    if (bool.TryParse(ConfigurationManager.AppSettings[strEnableCollation], out bEnableCollation))
                    {
                        EnableCollation = bEnableCollation;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into a false result; properties assigned
                // before the failure keep their new values.
                oLog.Trace(string.Format("Error in parsing the config file {0}", e.Message ));
                bRet = false;
            }

            return bRet;
        }
	
        //=========================================================================
        public bool IsDbAccessible(bool master = false)
        {
            bool bRet = true;
            string dbName = string.Empty;
 
            // Connecting to master instead of Db tests the server and credentials even when the
            // target database does not exist yet.
            if (master)
            {
                dbName = "master";
            }
            else
            {
                dbName = Db;
            }
            
            string dbConnectionString = string.Format("Data Source = {0}; Initial Catalog = {1}; User Id = {2}; Password = {3}",
                                                            Server, dbName, User, Password);
            // Same string with the password masked, used only for trace output so the password is
            // not written to the log.
            string logConnectionString = string.Format("Data Source = {0}; Initial Catalog = {1}; User Id = {2}; Password = ****",
                                                            Server, dbName, User);
       
            oLog.Trace(string.Format("Check DB {0} connection string: {1}", _DbIndex, logConnectionString));
            SqlConnection dbCon = new SqlConnection(dbConnectionString);

            try
            {
                try
                {
                    // An open failure is caught here, logged with the full exception text, and
                    // turns the result into false.
                    dbCon.Open();
                }
                catch (Exception e)
                {
                    oLog.Trace(string.Format("DB '{0}' isn't accessible - Connection String: {1} - Error Details: {2}",dbName,logConnectionString, e.ToString()));
                    bRet = false;
                }

                // In any case: close the connection
                if (dbCon.State == System.Data.ConnectionState.Open)
                {
                    dbCon.Close();
                }
            }
            finally
            {
                // Disposal runs even if closing throws; the connection stays open only for the
                // length of this check.
                if (dbCon != null) dbCon.Dispose();
            }
            return bRet;
        }

        //=========================================================================
        public bool IsConfigurationOk(ref string strError)
        {
            bool bRet = true;

            strError = string.Empty;
            // Each missing required field adds one line to strError and sets the result to false,
            // e.g. empty Server and Password give two lines and false; paths, locale and collation
            // are not checked.
            if (string.IsNullOrEmpty(Server))
            {
                strError += "Specify the Server Name" + Environment.NewLine;
                bRet = false;
            }
            if (string.IsNullOrEmpty(Db))
            {
                strError += "Specify the DataBase Name" + Environment.NewLine;
                bRet = false;
            }
            if (string.IsNullOrEmpty(User))
            {
                strError += "Specify the Username" + Environment.NewLine;
                bRet = false;
            }
            if (string.IsNullOrEmpty(Password))
            {
                strError += "Specify the Password" + Environment.NewLine;
                bRet = false;
            }
            return bRet;
        }

    }
}
