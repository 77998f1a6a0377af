/*
 * Exposes the five attributes of the SolreraDataAccess section as strings for DatabaseFactory to
 * pass into DbAccess. Each one is required, so the configuration system throws when the section is
 * read without it.
 */
using System.Configuration;

namespace SoldeVex.PriveBex.Common
{
    /// <summary>
    /// The SolreraDataAccess section of the application's configuration: where the database is.
    /// </summary>
    public class DataConfigSection : ConfigurationSection
    {
        /// <summary>
        /// DbAccess accepts only "MariaDB" here and throws for any other value.
        /// </summary>
        [ConfigurationProperty("DatabaseType", IsRequired = true)]
        public string DatabaseType => (string)this["DatabaseType"];

        [ConfigurationProperty("Server", IsRequired = true)]
        public string Server => (string)this["Server"];

        [ConfigurationProperty("Database", IsRequired = true)]
        public string Database => (string)this["Database"];

        [ConfigurationProperty("User", IsRequired = true)]
        public string User => (string)this["User"];

        [ConfigurationProperty("Password", IsRequired = true)]
        public string Password => (string)this["Password"];
    }
}
