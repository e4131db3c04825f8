/*
 * Opens one SQLite connection to a database file, builds query text from fixed fragments and runs
 * it. Before opening, CheckDataFile copies the file from the bundled streaming assets into
 * persistent storage. Every query method goes through ExecuteQuery, which first calls Clear, so
 * only one command and one reader are live at a time. A caller must therefore finish reading one
 * result before issuing the next query. Connect must run before any query; Close frees only the
 * current reader, while Dispose also closes the connection.
 */
using UnityEngine;
using System;
using System.IO;
using System.Data;
using Community.CsharpSqlite;
using Community.CsharpSqlite.SQLiteClient;

public class SQLiteManager : SingletonMB<SQLiteManager>
{
    private const string Q_COUNT_FORMAT = @"SELECT COUNT(*) FROM {0}";

    private const string Q_SELECT = @"SELECT ";
    private const string Q_SELECT_ALL = @"SELECT * FROM ";
    private const string Q_FROM = @" FROM ";
    private const string Q_WHERE = @" WHERE ";
    private const string Q_AND = @" AND ";
    private const string Q_LIMIT = @" LIMIT ";
    private const string Q_OFFSET = @" OFFSET ";
    private const string Q_COMMA = @", ";
    /// <summary>
    /// Wraps a value in single quotes once any quote inside it has been doubled, so it's becomes
    /// 'it''s'.
    /// </summary>
    private const string Q_QUOTATIONMARK_FORMAT = @"'{0}'"; // "'" + String + "'",

	/// <summary>
	/// Invoked with no arguments at the end of Connect, after the connection is open; NonSerialized
	/// keeps Unity from saving it with the component.
	/// </summary>
	[NonSerialized]
	public Action onLoadDB;

    #region Declare
	private bool __connected;
    private SqliteConnection __dbCon;
    private IDbCommand __dbCmd;
	private IDataReader __reader;
	#endregion

    /// <summary>
    /// Returns the persistent-storage path and copies the file there only when no file exists at
    /// that path, so once a copy exists a changed bundled file is never picked up.
    /// </summary>
    public static string CheckDataFile(string _file)
    {
        string filepath = Path.Combine(Application.persistentDataPath, _file);

        if (!File.Exists(filepath))
        {
            string sourcePath = Path.Combine(Application.streamingAssetsPath, _file);
            // A source path with a URL scheme cannot be read through File, so it is fetched with
            // WWW, and the empty loop blocks the calling thread until the download finishes.
            if (sourcePath.Contains("://"))
            {
                WWW stocreader = new WWW(sourcePath);
                while (!stocreader.isDone) ;

                if (string.IsNullOrEmpty(stocreader.error))
                {
                    try
                    {
                        File.WriteAllBytes(filepath, stocreader.bytes);
                    }
                    catch (Exception e)
                    {
                        // A failed write is recorded and shown to the player, but the path is
                        // still returned, so Connect goes on to open whatever file is at that
                        // path.
                        Fabric.Crashlytics.Crashlytics.RecordCustomException(e.GetType().Name, e.Message, e.StackTrace);
                        PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5.0f);
                    }
                }
                else
                {
                    // On a download error an empty file is created so the path exists; SQLite
                    // opens an empty file as an empty database.
                    FileStream c = File.Create(filepath);
                    c.Close();
                }
            }
            else if (File.Exists(sourcePath))
            {
                File.Copy(sourcePath, filepath, true);
            }
            else
            {
                FileStream c = File.Create(filepath);
                c.Close();
            }
        }

        return filepath;
    }

	public bool connected
	{
		get
		{
			return this.__connected;
		}
	}

    public void Connect(string _file)
    {
        // The file path comes from CheckDataFile, so opening the connection can first copy the
        // bundled database.
        this.__dbCon = new SqliteConnection("URI=file:" + CheckDataFile(_file));
        this.__dbCon.Open();

		this.__connected = true;

        if (this.onLoadDB != null)
            this.onLoadDB();
    }

	public void Dispose()
	{
		this.Clear ();
		
		if (this.__dbCon != null) 
		{
			this.__dbCon.Close();
		}
		
		this.__dbCon = null;
		this.__connected = false;
	}
	/// <summary>
	/// Unlike Dispose, this leaves the connection open so further queries can run.
	/// </summary>
	public void Close()
	{
		this.Clear ();
	}

	public void Clear()
	{
		if (this.__reader != null)
			this.__reader.Close ();
		this.__reader = null;
		
		if (this.__dbCmd != null)	
			this.__dbCmd.Dispose ();
		this.__dbCmd = null;
	}

	/// <summary>
	/// The returned reader stays owned by this instance, and the next query, Close or Dispose
	/// closes it.
	/// </summary>
	public IDataReader ExecuteQuery(string _query)
	{
		this.Clear ();
		this.__dbCmd = this.__dbCon.CreateCommand ();
		this.__dbCmd.CommandText = _query;
		this.__reader = this.__dbCmd.ExecuteReader ();

		return this.__reader;
	}
	public void ExecuteNonQuery(string _query)
	{
		this.Clear ();
		this.__dbCmd = this.__dbCon.CreateCommand ();
		this.__dbCmd.CommandText = _query;
		this.__dbCmd.ExecuteNonQuery ();
	}

    private void AppendString(StringWriter _io, string _val)
    {
        _io.Write(Q_QUOTATIONMARK_FORMAT, _val == null ? null : _val.Replace("'", "''"));
    }

    private void AppendString(StringWriter _io, object _val)
    {
        _io.Write(_val);
    }

    public IDataReader Count(string _tbl)
    {
        StringWriter sw = new StringWriter();
		// Count("items") runs SELECT COUNT(*) FROM items, and the count is the first column of the
		// reader's only row.
		sw.Write(string.Format(Q_COUNT_FORMAT, _tbl));
        return this.ExecuteQuery(sw.ToString());
    }

    public IDataReader Count(string _tbl, string _where)
    {
        StringWriter sw = new StringWriter();
        sw.Write(string.Format(Q_COUNT_FORMAT, _tbl));
        sw.Write(Q_WHERE);
        sw.Write(_where);
        return this.ExecuteQuery(sw.ToString());
    }

    public IDataReader Read(string _tbl, string _col)
    {
        StringWriter sw = new StringWriter();
        sw.Write(Q_SELECT);
        sw.Write(_col);
        sw.Write(Q_FROM);
        sw.Write(_tbl);
        return this.ExecuteQuery(sw.ToString());
    }

    public IDataReader Read(string _tbl, string _col, string _where)
    {
        StringWriter sw = new StringWriter();
        sw.Write(Q_SELECT);
        sw.Write(_col);
        sw.Write(Q_FROM);
        sw.Write(_tbl);
        sw.Write(Q_WHERE);
        sw.Write(_where);
        return this.ExecuteQuery(sw.ToString());
    }

    public IDataReader Read(string _tbl, string[] _col, string[] _wCol, string[] _wOp, string[] _wVal)
    {
        // All three where arrays must be the same length, and _col and _wCol need at least one
        // element each because index 0 is read without a check.
        if(_wCol.Length != _wOp.Length || _wOp.Length != _wVal.Length)
        {
            throw new SqliteException("where_columns.Length != where_operation.Length != where_values.Length");
        }

        StringWriter sw = new StringWriter();
        sw.Write(Q_SELECT);
        sw.Write(_col[0]);
        for (int i = 1; i < _col.Length; ++i)
        {
            sw.Write(Q_COMMA);
            sw.Write(_col[i]);
        }
        sw.Write(Q_FROM);
        sw.Write(_tbl);
        sw.Write(Q_WHERE);
        sw.Write(_wCol[0]);
        sw.Write(_wOp[0]);
        // Since _wVal is a string array, the string overload runs, so every value is quoted and
        // escaped while columns and operators go in as given; columns {"id","name"}, where
        // {"lvl"}, {">="}, {"3"} on table t give SELECT id, name FROM t WHERE lvl>='3'.
        AppendString(sw, _wVal[0]);
        for (int i = 1; i < _wCol.Length; ++i)
        {
            sw.Write(Q_AND);
            sw.Write(_wCol[i]);
            sw.Write(_wOp[i]);
            AppendString(sw, _wVal[i]);
        }
        return this.ExecuteQuery(sw.ToString());
    }

    public IDataReader Read(string _tbl)
    {
        StringWriter sw = new StringWriter();
        sw.Write(Q_SELECT_ALL);
        sw.Write(_tbl);
        return this.ExecuteQuery(sw.ToString());
    }

    public IDataReader Read(string _tbl, int _limit)
    {
        StringWriter sw = new StringWriter();
        sw.Write(Q_SELECT_ALL);
        sw.Write(_tbl);
        sw.Write(Q_LIMIT);
        sw.Write(_limit);
        return this.ExecuteQuery(sw.ToString());
    }

    public IDataReader Read(string _tbl, int _limit, int _offset)
    {
        StringWriter sw = new StringWriter();
        sw.Write(Q_SELECT_ALL);
        sw.Write(_tbl);
        sw.Write(Q_LIMIT);
        sw.Write(_limit);
        sw.Write(Q_OFFSET);
        // Read("t", 10, 20) produces SELECT * FROM t LIMIT 10 OFFSET 20, which skips 20 rows and
        // returns at most 10.
        sw.Write(_offset);
        return this.ExecuteQuery(sw.ToString());
    }

    public IDataReader ReadOrderBy(string _tbl, string _col, string _order)
    {
        StringWriter sw = new StringWriter();
        sw.Write(Q_SELECT);
        sw.Write(_col);
        sw.Write(Q_FROM);
        sw.Write(_tbl);
        // _order is appended with no separator, so it must start with a space, as in " ORDER BY id
        // DESC".
        sw.Write(_order);
        return this.ExecuteQuery(sw.ToString());
    }

    public IDataReader ReadOrderBy(string _tbl, string _col, string _where, string _order)
    {
        StringWriter sw = new StringWriter();
        sw.Write(Q_SELECT);
        sw.Write(_col);
        sw.Write(Q_FROM);
        sw.Write(_tbl);
        sw.Write(Q_WHERE);
        sw.Write(_where);
        sw.Write(_order);
        return this.ExecuteQuery(sw.ToString());
    }
}
