/*
 * Downloads asset bundles one at a time from a single queue and reports each result to two kinds
 * of listeners. Batch handlers count results for a list of bundles, and per-bundle callbacks
 * receive the AssetBundle or null. ProcDownload takes the head of the queue and either reuses a
 * bundle the AssetBundleManager already holds or starts a request. The completion or error
 * callback then notifies listeners and schedules the next step. When the queue runs dry, all
 * listeners are dropped and isRunning is cleared, so the next Download call restarts the loop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleDownloader : MonoBehaviour {

    /// <summary>
    /// Pending bundles in download order. The one in flight has already been removed from here and
    /// is held in downloadInfo.
    /// </summary>
    private List<AssetBundleInfo> queue = new List<AssetBundleInfo>();

    private AssetBundleInfo downloadInfo;

    private List<AssetBundleMultipleDownloadHandler> multiHandlers = new List<AssetBundleMultipleDownloadHandler>();

    /// <summary>
    /// True from the first ProcDownload until the queue empties, so a second Download call does not
    /// start a parallel loop.
    /// </summary>
    private bool isRunning;

    private Dictionary<string, List<Action<AssetBundle>>> handlers = new Dictionary<string, List<Action<AssetBundle>>>();
    private Dictionary<string, Request> requests = new Dictionary<string, Request>();

    public AssetBundleDownloader ()
    {
    }

    #region 여러개의 AB 다운로드
    //
    // param _infos         download항목 list
    // param _onProgress    다운로드 진행상황 callback
    // param _onSuccess     다운로드 성공여부 callback
    //
    public void Download(List<AssetBundleInfo> _infos, Action<int> _onProgress, Action<bool> _onSuccess)
    {
        List<string> abs = new List<string>();
        for (int q = 0; q < _infos.Count; ++q) {
            abs.Add(_infos[q].name);
            this.queue.Add(_infos[q]);
        }
        
        this.multiHandlers.Add(new AssetBundleMultipleDownloadHandler(abs, _onProgress, _onSuccess));

        if (!this.isRunning) {
            this.ProcDownload(); // start
        }
    }
    #endregion

    #region 단일 AB 다운로드
    /// <summary>
    /// Queues a name only once and keeps each distinct callback only once. A callback added while
    /// its bundle is in flight is still called when that download finishes, because handlers are
    /// looked up by name at completion.
    /// </summary>
    public void Download(AssetBundleInfo _info, Action<AssetBundle> _onComplete)
    {
        if (!this.handlers.Has(_info.name)) {
            this.handlers[_info.name] = new List<Action<AssetBundle>>();    
        }
        if (this.handlers[_info.name].IndexOf(_onComplete) == -1) {
            this.handlers[_info.name].Add(_onComplete);    
        }

        if (this.queue.FindIndex(q => q.name == _info.name) == -1) {
            this.queue.Add(_info);
        }

        if (!this.isRunning) {
            this.ProcDownload(); // start
        }
    }

    /// <summary>
    /// Cancels both a queued entry and the request in flight. Batch handlers see the name as
    /// failed; per-bundle callbacks for that name are not called here.
    /// </summary>
    public void CancelDownload(string _abName)
    {
        // queue
        for (int q = this.queue.Count - 1; q > -1; --q) {
            if (this.queue[q].name == _abName) {
                this.queue.RemoveAt(q);

                foreach (AssetBundleMultipleDownloadHandler handler in this.multiHandlers.ToArray()) {
                    handler.OnComplete(_abName, false);
                }
            }
        }

        // current request ?
        if (this.requests.Has(_abName)) {
            this.requests[_abName].Kill();
            this.requests.Remove(_abName);

            foreach (AssetBundleMultipleDownloadHandler handler in this.multiHandlers.ToArray()) {
                handler.OnComplete(_abName, false);
            }

            // Scheduled here because the loop otherwise advances only from a request's own
            // completion or error callback.
            this.StartCoroutine(ProcDownload_Next());
        }
    }
    #endregion

    #region private 
    private void ProcDownload()
    {
        this.isRunning = true;

        if (this.queue.Count > 0) {

            this.downloadInfo = this.queue[0];
            this.queue.RemoveAt(0);

            {
                if (SingletonMB<AssetBundleManager>.instance.IsLoaded(this.downloadInfo.name)) 
                {
  
                    this.OnCompleteDownload(this.downloadInfo, SingletonMB<AssetBundleManager>.instance.GetBundle(this.downloadInfo.name));
                    this.StartCoroutine(ProcDownload_Next());

                }
                else
                {

                    this.requests[this.downloadInfo.name] = RequestUtil.AssetBundle(this.downloadInfo.url, this.downloadInfo.version, this.ProcDownload_Complete, this.ProcDownload_Error, false);

                }
            }

        } else {
            this.multiHandlers.Clear();
            this.handlers.Clear();

            this.isRunning = false;
        }
    }

    /// <summary>
    /// Waits for the end of the frame before taking the next entry. This keeps a run of already
    /// loaded bundles from recursing through ProcDownload and listener callbacks in one call stack.
    /// </summary>
    private IEnumerator ProcDownload_Next()
    {
        yield return new WaitForEndOfFrame();
        this.ProcDownload();
    }

    private void ProcDownload_Error(TYPE_ERROR_MSG _type)
    {
        this.requests.Remove(this.downloadInfo.name);
        this.OnCompleteDownload(this.downloadInfo, null);
        this.StartCoroutine(ProcDownload_Next());
    }

    private void ProcDownload_Complete(AssetBundle _ab)
    {

        this.requests.Remove(this.downloadInfo.name);

        SingletonMB<AssetBundleManager>.instance.SetBundle(_ab.name, _ab);

        this.OnCompleteDownload(this.downloadInfo, _ab);
        this.StartCoroutine(ProcDownload_Next());
    }

    private void OnCompleteDownload(AssetBundleInfo _info, AssetBundle _bundle)
    {
        // multi handlers
        foreach (AssetBundleMultipleDownloadHandler handler in this.multiHandlers.ToArray()) {
            handler.OnComplete(_info.name, null != _bundle);
        }

        // handler
        if (this.handlers.Has(_info.name)) {

            for (int h = 0; h < this.handlers[_info.name].Count; ++h) {
                this.handlers[_info.name][h](_bundle);
            }

            this.handlers[_info.name].Clear();
            this.handlers.Remove(_info.name);
        }
    }
    #endregion

}
