/*
 * Parses a '|'-separated obstacle record. It reads the common uid, optional parent uid, prefab
 * name, position and rotation, then optional waypoint data. With only four fields, both wpParam
 * and wpPoints stay null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageObjectObstacle
{
    public string uid;
    public string parentUid;
    public string name;
    public Vector3 pos;
    public Vector3 rot;
    public string[] wpParam;
    public Vector3[] wpPoints;

    public static StageObjectObstacle Decode( string _data )
    {
        StageObjectObstacle ret = new StageObjectObstacle();
        string[] data = _data.Split('|');

        // 共通部の解析
        string[] parent = data[0].Split(':');
        ret.uid = parent[1];
        if(parent.Length > 2)ret.parentUid = parent[2];
        ret.name = BuilderUtil.DecodePrefabName(data[1]);
        ret.pos = data[2].ToVector3();
        ret.rot = BuilderUtil.DecodeRotation(data[3]);

        // Exactly five fields gives comma-split parameters but no points, so wpPoints stays null.
        if( data.Length == 5 )
        {
            ret.wpParam = data[4].Split(',');
        }

        if( data.Length > 5 )
        {
            ret.wpParam = data[4].Split(',');
            
            var tmp = new List<Vector3>();
            // Every field from index 5 onward is one point; for example, seven fields give two
            // points from data[5] and data[6].
            for (int i = 5; i < data.Length; i++)
            {
                tmp.Add(data[i].ToVector3());
            }
            ret.wpPoints = tmp.ToArray();
        }
        
        return ret;
    }
}
