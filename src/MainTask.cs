/*
 * Builds an ordered list of SQL script actions from XML plan files and runs them one after another
 * against the databases configured in DbList. The constructor creates the log, loads the database
 * and version configuration and, when the first database asks for it, a locale-to-collation table.
 * PopulateListFromXml fills ActionList and calls itself, or its repeat helpers, for nested plans.
 * _bRootActionList and _iCountActionList are shared across those calls and decide whether a call
 * starts a fresh list or appends to the current one. StartThread then runs ExecuteActionList on a
 * worker thread, which reports progress to the form. CLog writes timestamped lines to a
 * size-limited file.
 */
using System;
using System.Configuration;

using System.IO;

using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Diagnostics;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;

namespace ElmeLia
{
	/// <summary>
	/// Holds the configuration, the action list and the worker thread for one builder session; the
	/// form passed in receives every progress callback made during execution.
	/// </summary>
	public class MainTask
    {
		/// <summary>
		/// These names are compared in lower case, and ElvoviaProduct is reset to the gartatro
		/// value when the name given to the constructor matches none of the first three.
		/// </summary>
		public static String STR_ELVOVIA_PRODUCT_FLASH = "flash";
		public static String STR_ELVOVIA_PRODUCT_GARTATRO = "gartatro";
		public static String STR_ELVOVIA_PRODUCT_OMNIA = "omnia";
		public static String STR_ELVOVIA_PRODUCT_STRATEGYMANAGER = "strategymanager";

		/// <summary>
		/// Receives the topbar, grid, path and termination callbacks that ExecuteActionList makes
		/// from the worker thread.
		/// </summary>
		private Form_Main _MainForm;
        private String _strElvoviaProduct;

        public CLog oLog;
		private String _LogFileName;

		public Int32 _iNumDb;
		public DBDataList DbList;
		public Thread ThreadActionListExecution;
		/// <summary>
		/// Prefix for every script and plan path built from a plan: each path is this value, a
		/// backslash, the plan's rootPath, a backslash and the file name from the XML.
		/// </summary>
		public String _strPathDbVersions;
        public List<Version> VersionList;
        public Version SelectedVersion;
		public String _strDbName;
		public String SelectedDbname;


		/// <summary>
		/// Set only for the flash product when the root plan's first fullStorage element has the
		/// exact text "true"; while it is set, nested plans skip script actions whose path contains
		/// MASTER_CMD.
		/// </summary>
		private bool _bFullStorage;
        /// <summary>
        /// True makes the next PopulateListFromXml call clear ActionList and reset the counter;
        /// false makes it append. Callers that recurse save the value, set false and restore it
        /// afterwards.
        /// </summary>
        private bool _bRootActionList;
		public List<ScriptElement> ActionList;
		/// <summary>
		/// Number of elements added since the last root parse; each new ScriptElement gets the
		/// current value as its position before it is incremented, so it stays equal to
		/// ActionList.Count.
		/// </summary>
		private Int32 _iCountActionList;

        /// <summary>
        /// Passed unchanged to every ScriptElement created by the parsing methods.
        /// </summary>
        private Int32 _iCmdLargeTimeoutSeconds;

		/// <summary>
		/// Moves from Configuration at construction to Running when execution starts, and then to
		/// Completed or, after a user abort, to Aborted.
		/// </summary>
		private enumBuildingProcessStatus _CurrentStatus;
		private LocaleToCollation _windowsLocaleToSQLDefaultCollation;

		public String ElvoviaProduct { get { return _strElvoviaProduct; } }

		public String LogFileName { get { return _LogFileName; } set { _LogFileName = value; } }

        public bool bRootActionList { get { return _bRootActionList; } set { _bRootActionList = value; } }

        public enumBuildingProcessStatus CurrentStatus { get { return _CurrentStatus; } set { _CurrentStatus = value; } }
		public LocaleToCollation WindowsLocaleToSQLDefaultCollation { get { return _windowsLocaleToSQLDefaultCollation; } }



		/// <summary>
		/// The order of steps matters: the log must exist before it is handed to DBData and
		/// ScriptElement, and LoadConfiguration must fill DbList before the collation block reads
		/// DbList[0].
		/// </summary>
		public MainTask(Form_Main oMainForm, String strElvoviaProduct, Int32 iCmdLargeTimeoutSeconds)
		{
			_MainForm = oMainForm;
			_strElvoviaProduct = strElvoviaProduct;
			_iCmdLargeTimeoutSeconds = iCmdLargeTimeoutSeconds;

			_bRootActionList = true;
            ActionList = null;
			_iNumDb = 0;
			DbList = new DBDataList();
			_strPathDbVersions = String.Empty;
			SelectedVersion = null;

			DateTime now = DateTime.Now;
			// One log file name per minute of start time, so two starts within the same minute
			// share a name.
			_LogFileName = String.Format("DbBuilder_{0:yyyyMMdd_HHmm}.log", now);
			// newFile is true, so an existing file with the same name is deleted and the log
			// starts empty; it restarts once the file grows past 10000000 bytes.
			this.oLog = new CLog(_LogFileName, 10000000, CLog.DEBUG_1_LOG_LEVEL, true);

			this.oLog.Trace("DbBuilder Started");

			// The product name is compared case-insensitively; strategymanager is not in this
			// check, so it is reset to gartatro like any unknown name.
			if ((_strElvoviaProduct.ToLower() != STR_ELVOVIA_PRODUCT_GARTATRO) &&
				(_strElvoviaProduct.ToLower() != STR_ELVOVIA_PRODUCT_FLASH) &&
				(_strElvoviaProduct.ToLower() != STR_ELVOVIA_PRODUCT_OMNIA))
			{
				this.oLog.Trace(String.Format("###ERROR: Elvovia Product unknown - name: {0} - reset to GARTATRO", _strElvoviaProduct));
				_strElvoviaProduct = STR_ELVOVIA_PRODUCT_GARTATRO;
			}



			// Static fields, so every DBData and ScriptElement instance writes to this session's
			// log.
			DBData.oLog = this.oLog;
			ScriptElement.oLog = this.oLog;
			VersionList = new List<Version>();
            ActionList = new List<ScriptElement>();
            // Created but not started; StartThread starts it.
            ThreadActionListExecution = new Thread(this.ExecuteActionList);

			_CurrentStatus = enumBuildingProcessStatus.Configuration;

			this.LoadConfiguration();
			this.LoadDb();

			//DB collation configured only for first db
			try
			{
				// _windowsLocaleToSQLDefaultCollation stays null when EnableCollation is false;
				// any exception here, from DbList[0] or from loading the file, leaves an empty
				// LocaleToCollation instead.
				if (DbList[0].EnableCollation)
				{
					_windowsLocaleToSQLDefaultCollation = LocaleToCollation.LoadFromFile("LocaleToCollation.xml");
					// Keeps only entries whose SqlCollation is non-empty and does not contain "Not
					// available".
					_windowsLocaleToSQLDefaultCollation.Items = _windowsLocaleToSQLDefaultCollation.Items.Where(ii => ii.SqlCollation != null && ii.SqlCollation != string.Empty && ii.SqlCollation.Contains("Not available") == false).ToList();
				}
			}
			catch (Exception e)
			{
				_windowsLocaleToSQLDefaultCollation = new LocaleToCollation();
				string strError = String.Format("###ERROR: Loading file LocaleToCollation.xml - Error Details: {0}", e.Message);
				this.oLog.Trace(strError);
			}
		}

		/// <summary>
		/// A Thread object can be started only once, so a new one is created only when the previous
		/// run has reached the Stopped state; in any other state the existing object is started.
		/// </summary>
		public void StartThread()
		{
			if(ThreadActionListExecution.ThreadState == System.Threading.ThreadState.Stopped)
			{
				ThreadActionListExecution = new Thread(this.ExecuteActionList);
			}
			ThreadActionListExecution.Start();
		}

		/// <summary>
		/// Appends the actions of a plan file and retargets each one to DbName. For example, with
		/// DbList[index].Db equal to "MAIN" and DbName "C1", the name "Update MAIN" becomes "Update
		/// C1", while "Create tables" becomes "Create tables (C1)".
		/// </summary>
		public void PopulateListFromXmlReplaceDatabaseTarget(String strSequencePlanFile, String DbName)
		{
			// Nothing is added when either argument is null or empty.
			if (DbName == null || DbName == string.Empty || strSequencePlanFile == null || strSequencePlanFile == string.Empty) return;

			// The counter before the parse marks where this plan's actions start; elements from i
			// = old count up to the new count are the ones just appended.
			int iCountActionList = _iCountActionList;
			bool bRootActionList = _bRootActionList;
			_bRootActionList = false;
			PopulateListFromXml(strSequencePlanFile);
			_bRootActionList = bRootActionList;
			for (int i = iCountActionList; i < _iCountActionList; i++)
			{
				ActionList[i].DbName = DbName;
				ActionList[i].IsRepeatAction = true;
				// DbIndex was checked against DbList.Count when the element was created, so this
				// lookup stays in range.
				var strDbIndex = DbList[ActionList[i].DbIndex].Db;
				if (ActionList[i].ActionName.Contains(strDbIndex))
				{
					ActionList[i].ActionName = ActionList[i].ActionName.Replace(strDbIndex, DbName);
				}
				else
				{
					ActionList[i].ActionName += String.Format(" ({0})", DbName);
				}
			}
		}

        /// <summary>
        /// Parses one plan file into ActionList. Errors inside a single action are caught per
        /// action, while an error outside them is logged and stops the rest of this file, keeping
        /// the actions already added.
        /// </summary>
        public void PopulateListFromXml(String strSequencePlanFile)
		{
			try
			{
                // Only a root call resets the list, the counter and the fullStorage flag, so
                // nested and repeated plans keep adding to the same list.
                if(_bRootActionList)
                {
                    ActionList.Clear();
                    _bFullStorage = false;

                    if (ElvoviaProduct.ToLower() == STR_ELVOVIA_PRODUCT_FLASH)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(strSequencePlanFile);
                        // The file is loaded here only to read the fullStorage flag; it is loaded
                        // again below for the actions.
                        XmlNodeList fullStorage_node = doc.GetElementsByTagName("fullStorage");
                        if (fullStorage_node.Count > 0)
                        {
                            String strFullStorage = fullStorage_node[0].InnerText;
                            if(strFullStorage == "true")
                            {
                                _bFullStorage = true;
                            }
                        }
                    }
                    _iCountActionList    = 0;
                }

				XmlDocument doc2 = new XmlDocument();
				doc2.Load(strSequencePlanFile);

				XmlNodeList rootPath_node = doc2.GetElementsByTagName("rootPath");
				// A plan without a rootPath element throws here, and the outer catch logs it with
				// no actions added from this file.
				String strRootPath = rootPath_node[0].InnerText;

				XmlNodeList action_nodes = doc2.GetElementsByTagName("action");
				// GetElementsByTagName searches all descendants, so action elements at any depth
				// are read, in document order.
				foreach (XmlNode node in action_nodes)
				{
					XmlElement actionElement = (XmlElement)node;
					// These two lookups sit outside the per-action try: a missing actionName or
					// scriptName throws to the outer catch and ends parsing of the rest of this
					// file.
					String strActionName    = actionElement.GetElementsByTagName("actionName")[0].InnerText;
					String strScriptName    = _strPathDbVersions + "\\" + strRootPath + "\\" + actionElement.GetElementsByTagName("scriptName")[0].InnerText;
					Int32  iDBIndex         = 0;

					// Only the text "question", in any letter case, sets this flag; any other
					// value or a missing element leaves it false.
					bool bActionIfFail = false;
					try
					{
						XmlNodeList action_if_fail = actionElement.GetElementsByTagName("actionIfFail");
						if (action_if_fail.Count > 0)
						{
							String strActionIfFail = action_if_fail[0].InnerText;
							if (strActionIfFail.ToLower() == "question")
							{
								bActionIfFail = true;
							}
						}
	                    
						// A missing actionType means "script"; the type text is compared
						// case-sensitively, and an unknown type adds nothing.
						String strActionType = "script";
						XmlNode actionTypeNode = actionElement.GetElementsByTagName("actionType")[0];
						if (actionTypeNode != null)
						{
							strActionType = actionTypeNode.InnerText;
						}
						if (strActionType == "script")
						{
							String strDBIndex = "0";
							// A missing actionDBIndex means index 0, and empty text also keeps 0;
							// non-numeric text makes Convert throw, which the per-action catch
							// handles.
							XmlNode dbIndexNode = actionElement.GetElementsByTagName("actionDBIndex")[0];
							if (dbIndexNode != null)
							{
								strDBIndex = dbIndexNode.InnerText;
							}						
	                    
							if (strDBIndex != String.Empty)
							{
								iDBIndex = Convert.ToInt32(strDBIndex);
							}

							if (strActionName != String.Empty && strScriptName != String.Empty)
							{
								if (iDBIndex < this.DbList.Count)
								{
									bool bSkipAction = false;
									// Only nested plans (root flag false) skip MASTER_CMD scripts,
									// and only when the root plan set fullStorage.
									if (_bFullStorage && !_bRootActionList && strScriptName.Contains("MASTER_CMD"))
                                    {
										bSkipAction = true;
                                    }
									if (bSkipAction == false)
									{
										// The element's position is the counter value before the
										// increment, so positions run 0, 1, 2 in the order actions
										// are added.
										ScriptElement oActionListElement = new ScriptElement(strActionName, iDBIndex, DbList[iDBIndex].Db, strScriptName, bActionIfFail, _iCmdLargeTimeoutSeconds, _iCountActionList, ElvoviaProduct);
										_iCountActionList++;
										this.ActionList.Add(oActionListElement);
									}
									else
									{
										oLog.Trace(string.Format("Skipped action: {0} DB: {1} Script: {2}", strActionName, DbList[iDBIndex].Db, strScriptName));
									}
								}
								else
								{
									String logMsg = String.Format("### ERROR [parsing xml actions file]: some action use wrong database index = {0} (databases configured: {1}) ", iDBIndex, this.DbList.Count);
									oLog.Trace(logMsg);
								}
							}
							else
							{
								String logMsg = "### ERROR [parsing xml actions file]: some field has not been filled";
								oLog.Trace(logMsg);
							}
						}
						else if (strActionType == "scriptSequence")
						{
							// The flag is switched off while the nested file is parsed, so that it
							// appends and the MASTER_CMD skip applies to it, and then switched back.
							bool bRootActionList = _bRootActionList;
							_bRootActionList = false;
							// The nested file's path is built with this file's rootPath, while the
							// actions inside it use the nested file's own rootPath.
							PopulateListFromXml(strScriptName);
							_bRootActionList = bRootActionList;
						}
						else if (strActionType == "scriptSequenceRepeat")
						{
							// The scriptName of this action is a query whose rows name the
							// databases, and actionRepeated is a plan appended once for each of
							// those names.
							PopulateListFromXmlSequenceRepeat(strRootPath, actionElement);
						}
						else if (strActionType == "scriptRepeat")
						{
							// Like the sequence case, but actionRepeated is one SQL script that
							// becomes one action for each database name.
							PopulateListFromXmlScriptRepeat(strRootPath, actionElement);
						}                    
					}
					catch (Exception)
					{
						// Either way the loop moves to the next action; the log line is written
						// only when more than one database is configured.
						if (DbList.Count > 1)
						{
							oLog.Trace(String.Format("### ERROR [parsing xml actions file]: some field has not been filled - check actionType/actionDBIndex"));
							continue;
						}
					}
				}
			}
			catch (Exception e)
			{
				String msg = string.Format("### ERROR [parsing xml actions file]: {0}", e.ToString());
				this.oLog.Trace(msg);
			}
		}

		/// <summary>
		/// Returns false only when reading the action's fields throws. Unlike the plain script
		/// case, actionDBIndex must be present here, because a missing element throws on InnerText.
		/// </summary>
		private bool PopulateListFromXmlSequenceRepeat(String rootPath, XmlElement actionElement)
		{
			bool bResult = true;

			try
			{
				Int32 iDBIndex = 0;
				XmlNodeList action_name = actionElement.GetElementsByTagName("actionName");
				String strActionName = action_name[0].InnerText;

				String strScriptName = _strPathDbVersions + "\\" + rootPath + "\\" + actionElement.GetElementsByTagName("scriptName")[0].InnerText;

				// The repeated plan path uses the enclosing plan's rootPath; the actions inside it
				// use the repeated plan's own rootPath.
				String strActionSequenceRepeat = _strPathDbVersions + "\\" + rootPath + "\\" + actionElement.GetElementsByTagName("actionRepeated")[0].InnerText;

				String strDBIndex = actionElement.GetElementsByTagName("actionDBIndex")[0].InnerText;
				if (strDBIndex != String.Empty)
				{
					iDBIndex = Convert.ToInt32(strDBIndex);
				}

				if (strActionName != String.Empty && strScriptName != String.Empty)
				{
					if (iDBIndex < DbList.Count)
					{
						List<String> dbNames;
						// dbNames is an empty list, not null, when the query file cannot be read
						// or the query fails, so the loop below simply does nothing.
						GetListOfDBs(iDBIndex, strScriptName, out dbNames);
						
						foreach (var name in dbNames)
						{
							// Each call appends a full copy of the repeated plan's actions
							// retargeted to one name, so three names give three copies in list
							// order.
							PopulateListFromXmlReplaceDatabaseTarget(strActionSequenceRepeat, name);
						}

						if (dbNames.Count <= 0)
						{
							oLog.Trace(string.Format("Action [scriptSequenceRepeat] not performed - DB list not available - Action: '{0}' ListOfDB: {1} ScriptRepeat: {2}", strActionName, strScriptName, strActionSequenceRepeat));
						}
					}
					else
					{
						String logMsg = String.Format("### ERROR [parsing xml actions file]: some action use wrong database index = {0} (databases configured: {1}) ", iDBIndex, this.DbList.Count);
						oLog.Trace(logMsg);
					}
				}
				else
				{
					String logMsg = "### ERROR [parsing xml actions file]: some field has not been filled";
					oLog.Trace(logMsg);
				}
			}
			catch (Exception e)
			{
				bResult = false;
				this.oLog.Trace(String.Format("### ERROR: parsing xml actions file - Error Details: {0}", e.Message));
			}

			return bResult;
		}

		/// <summary>
		/// Creates one ScriptElement per database name returned by the query in scriptName, all
		/// running the actionRepeated script with the same DbIndex.
		/// </summary>
		private bool PopulateListFromXmlScriptRepeat(String rootPath, XmlElement actionElement)
		{
			bool bResult = true;

			try
			{
				Int32 iDBIndex = 0;
				XmlNodeList action_name = actionElement.GetElementsByTagName("actionName");
				String strActionName = action_name[0].InnerText;

				String strScriptName = _strPathDbVersions + "\\" + rootPath + "\\" + actionElement.GetElementsByTagName("scriptName")[0].InnerText;

				// Unlike the sequence repeat, this path is used as the script of each element, not
				// parsed as a plan.
				String strActionScriptRepeat = _strPathDbVersions + "\\" + rootPath + "\\" + actionElement.GetElementsByTagName("actionRepeated")[0].InnerText;

				String strDBIndex = actionElement.GetElementsByTagName("actionDBIndex")[0].InnerText;
				if (strDBIndex != String.Empty)
				{
					iDBIndex = Convert.ToInt32(strDBIndex);
				}

				if (strActionName != String.Empty && strScriptName != String.Empty)
				{
					if (iDBIndex < DbList.Count)
					{
						var dbNames = new List<string>();
						GetListOfDBs(iDBIndex, strScriptName, out dbNames);
						var bActionIfFail = false;

						try
						{
							// Here a missing actionIfFail element throws on InnerText, and the
							// empty catch leaves the flag false.
							XmlNodeList action_if_fail = actionElement.GetElementsByTagName("actionIfFail");
                            String strActionIfFail = action_if_fail[0].InnerText;
							if (strActionIfFail.ToLower() == "question")
							{
								bActionIfFail = true;
							}
						}
						catch (Exception)
						{
						}

						foreach (var dbName in dbNames)
						{
							// For example, with actionName "Reindex $DBTMP$" and names A and B the
							// actions are "Reindex A" and "Reindex B"; "Reindex" without the token
							// gives "Reindex (A)" and "Reindex (B)".
							String actionName = strActionName;
							if (actionName.Contains("$DBTMP$"))
							{
								actionName = actionName.Replace("$DBTMP$", dbName);
							}
							else
							{
								actionName += String.Format(" ({0})", dbName);
							}


							ScriptElement oActionListElement = new ScriptElement(actionName, iDBIndex, dbName, strActionScriptRepeat, bActionIfFail,
							_iCmdLargeTimeoutSeconds, _iCountActionList, ElvoviaProduct);
							_iCountActionList++;
							this.ActionList.Add(oActionListElement);
							// The flag is set after Add, but the list holds the same object, so
							// the stored element carries it.
							oActionListElement.IsRepeatAction = true;
						}

						if (dbNames.Count <= 0)
						{
							oLog.Trace(string.Format("Action [scriptRepeat] not performed - DB list not available - Action: '{0}' ListOfDB: {1} ScriptRepeat: {2}", strActionName, strScriptName, strActionScriptRepeat));
						}
					}
					else
					{
						String logMsg = String.Format("### ERROR [parsing xml actions file]: some action use wrong database index = {0} (databases configured: {1}) ", iDBIndex, this.DbList.Count);
						oLog.Trace(logMsg);
					}
				}
				else
				{
					String logMsg = "### ERROR [parsing xml actions file]: some field has not been filled";
					oLog.Trace(logMsg);
				}
			}
			catch (Exception e)
			{
				bResult = false;
				this.oLog.Trace(String.Format("### ERROR: parsing xml actions file - Error Details: {0}", e.Message));
			}

			return bResult;
		}

		/// <summary>
		/// Returns the names of all databases on the server except master, tempdb, model and msdb,
		/// taken from the first column of sys.databases. On failure it logs, sets dbNames to null
		/// and returns false.
		/// </summary>
		public Boolean GetListOfDBsSql(out List<String> dbNames, String strDBServer, String strDBName, String strDBUser, String strDBPwd)
		{
			Boolean bReturn = true;

			// reader[0] below reads the first column of sys.databases, which is the name column.
			String strSelectList = @"SELECT * FROM sys.databases where name != 'master' and name != 'tempdb' and name != 'model' and name != 'msdb';";
			String strConnectionString = String.Format("Data Source = {0}; Initial Catalog = {1}; User Id = {2}; Password = {3}", strDBServer, strDBName, strDBUser, strDBPwd);
			// Same string with the password masked, used only for logging.
			String strLogConnectionString = String.Format("Data Source = {0}; Initial Catalog = {1}; User Id = {2}; Password = {3}", strDBServer, strDBName, strDBUser, "****");
			using (SqlConnection conn = new SqlConnection(strConnectionString))
			{
				try
				{
					dbNames = new List<String>();

					conn.Open();
					SqlCommand command = new SqlCommand {
						Connection = conn,
						CommandText = strSelectList,
					};

					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							dbNames.Add(reader[0].ToString());
						}
					}
					conn.Close();
				}
				catch (Exception e)
				{
					this.oLog.Trace(String.Format("#WARNING: DB '{0}' - Connection String: {1} - Error Details: {2}", DbList[0].Db, strLogConnectionString, e.Message));
					bReturn = false;
					dbNames = null;
				}

				// Runs after a failure too; Dispose at the end of the using block closes the
				// connection as well.
				if (conn != null && conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}

			return bReturn;
		}

		/// <summary>
		/// Reads a query script, runs it on database iDbIndex with a 60-second timeout and collects
		/// the trimmed string values of the first column. Non-string values are skipped, and the
		/// return is false only when an exception reaches this method.
		/// </summary>
		private Boolean GetListOfDBs(Int32 iDbIndex, String strScriptFile, out List<String> dbNames)
		{
			Boolean bReturn = true;

			dbNames = new List<String>();

			try
			{
				// The file is read as ASCII, so any non-ASCII byte in the script does not come
				// through unchanged.
				StreamReader stream = new StreamReader(strScriptFile, System.Text.Encoding.ASCII);
				var script = stream.ReadToEnd();
				stream.Close();

				string oMultilineCommentExpression = @"/\*(.*?)\*/";
				string oSingleLineCommentExpression = @"//(.*?)\r?\n";
				string oStringExpression = @"""((\\[^\n]|[^""\n])*)""";
				string oVerbatimStringExpression = @"@(""[^""]*"")+";
				string oCleanedScript = script;
				string oPattern = oMultilineCommentExpression + "|" + oSingleLineCommentExpression + "|" + oStringExpression + "|" + oVerbatimStringExpression;

				oCleanedScript = Regex.Replace(oCleanedScript,
							  oPattern,
							  (me) => {
								  if (me.Value.StartsWith("/*"))
								  {
									  return string.Empty;
								  }
								  else
								  {
									  return me.Value;
								  }
							  },
							  RegexOptions.Singleline);

				List<object> resultList;
				// That method catches its own SQL errors and returns false, which is logged below;
				// an out-of-range index throws instead and is caught here.
				bool ret = SelectDatabaseExecuteReader(iDbIndex, oCleanedScript, 60, out resultList);

				if (ret == true)
				{
					if(resultList != null)
					{
						foreach (var oResult in resultList)
						{
							// NULL values come back as DBNull and numbers as their own types, so
							// only string cells become names.
							if (oResult is string)
							{
								dbNames.Add(((string)oResult).Trim());
							}
						}
					}
				}
				else
				{
					this.oLog.Trace(String.Format("#WARNING: DB '{0}' - Command failed: {1}", DbList[iDbIndex].Db, oCleanedScript));
				}
			}
			catch (Exception)
			{
				bReturn = false;
			}

			return bReturn;
		}

		/// <summary>
		/// Opens a connection to DbList[iDbIndex] and adds the first column of each row of the
		/// first result set to resultList. Rows read before a failure stay in the list, and any
		/// exception is logged with the password masked and returns false.
		/// </summary>
		public Boolean SelectDatabaseExecuteReader(Int32 iDbIndex, String sqlCommand, Int32 iCmdTimeout, out List<object> resultList)
		{
			bool bReturn = true;

			resultList = new List<object>();
			String strConnectionString = String.Format("Data Source = {0}; Initial Catalog = {1}; User Id = {2}; Password = {3}", DbList[iDbIndex].Server, DbList[iDbIndex].Db, DbList[iDbIndex].User, DbList[iDbIndex].Password);
			String strLogConnectionString = String.Format("Data Source = {0}; Initial Catalog = {1}; User Id = {2}; Password = {3}", DbList[iDbIndex].Server, DbList[iDbIndex].Db, DbList[iDbIndex].User, "****");
			using (SqlConnection conn = new SqlConnection(strConnectionString))
			{
				try
				{
					conn.Open();
					SqlCommand command = new SqlCommand();
					command.Connection = conn;
					command.CommandText = sqlCommand;
					// A timeout of zero or less keeps SqlCommand's default timeout.
					if(iCmdTimeout > 0)
					{
						command.CommandTimeout = iCmdTimeout;
					}

					// Only the first result set is read, because NextResult is never called.
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							resultList.Add(reader[0]);
						}
					}
					conn.Close();
				}
				catch (Exception e)
				{
					this.oLog.Trace(String.Format("#WARNING: DB '{0}' - Connection String: {1} - Error Details: {2}", DbList[iDbIndex].Db, strLogConnectionString, e.Message));
					bReturn = false;
				}

				if (conn != null && conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}

			return bReturn;
		}

		/// <summary>
		/// Runs on the worker thread and executes the actions in list order. ActionList must not
		/// change while this runs, since a foreach over a List throws when the list is modified.
		/// </summary>
		private void ExecuteActionList()
		{
			Boolean bSuccess = true;
			_CurrentStatus = enumBuildingProcessStatus.Running;
			int iErrNumber = 0;
			_MainForm.UpdateTopbar(iErrNumber);

			this.oLog.Trace("ExecuteActionList start");

            // Actions that fail are counted, and execution moves on to the next action; only a
            // user abort stops the loop early.
            foreach (ScriptElement actionElement in this.ActionList)
			{
			    if (actionElement != null)
			    {
			        //Aggiornamento pannello prima dell'esecuzione
			        this.oLog.Trace(String.Format("Execution of SQL Script [{0}] started - {1}", actionElement.ActionName, actionElement.ScriptName));
                    bool bAbortClicked = false;
                    // The element is shown as Running before execution so the grid reflects the
                    // action in progress.
                    actionElement.enStatus = ScriptElement.enumScriptElementStatus.Running;
					actionElement.ResultMessage = "Work in progress...";
			        _MainForm.UpdateDataGridActions(actionElement);

                    //Esecuzione delle operazioni
			        if (actionElement.DbIndex < this.DbList.Count)
			        {
			            DBData oDb = DbList[actionElement.DbIndex];

			            String strDbPath = oDb.Path;
			            String strDbPathLog = oDb.PathLog;
			            String strDbPathBkp = oDb.PathBkp;
                        // The three paths are passed by ref; when the script changes them, the new
                        // values are saved into the shared DBData below and shown on the form, so
                        // later actions on the same database use them.
                        Boolean bOpRes = actionElement.ExecuteSqlScript(oDb.Db, oDb.Server, oDb.User, oDb.Password, oDb.Collation, actionElement, 
							ref strDbPath, ref strDbPathLog, ref strDbPathBkp, ref bAbortClicked);
			            if (strDbPath != oDb.Path)
			            {
			                String strWarningMsg = String.Format("#WARNING: DB Path changed from: {0} to: {1}", oDb.Path, strDbPath);
			                this.oLog.Trace(strWarningMsg);
			                oDb.Path = strDbPath;
			                _MainForm.UpdateDbPath(strDbPath);
			            }

			            if (strDbPathLog != oDb.PathLog)
			            {
			                String strWarningMsg = String.Format("#WARNING: DB Transaction log path changed from: {0} to: {1}", oDb.PathLog, strDbPathLog);
			                this.oLog.Trace(strWarningMsg);
			                oDb.PathLog = strDbPathLog;
			                _MainForm.UpdateDbPathLog(strDbPathLog);
			            }

			            if (strDbPathBkp != oDb.PathBkp)
			            {
			                String strWarningMsg = String.Format("#WARNING: DB Path Backup changed from: {0} to: {1}", oDb.PathBkp, strDbPathBkp);
			                this.oLog.Trace(strWarningMsg);
			                oDb.PathBkp = strDbPathBkp;
			                _MainForm.UpdateDbPathBkp(strDbPathBkp);
			            }

			            // On abort the loop stops at once, and the remaining actions are not
			            // executed.
			            if(bAbortClicked == true)
			            {
			                this.oLog.Trace(String.Format("### Script execution aborted by user!"));
			                _CurrentStatus = enumBuildingProcessStatus.Aborted;
			                bSuccess = false;
			                _MainForm.UpdateDataGridActions(actionElement);
			                break;
			            }

			            // A false result only increases the error count; it does not stop the run
			            // or change bSuccess.
			            if (!bOpRes)
			            {
			                iErrNumber++;
			            }

				        this.oLog.Trace(String.Format("Execution of SQL Script [{0}] completed ({1})", actionElement.ActionName, actionElement.enStatus.ToString()));
									
					    _MainForm.UpdateTopbar(iErrNumber);						

			            _MainForm.UpdateDataGridActions(actionElement);

			            _MainForm.UpdateProgressBar();
			        }
			        else
			        {
			            // An element whose DbIndex is outside DbList is counted as an error
			            // without being executed.
			            this.oLog.Trace(String.Format("###ERROR: DbIndex error - Index:{0} ListCount:{1}", actionElement.DbIndex, this.DbList.Count));
			            iErrNumber++;
			            _MainForm.UpdateTopbar(iErrNumber);
			            _MainForm.UpdateDataGridActions(actionElement);
			            _MainForm.UpdateProgressBar();
			        }
			    }
			}

            // An aborted run keeps its Aborted status.
            if (bSuccess) _CurrentStatus = enumBuildingProcessStatus.Completed;
			// bSuccess is false only after a user abort, so a run with failed scripts still
			// reports success and ends as Completed.
			_MainForm.ThreadTerminated(bSuccess);

			_MainForm.UpdateTopbar(iErrNumber);
			this.oLog.Trace("ExecuteActionList end");
		}

        /// <summary>
        /// Fills DbList and VersionList; it returns false when versionConfig.xml is missing or
        /// cannot be parsed. Calling it again replaces VersionList, because the list is cleared
        /// first.
        /// </summary>
        public bool LoadConfiguration()
        {
            Boolean bReturn = true;

            _iNumDb = DbList.LoadConfiguration();
            // pathDbVersions must be present: Path.Combine throws on null, and that call is
            // outside the try.
            _strPathDbVersions = ConfigurationManager.AppSettings["pathDbVersions"];

            String strVersionConfigFile = Path.Combine(_strPathDbVersions, "versionConfig.xml");

            VersionList.Clear();

            if (File.Exists(strVersionConfigFile))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(strVersionConfigFile);

                    XmlNodeList xml_vers_node = doc.GetElementsByTagName("version");
                    foreach (XmlNode node in xml_vers_node)
                    {
                        XmlElement versionElement = (XmlElement)node;
						String versionNumber    = versionElement.GetElementsByTagName("versionNumber")[0].InnerText;
						String versionConfigFile = versionElement.GetElementsByTagName("versionConfigFile")[0].InnerText;
						// For example, a versionConfigFile of "$APPNAME$_v2.xml" in a process
						// named DbBuilder becomes "DbBuilder_v2.xml".
						String processName = Process.GetCurrentProcess().ProcessName; //Sostituzione del nome dell'applicazione con il nome del processo corrente
						versionConfigFile = versionConfigFile.Replace("$APPNAME$", processName);

						// Entries with an empty number or file are skipped with a log line, while
						// a missing element throws and stops the loop, keeping the versions
						// already added.
						if (versionNumber != "" && versionConfigFile != "")
                        {
                            Version oVersion = new Version();
							oVersion.VersionName = versionNumber;
							oVersion.VersionFile = Path.Combine(_strPathDbVersions, versionConfigFile);
                            VersionList.Add(oVersion);
                        }
                        else
                        {
                            this.oLog.Trace("Problem in parsing the xml file!");
                        }
                    }
                }
                catch (Exception e)
                {
                    this.oLog.Trace(String.Format("###ERROR: Problem in parsing the xml file: {0}", e.Message));
                    bReturn = false;
                }
            }
            else
            {
                this.oLog.Trace(String.Format("###ERROR: xml file: {0} not found", strVersionConfigFile));
                bReturn = false;
            }

            return bReturn;
        }

        /// <summary>
        /// Only reads the "db" app setting into _strDbName and always returns true.
        /// </summary>
        public bool LoadDb()
        {
            Boolean bReturn = true;

            _strDbName = ConfigurationManager.AppSettings["db"];

            return bReturn;
        }

        /// <summary>
        /// Adds the files of every subfolder, depth first, but not the files directly in the
        /// starting folder. An exception at one level ends the rest of that level's loop and is
        /// ignored, so the list may be partial.
        /// </summary>
        private void DirSearch(string sDirRootScripts, List<String> lstFilesFound)
        {
            try
            {
                foreach (string d in Directory.GetDirectories(sDirRootScripts))
                {
                    foreach (string file in Directory.GetFiles(d))
                    {
                        lstFilesFound.Add(file);
                    }
                    DirSearch(d, lstFilesFound);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes a plan with one script action for every .sql file found in the subfolders of the
        /// root. The actionDBIndex of each file is the position of its top-level folder in the
        /// directory listing, so the folder order decides which configured database each script
        /// targets. The plan's rootPath is the root's own name, so the root belongs in the versions
        /// folder.
        /// </summary>
        public bool CreateStoryboardFromDirectory(String strDirRootScripts, String strFileOutput)
        {
            Boolean bReturn = true;

            //Estrazione directory dello scenario
            List<String> lstDirScripts = Directory.GetDirectories(strDirRootScripts).ToList();

            // Fills the list with every file below the top-level folders.
            List<String> lstPathFilesFound = new List<String>();
            DirSearch(strDirRootScripts, lstPathFilesFound);

            List<String> lstLocalPathFilesFound = new List<String>();
            // This prefix is removed from full paths to make them relative to the root.
            String strCompleteLocalPath = strDirRootScripts + Path.DirectorySeparatorChar;
            foreach (String strPathFileFound in lstPathFilesFound)
            {
                if (File.Exists(strPathFileFound))
                {
                    // The extension comparison is case-sensitive, so only files ending in
                    // lower-case ".sql" become actions.
                    if (Path.GetExtension(strPathFileFound) == ".sql")
                    {
                        // Paths are made relative to the root by removing the root and its separator, so
                        // the first path segment is the top-level folder used as the dictionary
                        // key.
                        String strLocalPathFile = strPathFileFound.Replace(strCompleteLocalPath, "");
                        lstLocalPathFilesFound.Add(strLocalPathFile);
                    }
                }
            }

            // i first numbers the top-level folders and is then reused for the index looked up for
            // each file.
            Int32 i = 0;
            Dictionary<String, Int32> dictDirDbIndex = new Dictionary<string, int>();
            foreach (String strDirScript in lstDirScripts)
            {
                String strLocalDirName = strDirScript.Replace(strCompleteLocalPath, "");
                // For example, top-level folders A and B listed in that order map to database
                // indexes 0 and 1.
                dictDirDbIndex.Add(strLocalDirName, i);
                i++;
            }

            // An existing output file is overwritten.
            using (StreamWriter outfile = new StreamWriter(strFileOutput))
            {
                outfile.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine);
                outfile.Write("<actions>" + Environment.NewLine);
                // Escaping the names keeps characters such as & and < from breaking the XML.
                outfile.Write(String.Format("  <rootPath>{0}</rootPath>", SecurityElement.Escape(Path.GetFileName(strDirRootScripts))) + Environment.NewLine);

                foreach (String strLocalPathFile in lstLocalPathFilesFound)
                {
                    // A relative path such as "A\01_create.sql" gives the key "A"; that key's
                    // index becomes actionDBIndex, and the relative path becomes both actionName
                    // and scriptName.
                    Int32 iSepIndex = strLocalPathFile.IndexOf(Path.DirectorySeparatorChar);
                    if (iSepIndex > 0)
                    {
                        String strLocalPath = strLocalPathFile.Substring(0, iSepIndex);
                        i = dictDirDbIndex[strLocalPath];

                        String strActionDescription = strLocalPathFile;

                        StringBuilder oSb = new StringBuilder();
                        oSb.Append("  <action>" + Environment.NewLine);
                        oSb.Append("    <actionType>script</actionType>" + Environment.NewLine);
                        oSb.Append(String.Format("    <actionDBIndex>{0}</actionDBIndex>", i) + Environment.NewLine);
                        oSb.Append(String.Format("    <actionName>{0}</actionName>", SecurityElement.Escape(strActionDescription)) + Environment.NewLine);
                        oSb.Append(String.Format("    <scriptName>{0}</scriptName>", SecurityElement.Escape(strLocalPathFile)) + Environment.NewLine);
                        oSb.Append("  </action>" + Environment.NewLine);
 
                        outfile.Write(oSb.ToString());
                    }
                }

                outfile.Write("</actions>" + Environment.NewLine);
            }


            // Always true; exceptions from the directory listing or from writing the file
            // propagate to the caller.
            return bReturn;
        }

		/// <summary>
		/// Updates the first database entry in memory and, when the executable's .config file
		/// exists, writes the four values into its appSettings.
		/// </summary>
		public void SetDbAndWriteConfigXml(String strServer, String strDbName, String strUser, String strPassword)
		{
			DbList[0].Server	 = strServer;
			DbList[0].Db		 = strDbName;
            DbList[0].User		 = strUser;
            DbList[0].Password	 = strPassword;

			// The config file is looked up next to the executing assembly, using the assembly's
			// file name with ".config" appended.
			String strExeConfigFile = Assembly.GetExecutingAssembly().Location + ".config";
			if (File.Exists(strExeConfigFile))
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(strExeConfigFile);

					// A missing key makes SelectSingleNode return null and the next line throw;
					// the catch logs it, and because Save is last, nothing is written to the file.
					XmlElement server = doc.SelectSingleNode("configuration/appSettings/add[@key ='server']") as XmlElement;
					server.SetAttribute("value", strServer);

					XmlElement db = doc.SelectSingleNode("configuration/appSettings/add[@key ='db']") as XmlElement;
					db.SetAttribute("value", strDbName);

					XmlElement user = doc.SelectSingleNode("configuration/appSettings/add[@key ='user']") as XmlElement;
					user.SetAttribute("value", strUser);

					XmlElement password = doc.SelectSingleNode("configuration/appSettings/add[@key ='password']") as XmlElement;
					password.SetAttribute("value", strPassword);

					// Saving happens only after all four keys are set, so the file is either fully
					// updated or left as it was.
					doc.Save(strExeConfigFile);
				}
				catch (Exception e)
				{
					this.oLog.Trace(String.Format("###ERROR: Update the xml file - Error Details: {0}", e.Message));
				}
			}
		}
		
    }

    /// <summary>
    /// Writes log lines to a single file, opening and closing it on each call, and drops lines
    /// whose level is higher than the configured level.
    /// </summary>
    public class CLog
    {
        /// <summary>
        /// Lower numbers mark more important messages: a line is written when its level is not
        /// greater than m_iLogLevel, so level 0 passes at any non-negative setting.
        /// </summary>
        public const int DEFAULT_LOG_LEVEL = 0;
        public const int LIV1_LOG_LEVEL = 1;
        public const int DEBUG_LOG_LEVEL = 2;
        public const int DEBUG_1_LOG_LEVEL = 3;

        private string m_strFileForTrace;
        private int m_iLogMaxDim;
        private int m_iLogLevel;

        /// <summary>
        /// A relative file name is resolved against the current directory. With newFile set, an
        /// existing file is deleted so the log starts empty.
        /// </summary>
        public CLog(string strFileForTrace, int iLogMaxDim, int iLogLevel, bool newFile = false)
        {
            m_strFileForTrace = strFileForTrace;
            m_iLogMaxDim = iLogMaxDim;
            m_iLogLevel = iLogLevel;

            if(newFile)
            {
                FileInfo fi = new FileInfo(m_strFileForTrace);
                if(fi.Exists == true)
                {
                    fi.Delete();
                }
            }
        }

        public void SetLogLevel(int iLogLevel)
        {
            m_iLogLevel = iLogLevel;
        }

        public void Trace(int iLogLevel, string strLog)
        {
            Trace(iLogLevel, strLog, true);
        }

        public void Trace(string strLog)
        {
            Trace(DEFAULT_LOG_LEVEL, strLog, true);
        }


        public void Trace(string strLog, bool bTime)
        {
            Trace(DEFAULT_LOG_LEVEL, strLog, bTime);
        }


        /// <summary>
        /// With bTime set, the line is prefixed with the current time in "dd/MM/yyyy HH:mm:ss "
        /// format.
        /// </summary>
        public void Trace(int iLogLevel, string strLog, bool bTime)
        {
            // For example, at a configured level of 1, lines at level 2 or 3 are dropped.
            if(iLogLevel > m_iLogLevel)
                return;

            string strTracciato = strLog;
            if (bTime)
            {
                strTracciato = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss ") + strLog;
            }

            try
            {
                FileInfo fi = new FileInfo(m_strFileForTrace);
                if (fi.Exists == true)
                {
                    // A size of zero or less turns the limit off. Otherwise, once the file is
                    // longer than the limit, the next line replaces the whole file and becomes its
                    // only content.
                    if ((m_iLogMaxDim > 0) && (fi.Length > m_iLogMaxDim))  //dimensione massima raggiunta
                    {
                        //crea un nuovo log cancellando il vecchio
                        StreamWriter oFile = new StreamWriter(m_strFileForTrace, false);
                        oFile.WriteLine(strTracciato);
                        oFile.Close();
                        
                    }
                    else
                    {
                        StreamWriter oFile = new StreamWriter(m_strFileForTrace, true);
                        oFile.WriteLine(strTracciato);
                        oFile.Close();
                    }

                }
                else
                {
                    // With no file yet, a new one is created holding this line.
                    StreamWriter oFile = new StreamWriter(m_strFileForTrace, false);
                    oFile.WriteLine(strTracciato);
                    oFile.Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
