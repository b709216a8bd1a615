/*
 * Builds one DBData per configured database from the "numdb" app setting, and saves them all back.
 * Entries are appended, so calling LoadConfiguration twice on the same list duplicates them.
 */
using System;
using System.Collections.Generic;

using System.Configuration;
using System.Data.SqlClient;

namespace ElmeLia
{
    using DBList = List<DBData>;

    public class DBDataList : DBList
    {
        //============================================================================================
        public int LoadConfiguration()
        {
            // A missing, empty or non-numeric numdb leaves the count at 1. With numdb 3 the loop
            // loads indexes 0, 1 and 2, the first from unsuffixed keys. Each entry's load result
            // is ignored, and the requested count is returned.
            int iInstances = 1;

            try
            {
                string strNumDb = ConfigurationManager.AppSettings["numdb"];
                if (strNumDb != null && strNumDb != string.Empty)
                {
                    iInstances = Convert.ToInt32(strNumDb);
                }
            }
            catch (Exception)
            {
            }

            for (int i = 0; i < iInstances; i++)
            {
                DBData dbData = new DBData();
                dbData.LoadConfiguration(i);
                Add(dbData);
            }
            return iInstances;
        }


        //============================================================================================
        public void SaveConfiguration()
        {
            foreach (DBData db in this)
            {
                db.SaveConfiguration();
            }
        }

    }
}
