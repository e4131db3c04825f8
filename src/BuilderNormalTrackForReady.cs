/*
 * Builds a race track for a map, either from cached stage text or from text downloaded and saved
 * when no cached copy matches. Init compares the MD5 of the file under Constants.STAGE_PATH with
 * map.hash to choose between the two. Both paths end in ProcBuild, which creates the blocks in
 * ordered passes and then hands the track root to onBuild. map is set in Init and read again by
 * the download callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;

public class BuilderNormalTrackForReady : MonoBehaviour
{
    [System.NonSerialized]
    public Vector3 startPos;
    [System.NonSerialized]
    public Action<Transform> onBuild;

    private DMap map;


    public void Init(DMap _map)
    {
        map = _map;

        // read local file if exist
        string txt = StreamingAssetUtil.ReadText("stage/" + _map.id);

        bool isSameAsLocal = false;
        string localPath = Constants.STAGE_PATH + "/" + _map.id;
        // When no file exists, or its hash differs from map.hash, isSameAsLocal stays false and
        // the stage is downloaded.
        if (File.Exists(localPath))
        {
            using (var stream = File.OpenRead(localPath))
            {
                if (_map.hash == ConvertUtil.MD5(stream))
                {
                    isSameAsLocal = true;
                }
            }
        }

        // Request
        if (isSameAsLocal == true)
        {
            // if exist, use it
            Build(txt);
        }
		else
		{
            // if not, download and use it
            ProcGetStage(_map.file);
		}
    }

    private void ProcGetStage(string _mapFile)
    {
        RequestUtil.TextJson(
            G.GetGameTrack(_mapFile),
            ProcGetStage_Complete,
            ProcGetStage_Error
            , true
        );
    }

    private void ProcGetStage_Error(TYPE_ERROR_MSG _type)
    {
        // hide mini loading
        PopupControl.ToggleMiniLoadingPopup(false);
        // to title
        SceneChanger.ChangeToTitle();
    }

    private void ProcGetStage_Complete(Dictionary<string, object> _json)
    {
        string txt = _json["blocks"].ToString();

        // save local file
        string path = Constants.STAGE_PATH + "/" + map.id;
        // The downloaded blocks text overwrites the file that Init hashes on its next run for this
        // map id.
        File.WriteAllText(path, txt);

        // build
        Build(txt);
    }

    public void Build(string _data)
    {
        StartCoroutine(ProcBuild(_data));
    }

    private IEnumerator ProcBuild(string _data)
    {
        BuilderUtil util = new BuilderUtil();

        // create blocks
        string[] mapDataList = util.ParseMapData(_data);

        // Entry 0 describes the track root and entry 1 its background; every later object is
        // parented under track.
        Transform track = util.CreateTrack(mapDataList[0], false);

        util.CreateBg(mapDataList[1], track);

        // Shared across the passes so that later blocks can find transforms registered by earlier
        // ones, such as moving holders.
        Dictionary<string, Transform> transformRevKeys = new Dictionary<string, Transform>();

        // moving holder
        for (int i = 1; i < mapDataList.Length; i++)
        {
            if (util.IsMovingHolder(mapDataList[i]))
            {
                util.CreateMovingHolder(mapDataList[i], track, transformRevKeys);
            }
        }

        // Only the first matching type is created for each entry, so the order of these checks
        // decides which type wins.
        for (int i = 1; i < mapDataList.Length; i++)
        {
            if (util.IsRoad(mapDataList[i]))
            {
                util.CreateRoad(mapDataList[i], track, transformRevKeys, true);
            }
            else if (util.IsSlope(mapDataList[i]))
            {
                util.CreateSlope(mapDataList[i], track, transformRevKeys, true);
            }
            else if (util.IsMap(mapDataList[i]))
            {
                util.CreateMap(mapDataList[i], track, transformRevKeys);
            }
            else if (util.IsMoving(mapDataList[i]))
            {
                util.CreateMoving(mapDataList[i], track, transformRevKeys);
            }
            else if (util.IsDeco(mapDataList[i]))
            {
                util.CreateDeco(mapDataList[i], track, transformRevKeys);
            }
            else if (util.IsCoin(mapDataList[i]))
            {
                util.CreateCoin(mapDataList[i], track, transformRevKeys);
            }
            else if (util.IsScore(mapDataList[i]))
            {
                util.CreateScore(mapDataList[i], track, transformRevKeys);
            }
            else if (util.IsBattery(mapDataList[i]))
            {
                util.CreateBattery(mapDataList[i], track, transformRevKeys);
            }
            else if (util.IsFieldItem(mapDataList[i]))
            {
                util.CreateFieldItem(mapDataList[i], track, transformRevKeys);
            }
            else if (util.IsGimmick(mapDataList[i]))
            {
                util.CreateGimmick(mapDataList[i], track, transformRevKeys);
            }
            else if (util.IsObstacle(mapDataList[i]))
            {
                util.CreateObstacle(mapDataList[i], track, transformRevKeys);
            }
            else if (util.IsSign(mapDataList[i]))
            {
                util.CreateSign(mapDataList[i], track, transformRevKeys);
            }
        }

        // create shadow
        for (int i = 1; i < mapDataList.Length; i++)
        {
            if (util.IsShadow(mapDataList[i]))
            {
                util.CreateShadow(mapDataList[i], track, transformRevKeys);
            }
        }

        startPos = util.startPos;

        // Waits one frame before handing over the finished track.
        yield return null;

        onBuild(track);
    }
}
