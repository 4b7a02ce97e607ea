using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using MySqlConnector;

namespace WpfApplication3.@global
{
    /// <summary>
    /// The program's storage: the local file (setup, ports, users, passwords, the remembered login and the cache
    /// of call records), through the provider that the connection string "LocalDb" names, and the PBX's MySQL
    /// through the connection string "PbxDb" at Global.setupDetails.Ip. Each part of the program keeps its own
    /// methods in a file DatabaseFunctions.*.cs beside this one. SQL takes its values as "?" parameters.
    /// </summary>
    public partial class DatabaseFunctions
    {
        private readonly string mdbPath;

        public DatabaseFunctions(string mdbPath)
        {
            this.mdbPath = mdbPath.Replace('\\', Path.DirectorySeparatorChar);
            string folder = Path.GetDirectoryName(this.mdbPath);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            createLocalTables();
        }

        private DbConnection LocalConnection()
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["LocalDb"];
            DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            connection.ConnectionString = string.Format(settings.ConnectionString, mdbPath);
            connection.Open();
            return connection;
        }

        private DbConnection PbxConnection()
        {
            MySqlConnection connection = new MySqlConnection(string.Format(
                ConfigurationManager.ConnectionStrings["PbxDb"].ConnectionString, global::@global.Global.setupDetails.Ip));
            connection.Open();
            return connection;
        }

        private static DbCommand Command(DbConnection connection, string sql, object[] values)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (object value in values)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.Value = value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        private static DataTable Query(DbConnection connection, string sql, object[] values)
        {
            using (connection)
            using (DbCommand command = Command(connection, sql, values))
            using (DbDataReader reader = command.ExecuteReader())
            {
                DataTable table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        private static int Execute(DbConnection connection, string sql, object[] values)
        {
            using (connection)
            using (DbCommand command = Command(connection, sql, values))
                return command.ExecuteNonQuery();
        }

        /// <summary>Reads from the local file.</summary>
        private DataTable LocalQuery(string sql, params object[] values)
        {
            return Query(LocalConnection(), sql, values);
        }

        /// <summary>Writes to the local file; answers the number of rows changed.</summary>
        private int LocalExecute(string sql, params object[] values)
        {
            return Execute(LocalConnection(), sql, values);
        }

        /// <summary>Reads from the PBX's MySQL (tables named with their database, as asterisk.users).</summary>
        private DataTable PbxQuery(string sql, params object[] values)
        {
            return Query(PbxConnection(), sql, values);
        }

        /// <summary>Writes to the PBX's MySQL; answers the number of rows changed.</summary>
        private int PbxExecute(string sql, params object[] values)
        {
            return Execute(PbxConnection(), sql, values);
        }

        /// <summary>
        /// Creates the local file's tables that are missing; the Jet file itself is created first (through ADOX)
        /// when the provider is OLE DB and the file is not there yet.
        /// </summary>
        private void createLocalTables()
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["LocalDb"];
            if (settings.ProviderName == "System.Data.OleDb" && !File.Exists(mdbPath))
            {
                dynamic catalog = Activator.CreateInstance(Type.GetTypeFromProgID("ADOX.Catalog"));
                catalog.Create(string.Format(settings.ConnectionString, mdbPath));
                catalog.ActiveConnection.Close();
            }
            createLocalTable("SetupDitales", "CREATE TABLE SetupDitales (Ip VARCHAR(255), SecurtyCode VARCHAR(255))");
            createLocalTable("ServerAccess", "CREATE TABLE ServerAccess (Kind VARCHAR(20), Ami VARCHAR(255), Ssh VARCHAR(255))");
            createLocalTable("CurrentPrivilege", "CREATE TABLE CurrentPrivilege (UserName VARCHAR(255), Pass VARCHAR(255), RememberMe INTEGER)");
        }

        /// <summary>Runs one statement of the shipped schema on the PBX.</summary>
        public void ExecutePbxSchema(string statement)
        {
            PbxExecute(statement);
        }

        /// <summary>Creates a table of the local file unless it is there (the file's SQL has no IF NOT EXISTS).</summary>
        private void createLocalTable(string name, string createSql)
        {
            try
            {
                LocalQuery("SELECT COUNT(*) FROM " + name);
            }
            catch (DbException)
            {
                LocalExecute(createSql);
            }
        }
    }
}
