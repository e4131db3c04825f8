/*
 * Scroll-list entry for one pet offer. It shows the pet's 3D model under objHolder, greyed when
 * the pet is not owned, and a selected mark for the player's current pet. SetData keeps the loaded
 * model or rebuilds it and updates the mark. A FOCUS_PET_SHOP_ITEM event sets the focused pet to
 * Idle and the others to Run, and Update turns the model while focused is set. Scaling and
 * sideways moves from the base class also shift the select mark and the collider.
 */
using System.Collections;
using UnityEngine;

public class ItemShopPet : ScrollViewItemBase
{
	[SerializeField]
	private Transform		selectMarkRoot;

	public GameObject		objHolder;
	public UISprite			sprSelected;

	/// <summary>
	/// Added to the local Euler angles scaled by frame time, so the model turns -100 degrees per
	/// second about Y.
	/// </summary>
	Vector3 rot = new Vector3(0, -100, 0);

	GameObject	model;
	Transform	modelTF;
	Animation	anim;
	string		aniName = string.Empty;

	bool		focused;
	bool		isSilhouette;

	BoxCollider coll;
	Vector3 colliderOriginCenter = Vector3.zero;
	/// <summary>
	/// Height of the select mark above objHolder at scale 1, measured once in Awake.
	/// </summary>
	float selectMarkOriginHeight;

	Data		realData;




	/// <summary>
	/// 데이터를 설정합니다.
	/// </summary>
	public override void SetData(DataBase _data)
	{
		base.SetData(_data);

		realData	= _data as Data;

		SetModel();
		SetSelected();

	}

	/// <summary>
	/// 크기를 조정합니다.
	/// </summary>
	public override void SetScale(float _scaleFactor)
	{
		base.SetScale(_scaleFactor);

		// 센터선택 쉐도우 위치 보정
		float	adjust	= selectMarkOriginHeight * _scaleFactor;
		// For example, a measured height of 40 at factor 0.8 places the mark at local y 32. Only y
		// changes; x and z are kept.
		selectMarkRoot.localPosition	= new Vector3(selectMarkRoot.localPosition.x, adjust, selectMarkRoot.localPosition.z);
	}

	/// <summary>
	/// 크기 조절이 일어나는 타겟을 반환합니다.
	/// </summary>
	public override Transform GetScaleTarget()
	{
		return objHolder.transform;
	}

    /// <summary>
    /// 좌우이동 시 적용할 비주얼효과.
    /// </summary>
    protected override void MoveVisual(float _moveX)
    {
        base.MoveVisual(_moveX);

		float newX	= colliderOriginCenter.x + _moveX;
		// Offsets from the Awake centre rather than the current one, so repeated moves do not add
		// up. With an origin x of 0, a move of 5 puts the centre at x 5.
		coll.center	= new Vector3(newX, colliderOriginCenter.y, colliderOriginCenter.z);
    }

    void Awake()
	{
		// Every item listens for every focus event, and SetFocus compares the pid in the event
		// itself.
		G.ED.AddEventListener<EUIEvent>(CubieEventType.FOCUS_PET_SHOP_ITEM, OnFocusPetShopItem);
		coll = GetComponent<BoxCollider>();
		colliderOriginCenter = coll.center;

		selectMarkOriginHeight = selectMarkRoot.localPosition.y - objHolder.transform.localPosition.y;
	}

	void OnDestroy()
	{
		DestroyModel();

		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.FOCUS_PET_SHOP_ITEM, OnFocusPetShopItem);
		}
	}

	/// <summary>
	/// MonoBehaviour.OnEnable()
	/// </summary>
	void OnEnable()
	{
		if (null != anim && aniName != string.Empty) {
			// Replays the clip last chosen by SetFocus one frame after the item is enabled again.
			StartCoroutine(DoAfterNextFrame(() => { anim.Play(aniName); }));
		}
	}

	void Update()
	{
		if (modelTF == null || !focused)
		{
			return;
		}

		modelTF.localEulerAngles	+= rot * Time.deltaTime;
	}


	IEnumerator DoAfterNextFrame(System.Action _action)
	{
		yield return null;
		_action();
	}

	void DestroyModel()
	{
		if (null != model) {
			// The greyed materials are reverted before the model is destroyed.
			SingletonMB<MaterialColorManager>.instance.RevertMaterial(model);
			Destroy(model);
		}
	}

	void CreateModel(string _resModel)
	{
		model			= NGUITools.AddChild(objHolder, ResourceUtil.Load<GameObject>(_resModel, AssetBundleSettings.instance.GetUnitBundleName(_resModel)));
		model.name	= _resModel;
		modelTF		= model.transform;
		anim			= modelTF.GetComponentInChildren<Animation>();
		// Records whether this copy was built grey, so SetModel can rebuild it once the pet
		// becomes owned.
		isSilhouette= !realData.petInfo.has;

		if (realData.petInfo.has) {
			return;
		} 
		
		SingletonMB<MaterialColorManager>.instance.ChangeIntoGrey(model);
	}

	void SetModel()
	{
		string	petModel	= PrefabUtil.GetPetModel(realData.petInfo.card.mid, TYPE_CP_MODEL.panel);

		if ((null != model)) {
			// The model is rebuilt when the pet's model name changed, or when an owned pet still
			// shows the grey copy. Otherwise the loaded model is kept.
			if (model.name != petModel || (realData.petInfo.has && isSilhouette)) {
				DestroyModel();
			} else {
				// 이미 모두 제대로 로딩되어 있으면 중지.
				return;
			}
		}

		CreateModel(petModel);
	}

	void SetSelected()
	{
		bool	value	= G.ME.pet.pid == realData.petInfo.card.pid;
		
		NGUITools.SetActive(sprSelected.gameObject, value);
	}

	void SetFocus(int _focusPid)
	{
		bool	value	= _focusPid == realData.petInfo.card.pid;
		focused	= value;
		
		// Every focus event resets the rotation, so turning restarts from facing forward.
		modelTF.localRotation	= Quaternion.identity;

		aniName	= value ? "Idle" : "Run";

		// Plays only a clip that exists and is not already playing, so a repeated event does not
		// restart it.
		if (anim[aniName] != null && !anim.IsPlaying(aniName)) {
			anim.Play(aniName);
		}
	}

	public void OnClick_Center()
	{
		// Sends the item's dataID, not the pet pid.
		G.DispatchEvent<EUIEvent>(EventCreator.ClickPetShopItem(data.dataID));
	}







	void OnFocusPetShopItem(EUIEvent _e)
	{
		int	focusPid	= _e.id;

		SetFocus(focusPid);
	}








	/// <summary>
	/// 초기화 필요 데이터.
	/// </summary>
	public class Data : DataBase
	{
		public DProdPet petInfo;

		public Data(int _dataID) : base(_dataID)
		{
		}
	}
}
