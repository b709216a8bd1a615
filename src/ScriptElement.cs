/*
 * Runs one SQL Server script file as a single step of a database build and records how that step
 * ended. The constructor stores the step's settings and may add the database to its action name.
 * ExecuteSqlScript reads the file and strips comments, then uses SubstituteStringGo to mask GO
 * words that are not batch separators. It then splits the text into batches, fills placeholder
 * tags and executes each batch, retrying once with a larger timeout. Creation scripts connect to
 * master and are not run when IsDbExistingAlready can already open their target database. The
 * outcome lands in enStatus, StatusMessage and ResultMessage, and the static oLog, used for every
 * trace, must be assigned before any script runs.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace ElmeLia
{
    public enum enumBuildingProcessStatus
    {
        Configuration,
        Running,
        Aborted,
        Completed
    }

    public class ScriptElement
    {
        /// <summary>
        /// Outcome of one step: enStatus starts at ToExec and ExecuteSqlScript leaves it at
        /// Success, Skipped or Failed.
        /// </summary>
        public enum enumScriptElementStatus
        {
            ToExec,
            Running,
            Success,
            Failed,
            Skipped
        }
        
        /// <summary>
        /// Product name that switches on flash-only behaviour; the constructor turns null into an
        /// empty string so the ToLower call in SetActionNameWithDbRefName never sees null.
        /// </summary>
        private string _strElvoviaProduct;
        /// <summary>
        /// Shared by every instance; ExecuteSqlScript, IsDbExistingAlready and MSSSpatialInsertion
        /// trace through it without a null check, so it has to be set first.
        /// </summary>
        public static CLog oLog = null;
        /// <summary>
        /// Holds the iR value given to the constructor; nothing in this class reads it.
        /// </summary>
        public  int iRow      = -1;

        /// <summary>
        /// Written only at the end of ExecuteSqlScript.
        /// </summary>
        public enumScriptElementStatus enStatus = enumScriptElementStatus.ToExec;

        /// <summary>
        /// Not set by the constructor, so it stays empty until a caller assigns it.
        /// </summary>
        private string _ActionType = string.Empty;
        public string ActionType
        {
            set { _ActionType = value; }
            get { return _ActionType; }
        }

        private int _DbIndex;
        public int DbIndex
        {
            set { _DbIndex = value; }
            get { return _DbIndex; }
        }

        /// <summary>
        /// For a repeat action ExecuteSqlScript takes the connection catalog and the $DBTMP$ value
        /// from here; it also feeds the action-name suffix.
        /// </summary>
        private string _strDbName;
        public string DbName
        {
            set { _strDbName = value; }
            get { return _strDbName; }
        }

        /// <summary>
        /// Defaults to false because the constructor does not set it. ExecuteSqlScript reads it on
        /// the elem argument to pick the catalog, but on this instance for the $DBTMP$ replacement.
        /// </summary>
        private bool _bIsRepeatAction;
        public bool IsRepeatAction
        {
            set { _bIsRepeatAction = value; }
            get { return _bIsRepeatAction; }
        }

        /// <summary>
        /// Read only for the flash product: when true, a batch that fails both attempts raises a
        /// Yes/No box whose No answer asks the caller to abort.
        /// </summary>
        private bool _bQuestionIfFail;
        public bool QuestionIfFail
        {
            set { _bQuestionIfFail = value; }
            get { return _bQuestionIfFail; }
        }

        /// <summary>
        /// CommandTimeout for the second attempt of a batch; the first attempt keeps SqlCommand's
        /// default of 30 seconds.
        /// </summary>
        private int _iCmdLargeTimeoutSeconds;
        public int CmdLargeTimeoutSeconds
        {
            set { _iCmdLargeTimeoutSeconds = value; }
            get { return _iCmdLargeTimeoutSeconds; }
        }

        /// <summary>
        /// May carry a " (db)" or " (MASTER)" suffix added by SetActionNameWithDbRefName; it is
        /// also quoted in the failed-batch prompt.
        /// </summary>
        private string _ActionName;
        public string ActionName
        {
            set { _ActionName = value; }
            get { return _ActionName; }
        }

        /// <summary>
        /// Path of the script file, opened through FileInfo, so a relative value resolves against
        /// the current directory; the substrings MASTER_CMD, DBCreate.sql, DB_HIS_Create.sql and
        /// JOB_ in it also decide how the script is run.
        /// </summary>
        private string _ScriptName;
        public string ScriptName
        {
            set { _ScriptName = value; }
            get { return _ScriptName; }
        }

        /// <summary>
        /// Set to "Success", "Skipped" or "Failed" by ExecuteSqlScript, while ResultMessage carries
        /// the details.
        /// </summary>
        private string _StatusMessage;
        public string StatusMessage
        {
            set { _StatusMessage = value; }
            get { return _StatusMessage; }
        }

        /// <summary>
        /// Error text of the last reported failure, or Success/Skipped once ExecuteSqlScript
        /// finishes with those outcomes.
        /// </summary>
        private string _ResultMessage;
        public string ResultMessage
        {
            set { _ResultMessage = value; }
            get { return _ResultMessage; }
        }

        /// <summary>
        /// Copies the settings and resets both messages to empty. SetActionNameWithDbRefName is
        /// called last because it reads the script, database and product fields assigned just
        /// before it; for the flash product a null script name makes that call throw.
        /// </summary>
        public ScriptElement(string strActionName             ,
                             int iDbIndex                     ,
                             string strDbName                 ,
                             string strScriptName             ,
                             bool bQuestionIfFail             ,
                             int  iCmdLargeTimeoutSeconds     ,
                             int  iR                          ,  
                             string ElvoviaProduct              )
        {
            _ActionName      = strActionName         ;
            _DbIndex         = iDbIndex              ;
            _strDbName       = strDbName             ;
            _ScriptName      = strScriptName         ;
            _bQuestionIfFail = bQuestionIfFail       ;
            _iCmdLargeTimeoutSeconds = iCmdLargeTimeoutSeconds;
            _StatusMessage   = string.Empty          ;
            _ResultMessage   = string.Empty          ;
            iRow             = iR                    ;
			if (ElvoviaProduct != null)
				_strElvoviaProduct = ElvoviaProduct;
			else
				_strElvoviaProduct = string.Empty;

            SetActionNameWithDbRefName();
        }

        /// <summary>
        /// For the flash product only, appends the database to the action name when DbName is not
        /// empty and the name does not already contain it; scripts whose name holds MASTER_CMD or
        /// JOB_ get " (MASTER)" instead. Example: ActionName "Create tables" with DbName "SALES"
        /// gives "Create tables (SALES)"; with script "MASTER_CMD_1.sql" it gives "Create tables
        /// (MASTER)".
        /// </summary>
        public void SetActionNameWithDbRefName()
        {
            if (_strElvoviaProduct.ToLower() == MainTask.STR_ELVOVIA_PRODUCT_FLASH)
            {
                bool bMaster = false;
                if ((_ScriptName.Contains("MASTER_CMD")) ||
                    (_ScriptName.Contains("JOB_")))
                {
                    bMaster = true;
                }
                if (_strDbName != string.Empty)
                {
                    if (!_ActionName.Contains(_strDbName))
                    {
                        if (!bMaster)
                        {
                            _ActionName += string.Format(" ({0})", _strDbName);
                        }
                        else
                        {
                            _ActionName += string.Format(" (MASTER)");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells whether a GO ending just before startIndex is followed by more text on its line.
        /// It scans forward with tabs treated as spaces: a CR or LF first means false, any other
        /// non-blank first means true, and running off the end, including a startIndex at or past
        /// Length, means false. Example: in "GO 5\r\n" with startIndex 2 the space is skipped and
        /// '5' returns true; in "GO  \r\n" the '\r' returns false.
        /// </summary>
        public bool GoDaSostituire(string strInput, int startIndex)
        {
            bool bSecondGo = false;
            for (int i=startIndex; 
                     i<strInput.Length; i++)
            {
                // The tab-for-space swap keeps the length, so index i points at the same character
                // in strTmp and strInput.
                string strTmp = strInput.Replace('\t', ' ');
                if (strTmp[i] == '\r' ||
                    strTmp[i] == '\n')
                {
                    break;
                }
                else if (strTmp[i] != ' ')
                {
                    bSecondGo = true;
                    break;
                }
            }

            return bSecondGo;
        }

        /// <summary>
        /// Masks or restores two-letter GO tokens by position, so go must have exactly two
        /// characters. With bSubst true, each occurrence of go whose line continues with non-blank
        /// text, as judged by GoDaSostituire, has both letters set to charNew. With bSubst false,
        /// each doubled charNew is turned back into go's two letters. ExecuteSqlScript masks the
        /// whole script before splitting and restores each batch afterwards with the same
        /// go/charNew pair.
        /// </summary>
        public string SubstituteStringGo(string input             , 
                                         string go                ,
                                         char   charNew           ,
                                         bool   bSubst            )
        {
            string           strOut     = input;

            int              startIndex = 0;
            int              iGO;
            bool             go1Exist = true;
            char[]           arrChars;

            if (bSubst)
            {
                #region mask
                startIndex = 0;
                go1Exist = true;
                while (go1Exist)
                {
                    // Scanning resumes two characters after each hit. A hit at index 0 falls into
                    // the else branch just like no hit (-1) and ends the scan, and a hit in the
                    // last two characters ends it too.
                    iGO = strOut.IndexOf(go, startIndex);
                    startIndex = iGO + 2;

                    if (iGO > 0 && startIndex < strOut.Length)
                    {
                        if (GoDaSostituire(strOut, startIndex))
                        {
                            arrChars = strOut.ToCharArray();
                            arrChars[iGO]   = charNew;
                            arrChars[iGO+1] = charNew;

                            strOut = new string(arrChars);
                        }
                    }
                    else
                    {
                        go1Exist = false;
                    }
                }
                #endregion
            }
            else
            {
                #region unmask
                // The marker searched for is charNew written twice, matching what the mask branch
                // put in place of the two letters.
                string charNewNew = string.Format("{0}{1}", charNew, charNew);

                startIndex = 0;
                go1Exist = true;
                while (go1Exist)
                {
                    iGO = strOut.IndexOf(charNewNew, startIndex);
                    startIndex = iGO + 2;

                    // As in the mask branch, a hit at index 0 ends the scan without being
                    // restored.
                    if (iGO > 0 && iGO < strOut.Length)
                    {
                        arrChars = strOut.ToCharArray();
                        arrChars[iGO] = go[0];
                        arrChars[iGO + 1] = go[1];

                        strOut = new string(arrChars);
                    }
                    else
                    {
                        go1Exist = false;
                    }
                }
                #endregion
            }


            return strOut;
        }

        /// <summary>
        /// Runs ScriptName against serverName and returns true for Success or Skipped and false for
        /// Failed, setting enStatus and the messages to match. The ref path can be rewritten when a
        /// creation script fails, so the caller sees the new directory. abortThread is cleared on
        /// entry and set only when the user answers No to a prompt; prompts are MessageBox calls,
        /// so this method can block waiting for the user.
        /// </summary>
        public bool ExecuteSqlScript(string    dbName        , 
                                     string    serverName    , 
                                     string    user          , 
                                     string    password      ,
                                     string    collate       ,
                                     ScriptElement elem      ,
                                     ref string path         ,
                                     ref string pathLog      ,
                                     ref string pathBkp      ,
                                     ref bool   abortThread   )
        {
            // The flags come from plain substrings of ScriptName and can combine; a MASTER_CMD
            // script never gets an existence check even if its name also matches a creation
            // script.
            bool ret = true;
            abortThread = false;
            bool bDbExist = false;
            bool bDbHisExist = false;

            bool bIsMasterCmdSql = false;
            if ( ScriptName.Contains("MASTER_CMD")   )
                   bIsMasterCmdSql = true;     

            bool bIsFirstSqlCreDb = false;
            if (ScriptName.Contains("DBCreate.sql"))
                bIsFirstSqlCreDb = true;

            bool bIsHistorySqlCreDb = false;
            if (ScriptName.Contains("DB_HIS_Create.sql"))
                bIsHistorySqlCreDb = true;

            bool bIsSqlJob = false;
            if (ScriptName.Contains("JOB_"))
                bIsSqlJob = true;


            string str;

            if (bIsMasterCmdSql)
            {
                str = string.Format("Perform script with general commands: {0}", ScriptName);
                oLog.Trace(str);
            }

            if (bIsFirstSqlCreDb &&
                !bIsMasterCmdSql)
            {
                // If the target database already opens, the creation script is not run at all and
                // the step ends as Success.
                bDbExist = IsDbExistingAlready(dbName, serverName, user, password, path);
            }

            if (bIsHistorySqlCreDb &&
                !bIsMasterCmdSql)
            {
                // Example: dbName "SALES" checks "SALES_HIS".
                string strHistDb = string.Format("{0}_HIS", dbName);
                bDbHisExist = IsDbExistingAlready(strHistDb, serverName, user, password, path);

                // Yes leaves ret true, but with bDbHisExist set the run condition below skips the
                // script, so the step ends as Success without running; No sets abortThread and the
                // step ends as Failed.
                if (bDbHisExist)
                {
                    str = string.Format("An Historical database named {0} already exists\r\nServer: {1}\r\nDo you want to continue?", strHistDb, serverName);
                    if (MessageBox.Show(
                        str,
                        "WARNING",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        abortThread = true;
                        ret = false;
                    }
                }
            }

            // Set when a batch raises SQL error 50001, a user-defined error number; it stops the
            // remaining batches and turns the false result into Skipped.
            bool bIsDbExistingAlready = false;
            if (ret)
            {
                                          
                string strConnectionString;

                // Creation scripts connect to master because their target database may not exist
                // yet; every other script connects straight to its database.
                if (bIsFirstSqlCreDb || 
                    bIsHistorySqlCreDb)
                {
                    strConnectionString = string.Format("Data Source = {0}; Initial Catalog = master; User Id = {1}; Password = {2}", serverName, user, password);
                }
                else
                {
                    string dbNameTmp = dbName;
                    if (elem.IsRepeatAction)
                    {
                        dbNameTmp = elem.DbName;
                    }
                    strConnectionString = string.Format("Data Source = {0}; Initial Catalog = {1}; User Id = {2}; Password = {3}", serverName, dbNameTmp, user, password);
                }

                try
                {
                    using (SqlConnection cnn = new SqlConnection(strConnectionString))
                    {
                        try
                        {
                            // Runs the script unless it is a creation script whose target already
                            // exists. Cases: any non-creation script runs; DBCreate.sql runs when
                            // bDbExist is false; DB_HIS_Create.sql runs when bDbHisExist is false;
                            // a name matching both runs unless both databases exist.
                            if (!((bIsFirstSqlCreDb || bIsHistorySqlCreDb) &&
                                  ((!bIsFirstSqlCreDb) || (bDbExist)) &&
                                  ((!bIsHistorySqlCreDb) || (bDbHisExist))))
                            {
                                cnn.Open();

                                    #region wait server up
                                    // Only creation scripts pause five seconds here after opening
                                    // master, and again after their last batch.
                                    if (bIsFirstSqlCreDb)
                                    {
                                        Thread.Sleep(5000);
                                    }
                                    #endregion
                                    FileInfo file = new FileInfo(ScriptName);
                                    string strScript;
                                    using (StreamReader reader = file.OpenText())
                                    {
                                        strScript = reader.ReadToEnd();
                                    }

                                    // Matches comments and string literals in a single pass, so
                                    // comment markers inside strings are kept. Matched block
                                    // and line comments are removed; all other matches are
                                    // returned unchanged.
                                    string strDontPatt
                                            = "/\\*(.*?)\\*/"         // Multiline comments
                                            + "|"
                                            + "--[^\\r\\n]*"          // Single-line comments, up to the line break
                                            + "|"
                                            + "'([^']|'')*'"          // SQL string constants
                                            + "|"
                                            + "\"((\\\\[^\\n]|[^\"\\n])*)\"" // String constants
                                            + "|"
                                            + "@(\"[^\"]*\")+";               // Verbatim string constants

                                    // Stripping runs over the whole file before the split, so a GO
                                    // inside a removed comment can no longer cut a batch.
                                    strScript = Regex.Replace(
                                                              strScript, 
                                                              strDontPatt, 
                                                              me => 
                                                                   {if (me.Value.StartsWith("/*") || me.Value.StartsWith("--"))
                                                                        return string.Empty;
                                                                    else // Keep the literal strings unchanged
                                                                        return me.Value; }, 
                                                                        RegexOptions.Singleline
                                                             );

                                    // Masks each "go"/"GO"/"Go" that has other non-blank text
                                    // after it on the same line by turning both letters into one
                                    // of three control characters that SQL text does not hold, so
                                    // that "??", "##" or "$$" in a script stay as written and words
                                    // like GOTO or a trailing "go x" survive
                                    // the split below. A "GO" with only spaces or tabs before the
                                    // line end stays a separator.
                                    strScript = SubstituteStringGo(strScript, "go", '\u0001', true);
                                    strScript = SubstituteStringGo(strScript, "GO", '\u0002', true);
                                    strScript = SubstituteStringGo(strScript, "Go", '\u0003', true);

                                    // Rewrites the lowercase and mixed-case separators left after
                                    // masking to uppercase, so the single case-sensitive split on
                                    // "GO" below catches them; the "\r\n" variants lose their line
                                    // break in the process.
                                    strScript = strScript.Replace("Go ", "GO ");
                                    strScript = strScript.Replace("go ", "GO ");
                                    strScript = strScript.Replace("Go\r\n", "GO ");
                                    strScript = strScript.Replace("go\r\n", "GO ");


                                    // The split removes each "GO" it cuts on. Example: "CREATE
                                    // TABLE T(a int)\r\nGO\r\nINSERT T VALUES(1)\r\nGO\r\n" gives
                                    // three pieces, the last holding only the trailing line break.
                                    string[] scriptCommands = Regex.Split(strScript, "GO");

                                    foreach (string strScriptOriginal in scriptCommands)
                                    {
                                        // Once error 50001 has been seen, no further batch is
                                        // sent.
                                        if (bIsDbExistingAlready)
                                            break;
                                        
                                        // Undoes the masking inside each batch, by position of
                                        // the doubled marker.
                                        string scriptNew = SubstituteStringGo(strScriptOriginal, "go", '\u0001', false);
                                        scriptNew = SubstituteStringGo(scriptNew, "GO", '\u0002', false);
                                        scriptNew = SubstituteStringGo(scriptNew, "Go", '\u0003', false); 

                                        string script = Regex.Replace(
                                                                      scriptNew,
                                                                      strDontPatt,
                                                                      me => {
                                                                        if (me.Value.StartsWith("/*") || me.Value.StartsWith("--"))
                                                                            return string.Empty;
                                                                        else // Keep the literal strings unchanged
                                                                            return me.Value;
                                                                      },
                                                                             RegexOptions.Singleline
                                                                     );

                                        // Only a batch that is exactly empty is skipped; a piece
                                        // holding just whitespace still goes to the server.
                                        if (script != string.Empty)
                                        {
                                            // Two attempts per batch: iTries is 1 during the first
                                            // attempt and 0 during the second, which is what gives
                                            // the second one the larger timeout. Any exception,
                                            // not only a timeout, leads to the second attempt, and
                                            // error 50001 sets iTries to 0 so no attempt follows.
                                            int iTries = 2;
                                            bool bExecuted = false;
                                            while (iTries-- > 0 && !bExecuted)
                                            {
                                                // Each attempt restarts from the unsubstituted
                                                // batch, so a path changed by the failure handler
                                                // below is applied fresh on the retry.
                                                string tempScript = script;

                                                #region substitute tags

                                                try
                                                {
                                                    // $MISTICDB$ and $OMNIADB$ are filled with dbName
                                                    // for every kind of script.
                                                    tempScript = tempScript.Replace("$MISTICDB$", dbName);
                                                    tempScript = tempScript.Replace("$OMNIADB$", dbName);

                                                    // A repeat action's $DBTMP$ is filled in before
                                                    // DBTMP below, which would damage it.
                                                    if (IsRepeatAction)
                                                    {
                                                        tempScript = tempScript.Replace("$DBTMP$", elem.DbName);
                                                    }

                                                    // Creation and job scripts also get database and
                                                    // file paths. Order matters: the $PATH...$ tags are
                                                    // replaced before bare PATH, otherwise "$PATHDBLOG$"
                                                    // would become "$" + path + "DBLOG$".
                                                    if (bIsFirstSqlCreDb ||
                                                        bIsHistorySqlCreDb ||
                                                        bIsSqlJob)
                                                    {
                                                        tempScript = tempScript.Replace("$MISTICDB$", dbName);
                                                        tempScript = tempScript.Replace("$OMNIADB$", dbName);
                                                        tempScript = tempScript.Replace("DBTMP", dbName);
                                                        tempScript = tempScript.Replace("$PATHDB$", path);
                                                        tempScript = tempScript.Replace("$PATHDBLOG$", pathLog);
                                                        tempScript = tempScript.Replace("$PATHBKP$", pathBkp);
                                                        tempScript = tempScript.Replace("PATH", path);
                                                    }

                                                    #region substitute collation
                                                    // A real collation fills the tag, so
                                                    // "Latin1_General_CI_AS" gives "COLLATE
                                                    // Latin1_General_CI_AS"; an empty value or
                                                    // database_default removes the whole "COLLATE
                                                    // $DB_COLLATION$" phrase so no explicit collation is
                                                    // written.
                                                    if (collate != string.Empty &&
                                                        collate != "database_default")
                                                        tempScript = tempScript.Replace("$DB_COLLATION$", collate);
                                                    else
                                                        tempScript = tempScript.Replace("COLLATE $DB_COLLATION$", "");
                                                    #endregion

                                                    SqlCommand cmd = new SqlCommand();
                                                    cmd.Connection = cnn;
                                                    cmd.CommandText = tempScript;
                                                    if (iTries == 0)
                                                    {
                                                        cmd.CommandTimeout = _iCmdLargeTimeoutSeconds;
                                                        oLog.Trace(string.Format("Script re-launched with higher timeout command (timeout={0} sec)", _iCmdLargeTimeoutSeconds));
                                                    }
                                                    // The whole batch goes in one call; bExecuted is set
                                                    // only if it returns without an exception.
                                                    cmd.ExecuteNonQuery();

                                                    bExecuted = true;
                                                #endregion
                                                }
                                                catch (Exception ex)
                                                {
                                                    #region SqlException
                                                    // Error 50001 ends the retry loop and marks the rest
                                                    // of the script as skipped; its message is only
                                                    // traced.
                                                    if (ex is SqlException sqlException)
                                                    {
                                                        if (sqlException.Number == 50001)
                                                        {
                                                            iTries = 0;
                                                            bIsDbExistingAlready = true;
                                                            oLog.Trace(sqlException.Message);
                                                        }
                                                    } 
                                                    #endregion

                                                    #region create script failure
                                                    // For creation scripts every failed attempt is
                                                    // reported. The directory of master's data file is
                                                    // then read from sys.master_files into the ref path,
                                                    // e.g. D:\Data\master.mdf gives D:\Data, and the
                                                    // retry uses it for $PATHDB$ and PATH. An exception
                                                    // from this lookup leaves the batch loop and reaches
                                                    // the catch further down.
                                                    if (bIsFirstSqlCreDb ||
                                                        bIsHistorySqlCreDb)
                                                    {
                                                        string s4Trace  = string.Format("###ERROR: Check Path: {0} - SCRIPT: {1}", path, tempScript);
                                                        oLog.Trace(s4Trace);

                                                        string s4Print  = string.Format("DB creation - 'master' isn't accessible - ERROR: {0}", ex.Message);
                                                        oLog.Trace(s4Print);
                                                        _ResultMessage = s4Print;

                                                        #region retrieve path
                                                        SqlCommand cmd = new SqlCommand();
                                                        cmd.Connection = cnn;
                                                        cmd.CommandText = "SELECT physical_name FROM sys.master_files where name = 'master'";
                                                        path = new FileInfo((string)cmd.ExecuteScalar()).DirectoryName;
                                                        #endregion
                                                    }
                                                    #endregion
                                                    else
                                                    {
                                                        // Other scripts report only the second failure, so a
                                                        // first failure cured by the retry leaves
                                                        // ResultMessage untouched.
                                                        if (!bIsDbExistingAlready)
                                                        {
                                                            #region iTries == 0
                                                            if (iTries == 0)
                                                            {
                                                                string s4Trace = string.Format("DB '{0}' - ERROR: {1}\r\nSCRIPT: {2} \r\n", dbName, ex.Message, script);
                                                                string s4Print = string.Format("DB '{0}' - ERROR: {1}", dbName, ex.Message);
                                                                oLog.Trace(s4Trace);
                                                                _ResultMessage = s4Print;
                                                            }
                                                            #endregion
                                                        }
                                                    }
                                                }
                                            }
                                            #region failed batch
                                            // A batch that failed both attempts makes the whole
                                            // script fail but does not stop later batches. For the
                                            // flash product with QuestionIfFail, a No answer also
                                            // sets abortThread for the caller while the loop still
                                            // goes on.
                                            if (!bExecuted)
                                            {
                                                ret = false;

                                                    if (_strElvoviaProduct == MainTask.STR_ELVOVIA_PRODUCT_FLASH)
                                                    {
                                                        if (QuestionIfFail)
                                                        {
                                                            str = string.Format("Action '{0}' FAILED\r\nDatabase: {1}\r\nSql Server: {2}\r\nDo you want to continue?", ActionName, dbName, serverName);

                                                            if (MessageBox.Show(
                                                                str,
                                                                "WARNING",
                                                                MessageBoxButtons.YesNo,
                                                                MessageBoxIcon.Warning) == DialogResult.No)
                                                            {
                                                                abortThread = true;
                                                                ret = false;
                                                            }
                                                        }
                                                    }
                                            }
                                            #endregion
                                        }

                                    }

                                    #region wait server up
                                    if (bIsFirstSqlCreDb)
                                    {
                                        Thread.Sleep(5000);
                                    }
                                    #endregion
                            }
                        }
                        catch (Exception ex)
                        {
                            string s4Print = ex.ToString();
                            if (bIsFirstSqlCreDb ||
                                bIsHistorySqlCreDb)
                            {
                                string str1 = string.Format("DB 'master' - ERROR: {0}", s4Print);
                                oLog.Trace(str1);
                                _ResultMessage = str1;
                            }
                            else
                            {
                                string str1 = string.Format("DB '{0}' - ERROR: {1}", dbName, s4Print);
                                oLog.Trace(str1);
                                _ResultMessage = str1; 
                            }

                            ret = false;
                        }

                        // Close is skipped if the connection never opened; leaving the using block
                        // disposes it either way.
                        if (cnn.State == System.Data.ConnectionState.Open)
                        {
                            cnn.Close();
                        }
                    }

                    // A 600 ms pause after each script that got this far without an exception
                    // escaping the using block.
                    System.Threading.Thread.Sleep(600);
                }
                catch (SqlException ex)
                {
                    #region SQL errors
                    string s4Print = string.Empty;
                    for (int i = 0; i < ex.Errors.Count; i++)
                    {
                        s4Print += string.Format("###ERROR: Index: {0}, Message: {1}, Number: {2}, Source: {3}, SQL: {4}",
                                           i,
                                           ex.Errors[i].Message, 
                                           ex.Errors[i].Number.ToString(),
                                           ex.Errors[i].Source, ex.Errors[i].State);
                        oLog.Trace(s4Print);
                    } 
                    #endregion
                    ret = false;
                }
                catch (Exception ex)
                {
                    string s4Print = string.Format("###ERROR in opening connection: {0} - Details: {1} ", ex.Message, ex.InnerException);
                    oLog.Trace(s4Print);
                    _ResultMessage = s4Print;
                    ret = false;
                }
            }

            #region result setup
            // Skipped counts as success for the caller, since ret becomes true again. On Failed,
            // ResultMessage keeps the last error written above, or its earlier value when the only
            // failure was a declined history-database prompt.
            if (ret)
            {
                enStatus = enumScriptElementStatus.Success;
                _StatusMessage = "Success";
                _ResultMessage = "Success";
            }
            else
            {
                if (bIsDbExistingAlready)
                {
                    enStatus = enumScriptElementStatus.Skipped;
                    _StatusMessage = "Skipped";
                    _ResultMessage = "Skipped";
                    ret = true;
                }
                else
                {
                    enStatus = enumScriptElementStatus.Failed;
                    _StatusMessage = "Failed";
                }
            }
            #endregion
            return ret;
        }

        /// <summary>
        /// Infers existence from whether a connection with dbName as its catalog opens; any
        /// failure, a wrong password or an unreachable server included, counts as a new database
        /// and is only traced.
        /// </summary>
        private bool IsDbExistingAlready(string    dbName        , 
                                         string    serverName    ,
                                         string    user          ,
                                         string    password      ,
                                         string    path          )
        {
            bool ret = false;

            string strConnectionString = string.Format("Data Source = {0}; Initial Catalog = {1}; User Id = {2}; Password = {3}", serverName, dbName, user, password);

            using (SqlConnection cnn = new SqlConnection(strConnectionString))
            {
                try
                {
                    cnn.Open();
                    ret = true;
                }
                catch (Exception)
                {
                    oLog.Trace(string.Format("DB '{0}' new database", dbName));
                }

                if (cnn.State == System.Data.ConnectionState.Open)
                {
                    #region trace
                    oLog.Trace(string.Format("DB '{0}' already exist", dbName));
                    #endregion

                    cnn.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// Runs MsSqlSpatial\msscmd.exe from the current directory with deploy arguments for the
        /// server and database, waits for it to exit and traces any exception instead of throwing.
        /// Login and password are passed only when both are non-empty. Example: server "SRV1",
        /// database "SALES" and no credentials give "msscmd -deploy -server=SRV1 -db=SALES".
        /// </summary>
        private void MSSSpatialInsertion (string dbName        , 
                                         string serverName    , 
                                         string user          , 
                                         string password      ,
                                         string path          )
        {
            string arguments = string.Empty;

            ProcessStartInfo start = new ProcessStartInfo();
            start.CreateNoWindow = true;
            start.UseShellExecute = false;
            arguments = "msscmd -deploy -server=" + serverName + " -db=" + dbName;
            if (password != string.Empty && 
                user != string.Empty)
            {
                arguments += " -login=" + user + " -password=" + password;
            }

            start.FileName = Directory.GetCurrentDirectory() + "\\MsSqlSpatial\\msscmd.exe";
            start.WorkingDirectory = Directory.GetCurrentDirectory() + "\\MsSqlSpatial\\";
            start.Arguments = arguments;

            try
            {
                using (Process proc = Process.Start(start))
                {
                    // Blocks the calling thread until the tool exits, with no timeout.
                    proc.WaitForExit();
                    proc.Dispose();
                }
            }
            catch (Exception ex)
            {
                oLog.Trace(string.Format("###ERROR MSSSpatialInsertion: {0}", ex.Message));
            }
        }
    }
}
