// Stand-in for unity-webview's WebViewObject: no page is drawn; it keeps the visited URLs and reports each load.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> onError, onLoaded;
	readonly List<string> history = new List<string>();
	int current = -1;

	public string Url => current < 0 ? null : history[current];

	public void Init(Action<string> _cb = null, bool _transparent = false, string _ua = "", Action<string> _err = null, Action<string> _ld = null, bool _enableWKWebView = false)
	{
		onError = _err;
		onLoaded = _ld;
	}

	public void LoadURL(string _url)
	{
		history.RemoveRange(current + 1, history.Count - current - 1);
		history.Add(_url);
		current++;
		Debug.Log("WebViewObject.LoadURL: " + _url);
		Load();
	}

	public void SetMargins(int _left, int _top, int _right, int _bottom) { }
	public void SetVisibility(bool _visible) { }
	public bool CanGoBack() => current > 0;

	public void GoBack()
	{
		if (!CanGoBack()) return;
		current--;
		Load();
	}

	// A local page that isn't there is an error; anything else counts as loaded
	void Load()
	{
		string url = Url;
		if (url.StartsWith("file://") && !File.Exists(Uri.UnescapeDataString(url.Substring(7)))) onError?.Invoke(url);
		else onLoaded?.Invoke(url);
	}
}
