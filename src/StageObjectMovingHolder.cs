/*
 * Parses a '|'-separated holder record for moving blocks. The common fields are always read, but
 * the flags and routes are read only when _isGame is true; otherwise the flags stay false and
 * routes stays empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageObjectMovingHolder
{
    public string uid;
    public string parentUid;
    public string name;
    public Vector3 pos;
    public Vector3 rot;
    public bool isPlatform;
    public bool yoyoInverse;
    public bool playOnce;

    /// <summary>
    /// The empty default means a non-game decode never leaves routes null.
    /// </summary>
    public MovingBlockParam[] routes = new MovingBlockParam[]{};

    /// <summary>
    /// ステージオブジェクトの情報を元に、デコードしてステージオブジェクトインスタンスを生成
    /// </summary>
    public static StageObjectMovingHolder Decode( string _data, bool _isGame )
    {
        StageObjectMovingHolder ret = new StageObjectMovingHolder();
        string[] data = _data.Split('|');

        // 共通部の解析
        string[] parent = data[0].Split(':');
        ret.uid = parent[1];
        if(parent.Length > 2)ret.parentUid = parent[2];
        ret.name = BuilderUtil.DecodePrefabName(data[1]);
        ret.pos = data[2].ToVector3();
        ret.rot = BuilderUtil.DecodeRotation(data[3]);

        // 個別部分の解析 
        // ゲーム用データの場合のみ
        if( _isGame )
        {
            // Field 4 holds three comma-separated flags in a fixed order: platform, yoyo inverse,
            // play once.
            string[] work = data[4].Split(',');

            // Each flag is true only for exactly "1".
            ret.isPlatform = work[0] == "1";
            ret.yoyoInverse = work[1] == "1";
            ret.playOnce = work[2] == "1";

            // 移動経路の数
            var tmp = new List<MovingBlockParam>();
            // Field 5 is the route count, and routes start at field 6. For example, a count of 2
            // decodes data[6] and data[7] through MovingBlockParam.Decode.
            for (int i = 0; i < int.Parse(data[5]); i++)
            {
                tmp.Add(MovingBlockParam.Decode(data[6 + i]));
            }
            ret.routes = tmp.ToArray();
        }

        return ret;
    }
}
