// Stand-in for the Jet OLE DB provider (Microsoft.Jet.OLEDB.4.0): Access/Jet does not exist off Windows,
// and Mono's System.Data.OleDb only throws "OleDb is not implemented". These classes open the file that
// the connection string's Data Source names as a SQLite database through Mono.Data.Sqlite (the password
// is ignored) and bind the ? markers by position, as OLE DB does. They stand in the global namespace,
// which C# searches before the pages' "using System.Data.OleDb;", and hold only what the site calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

public class OleDbConnection : IDisposable
{
    internal readonly SqliteConnection Sqlite;

    public OleDbConnection(string connectionString)
    {
        DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
        jet.ConnectionString = connectionString;
        SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
        sqlite.DataSource = (string)jet["Data Source"];
        Sqlite = new SqliteConnection(sqlite.ConnectionString);
    }

    public void Open() { Sqlite.Open(); }

    public void Close() { Sqlite.Close(); }

    public void Dispose() { Sqlite.Dispose(); }
}

public class OleDbParameterCollection
{
    internal readonly List<object> Values = new List<object>();

    public void AddWithValue(string parameterName, object value) { Values.Add(value); }
}

public class OleDbCommand : IDisposable
{
    readonly string commandText;

    public OleDbConnection Connection { get; set; }
    public CommandType CommandType { get; set; }
    public OleDbParameterCollection Parameters { get; private set; }

    public OleDbCommand(string commandText, OleDbConnection connection)
    {
        this.commandText = commandText;
        Connection = connection;
        Parameters = new OleDbParameterCollection();
    }

    internal SqliteCommand ToSqlite()
    {
        SqliteCommand command = new SqliteCommand(commandText, Connection.Sqlite);
        foreach (object value in Parameters.Values)
            command.Parameters.Add(new SqliteParameter { Value = value });  // no name: bound to the next ?
        return command;
    }

    public int ExecuteNonQuery()
    {
        using (SqliteCommand command = ToSqlite())
            return command.ExecuteNonQuery();
    }

    /// <summary>
    /// Dispose does nothing in this stub, unlike System.Data.OleDb, where disposing a command
    /// releases its resources.
    /// </summary>
    public void Dispose() { }
}

public class OleDbDataAdapter
{
    public OleDbCommand SelectCommand { get; set; }

    public OleDbDataAdapter() { }

    public OleDbDataAdapter(OleDbCommand selectCommand) { SelectCommand = selectCommand; }

    public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        : this(new OleDbCommand(selectCommandText, selectConnection)) { }

    public int Fill(DataSet dataSet) { return Fill(dataSet, "Table"); }

    public int Fill(DataSet dataSet, string srcTable)
    {
        using (SqliteCommand command = SelectCommand.ToSqlite())
        using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
            return adapter.Fill(dataSet, srcTable);
    }
}
