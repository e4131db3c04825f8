/*
 * Reads the whole Collections table from SQLite once, when the singleton is built, into an
 * in-memory list sorted by gid. The database manager is taken from SQLiteManager.instance, used
 * for a single ordered read, and then released through Clear and Close, so the list is all that
 * remains afterwards.
 */
using System.Collections.Generic;
using Community.CsharpSqlite.SQLiteClient;

/// <summary>
/// Collection
/// </summary>
public class TableCollection : Singleton<TableCollection>
{
	private SQLiteManager dbm;
	string tblCollections = "Collections";


	private TableCollection()
    {
        InitDBM();

        // gid, rewardType, rewardParam, rewardAmount, ut1, id1, ut2, id2, ut3, id3, ut4, id4, ut5, id5, desc
        items = new List<RowCollection>();

		RowCollection info;
		// The 15 column names here must stay in the same order as the GetInt32/GetString reads
		// below, because fields are read by position, not by name.
		SqliteDataReader sdr = dbm.ReadOrderBy(tblCollections, "gid,rt,rp,ra,ut1,id1,ut2,id2,ut3,id3,ut4,id4,ut5,id5,desc", " ORDER BY gid ASC") as SqliteDataReader;
		while (sdr.Read() == true)
		{
			info = new RowCollection();

			int index = 0;
			info.gid = sdr.GetInt32(index);
			index++;

			info.rewardType = sdr.GetInt32(index);
			index++;

			info.rewardParam = sdr.GetInt32(index);
			index++;

            info.rewardAmount = sdr.GetInt32(index);
			index++;

            info.ut1 = sdr.GetInt32(index);
			index++;

			info.id1 = sdr.GetInt32(index);
			index++;

			info.ut2 = sdr.GetInt32(index);
			index++;

			info.id2 = sdr.GetInt32(index);
			index++;

			info.ut3 = sdr.GetInt32(index);
			index++;

			info.id3 = sdr.GetInt32(index);
			index++;

			info.ut4 = sdr.GetInt32(index);
			index++;

			info.id4 = sdr.GetInt32(index);
			index++;

			info.ut5 = sdr.GetInt32(index);
			index++;

			info.id5 = sdr.GetInt32(index);
			index++;

            // desc is the only text column; the fourteen before it are read as Int32.
            info.desc = sdr.GetString(index);
            index++;

            items.Add(info);
		}

        // close and clear
        Clear();
        Close();
    }

    public List<RowCollection> items { get; private set; }


    private void InitDBM()
    {
        // SQLite
        if (dbm == null)
            dbm = SQLiteManager.instance;
    }

    public void Clear()
    {
        if (dbm != null)
            dbm.Clear();
        dbm = null;
    }

    public void Close()
    {
        if (dbm != null)
            dbm.Close();
        dbm = null;
    }
}
