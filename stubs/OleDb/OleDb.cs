// Stand-in for the Jet OLE DB provider (Microsoft Access), which is not here and which Mono's System.Data.OleDb does not
// implement: only the members that FenmeRex calls, handing on to SQLite. The Access file that the connection string's
// Data Source names (a Windows path: backslashes are separators) is a SQLite file; '?' parameters bind in order.
using System.Collections.Generic;
using System.Data.SQLite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SQLiteConnection sqlite;

        public OleDbConnection(string connectionString)
        {
            sqlite = new SQLiteConnection("Data Source=" + DataSource(connectionString));
        }

        public void Open() => sqlite.Open();

        public void Close() => sqlite.Close();

        /// <summary>
        /// Only Data Source is read here. The real OleDbConnection also requires a Provider keyword
        /// and honours quoted values, which this split on ';' and '=' does not.
        /// </summary>
        internal static string DataSource(string connectionString)
        {
            foreach (string part in connectionString.Split(';'))
            {
                string[] pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    return pair[1].Trim().Replace('\\', '/');
            }
            throw new ArgumentException("The connection string names no Data Source.");
        }
    }

    public class OleDbParameter
    {
        /// <summary>
        /// The name is dropped, so no ParameterName is kept, whereas the real OleDbParameter stores
        /// it.
        /// </summary>
        public OleDbParameter(string name, object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> items = new List<OleDbParameter>();

        public void AddRange(OleDbParameter[] values) => items.AddRange(values);
    }

    public class OleDbCommand
    {
        readonly string sql;
        readonly OleDbConnection connection;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            sql = cmdText;
            this.connection = connection;
        }

        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery()
        {
            using (var command = new SQLiteCommand(sql, connection.sqlite))
            {
                foreach (OleDbParameter parameter in Parameters.items)
                    command.Parameters.Add(new SQLiteParameter { Value = parameter.Value });
                return command.ExecuteNonQuery();
            }
        }
    }

    public class OleDbDataAdapter
    {
        readonly string sql;
        readonly string connectionString;

        public OleDbDataAdapter(string selectCommandText, string selectConnectionString)
        {
            sql = selectCommandText;
            connectionString = selectConnectionString;
        }

        public int Fill(DataTable dataTable)
        {
            var connection = new OleDbConnection(connectionString);
            using (var adapter = new SQLiteDataAdapter(sql, connection.sqlite))
                return adapter.Fill(dataTable);
        }
    }
}
