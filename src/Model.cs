using System;

namespace ElmeLia
{
    public class LocaleAndCollationInfo
    {
        /// <summary>
        /// No default is set, so all three properties read null until assigned.
        /// </summary>
        private string _WindowsLocale;
        public string WindowsLocale
        {
            get { return _WindowsLocale; }
            set { _WindowsLocale = value;  }
        }
        private string _SqlCollation;
        public string SqlCollation
        {
            get { return _SqlCollation; }
            set { _SqlCollation = value; }
        }
        private string _LocaleAndCollation;
        public string LocaleAndCollation
        {
            get { return _LocaleAndCollation; }
            set { _LocaleAndCollation = value; }
        }
    }

    /// <summary>
    /// Version here is this namespace's own class and hides System.Version for code in ElmeLia;
    /// refer to the framework type as System.Version.
    /// </summary>
    public class Version
    {
        public string VersionName
        {
            get { return _VersionName; }
            set { _VersionName = value; }
        }

        public string VersionFile
        {
            get { return _VersionFile; }
            set { _VersionFile = value; }
        }
        /// <summary>
        /// Both fields start as empty strings, so a new Version never returns null until a caller
        /// assigns null.
        /// </summary>
        string _VersionName = "";
        string _VersionFile = "";
    }
}
