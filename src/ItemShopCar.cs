/*
 * Character slot in a rotating 3D shop carousel. SetData loads the character model under
 * objHolder, greyed if not owned and reused when unchanged. It also marks the slot if it holds the
 * player's current car. A FOCUS_CUBIE_SHOP_ITEM event with a pid tells every slot which one is
 * focused. The focused slot spins its model and plays "Pause", and the rest play "Run". The
 * carousel base calls SetScale and MoveVisual, and this slot keeps its select mark and its raycast
 * collider in step with them.
 */
using UnityEngine;
using System.Collections;

public class ItemShopCar : ScrollViewItemBase 
{
	public class Data : ScrollViewItemBase.DataBase
	{
		public DProdCar cubieInfo;

		public Data (int _dataID) : base(_dataID) {

		}
	}
		
	public GameObject objHolder;
	public UISprite sprSelected;
	[SerializeField] UnityEngine.Transform selectMarkRoot;

	private GameObject model;
	private UnityEngine.Transform modelTF;
	private Animation anim;
	
	private bool focused;
	private bool isSilhouette;
	private UnityEngine.BoxCollider coll;

	private float selectMarkOriginHeight;
	/// <summary>
	/// Spin speed in degrees per second around Y, applied in Update only while focused.
	/// </summary>
	private Vector3 rot = new Vector3(0, -100, 0);

	private ItemShopCar.Data realData;

	/// <summary>
	/// Last animation chosen by SetFocus, replayed in OnEnable; it stays empty until the first
	/// focus event.
	/// </summary>
	private string aniName = string.Empty;

	private Vector3 colliderOriginCenter = Vector3.zero;
	
	#region implemented abstract members of ScrollViewItemBase
	
	public override void SetData(DataBase _data)
	{
		base.SetData (_data);
		this.realData = _data as Data;
		
		SetModel ();
		SetSelected ();
	}

	public override void SetScale (float _scaleFactor)
	{
		base.SetScale (_scaleFactor);

		// The mark's y becomes its Awake-time height above objHolder times the factor; for
		// example, 100 at scale 0.8 gives 80.
		float nextValue = selectMarkOriginHeight * _scaleFactor;
		selectMarkRoot.localPosition = new Vector3 (selectMarkRoot.localPosition.x, nextValue, selectMarkRoot.localPosition.z);
	}

	public override UnityEngine.Transform GetScaleTarget()
	{
		return this.objHolder.transform;
	}

	protected override void MoveVisual( float _moveX)
	{
		base.MoveVisual (_moveX);

		// 레이 캐스트 용 가변 콜라이더
		float nextValue = colliderOriginCenter.x + _moveX;
		// Center x is the Awake-time center plus the shift; for example, 0 shifted by 50 gives 50,
		// so raycasts follow the moved visual.
		coll.center = new Vector3(nextValue, colliderOriginCenter.y, colliderOriginCenter.z);
	}

	#endregion
	
	private void Awake()
	{
		G.ED.AddEventListener<EUIEvent>( CubieEventType.FOCUS_CUBIE_SHOP_ITEM, OnFocusCubieShopItem);

		coll = GetComponent<UnityEngine.BoxCollider>();

		colliderOriginCenter = coll.center;
		selectMarkOriginHeight = this.selectMarkRoot.localPosition.y - objHolder.transform.localPosition.y;
	}

	private void OnDestroy()
	{
		DestroyModel ();

		if ( G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent> (CubieEventType.FOCUS_CUBIE_SHOP_ITEM, OnFocusCubieShopItem);
		}
	}

	private void OnEnable ()
	{
		if (null != anim && aniName != string.Empty)
		{
			StartCoroutine(DoAfterNextFrame(()=>
			{
				anim.Play(aniName);
			}));
		}

	}

	private void Update()
	{
		if ( modelTF == null || focused == false)
		{
			return;
		}

		modelTF.localEulerAngles += rot * Time.deltaTime;
	}

	private IEnumerator DoAfterNextFrame(System.Action _action)
	{
		yield return null;

		_action();
	}

	private void DestroyModel()
	{
		if ( null != model)
		{
			// Materials are reverted before the model is destroyed, which undoes any grey applied
			// in CreateModel.
			SingletonMB<MaterialColorManager>.instance.RevertMaterial(model);
			GameObject.Destroy (model);
		}
	}

	private void CreateModel (string _resModel)
	{
		model = NGUITools.AddChild (objHolder, ResourceUtil.Load<GameObject> (_resModel, AssetBundleSettings.instance.GetUnitBundleName(_resModel)));
		model.name = _resModel;
		modelTF = model.transform;
		anim = modelTF.GetComponentInChildren<Animation> ();
		// isSilhouette records that this model was greyed, so SetModel can rebuild it once the car
		// is owned.
		isSilhouette = realData.cubieInfo.has == false;

		if (realData.cubieInfo.has)
		{
			return;
		}

		SingletonMB<MaterialColorManager>.instance.ChangeIntoGrey (model);
	}

	void SetModel ()
	{
		// CreateModel also uses this name as the GameObject name, which is how the reuse check
		// below compares models.
		string name = PrefabUtil.GetCarModel (realData.cubieInfo.card.mid, TYPE_CP_MODEL.panel);

		if (model != null)
		{
			if ( (model.name != name) || (realData.cubieInfo.has && isSilhouette) )
			{
				// 이 상점 아이템의 이름이 다르거나,
				// 획득했는데, 이전에는 획득을 못했을 경우 모델을 파괴한다.
				DestroyModel();
			}
			else
			{
				return;
			}
		}

		CreateModel (name);
	}

	void SetSelected ()
	{
		bool isSelected = G.ME.car.pid == realData.cubieInfo.card.pid;
		NGUITools.SetActive (sprSelected.gameObject, isSelected);
	}

	void SetFocus (int _focusPid)
	{
		focused = _focusPid == realData.cubieInfo.card.pid;

		// Needs a model, so SetData must have run before any focus event reaches this slot; each
		// focus change restarts the spin from identity rotation.
		modelTF.localRotation = Quaternion.identity;
		aniName = focused ? "Pause" : "Run";

		if (null != anim [aniName] && anim.IsPlaying (aniName) == false)
		{
			anim.Play (aniName);
		}
	}
	
	void OnClick_Center ()
	{
		G.DispatchEvent(EventCreator.ClickCubieShopItem(data.dataID));
	}
	
	void OnFocusCubieShopItem( EUIEvent _e) {
		int carPid = _e.id;
		
		SetFocus (carPid);
	}
}
