// Stand-in for the Community.CsharpSqlite.SQLiteClient ADO.NET API, over the Microsoft.Data.Sqlite package.
using System;
using System.Data;
using Ms = Microsoft.Data.Sqlite;

namespace Community.CsharpSqlite.SQLiteClient
{
	public class SqliteException : Exception
	{
		public SqliteException(string _message) : base(_message) { }
		public SqliteException(string _message, Exception _inner) : base(_message, _inner) { }
	}

	public class SqliteConnection : IDisposable
	{
		readonly Ms.SqliteConnection con;

		// Takes "URI=file:<path>[,version=3]" (the old client's form) or "Data Source=<path>"
		public SqliteConnection(string _connString)
		{
			var b = new Ms.SqliteConnectionStringBuilder();
			foreach (var part in _connString.Split(',', ';'))
			{
				int eq = part.IndexOf('=');
				if (eq < 0) continue;
				string key = part.Substring(0, eq).Trim().ToLowerInvariant(), val = part.Substring(eq + 1).Trim();
				if (key == "uri") b.DataSource = val.StartsWith("file:") ? val.Substring(5) : val;
				else if (key == "data source") b.DataSource = val;
			}
			con = new Ms.SqliteConnection(b.ConnectionString);
		}

		public ConnectionState State => con.State;
		public void Open() { try { con.Open(); } catch (Ms.SqliteException e) { throw new SqliteException(e.Message, e); } }
		public void Close() => con.Close();
		public void Dispose() => con.Dispose();
		public SqliteCommand CreateCommand() => new SqliteCommand(con.CreateCommand());
	}

	public class SqliteCommand : IDbCommand
	{
		readonly Ms.SqliteCommand cmd;
		internal SqliteCommand(Ms.SqliteCommand _cmd) { cmd = _cmd; }

		public string CommandText { get => cmd.CommandText; set => cmd.CommandText = value; }
		public int CommandTimeout { get => cmd.CommandTimeout; set => cmd.CommandTimeout = value; }
		public CommandType CommandType { get => cmd.CommandType; set => cmd.CommandType = value; }
		/// <summary>
		/// Gets and sets the Microsoft.Data.Sqlite connection underneath, not this namespace's
		/// SqliteConnection, which in this stub is no IDbConnection, unlike the library's; setting
		/// any other IDbConnection type throws an InvalidCastException.
		/// </summary>
		public IDbConnection Connection { get => cmd.Connection; set => cmd.Connection = (Ms.SqliteConnection)value; }
		public IDataParameterCollection Parameters => cmd.Parameters;
		public IDbTransaction Transaction { get => cmd.Transaction; set => cmd.Transaction = (Ms.SqliteTransaction)value; }
		public UpdateRowSource UpdatedRowSource { get => cmd.UpdatedRowSource; set => cmd.UpdatedRowSource = value; }
		public void Cancel() => cmd.Cancel();
		public IDbDataParameter CreateParameter() => cmd.CreateParameter();
		public void Prepare() => cmd.Prepare();
		public void Dispose() => cmd.Dispose();
		public int ExecuteNonQuery() => Run(cmd.ExecuteNonQuery);
		public object ExecuteScalar() => Run(cmd.ExecuteScalar);
		public SqliteDataReader ExecuteReader() => new SqliteDataReader(Run(cmd.ExecuteReader));
		IDataReader IDbCommand.ExecuteReader() => ExecuteReader();
		IDataReader IDbCommand.ExecuteReader(CommandBehavior _behavior) => new SqliteDataReader(Run(() => cmd.ExecuteReader(_behavior)));

		// Reports engine errors as the old client's SqliteException
		static T Run<T>(Func<T> _f)
		{
			try { return _f(); }
			catch (Ms.SqliteException e) { throw new SqliteException(e.Message, e); }
		}
	}

	public class SqliteDataReader : IDataReader
	{
		readonly Ms.SqliteDataReader r;
		internal SqliteDataReader(Ms.SqliteDataReader _r) { r = _r; }

		public bool HasRows => r.HasRows;
		public int FieldCount => r.FieldCount;
		public int Depth => r.Depth;
		public bool IsClosed => r.IsClosed;
		public int RecordsAffected => r.RecordsAffected;
		public object this[int _i] => r[_i];
		public object this[string _name] => r[_name];
		public bool Read() => r.Read();
		public bool NextResult() => r.NextResult();
		public void Close() => r.Close();
		public void Dispose() => r.Dispose();
		public DataTable GetSchemaTable() => r.GetSchemaTable();
		public string GetName(int _i) => r.GetName(_i);
		public int GetOrdinal(string _name) => r.GetOrdinal(_name);
		public string GetDataTypeName(int _i) => r.GetDataTypeName(_i);
		public Type GetFieldType(int _i) => r.GetFieldType(_i);
		public bool IsDBNull(int _i) => r.IsDBNull(_i);
		public object GetValue(int _i) => r.GetValue(_i);
		public int GetValues(object[] _values) => r.GetValues(_values);
		// A NULL text column reads as null, as the old client returned it
		public string GetString(int _i) => r.IsDBNull(_i) ? null : r.GetString(_i);
		public bool GetBoolean(int _i) => r.GetBoolean(_i);
		public byte GetByte(int _i) => r.GetByte(_i);
		public char GetChar(int _i) => r.GetChar(_i);
		public short GetInt16(int _i) => r.GetInt16(_i);
		public int GetInt32(int _i) => r.GetInt32(_i);
		public long GetInt64(int _i) => r.GetInt64(_i);
		public float GetFloat(int _i) => r.GetFloat(_i);
		public double GetDouble(int _i) => r.GetDouble(_i);
		public decimal GetDecimal(int _i) => r.GetDecimal(_i);
		public DateTime GetDateTime(int _i) => r.GetDateTime(_i);
		public Guid GetGuid(int _i) => r.GetGuid(_i);
		public long GetBytes(int _i, long _offset, byte[] _buf, int _bufOffset, int _len) => r.GetBytes(_i, _offset, _buf, _bufOffset, _len);
		public long GetChars(int _i, long _offset, char[] _buf, int _bufOffset, int _len) => r.GetChars(_i, _offset, _buf, _bufOffset, _len);
		public IDataReader GetData(int _i) => ((IDataReader)r).GetData(_i);
	}
}
