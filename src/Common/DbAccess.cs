using System;
using System.Collections.Generic;
using MySqlConnector;

namespace SoldeVex.PriveBex.Common
{
    /// <summary>
    /// Runs SQL on the configured database. Only MariaDB is supported.
    /// </summary>
    public class DbAccess
    {
        private readonly string connectionString;

        public DbAccess(string databaseType, string server, string database, string user, string password)
        {
            if (databaseType != "MariaDB")
            {
                throw new NotSupportedException("Database type not supported: " + databaseType);
            }
            connectionString = new MySqlConnectionStringBuilder { Server = server, Database = database, UserID = user, Password = password }.ConnectionString;
        }

        /// <summary>
        /// Runs the SQL with its parameters bound and gives its rows, column name to value.
        /// Plain SQL has no output parameters, so output is empty; qdata is the number of rows.
        /// </summary>
        public List<Dictionary<string, object>> ExecuteToDictionary(DbParameter[] param, out DbParameter[] output, string sql, out string qdata)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                using (MySqlCommand command = new MySqlCommand(sql, connection))
                {
                    foreach (DbParameter parameter in param)
                    {
                        command.Parameters.AddWithValue(parameter.Name, parameter.Value);
                    }
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Dictionary<string, object> row = new Dictionary<string, object>();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                row[reader.GetName(i)] = reader.GetValue(i);
                            }
                            rows.Add(row);
                        }
                    }
                }
            }
            output = Array.Empty<DbParameter>();
            qdata = rows.Count.ToString();
            return rows;
        }
    }
}
