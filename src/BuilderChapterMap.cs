/*
 * Picks the map text and builds it in stages. Init either trusts the cached file, when the MD5 of
 * that file matches the map's hash, or downloads the data and writes it to that file. Build
 * gathers the distinct asset bundle names that the map's pieces need and loads them. It then
 * starts ProcBuild, which creates the pieces under the "_Track" transform and finally passes that
 * transform to the callback. Init must run first, because the later steps read the map, shadow
 * flag and callback that it stores.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Fabric.Crashlytics;
using UnityEngine;

public class BuilderChapterMap : MonoBehaviour
{
    /// <summary>
    /// ProcBuild yields whenever count % 30 == 29, so it creates about 30 pieces per frame.
    /// </summary>
    private const int createCountPerUpdate = 30;
    private bool shadow;
    private DMap map;
    /// <summary>
    /// Starts as a no-op delegate, so nothing is null before Init assigns it.
    /// </summary>
    private System.Action<Transform> onCompleteBuild = delegate { };

    private static System.Action<Transform> buildCompleteAction;

    public void Init(DMap _map, System.Action<Transform> _onComplete, bool _shadow)
    {
        onCompleteBuild = _onComplete;
        shadow = _shadow;
        map = _map;

        string text = string.Empty;
        // int.Parse throws if the map id isn't an integer. The embedded text is preferred to the
        // cached file's contents. Even so, the build only uses either one when the cached file
        // exists and passes the hash check.
        if (Constants.EMBEDED_MAP_IDS.IndexOf(int.Parse(_map.id)) > -1)
            text = StreamingAssetUtil.ReadText("map/" + _map.id);
        bool flag = false;
        string path = Constants.MAP_PATH + "/" + _map.id;
        if (File.Exists(path))
        {
            using (FileStream stream = File.OpenRead(path))
            {
                // The stream is disposed when this using block ends, before ReadAllText opens the
                // same file again.
                if (ConvertUtil.MD5(stream) == _map.hash)
                    flag = true;
            }

            if (flag && string.IsNullOrEmpty(text))
                text = File.ReadAllText(path);
        }
        // A missing file or a hash mismatch both lead to a fresh download by map file name.
        if (flag)
            Build(text);
        else
            ProcGetStage(_map.file);
    }

    private void ProcGetStage(string _mapFile)
    {
        RequestUtil.TextJson(G.GetChapterMap(_mapFile), ProcGetStage_Complete, ProcGetStage_Error, true);
    }

    /// <summary>
    /// On a request error nothing is built and the completion callback is never called.
    /// </summary>
    private void ProcGetStage_Error(TYPE_ERROR_MSG type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        SceneChanger.ChangeToTitle();
    }

    private void ProcGetStage_Complete(Dictionary<string, object> _json)
    {
        // The "blocks" value is cached under the map id, so the next Init can verify it against
        // the hash.
        string text = _json["blocks"].ToString();
        string path = Constants.MAP_PATH + "/" + map.id;
        try
        {
            File.WriteAllText(path, text);
        }
        catch (System.Exception ex)
        {
            // A failed write is reported but the build still goes ahead from the downloaded text.
            Crashlytics.RecordCustomException(ex.GetType().Name, ex.Message, ex.StackTrace);
            PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5f);
        }
        Build(text);
    }


    private void Build(string data)
    {
        // The loops here and in ProcBuild start at index 1, so the first parsed entry is never
        // treated as a piece.
        string[] mapDataList = BuilderUtil.ParseMapData(data);
        List<string> bundleNames = new List<string>();
        for (int i = 1; i < mapDataList.Length; i++)
        {
            if (BuilderUtil.IsRoad(mapDataList[i]) || BuilderUtil.IsSlope(mapDataList[i]) || BuilderUtil.IsMap(mapDataList[i])
                || BuilderUtil.IsMoving(mapDataList[i]) || BuilderUtil.IsDeco(mapDataList[i]) || BuilderUtil.IsMapLoc(mapDataList[i]))
            {
                string bundlePreifxName = BuilderUtil.DecodePrefabNameFromData(mapDataList[i]);
                string name = AssetBundleSettings.instance.GetBundleName(bundlePreifxName);

                // Each bundle is listed once. For example, ten roads that map to the same bundle
                // add only one name.
                if (!string.IsNullOrEmpty(name) && bundleNames.IndexOf(name) == -1)
                {
                    bundleNames.Add(name);
                }
            }
        }
        // The success flag is ignored, so the pieces are created even if some bundles failed to
        // load.
        SingletonMB<AssetBundleManager>.instance.LoadBundles(bundleNames, _success =>
        {
            StartCoroutine(ProcBuild(mapDataList));

        });
    }

    private IEnumerator ProcBuild(string[] _mapDataList)
    {
        Dictionary<string, Transform> transformRevKeys = new Dictionary<string, Transform>();

        int count = 0;
        Transform track = BuilderUtil.GetBaseTransform("_Track");

        // All moving holders are created in a first pass, before any other piece, and they fill
        // the same transformRevKeys used by the second pass.
        for (int i = 1; i < _mapDataList.Length; i++)
        {
            if (BuilderUtil.IsMovingHolder(_mapDataList[i]))
            {
                BuilderUtil.CreateMovingHolder(_mapDataList[i], track, transformRevKeys, false);
                ++count;
            }
        }

        // This check runs once after the holder pass, so the holder loop itself never yields.
        if (count % createCountPerUpdate == (createCountPerUpdate - 1))
            yield return null;

        for (int i = 1; i < _mapDataList.Length; i++)
        {
            if (BuilderUtil.IsRoad(_mapDataList[i]))
            {
                BuilderUtil.CreateRoad(_mapDataList[i], track, transformRevKeys, shadow);
                ++count;
                // For example, yields happen at counts 29, 59, 89 and so on, counting the holders
                // created earlier.
                if (count % createCountPerUpdate == (createCountPerUpdate - 1))
                    yield return null;
            }
            else if (BuilderUtil.IsSlope(_mapDataList[i]))
            {
                BuilderUtil.CreateSlope(_mapDataList[i], track, transformRevKeys, shadow);
                ++count;
                if (count % createCountPerUpdate == (createCountPerUpdate - 1))
                    yield return null;
            }
            else if (BuilderUtil.IsMap(_mapDataList[i]))
            {
                BuilderUtil.CreateMap(_mapDataList[i], track, transformRevKeys);
                ++count;
                if (count % createCountPerUpdate == (createCountPerUpdate - 1))
                    yield return null;
            }
            else if (BuilderUtil.IsMoving(_mapDataList[i]))
            {
                BuilderUtil.CreateMoving(_mapDataList[i], track, transformRevKeys);
                ++count;
                if (count % createCountPerUpdate == (createCountPerUpdate - 1))
                    yield return null;
            }
            else if (BuilderUtil.IsDeco(_mapDataList[i]))
            {
                BuilderUtil.CreateDeco(_mapDataList[i], track, transformRevKeys);
                ++count;
                if (count % createCountPerUpdate == (createCountPerUpdate - 1))
                    yield return null;
            }
            else if (BuilderUtil.IsMapLoc(_mapDataList[i]))
            {
                BuilderUtil.CreateMapLoc(_mapDataList[i], track, transformRevKeys);
                ++count;
                if (count % createCountPerUpdate == (createCountPerUpdate - 1))
                    yield return null;
            }

        }

        // Waits for the end of the frame before handing the finished track to the callback.
        yield return new WaitForEndOfFrame();
        onCompleteBuild(track);
    }
}
