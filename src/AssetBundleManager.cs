/*
 * Keeps the catalogue of known bundles (name, url, version) and the bundles loaded so far.
 * Downloads are handed to an AssetBundleDownloader added to the same GameObject. SetBundleInfos
 * must run first: the load methods treat an empty catalogue as not ready and fail through their
 * callbacks. The downloader calls back into IsLoaded, GetBundle and SetBundle, so bundles fetched
 * by either load path end up in the same dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AssetBundleManager : SingletonMB<AssetBundleManager> {

    private Dictionary<string, AssetBundleInfo> infos = new Dictionary<string, AssetBundleInfo>();
    private Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

    private AssetBundleDownloader downloader;

    public AssetBundleManager()
    {
    }

    #region Unity Method

    void Awake () {
        this.downloader = this.gameObject.AddComponent<AssetBundleDownloader>();
    }

    #endregion

    /// <summary>
    /// Rebuilds the catalogue from a list of dictionaries with the keys "file" and "ver". Each ver
    /// must parse as an int, and a repeated file name makes Dictionary.Add throw.
    /// </summary>
    public void SetBundleInfos(List<object> _infos)
    {
        this.infos.Clear();
        foreach (object d in _infos) {
            Dictionary<string, object> info = d as Dictionary<string, object>;

            string file = info["file"].ToString();
            int ver = int.Parse(info["ver"].ToString());
            this.infos.Add(file, new AssetBundleInfo{ name = file, url = G.GetBundle(ver, file), version = ver});
        }
    }

    /// <summary>
    /// Queues every catalogued bundle that the settings mark as needed and that Unity's cache does
    /// not hold at that version. It returns how many were queued; when it returns 0, neither
    /// callback is ever called, so the caller must treat 0 as finished.
    /// </summary>
    public int DownloadCommonBundles(Action<int> _onProgress, Action<bool> _onSuccess)
    {
        // 모두 다운로드 해야 하는 경우
        List<AssetBundleInfo> dList = new List<AssetBundleInfo>();
        foreach (AssetBundleInfo info in this.infos.Values) {

            // 다운로드 필요 && cached == false
            if (AssetBundleSettings.instance.IsDownloadNeeded(info.name) && !Caching.IsVersionCached(info.name, info.version)) {
                dList.Add(info);
            }
        }
        
        int downloadCount = dList.Count;
        if (downloadCount > 0) {

            this.downloader.Download(dList, _onProgress, _onSuccess);
        }

        return downloadCount;
    }

    /// <summary>
    /// Loads several bundles and reports once. Names missing from the catalogue are logged and
    /// skipped, not counted as failures. Example: for ["a","b","c"] with a loaded and c unknown,
    /// only b is downloaded, and _onSuccess gets true only if b succeeds; if nothing is left to
    /// load, it gets true at once.
    /// </summary>
    public void LoadBundles(List<string> _abNames, Action<bool> _onSuccess)
    {
        if (this.infos.IsNullOrEmpty()) {

            Debug.LogError(string.Format("[CUBIE::AssetBundleManager] {0}:: not ready, ab={1}", "LoadBundles", _abNames.Count));

            _onSuccess(false);
            return;
        }

        List<AssetBundleInfo> list = new List<AssetBundleInfo>();
        foreach (string abName in _abNames) {
            
            if (this.infos.Has(abName)) {
                if (!this.IsLoaded(abName)) {
                    list.Add(this.infos[abName]);
                }            
            } else {
                Debug.LogError(string.Format("[CUBIE::AssetBundleManager] {0}:: ab={1}", "LoadBundles", abName));
            }
        }

        if (list.Count == 0) {
            _onSuccess(true);
        } else {
            this.downloader.Download(list, null, _onSuccess);
        }
    }

    public bool IsLoaded(string _abName)
    {
        return this.bundles.Has(_abName);
    }

    public void SetBundle(string _abName, AssetBundle _ab)
    {
        this.bundles[_abName] = _ab;
    } 

    public AssetBundle GetBundle(string _abName)
    {
        return this.bundles.Has(_abName) ? this.bundles[_abName] : null;
    }

    public void CancelDownload(string _abName)
    {
        this.downloader.CancelDownload(_abName);
    }

    public T LoadAsset<T>(string _res, string _abName) where T : UnityEngine.Object
    {
        if (!this.IsLoaded(_abName)) {

            Debug.LogError(string.Format("[CUBIE::AssetBundleManager] {0}:: not loaded, ab={1}, res={2}", "LoadAsset", _abName, _res));
            
            return null;
        }

        T tAsset = this.bundles[_abName].LoadAsset<T>(_res);
        if (null == tAsset) {
            Debug.LogError(string.Format("[CUBIE::AssetBundleManager] {0}:: not found, ab={1}, res={2}", "LoadAsset", _abName, _res));    
            return null;
        }

        return tAsset;
    }

    /// <summary>
    /// When the bundle is not loaded yet, the name must be a catalogue key. A bundle that is
    /// already loaded is handed to the callback synchronously, inside this call.
    /// </summary>
    public void LoadBundle(string _abName, Action<AssetBundle> _onSuccess)
    {
        if (this.infos.IsNullOrEmpty()) {

            Debug.LogError(string.Format("[CUBIE::AssetBundleManager] {0}:: not ready, ab={1}", "LoadBundle", _abName));
            
            _onSuccess(null);
            return;
        }

        if (this.IsLoaded(_abName)) {

            _onSuccess(this.bundles[_abName]);

        } else {

            this.downloader.Download(this.infos[_abName], _onSuccess);
        }
    }

    /// <summary>
    /// Passing true also destroys objects already loaded from the bundle; false leaves them alive
    /// but detached from it.
    /// </summary>
    public void UnloadBundle(string _abName, bool _unloadAllLoadedObjects = false)
    {
        if (this.IsLoaded(_abName)) {

            this.bundles[_abName].Unload(_unloadAllLoadedObjects);
            this.bundles[_abName] = null;

            this.bundles.Remove(_abName);
        }
    }

    public void UnloadBundles(bool _unloadAllLoadedObjects = false)
    {
        // Keys are copied first so the loop does not enumerate the dictionary it writes to.
        List<string> keys = new List<string>(this.bundles.Keys);
        foreach (string key in keys) {
            this.bundles[key].Unload(_unloadAllLoadedObjects);
            this.bundles[key] = null;
        }

       this.bundles.Clear();
    }

    /// <summary>
    /// Removal waits for a second loop because the first one is enumerating bundles; ignores holds
    /// the names that were unloaded.
    /// </summary>
    public void UnloadBundles(List<string> _exceptBundles, bool _unloadAllLoadedObjects = false)
    {
        List<string> ignores = new List<string>();
        foreach (KeyValuePair<string, AssetBundle> abPair in this.bundles) {
            if (_exceptBundles.IndexOf(abPair.Key) == -1) { // 해제 대상
                abPair.Value.Unload(_unloadAllLoadedObjects);
                
                ignores.Add(abPair.Key);
            }
        }

        foreach (string key in ignores) {
            this.bundles[key] = null;
            this.bundles.Remove(key);
        }
    }
 
}
