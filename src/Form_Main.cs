/*
 * Drives a database setup run from a two-tab window: the first tab edits connection,
 * locale/collation and file-path settings held in MainTask.DbList, and the second lists the
 * actions of the chosen version and starts them. Form_Main_Load reads the product and timeout from
 * app settings, creates MainTask with this form, fills the fields, the version list and the locale
 * list, and only then sets _bInitExecuted. Most edit handlers write straight into DbList entries,
 * and the paths, locale and collation are copied to every entry. Once Launch has validated and
 * reached every database, MainTask runs the actions on its own thread. The public Update and
 * ThreadTerminated methods move its reports onto the UI thread through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Configuration;
using ElmeLia.Properties;

namespace ElmeLia
{
    public partial class Form_Main : Form
    {
        #region Private properties

        /// <summary>
        /// Each delegate matches one private Set method, so a worker thread can pass it to
        /// BeginInvoke and have the control change run on the UI thread.
        /// </summary>
        public delegate void UpdateTopbarInvoker(int errors);
        public delegate void UpdateDataGridActionsInvoker(ScriptElement elem);
        public delegate void UpdateProgressBarInvoker();
        public delegate void UpdateDbPathInvoker(string strDbPath);
        public delegate void UpdateDbPathLogInvoker(string strDbPathLog);
        public delegate void UpdateDbPathBkpInvoker(string strDbPathBkp);
        public delegate void ThreadTerminatedInvoker(bool threadTerminatedValue);

        /// <summary>
        /// Built in Form_Main_Load; every event handler below dereferences it, so they rely on Load
        /// having run first.
        /// </summary>
        private MainTask _Task;
        /// <summary>
        /// Index of the DbList entry whose server, name, user, password and paths the text boxes
        /// show and edit; nothing in this class moves it from 0.
        /// </summary>
        private int iDbIndexSel = 0;
        /// <summary>
        /// Stays false until the end of Form_Main_Load, so cbLocale_SelectedIndexChanged ignores
        /// the selection changes caused by binding and preselecting the locale list, and does not
        /// overwrite every database's locale or save the configuration during startup.
        /// </summary>
        private bool _bInitExecuted;

        /// <summary>
        /// Elvovia product string
        /// </summary>
        private string _strElvoviaProduct;

        /// <summary>
        /// Maximum allowed execution time of large Database Actions expressed in seconds.
        /// </summary>
        private int _iCmdLargeTimeoutSeconds;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Form_Main()
        {
            _bInitExecuted = false;
            InitializeComponent();
        }

        #endregion

        #region Private methods


        /// <summary>
        /// Order matters here: settings first, then MainTask, then fields, versions and locales,
        /// with _bInitExecuted set last.
        /// </summary>
        private void Form_Main_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing or empty "product" setting, or any error reading it, falls back to
                // "gartatro".
                _strElvoviaProduct = ConfigurationManager.AppSettings["product"];
                if( _strElvoviaProduct == null || _strElvoviaProduct == string.Empty )
                {
                    _strElvoviaProduct = MainTask.STR_ELVOVIA_PRODUCT_GARTATRO;
                }
            }
            catch (Exception)
            {
                _strElvoviaProduct = MainTask.STR_ELVOVIA_PRODUCT_GARTATRO;
            }

            // Convert.ToInt32 turns a missing key (null) into 0, so an absent setting and "0" both
            // give 300 seconds. "3600" is clamped to 1800, and text that is not a number throws
            // FormatException and lands on 1800 through the catch.
            try
            {
                _iCmdLargeTimeoutSeconds = Convert.ToInt32( ConfigurationManager.AppSettings["cmdLargeTimeoutSeconds"] );
                if (_iCmdLargeTimeoutSeconds == 0)
                {
                    _iCmdLargeTimeoutSeconds = 300;
                }

                // if the timeout is set to a higher value than 30 minutes, 
                // let's reset it to 30 minutes.
                if (_iCmdLargeTimeoutSeconds > 1800 )
                {
                    _iCmdLargeTimeoutSeconds = 1800;
                }
            }
            catch (Exception)
            {
                _iCmdLargeTimeoutSeconds = 1800;
            }

            // MainTask receives this form along with the product and the clamped timeout; DbList,
            // VersionList, ActionList, the log and the action thread used below all come from it.
            _Task = new MainTask(this, _strElvoviaProduct, _iCmdLargeTimeoutSeconds);

            // with more than one db the db name selection is not available

            if (_Task._iNumDb > 1 && _Task.DbList.Count > 1)
            {
                // Both counts must exceed one for this branch. The name label, name box and Browse
                // button are then hidden, since typing a name only changes the entry at
                // iDbIndexSel. Otherwise Browse is shown, because the designer leaves it hidden.
                lblDBName.Hide();
                tbDBName.Hide();// Hide "DB Name" textbox
                btnBrowseUndo.Hide();// Hide "Browse..." button
            }
            else
            {
                btnBrowseUndo.Visible = true;
            }

            // Filling the text boxes fires their TextChanged handlers whenever the value is not
            // empty. The path handlers copy this entry's data, log and backup paths into every
            // entry, and the password handler gives this entry's password to every entry with the
            // same user.
            InitDbConnections();
            // Selecting the last version in InitVersions fires cbVersion_SelectedIndexChanged,
            // which loads that version's actions into the grid.
            InitVersions();

            // Locale support is decided by the first entry alone, so DbList must hold at least one
            // entry by this point.
            if( !_Task.DbList[0].EnableCollation )
            {
                labelLocaleCollation.Visible = false;
                cbLocale.Visible = false;
            }
            else
            {
                PopulateLocaleAndCollations();
            }

            _bInitExecuted = true;
        }

        /// <summary>
        /// Initializes the database connections
        /// </summary>
        private void InitDbConnections()
        {
            // An index past the end of DbList, as with an empty list, leaves every field blank.
            if (iDbIndexSel < _Task.DbList.Count)
            {
                tbDBServer.Text = _Task.DbList[iDbIndexSel].Server;
                tbDBName.Text = _Task.DbList[iDbIndexSel].Db;

                tbDBUser.Text = _Task.DbList[iDbIndexSel].User;
                tbDBPwd.Text = _Task.DbList[iDbIndexSel].Password;

                tbPath.Text = _Task.DbList[iDbIndexSel].Path;

                tbPathLog.Text = _Task.DbList[iDbIndexSel].PathLog;
                tbPathBkp.Text = _Task.DbList[iDbIndexSel].PathBkp;
            }
        }

        /// <summary>
        /// Initializes the Versions
        /// </summary>
        private void InitVersions()
        {
            // Combo positions follow VersionList order, which cbVersion_SelectedIndexChanged
            // relies on to map SelectedIndex back to a version. With an empty list the default
            // index below is -1 and nothing is selected.
            for (int ii = 0; ii < _Task.VersionList.Count; ii++)
            {
                cbVersion.Items.Add(_Task.VersionList[ii].VersionName);
            }

            // set as default version index, the last element of the version list
            cbVersion.SelectedIndex = _Task.VersionList.Count - 1;
        }

        /// <summary>
        /// Abort the GartatroBuilder execution
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {

            // A running action thread is stopped with Thread.Abort, which raises
            // ThreadAbortException inside it. Only then is the configuration optionally saved and
            // the form closed.
            if ((_Task.ThreadActionListExecution != null))
            {
                if (_Task.ThreadActionListExecution.IsAlive)
                {
                    _Task.ThreadActionListExecution.Abort();
                }
            }
            
            if( cbSaveConfiguration.Checked ) {
                _Task.DbList.SaveConfiguration();
            }

            this.Close();
        }

        /// <summary>
        /// Initializes the DB
        /// </summary>
        private void InitDb()
        {
            for (int ii = 0; ii < _Task.DbList.Count; ii++)
            {
                cboxDb.Items.Add(_Task.DbList[ii]);
            }

            // set as default index, the last element of the db list
            cboxDb.SelectedIndex = _Task.DbList.Count - 1;
        }

        /// <summary>
        /// Populates the table of actions
        /// </summary>
        private void PopulateActionsList()
        {
            // this clear is for a new selection of a version
            dgwActionListTable.Rows.Clear();

            // The Rows.Clear above keeps a second version selection from appending to the first;
            // the grid starts hidden in the designer.
            dgwActionListTable.Show();

            // Rows are added in ActionList order with a stopped icon and an empty status. The
            // tooltip line then looks up the row by Elem.iRow, so each element's iRow must equal
            // its position in ActionList; UpdateDataGridActionsSet relies on the same index later.
            foreach (ScriptElement Elem in _Task.ActionList)
            {
                string ScriptActionName = Elem.ActionName;
                string ScriptStatus = "";

                Bitmap LocalIcon;
                LocalIcon = Resources.StoppedIcon.ToBitmap();

                object[] NewRow = new object[] { LocalIcon, ScriptActionName, ScriptStatus };

                if (NewRow != null)
                {
                    dgwActionListTable.Rows.Add(NewRow);
                    dgwActionListTable.Rows[Elem.iRow].Cells[1].ToolTipText = Elem.ScriptName;
                }
            }
        }


        /// <summary>
        /// Builds the locale/collation choices from _Task.WindowsLocaleToSQLDefaultCollation and
        /// preselects the pair stored on the first DbList entry.
        /// </summary>
        private void PopulateLocaleAndCollations()
        {
            // A null or empty mapping hides the controls and leaves cbLocale unbound, which the
            // Undo branch of btnBrowseUndo_Click checks through cbLocale.DataSource.
            if ( _Task.WindowsLocaleToSQLDefaultCollation == null || _Task.WindowsLocaleToSQLDefaultCollation.Items == null || _Task.WindowsLocaleToSQLDefaultCollation.Items.Count <= 0 )
            {
                cbLocale.Visible = false;
                labelLocaleCollation.Visible = false;
            }
            else
            {
                List<LocaleAndCollationInfo> LocaleAndCollationInfoList = new List<LocaleAndCollationInfo>();

                // Entry 0 is always the server default pair, and it is the fallback whenever the
                // saved pair cannot be matched.
                LocaleAndCollationInfo DefaultLocaleAndCollationInfo = new LocaleAndCollationInfo();
                DefaultLocaleAndCollationInfo.WindowsLocale = "SQL SERVER DATABASE DEFAULT";
                DefaultLocaleAndCollationInfo.SqlCollation = "database_default";
                DefaultLocaleAndCollationInfo.LocaleAndCollation =
                    string.Format( "{0} - {1}", DefaultLocaleAndCollationInfo.WindowsLocale, DefaultLocaleAndCollationInfo.SqlCollation );
                LocaleAndCollationInfoList.Add( DefaultLocaleAndCollationInfo );

                foreach( LocaleToCollationItem item in _Task.WindowsLocaleToSQLDefaultCollation.Items )
                {
                    // Null items in the mapping are skipped.
                    if( item != null )
                    {
                        LocaleAndCollationInfo lci = new LocaleAndCollationInfo();
                        lci.WindowsLocale = item.WindowsLocale;
                        lci.SqlCollation = item.SqlCollation;

                        lci.LocaleAndCollation = string.Format( "{0} - {1}", item.WindowsLocale, item.SqlCollation );

                        LocaleAndCollationInfoList.Add(lci);
                    }
                }

                // Any SelectedIndexChanged raised by binding returns at once because
                // _bInitExecuted is still false. ValueMember exposes the Windows locale, while the
                // combined text is what the user sees.
                cbLocale.DataSource = LocaleAndCollationInfoList;
                cbLocale.DisplayMember = "LocaleAndCollation";
                cbLocale.ValueMember = "WindowsLocale";

                LocaleAndCollationInfo ResultDefaultInfo = null;
                // Matching needs both a saved collation and a saved locale. With collation
                // "Latin1_General_CI_AS" and no locale, the default entry is chosen, and a
                // locale/collation pair absent from the mapping also falls back to entry 0.
                if (_Task.DbList != null && _Task.DbList.Count > 0 && _Task.DbList[0].Collation != null &&
                    _Task.DbList[0].Collation != string.Empty)
                {
                    if (_Task.DbList[0].Locale != null &&
                        _Task.DbList[0].Locale != string.Empty)
                    {
                        ResultDefaultInfo = LocaleAndCollationInfoList.FirstOrDefault(
                            ii => ii.SqlCollation == _Task.DbList[0].Collation &&
                            ii.WindowsLocale == _Task.DbList[0].Locale);
                    }
                    else
                    {
                        ResultDefaultInfo = LocaleAndCollationInfoList[0];
                    }

                    if ( ResultDefaultInfo == null )
                    {
                        ResultDefaultInfo = LocaleAndCollationInfoList[0];
                    }
                }
                else
                {
                    ResultDefaultInfo = LocaleAndCollationInfoList[0];
                }

                if(ResultDefaultInfo!=null)
                {
                    cbLocale.SelectedItem = ResultDefaultInfo;
                }
                else
                {
                    if( LocaleAndCollationInfoList.Count > 0 )
                    {
                        cbLocale.SelectedItem = LocaleAndCollationInfoList[0];
                    }
                }
            }
        }


        /// <summary>
        /// Launch runs two passes over DbList. Every entry must pass IsConfigurationOk, with the
        /// first failure stopping the loop and leaving its text in strMsg. Only then must every
        /// entry be reachable through IsDbAccessible. An empty DbList fails the first pass, so
        /// nothing is launched.
        /// </summary>
        private void buttonLaunch_Click(object sender, EventArgs e)
        {
            string strMsg = string.Empty;

            bool bConfOk = false;

            // DB Configuration check
            foreach (DBData db in _Task.DbList)
            {
                // DB check
                if (db.IsConfigurationOk(ref strMsg))
                {
                    bConfOk = true;
                }
                else
                {
                    bConfOk = false;
                    break;
                }
            }

            // DB Configuration Accessibility
            if (bConfOk)
            {
                bool bConnectOk = false;

                foreach (DBData db in _Task.DbList)
                {
                    // DB check
                    if (db.IsDbAccessible(true))
                    {
                        bConnectOk = true;
                    }
                    else
                    {
                        bConnectOk = false;
                        break;
                    }
                }

                if (bConnectOk)
                {
                    if( cbSaveConfiguration.Checked ) {
                        _Task.DbList.SaveConfiguration();
                    }

                    // Hiding Launch keeps a second click from starting another run. The bar's
                    // Maximum equals the action count because UpdateProgressBarSet adds one per
                    // report.
                    btnLaunch.Hide();

                    progressBar.Maximum = _Task.ActionList.Count;
                    progressBar.Value = 0;
                    progressBar.Show();

                    _Task.StartThread();
                }
                else
                {
                    MessageBox.Show("Connection to DB failed, verify the configuration and try again!", "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                MessageBox.Show(strMsg, "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// To select Database path
        /// </summary>
        private void btnBrowseDbPath_Click(object sender, EventArgs e)
        {
            // The chosen folder goes into the selected entry and then into tbPath, whose
            // TextChanged handler copies it to every entry, so all databases end up with the same
            // data path. Cancelling changes nothing and saves nothing.
            FolderBrowserDialog dlg = new FolderBrowserDialog();

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _Task.DbList[iDbIndexSel].Path = dlg.SelectedPath;
                tbPath.Text = _Task.DbList[iDbIndexSel].Path;

                if( cbSaveConfiguration.Checked ) {
                    _Task.DbList.SaveConfiguration();
                }
            }

            dlg.Dispose();
        }

        /// <summary>
        /// To select Log path
        /// </summary>
        private void btnBrowseDbLog_Click(object sender, EventArgs e)
        {
            // Same flow as btnBrowseDbPath_Click for the log path, which tbPathLog_TextChanged
            // then spreads to every entry.
            FolderBrowserDialog dlg = new FolderBrowserDialog();

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _Task.DbList[iDbIndexSel].PathLog = dlg.SelectedPath;
                tbPathLog.Text = _Task.DbList[iDbIndexSel].PathLog;

                if( cbSaveConfiguration.Checked ) {
                    _Task.DbList.SaveConfiguration();
                }
            }

            dlg.Dispose();
        }

        /// <summary>
        /// To select Backup path
        /// </summary>
        private void btnBrowseBkp_Click(object sender, EventArgs e)
        {
            // Same flow for the backup path, spread to every entry by tbPathBkp_TextChanged.
            FolderBrowserDialog dlg = new FolderBrowserDialog();

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _Task.DbList[iDbIndexSel].PathBkp = dlg.SelectedPath;
                tbPathBkp.Text = _Task.DbList[iDbIndexSel].PathBkp;

                if( cbSaveConfiguration.Checked ) {
                    _Task.DbList.SaveConfiguration();
                }
            }

            dlg.Dispose();
        }

        /// <summary>
        /// DB Server name changed
        /// </summary>
        private void tbDBServer_TextChanged(object sender, EventArgs e)
        {
            // Unlike the path fields, the server name is stored only on the selected entry.
            _Task.DbList[iDbIndexSel].Server = tbDBServer.Text;
        }

        /// <summary>
        /// DB Name changed
        /// </summary>
        private void tbDBName_TextChanged(object sender, EventArgs e)
        {
            _Task.DbList[iDbIndexSel].Db = tbDBName.Text;
        }

        /// <summary>
        /// DB UserName changed
        /// </summary>
        private void tbDBUser_TextChanged(object sender, EventArgs e)
        {
            // store initial value of the User string
            string oldDbUserValue = _Task.DbList[ iDbIndexSel ].User;

            _Task.DbList[ iDbIndexSel ].User = tbDBUser.Text;

			// The selected entry is changed first, then each entry still holding the old name
			// follows. With entries "sa", "sa" and "app" and the first selected, typing "sa1"
			// renames the first two and leaves "app". This runs on every keystroke, so matching
			// entries keep tracking the box.
			foreach (DBData db in _Task.DbList)
			{
			    // update also other dbs that have the same user username string
			    if (db.User == oldDbUserValue)
			    {
			        db.User = tbDBUser.Text;
			    }
			}
        }

        /// <summary>
        /// Password name changed
        /// </summary>
        private void tbDBPwd_TextChanged(object sender, EventArgs e)
        {
            // store initial value of the User string
            string oldDbUserValue = _Task.DbList[ iDbIndexSel ].User;

            // The user name, not the password, decides which entries share the new password: every
            // entry whose user equals the selected entry's user receives it.
            _Task.DbList[ iDbIndexSel ].Password = tbDBPwd.Text;

			foreach (DBData db in _Task.DbList)
			{
			    // update also other dbs that have the same user username string
			    if (db.User == oldDbUserValue)
			    {
			        db.Password = tbDBPwd.Text;
			    }
			}
        }

        /// <summary>
        /// Path changed
        /// </summary>
        private void tbPath_TextChanged(object sender, EventArgs e)
        {
            // I have to store the same value in all databases
            for (int iDb = 0; iDb < _Task.DbList.Count; iDb++)
            {
                // This also fires when UpdateDbPath or a Browse dialog assigns tbPath.Text, not
                // only on typing.
                _Task.DbList[iDb].Path = tbPath.Text;
            }
        }

        /// <summary>
        /// PathLog changed
        /// </summary>
        private void tbPathLog_TextChanged(object sender, EventArgs e)
        {
            // I have to store the same value in all databases
            for (int iDb = 0; iDb < _Task.DbList.Count; iDb++)
            {
                _Task.DbList[iDb].PathLog = tbPathLog.Text;
            }
        }

        /// <summary>
        /// PathBkp changed
        /// </summary>
        private void tbPathBkp_TextChanged(object sender, EventArgs e)
        {
            // I have to store the same value in all databases
            for (int iDb = 0; iDb < _Task.DbList.Count; iDb++)
            {
                _Task.DbList[iDb].PathBkp = tbPathBkp.Text;
            }
        }

        /// <summary>
        /// Version selection changed
        /// </summary>
        private void cbVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            _Task.SelectedVersion = _Task.VersionList[cbVersion.SelectedIndex];

            if (File.Exists(_Task.SelectedVersion.VersionFile))
            {
                // bRootActionList is set before PopulateListFromXml, as
                // cboxDb_SelectedIndexChanged also does before SetDbAndWriteConfigXml.
                _Task.bRootActionList = true;
                _Task.PopulateListFromXml(_Task.SelectedVersion.VersionFile);

                // A version whose file yields no actions empties the grid and hides Launch.
                if (_Task.ActionList.Count > 0)
                {
                    PopulateActionsList();
                    btnLaunch.Show();
                }
                else
                {
                    dgwActionListTable.Rows.Clear();
                    btnLaunch.Hide();
                }
            }
            else
            {
                // For a missing file, the previous grid rows and Launch state stay as they were.
                // FileInfo only splits the path for the message.
                FileInfo fiPath = new FileInfo(_Task.SelectedVersion.VersionFile);

                string strMessage = string.Format("DB Actions file not found!\n\nPath: {0}\nName: {1}",
                    fiPath.Directory,
                    fiPath.Name);

                MessageBox.Show(strMessage, "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }


        private void cbLocale_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Skipped during Form_Main_Load. Afterwards, a new choice sets the same locale and
            // collation on every DbList entry and saves when the checkbox is ticked.
            if( !_bInitExecuted ) return;

            foreach( DBData db in _Task.DbList)
            {
                db.Locale = ((LocaleAndCollationInfo)cbLocale.SelectedItem).WindowsLocale;
                db.Collation = ((LocaleAndCollationInfo)cbLocale.SelectedItem).SqlCollation;
            }

            if( cbSaveConfiguration.Checked ) {
                _Task.DbList.SaveConfiguration();
            }
        }


        /// <summary>
        /// Main actions list update according to the caller thread: ScriptExecution.Execute(...)
        /// since a call to a WinForm subvoke cannot be made by a different thread from the main one
        /// this function call the private one UpdateDataGridActionsSet in the correct context.
        /// </summary>
        /// <param name="elem"></param>
        public void UpdateDataGridActions(ScriptElement elem)
        {
            // Worker threads get BeginInvoke, which queues the call on the UI thread and returns
            // without waiting, so the worker never blocks on the grid; calls from the UI thread
            // update directly. The same pattern repeats in the other public Update methods and in
            // ThreadTerminated.
            if (this.InvokeRequired)
            {
                BeginInvoke(new UpdateDataGridActionsInvoker(UpdateDataGridActionsSet), new object[] { elem });
            }
            else
            {
                UpdateDataGridActionsSet(elem);
            }
        }
        /// <summary>
        /// Rewrites the whole row addressed by elem.iRow, which must be a row added by
        /// PopulateActionsList. Skipped shows the same accept icon as Success, and any other status
        /// leaves the icon cell null. Setting CurrentCell last scrolls the grid to that row.
        /// </summary>
        private void UpdateDataGridActionsSet(ScriptElement elem)
        {
            // get actual row pointer
            DataGridViewRow row = dgwActionListTable.Rows[elem.iRow];

            string ScriptActionName = elem.ActionName;
            string ScriptStatus = elem.ResultMessage;

            Bitmap LocalIcon = null;

            if (elem.enStatus == ScriptElement.enumScriptElementStatus.Running)
            {
                LocalIcon = Resources.RunningIcon.ToBitmap();
            }
            else if (elem.enStatus == ScriptElement.enumScriptElementStatus.Success)
            {
                LocalIcon = Resources.AcceptIcon.ToBitmap();
            }
            else if (elem.enStatus == ScriptElement.enumScriptElementStatus.Failed)
            {
                LocalIcon = Resources.ErrorIcon.ToBitmap();
            }
            else if( elem.enStatus == ScriptElement.enumScriptElementStatus.Skipped )
            {
                LocalIcon = Resources.AcceptIcon.ToBitmap();
            }

            object[] NewRow = new object[] { LocalIcon, ScriptActionName, ScriptStatus };

            if (NewRow != null)
            {
                row.SetValues(NewRow);
            }

            // make current row visible (aka scroll the list according to actual script execution)
            dgwActionListTable.CurrentCell = dgwActionListTable[0, elem.iRow];
        }


        /// <summary>
        /// Update the progress bar value by one unit. This is called from a thread.
        /// </summary>
        public void UpdateProgressBar()
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new UpdateProgressBarInvoker(UpdateProgressBarSet));
            }
            else
            {
                UpdateProgressBarSet();
            }
        }
        private void UpdateProgressBarSet()
        {
            // Each call adds one. ProgressBar throws ArgumentOutOfRangeException past Maximum, so
            // no more reports may arrive than the ActionList.Count set at Launch.
            progressBar.Value += 1;
        }

        /// <summary>
        /// Update the Db Path as selected in the configuration file
        /// </summary>
        public void UpdateDbPath(string strDbPath)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new UpdateDbPathInvoker(UpdateDbPathSet), new object[] { strDbPath });
            }
            else
            {
                UpdateDbPathSet(strDbPath);
            }
        }
        private void UpdateDbPathSet(string strDbPath)
        {
            // Assigning tbPath.Text fires tbPath_TextChanged, so a path pushed from MainTask also
            // lands in every DbList entry; the log and backup setters below behave the same way.
            tbPath.Text = strDbPath;
        }

        /// <summary>
        /// Update the Db Path Log as selected in the configuration file
        /// </summary>
        public void UpdateDbPathLog(string strDbPathLog)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new UpdateDbPathLogInvoker(UpdateDbPathLogSet), new object[] { strDbPathLog });
            }
            else
            {
                UpdateDbPathLogSet(strDbPathLog);
            }
        }
        private void UpdateDbPathLogSet(string strDbPathLog)
        {
            tbPathLog.Text = strDbPathLog;
        }

        /// <summary>
        /// Update the Db Path Backup as selected in the configuration file
        /// </summary>
        public void UpdateDbPathBkp(string strDbPathBkp)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new UpdateDbPathBkpInvoker(UpdateDbPathBkpSet), new object[] { strDbPathBkp });
            }
            else
            {
                UpdateDbPathBkpSet(strDbPathBkp);
            }
        }
        private void UpdateDbPathBkpSet(string strDbPathBkp)
        {
            tbPathBkp.Text = strDbPathBkp;
        }

        /// <summary>
        /// Invoked after the thread is stopped
        /// </summary>
        public void ThreadTerminated(bool threadTerminatedValue)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new ThreadTerminatedInvoker(ThreadTerminatedSet), new object[] { threadTerminatedValue });
            }
            else
            {
                ThreadTerminatedSet(threadTerminatedValue);
            }
        }
        private void ThreadTerminatedSet(bool threadTerminatedValue)
        {
            // true shows "Completed." and false shows "Aborted.". Show Log appears only when the
            // file named by _Task.LogFileName exists.
            progressBar.Hide();

            if (threadTerminatedValue)
            {
                labHeader.Text = "Completed.";
            }
            else
            {
                labHeader.Text = "Aborted.";
            }

            // if the Log file exists then enable the user to open it
            if (File.Exists(_Task.LogFileName))
            {
                btnShowLog.Show();
            }
        }



        /// <summary>
        /// Update the top bar on the UI according to the status in the Thread execution (from caller)
        /// </summary>
        /// <param name="errors"></param>
        public void UpdateTopbar(int errors)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new UpdateTopbarInvoker(UpdateTopbarSet), new object[] { errors });
            }
            else
            {
                UpdateTopbarSet(errors);
            }
        }
        private void UpdateTopbarSet(int errors)
        {
            // The header follows _Task.CurrentStatus rather than the caller's argument; errors
            // only feeds the small line. For example, Running with 3 gives "3 errors occurred so
            // far". A zero count leaves any earlier small text in place, and other statuses change
            // nothing.
            switch ( _Task.CurrentStatus )
            {
                case enumBuildingProcessStatus.Aborted:
                    labHeader.Text = "Aborted";
                    break;

                case enumBuildingProcessStatus.Completed:
                    labHeader.Text = "Completed";
                    
                    if (errors > 0)
                    {
                        labHeaderSmall.Text = string.Format("{0} errors occurred, please find a solution and try again", errors);
                    }
                    break;

                case enumBuildingProcessStatus.Running:
                    labHeader.Text = "Running...";

                    if (errors > 0)
                    {
                        labHeaderSmall.Text = string.Format("{0} errors occurred so far", errors);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Click on the button ShowLog, execute the log text file
        /// </summary>
        private void btnShowLog_Click(object sender, EventArgs e)
        {
            // Process.Start on a file path opens it with the program associated with its type.
            Process.Start(_Task.LogFileName);
        }

        /// <summary>
        /// Tab selection changed
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 is the Script Execution tab, the second page added. The header changes only
            // while the status is still Configuration, so switching tabs after a run keeps its
            // result text.
            if (tabControl1.SelectedIndex == 1)
            {
                if( _Task.CurrentStatus == enumBuildingProcessStatus.Configuration )
                {
                    labHeader.Text = "Launch the Script Execution";
                }
            }
        }

        /// <summary>
        /// DoubleClick on logo show About
        /// </summary>
        private void pictureBox_DoubleClick(object sender, EventArgs e)
        {
            Form_About fAbout = new Form_About();

            // Product names are compared in lower case against the MainTask constants, and any
            // other product leaves strProductName untouched. The About window opens without
            // blocking this form.
            if( _strElvoviaProduct.ToLower() == MainTask.STR_ELVOVIA_PRODUCT_FLASH )
            {
                fAbout.strProductName = "Flash AVM Platform";
            }
            else if( _strElvoviaProduct.ToLower() == MainTask.STR_ELVOVIA_PRODUCT_OMNIA )
            {
                fAbout.strProductName = "Omnia Platform";
            }

            fAbout.Show();
        }

        private void cbSaveConfiguration_CheckedChanged(object sender, EventArgs e)
        {
            // Ticking saves the current configuration at once. Unticking saves nothing, and later
            // edits stop being saved until the box is ticked again.
            if( cbSaveConfiguration.Checked ) {
                _Task.DbList.SaveConfiguration();
            }
        }

        #endregion

        private void btnShowdb_Click(object sender, EventArgs e)
        {
            if (btnBrowseUndo.Text == "Browse...")
            {
                cboxDb.Visible = true;
                tbDBName.Visible = false;
                btnBrowseUndo.Text = "Undo";
            }
            else
            {
                cboxDb.Visible = false;
                tbDBName.Visible = true;
                btnBrowseUndo.Text = "Browse...";
            }
        }

        private void cboxDb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // DataSource is the name list bound by PopulateDBLists, or null before the first
            // Browse. Picking a name stores it in SelectedDbname and hands it to
            // SetDbAndWriteConfigXml along with the current server, user and password boxes;
            // tbDBName itself is not updated. A null name shows a warning instead.
            List<string> dbNames = (List<string>)cboxDb.DataSource;

            if( dbNames != null && dbNames.Count > cboxDb.SelectedIndex )
            {
                if( dbNames[ cboxDb.SelectedIndex ] != null )
                {
                    _Task.SelectedDbname = dbNames[ cboxDb.SelectedIndex ];
                    _Task.bRootActionList = true;
                    _Task.SetDbAndWriteConfigXml( tbDBServer.Text, _Task.SelectedDbname, tbDBUser.Text, tbDBPwd.Text );
                }
                else
                {
                    FileInfo fiPath = new FileInfo( _Task.SelectedVersion.VersionFile );

                    string strMessage = string.Format( "DB name not found!\n\nPath: {0}\nName: {1}",
                        fiPath.Directory,
                        fiPath.Name );

                    MessageBox.Show( strMessage, "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                }
            }
        }

        private void btnBrowseUndo_Click(object sender, EventArgs e)
        {
            // The button's caption is the mode flag: "Browse..." means the name is typed, and
            // "Undo" means the server list is showing. Changing either caption text breaks the
            // toggle.
            if (btnBrowseUndo.Text == "Browse...")
            {
                // The wait cursor covers the server query in PopulateDBLists.
                Cursor.Current = Cursors.WaitCursor;
                bool bResult = PopulateDBLists();
                Cursor.Current = Cursors.Default;

                if( bResult )
                {
                    // move control to DB specified in tbDBName
                    string value = ((List<string>)cboxDb.DataSource).FirstOrDefault( ii => ii == tbDBName.Text );

                    // Only an exact, case-sensitive match with the typed name is preselected.
                    if( value != null )
                    {
                        try
                        {
                            cboxDb.SelectedItem = value;
                        }
                        catch( Exception )
                        {
                            cboxDb.SelectedItem = 0;
                        }
                    }
                    else
                    {
                        cboxDb.SelectedItem = 0;
                    }

                    cboxDb.Visible = true;
                    tbDBName.Visible = false;
                    // The locale and collation controls stay hidden while an existing database is
                    // being picked, and Undo shows them again when they were filled at load.
                    labelLocaleCollation.Visible = false;
                    cbLocale.Visible = false;      // Hide also Locale/Collations widget.
                    btnBrowseUndo.Text = "Undo";
                }
                else
                {
                    string strMessage = "Error populating database list!\n\nWrong DB connection parameters or DBServer EMPTY.";
                    MessageBox.Show( strMessage,"DB Connection" );
                }
            }
            else
            {
                // Undo returns to the typed name. Any selection made in the list was already
                // written by cboxDb_SelectedIndexChanged and is not rolled back.
                cboxDb.Visible = false;
                tbDBName.Visible = true;
                labelLocaleCollation.Visible = cbLocale.DataSource != null;
                cbLocale.Visible = cbLocale.DataSource != null;      // Show also Locale/Collations widget.
                btnBrowseUndo.Text = "Browse...";
            }
        }

        private bool PopulateDBLists()
        {
            // Returns true only when the query yields at least one name. A null or empty list
            // leaves the previous DataSource in place. Any exception is traced to _Task.oLog
            // rather than shown, and the user sees only the message from btnBrowseUndo_Click.
            bool bResult = false;
            try
            {
                List<string> dbNames;
                _Task.GetListOfDBsSql(out dbNames, tbDBServer.Text, tbDBName.Text, tbDBUser.Text, tbDBPwd.Text);

                if( dbNames != null && dbNames.Count > 0 )
                {
                    cboxDb.DataSource = dbNames;
                    bResult = true;
                }
            }
            catch( Exception ex )
            {
                bResult = false;

                string strMessage = string.Format( "###ERROR: Error populating database list - Error Details: {0}", ex.Message );

                _Task.oLog.Trace( strMessage );
            }
            return bResult;
        }
    }
}
