/*
 * Shows a 3D model, loaded from an asset bundle, under a parent object. A loading indicator is
 * shown while the bundle loads, and the model can optionally be tinted grey. Subclasses supply
 * only the prefab path for a model id. A sequence counter makes sure only the newest load request
 * builds a model, and the previous bundle download is cancelled when the bundle changes. The last
 * played animation is replayed whenever the component is re-enabled.
 */
using UnityEngine;
using System.Collections;

public abstract class Base3DView : MonoBehaviour {
	[SerializeField]
	private GameObject parent;
	[SerializeField]
	private GameObject loading;

	private int mid;

	private string res;

	private string ab;

	private GameObject model;

	private Animation anim;

	private bool grey;

	private string aniName = string.Empty;

	private Vector3 originLocalPos = Vector3.zero;

	/// <summary>
	/// Incremented by each CreateModel call. A load callback proceeds only if its captured value
	/// still matches, so slower, older loads are discarded.
	/// </summary>
	private int loadSeq;

	private void Awake() {
		originLocalPos = transform.localPosition;
	}

	public virtual void CreateModel(int _mid) {
		CreateModel(_mid, false);
	}

	public virtual void CreateModel(int _mid, bool _grey) {
		if (model != null) DestroyModel(); // 要showModel會先destroy dpModel

		if (loading != null) NGUITools.SetActive(loading, true);

		mid = _mid;
		grey = _grey;
		string res = GetModelPath(_mid);
		string ab = AssetBundleSettings.instance.GetUnitBundleName(res);
		// Cancels the earlier download only when it targets a different bundle. A reload of the
		// same bundle keeps its download running.
		if (!string.IsNullOrEmpty(this.ab) && this.ab != ab) AssetBundleManager.instance.CancelDownload(this.ab);
		this.res = res;
		this.ab = ab;
		int seq = ++loadSeq;

		AssetBundleManager.instance.LoadBundle(this.ab, (AssetBundle _bundle) => {
			if (_bundle == null || _bundle.name != this.ab || seq != loadSeq) return;
			model = ResourceUtil.CreateGameObject(null, this.res, this.ab);
			// The prefab's world scale is read before reparenting and then reapplied as local
			// scale. Only the x component is used, so a prefab with world scale (2,1,1) ends up at
			// (2,2,2) under parent.
			float scale = model.transform.lossyScale.x;
			model.transform.parent = null;
			model.transform.parent = parent.transform;
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity;
			model.transform.localScale = Vector3.one * scale;
			anim = model.GetComponentInChildren<Animation>();

			if (grey) MaterialColorManager.instance.ChangeIntoGrey(model);
			if (loading != null) NGUITools.SetActive(loading, false);
		});
	}

	public void RevertColor() {
		MaterialColorManager.instance.RevertMaterial(model);
		grey = false;
	}

	public void Show() {
		transform.localPosition = originLocalPos;
	}

	public void Hide() {
		// Moves the view far off to the side instead of deactivating it, so the model and its
		// state stay alive. Show restores the position captured in Awake.
		transform.localPosition = new Vector3(10000, 0, 0);
	}

	public void SetActive(bool _enabled) {
		if (null == model) { return; }

		model.SetActive(_enabled);

		if (string.Empty != aniName) { // 將model disable再enable,animation會停在預設showp的地方
			SetAnimation(aniName);
		}
	}

	public void SetAnimation(string _name) {
		if (null == model) {
			Debug.LogError("not loaded");
			return;
		}

		// A missing clip is only logged. Execution continues, aniName is still recorded and Play
		// is still called.
		if (null == anim[_name]) {
			Debug.LogError(string.Format("There in no {0} in animation", _name));
		}

		aniName = _name;
		anim.Play(aniName);
	}

	public int GetMID() {
		return mid;
	}

	protected void ShowModel(int _mid) {
		if (null != model) {
			DestroyModel();
		}

		CreateModel(_mid);
	}

	protected abstract string GetModelPath(int _mid);

	protected virtual void OnDestroy() {
		DestroyModel();
	}

	private void DestroyModel() {
		if (null == model) return;

		// The material tint is reverted before the model is destroyed, and grey is cleared.
		RevertColor();
		Destroy(model);
		model = null;
	}

	private void OnEnable() {
		// SetActive is deferred by one frame after enabling, which lets the stored animation be
		// replayed on the re-enabled model.
		StartCoroutine(SetActiveNextFrame(true));
	}

	IEnumerator SetActiveNextFrame(bool _enabled) {
		yield return null;

		SetActive(_enabled);
	}
}
