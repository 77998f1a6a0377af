/*
 * Each call reads the SolreraDataAccess section and builds a new MariaDbDatabase over a new
 * DbAccess, so callers share no instance.
 */
using System.Configuration;
using SoldeVex.PriveBex.Common;

namespace SoldeVex.PriveBex.Data.Access
{
    /// <summary>
    /// Makes the database that the SolreraDataAccess section names.
    /// </summary>
    public static class DatabaseFactory
    {
        public static IDatabase Create()
        {
            DataConfigSection section = (DataConfigSection)ConfigurationManager.GetSection("SolreraDataAccess");
            return new MariaDbDatabase(new DbAccess(section.DatabaseType, section.Server, section.Database, section.User, section.Password));
        }
    }
}
