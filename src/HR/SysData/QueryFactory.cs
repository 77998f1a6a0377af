using System;
using System.Configuration;
using SoldeVex.PriveBex.Common;

namespace SoldeVex.PriveBex.HR.SysData
{
    /// <summary>
    /// Gives the queries for the database that the SolreraDataAccess section names.
    /// </summary>
    public static class QueryFactory
    {
        public static IQueryString Get()
        {
            DataConfigSection section = (DataConfigSection)ConfigurationManager.GetSection("SolreraDataAccess");
            if (section.DatabaseType != "MariaDB")
            {
                throw new NotSupportedException("Database type not supported: " + section.DatabaseType);
            }
            return new MariaDbQueryString();
        }
    }
}
