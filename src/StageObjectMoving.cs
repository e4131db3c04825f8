/*
 * Parses a '|'-separated moving object record into a uid, an optional parent uid, a prefab name, a
 * position and a rotation. Nothing beyond the common fields is read.
 */
using System;
using UnityEngine;

public class StageObjectMoving
{
    public string uid;
    public string parentUid;
    public string name;
    public Vector3 pos;
    public Vector3 rot;

    /// <summary>
    /// ステージオブジェクトの情報を元に、デコードしてステージオブジェクトインスタンスを生成
    /// </summary>
    public static StageObjectMoving Decode( string _data )
    {
        StageObjectMoving ret = new StageObjectMoving();
        string[] data = _data.Split('|');

        // 共通部の解析
        string[] parent = data[0].Split(':');
        // A field 0 of "a:4:2" gives uid "4" and parentUid "2"; without a third part, parentUid
        // stays null.
        ret.uid = parent[1];
        if(parent.Length > 2)ret.parentUid = parent[2];
        ret.name = BuilderUtil.DecodePrefabName(data[1]);
        ret.pos = data[2].ToVector3();
        ret.rot = BuilderUtil.DecodeRotation(data[3]);

        return ret;
    }
}
