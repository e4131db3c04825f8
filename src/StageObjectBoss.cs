/*
 * Parses a '|'-separated boss record. It reads the common uid, optional parent uid, prefab name,
 * position and rotation, then splits field 4 on commas into info.
 */
using System;
using UnityEngine;

public class StageObjectBoss
{
    public string uid;
    public string parentUid;
    public string name;
    public Vector3 pos;
    public Vector3 rot;
    public string[] info;
    
    public static StageObjectBoss Decode( string _data )
    {
        StageObjectBoss ret = new StageObjectBoss();
        string[] data = _data.Split('|');

        // 共通部の解析
        string[] parent = data[0].Split(':');
        // A record with fewer than five '|' fields, or a field 0 with no ':', throws an index
        // error.
        ret.uid = parent[1];
        if(parent.Length > 2)ret.parentUid = parent[2];
        ret.name = BuilderUtil.DecodePrefabName(data[1]);
        ret.pos = data[2].ToVector3();
        ret.rot = BuilderUtil.DecodeRotation(data[3]);
        
        // 個別部分の解析
        ret.info = data[4].Split(',');
        return ret;
    }
}
