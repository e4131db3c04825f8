/*
 * Tracks one batch download. Each reported name is struck from the list once, and progress counts
 * the reports. When the list empties, onSuccess fires once, with true only if every bundle
 * succeeded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AssetBundleMultipleDownloadHandler {

    private List<string> bundles;
    private Action<int> onProgress;
    private Action<bool> onSuccess;

    private int total;
    private int progress;
    private int error;
    private int done;

    public AssetBundleMultipleDownloadHandler(List<string> _bundles, Action<int> _onProgress, Action<bool> _onSuccess)
    {
        this.bundles = _bundles;
        this.onProgress = _onProgress;
        this.onSuccess = _onSuccess;

        this.total = this.bundles.Count;
        this.progress = 0;
        this.error = 0;
        this.done = 0;
    }

    /// <summary>
    /// Names not in the list, or already reported, are ignored. Example: three bundles with one
    /// failure report progress 1, 2 and 3, then call onSuccess(false).
    /// </summary>
    public void OnComplete(string _abName, bool _success)
    {
        int idx = this.bundles.IndexOf(_abName);
        if (idx > -1) {
            this.bundles.RemoveAt(idx);

            ++this.progress;
            if (_success) {
                ++this.done;
            } else {
                ++this.error;
            }

            if (null != this.onProgress) {
                this.onProgress(this.progress);
            }

            if (0 == this.bundles.Count && null != this.onSuccess) {
                this.onSuccess(done == total);
            }
        }
    }

}
