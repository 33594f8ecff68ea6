// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data (the customised build the code was written
// against is not served here). It keeps only the members the code calls, over MySqlConnector to MariaDB.
// Stored procedures get their values by position, in the procedure's own parameter order; values the
// caller leaves out are passed as NULL. Parameters added by name are passed as they are.
using System;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        /// <summary>
        /// The argument is used as the connection string itself, whereas Enterprise Library's
        /// CreateDatabase(name) looks the name up among the configured databases.
        /// </summary>
        public static Database CreateDatabase(string connectionString)
        {
            return new Database(connectionString);
        }

        public static Database CreateDatabase(string connectionString, bool isConnectionString)
        {
            return new Database(connectionString);
        }
    }

    public class Database
    {
        private static readonly ConditionalWeakTable<DbCommand, object[]> PendingValues = new ConditionalWeakTable<DbCommand, object[]>();
        private readonly string connectionString;

        public Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DbCommand GetStoredProcCommand(string storedProcedureName, params object[] parameterValues)
        {
            // a bracketed name ([stp_...]) names the same procedure
            MySqlCommand command = new MySqlCommand(storedProcedureName.Trim('[', ']'));
            command.CommandType = CommandType.StoredProcedure;
            PendingValues.Add(command, parameterValues ?? new object[0]);
            return command;
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            AddParameter(command, name, dbType, ParameterDirection.Input, value);
        }

        public void AddOutParameter(DbCommand command, string name, DbType dbType, int size)
        {
            AddParameter(command, name, dbType, ParameterDirection.Output, DBNull.Value).Size = size;
        }

        public object GetParameterValue(DbCommand command, string name)
        {
            return command.Parameters[name.TrimStart('@')].Value;
        }

        private static DbParameter AddParameter(DbCommand command, string name, DbType dbType, ParameterDirection direction, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name.TrimStart('@');
            parameter.DbType = dbType;
            parameter.Direction = direction;
            parameter.Value = value;
            command.Parameters.Add(parameter);
            return parameter;
        }

        public DataSet ExecuteDataSet(CommandType commandType, string commandText)
        {
            MySqlCommand command = new MySqlCommand(commandText);
            command.CommandType = commandType;
            return ExecuteDataSet(command);
        }

        public DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues)
        {
            return ExecuteDataSet(GetStoredProcCommand(storedProcedureName, parameterValues));
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            MySqlCommand mySqlCommand = command as MySqlCommand ?? FromCommandText(command);
            using (MySqlConnection connection = Open(mySqlCommand))
            {
                DataSet dataSet = new DataSet();
                new MySqlDataAdapter(mySqlCommand).Fill(dataSet);
                return dataSet;
            }
        }

        // a text command of another provider: "Exec procedure arguments" calls the same procedure, with the same named parameters
        private static MySqlCommand FromCommandText(DbCommand command)
        {
            string text = command.CommandText.Trim();
            if (text.StartsWith("Exec ", StringComparison.OrdinalIgnoreCase))
            {
                string[] parts = text.Substring(5).Trim().Split(new[] { ' ' }, 2);
                text = "CALL " + parts[0] + "(" + (parts.Length > 1 ? parts[1] : string.Empty) + ")";
            }
            MySqlCommand mySqlCommand = new MySqlCommand(text);
            foreach (DbParameter parameter in command.Parameters)
                mySqlCommand.Parameters.AddWithValue(parameter.ParameterName, parameter.Value);
            return mySqlCommand;
        }

        public int ExecuteNonQuery(string storedProcedureName, params object[] parameterValues)
        {
            MySqlCommand command = (MySqlCommand)GetStoredProcCommand(storedProcedureName, parameterValues);
            using (Open(command))
                return command.ExecuteNonQuery();
        }

        public object ExecuteScalar(string storedProcedureName, params object[] parameterValues)
        {
            MySqlCommand command = (MySqlCommand)GetStoredProcCommand(storedProcedureName, parameterValues);
            using (Open(command))
                return command.ExecuteScalar();
        }

        public object ExecuteScalar(CommandType commandType, string commandText)
        {
            MySqlCommand command = new MySqlCommand(commandText);
            command.CommandType = commandType;
            using (Open(command))
                return command.ExecuteScalar();
        }

        public IDataReader ExecuteReader(DbCommand command)
        {
            Open((MySqlCommand)command);
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }

        private MySqlConnection Open(MySqlCommand command)
        {
            MySqlConnection connection = new MySqlConnection(connectionString);
            connection.Open();
            command.Connection = connection;
            object[] values;
            if (PendingValues.TryGetValue(command, out values))
            {
                PendingValues.Remove(command);
                if (command.Parameters.Count == 0)
                {
                    // If there are fewer values than derived parameters, the rest are sent as
                    // NULL, and extra values are dropped. Enterprise Library instead throws when
                    // the number of values differs from the number of parameters.
                    MySqlCommandBuilder.DeriveParameters(command);
                    for (int i = 0; i < command.Parameters.Count; i++)
                        command.Parameters[i].Value = i < values.Length && values[i] != null ? values[i] : DBNull.Value;
                }
            }
            return connection;
        }
    }
}
