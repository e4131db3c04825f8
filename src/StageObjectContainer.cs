/*
 * Parses a '|'-separated container record, which uses a shorter layout than the other stage
 * objects: there is no prefab name, and position and rotation sit in fields 1 and 2.
 */
using System;
using UnityEngine;

public class StageObjectContainer
{
    public string uid;
    public string parentUid;
    public string name;
    public Vector3 pos;
    public Vector3 rot;

    public static StageObjectContainer Decode( string _data )
    {
        StageObjectContainer ret = new StageObjectContainer();
        string[] data = _data.Split('|');

        // 共通部の解析
        string[] parent = data[0].Split(':');
        ret.uid = parent[1];
        if(parent.Length > 2)ret.parentUid = parent[2];

        // 個別部の解析
        // 資材置き場用の解析ロジックに変更
        ret.pos = data[1].ToVector3();
        // The name field is never set by this parser.
        ret.rot = BuilderUtil.DecodeRotation(data[2]);

        return ret;
    }
}
