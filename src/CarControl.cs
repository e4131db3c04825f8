/*
 * Init builds the car's parameters, managers, model, guides and bounds. StartRace then indexes the
 * tagged track blocks by rounded (x, z) cell and measures groundOffset. From then on the caller
 * drives each frame through UpdateParams and UpdateMovement. Move asks FindFloor and IsWall about
 * those cell tables, and FindFloor leaves the chosen block in floorBlock for Move to read right
 * after. CheckSigns sets Game.triggeredSign, which ActionManager touches. Init must come before
 * StartRace, and StartRace before any movement, since the block tables and groundOffset are empty
 * until InitTrack runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game car: its parameters, model, animation and shadow, and its run. It drives the way it
/// faces at its speed on top of the road blocks (the floor under it is looked up in the blocks the
/// track is built of), falls where there is none, stops at blocks higher than a step, jumps, and
/// tells the signs it passes. CarActionRecevier and CarActor (the player) and CarGhost (a recorded
/// racer) build on it.
/// </summary>
public class CarControl : MonoBehaviour
{
	// Whether the car stands on a floor.
	public class Character
	{
		/// <summary>
		/// Cleared when Move finds no floor within a step, or by Jump; set again when Move lands
		/// the car.
		/// </summary>
		public bool isGrounded = true;
	}

	// The model's Animation for clips played by obstacles and tweens (AnimationManager).
	public class ModelAnimation
	{
		public Animation anim;
		CarBodyAnimation body;

		public ModelAnimation(Animation _anim, CarBodyAnimation _body)
		{
			anim = _anim;
			body = _body;
		}

		public void Play(string _name, WrapMode _wrapMode)
		{
			// _name must be a clip on anim; its wrap mode is set on the clip's state before the
			// crossfade starts.
			anim[_name].wrapMode = _wrapMode;
			anim.CrossFade(_name);
		}

		// Stops the clip; with _playBase the car's own animation plays again at once.
		public void Stop(bool _playBase)
		{
			// Animation.Stop stops every clip on the model, not just the last one played.
			anim.Stop();
			if (_playBase)
				body.PlayBaseAnim();
		}
	}

	// Height a car steps up onto a block; a higher block is a wall.
	const float STEP = 0.35f;

	#region Fields
	[System.NonSerialized] public GameModeBase ctlGame;
	[System.NonSerialized] public ParamControl ctlParam;
	[System.NonSerialized] public Transform compTransform;
	[System.NonSerialized] public Transform modelTransform;
	[System.NonSerialized] public Transform startTransform;
	[System.NonSerialized] public Transform lastTouchedSign;
	[System.NonSerialized] public ModelAnimation modelAnim;
	[System.NonSerialized] public CarBodyAnimation bodyAnim;
	[System.NonSerialized] public CarBounds bodyBounds;
	/// <summary>
	/// Move rewrites forwardHit and groundHit on every call; CheckHideBalloon reads forwardHit.
	/// </summary>
	[System.NonSerialized] public CarHitStatus hitStatus = new CarHitStatus();
	[System.NonSerialized] public CarHelper helper = new CarHelper();
	[System.NonSerialized] public GhostRecorder ghostRec;
	[System.NonSerialized] public bool canRecordGhost;
	[System.NonSerialized] public bool isActor;
	[System.NonSerialized] public bool isDead;
	[System.NonSerialized] public bool isLoaded;
	[System.NonSerialized] public bool isReady;
	[System.NonSerialized] public bool isFinish;
	[System.NonSerialized] public bool controlable;
	[System.NonSerialized] public float finishTime;
	[System.NonSerialized] public CubieSfxRepository sfxRepository;
	[System.NonSerialized] public DUser userInfo;
	[System.NonSerialized] public PetControl ctlPet;
	[System.NonSerialized] public GameObject gfxBalloon;
	[System.NonSerialized] public TYPE_ITEM gfxTrailType;
	[System.NonSerialized] public AbilityManager mgrAbility;
	[System.NonSerialized] public ActionManager mgrAction;
	/// <summary>
	/// Starts with a null path until CreateRoadPathManager replaces it, so progress works before a
	/// road path is given.
	/// </summary>
	[System.NonSerialized] public RoadPathChecker roadPathChecker = new RoadPathChecker(null);
	[System.NonSerialized] public Character ctlCharacter = new Character();

	bool cancel;
	GameObject gfxTrail;
	Transform shadow;
	// Track blocks by cell: floors (road, slope) and the map terrain; blocks on moving holders.
	Dictionary<long, List<Transform>> floors = new Dictionary<long, List<Transform>>();
	Dictionary<long, List<Transform>> maps = new Dictionary<long, List<Transform>>();
	/// <summary>
	/// Moving blocks stay out of the cell tables because their positions change; FindFloor searches
	/// them by distance each frame.
	/// </summary>
	List<Transform> movingFloors = new List<Transform>();
	/// <summary>
	/// How far above a block's pivot the car's pivot stands on it; set once in InitTrack.
	/// </summary>
	float groundOffset;
	/// <summary>
	/// Side result of FindFloor: the block of the chosen floor, or null. Move reads it for the
	/// slope flag and the platform.
	/// </summary>
	Transform floorBlock;
	/// <summary>
	/// The MovingBlock the car is currently registered on as a platform target, or null.
	/// </summary>
	MovingBlock platform;
	List<SignBase> signs = new List<SignBase>();
	/// <summary>
	/// Signs the car was inside last frame, so enter and exit calls fire once per pass.
	/// </summary>
	List<SignBase> insideSigns = new List<SignBase>();
	#endregion

	// No update while stopped for good, dead or paused.
	public bool cancelUpdate
	{
		// The setter writes only cancel, so after setting false this can still read true while the
		// car is dead or the game paused.
		get { return cancel || isDead || Game.isPaused; }
		set { cancel = value; }
	}

	public Vector3 pos
	{
		get { return compTransform.position; }
	}

	// Progress along the road path, to order the racers.
	public float progress
	{
		get { return roadPathChecker.GetProgress(pos); }
	}

	#region Init
	protected virtual void Awake()
	{
		compTransform = transform;
	}

	void Start()
	{
		// Runs OnParamInit only if Init came first; once isLoaded is set, it does not run again
		// from here.
		if (ctlGame != null && !isLoaded)
			OnParamInit();
	}

	public virtual void Init(GameModeBase _ctlGame, Transform _start, DUser _info)
	{
		ctlGame = _ctlGame;
		startTransform = _start;
		userInfo = _info;
		// ParamControl and both managers take this car, so they exist before SetupModel and before
		// any update.
		ctlParam = new ParamControl(this);
		mgrAbility = new AbilityManager(this);
		mgrAction = new ActionManager(this);
		SetupModel();
		// The shadow is the child named "Shadow"; if there is none it stays null, and the shadow
		// methods then do nothing.
		shadow = compTransform.Find("Shadow");
		sfxRepository = GetComponentInChildren<CubieSfxRepository>(true);
		CarAnimationEventListener listener = GetComponentInChildren<CarAnimationEventListener>(true);
		if (listener != null)
			listener.Init(this);
		// Only the player's car in race mode records ghost actions; Jump checks this flag.
		canRecordGhost = isActor && _ctlGame.mode == TYPE_GAME_MODE.race;
	}

	// The model is the child "model" (made if missing) with the Animation and the body collider;
	// GUIDE_F/GUIDE_B mark the front and back of the body.
	void SetupModel()
	{
		modelTransform = compTransform.Find("model");
		if (modelTransform == null)
		{
			modelTransform = new GameObject("model").transform;
			modelTransform.parent = compTransform;
			modelTransform.localPosition = Vector3.zero;
			modelTransform.localRotation = Quaternion.identity;
		}
		Animation anim = modelTransform.GetComponentInChildren<Animation>(true);
		if (anim == null)
			anim = modelTransform.gameObject.AddComponent<Animation>();
		bodyAnim = anim.GetComponent<CarBodyAnimation>();
		if (bodyAnim == null)
			bodyAnim = anim.gameObject.AddComponent<CarBodyAnimation>();
		bodyAnim.Init(anim.transform);
		modelAnim = new ModelAnimation(anim, bodyAnim);

		// Without a body collider, a default one is made: 0.6 wide, 0.6 high, 0.8 long, centred
		// 0.3 up.
		BoxCollider body = modelTransform.GetComponentInChildren<BoxCollider>(true);
		if (body == null)
		{
			body = modelTransform.gameObject.AddComponent<BoxCollider>();
			body.center = new Vector3(0f, 0.3f, 0f);
			body.size = new Vector3(0.6f, 0.6f, 0.8f);
		}
		// Guides sit at body-centre height and half a body length ahead of and behind the pivot;
		// with the default body that is y 0.3, z ±0.4. AddGuide keeps guides the model already
		// has.
		AddGuide("GUIDE_F", body.center.y, body.size.z * 0.5f);
		AddGuide("GUIDE_B", body.center.y, -body.size.z * 0.5f);
		// CarBounds supplies halfLength and height, which Move and IsWall use.
		bodyBounds = new CarBounds(compTransform, body.transform);
	}

	void AddGuide(string _name, float _y, float _z)
	{
		if (compTransform.Find(_name) != null)
			return;
		Transform guide = new GameObject(_name).transform;
		guide.parent = compTransform;
		guide.localPosition = new Vector3(0f, _y, _z);
		guide.localRotation = Quaternion.identity;
	}

	public virtual void OnParamInit()
	{
		isLoaded = true;
	}

	public void CreateRoadPathManager(string _roadPath)
	{
		roadPathChecker = new RoadPathChecker(_roadPath);
	}

	public virtual void StartRace(string _roadPath, TYPE_GAME_MODE _gameMode)
	{
		InitTrack();
		isReady = true;
		ctlCharacter.isGrounded = true;
		bodyAnim.Play(TYPE_CAR_BODY_BASE_ANIM.Run);
	}

	// Collects the floor blocks and signs; the block under the start tells how high above a block's pivot the car stands.
	void InitTrack()
	{
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("road")) AddBlock(floors, go.transform);
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("slope")) AddBlock(floors, go.transform);
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("map")) AddBlock(maps, go.transform);
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("moving")) movingFloors.Add(go.transform);

		// groundOffset is the start's height above the highest block pivot at or below it in the
		// same cell, with a 0.01 tolerance. A start at y 1.5 over a block at 1.0 gives 0.5; with
		// no block under the start it is also 0.5.
		Vector3 start = startTransform != null ? startTransform.position : pos;
		Transform under = null;
		List<Transform> cell;
		if (floors.TryGetValue(Key(start), out cell))
			foreach (Transform t in cell)
				if (t.position.y <= start.y + 0.01f && (under == null || t.position.y > under.position.y))
					under = t;
		groundOffset = under != null ? start.y - under.position.y : 0.5f;

		// Inactive signs are collected as well; CheckSigns tests whether each one is active every
		// frame.
		signs.AddRange(ctlGame.mgrTrack.baseTransform.GetComponentsInChildren<SignBase>(true));
	}

	static long Key(Vector3 _p)
	{
		// Rounds x and z to whole cells and ignores y, so stacked blocks share one list. x goes in
		// the high 32 bits; z is cast to uint so a negative z does not sign-extend over x. For x
		// 3, z -1 the key is (3 << 32) ^ 0xFFFFFFFF.
		return ((long)Mathf.RoundToInt(_p.x) << 32) ^ (uint)Mathf.RoundToInt(_p.z);
	}

	static void AddBlock(Dictionary<long, List<Transform>> _dict, Transform _block)
	{
		List<Transform> cell;
		if (!_dict.TryGetValue(Key(_block.position), out cell))
			_dict[Key(_block.position)] = cell = new List<Transform>();
		cell.Add(_block);
	}
	#endregion

	#region Update
	public void UpdateParams()
	{
		if (!isReady || Game.isPaused)
			return;
		ctlParam.Update(Game.deltaTime);
	}

	public void UpdateMovement()
	{
		if (!isReady || isDead || Game.isPaused || !CanUpdatingMove())
			return;
		Move(Game.deltaTime);
		CheckSigns();
		roadPathChecker.Update(pos);
	}

	protected virtual bool CanUpdatingMove()
	{
		return !cancelUpdate;
	}

	void Move(float _dt)
	{
		Vector3 p = compTransform.position;
		Vector3 dir = Constants.DIRECTIONS[ctlParam.move.dirIdx];
		// The step along one of the fixed directions is speed times frame time; at speed 4 and dt
		// 0.05 the car moves 0.2.
		Vector3 next = p + dir * ctlParam.move.speed * _dt;

		// The probe is half a body length beyond the next position, at the current height. On a
		// hit the car stays put and its speed drops to 0.
		hitStatus.forwardHit = IsWall(next + dir * bodyBounds.halfLength, p.y);
		if (hitStatus.forwardHit)
		{
			next = p;
			ctlParam.move.speed = 0f;
		}

		ParamControl.Jump jump = ctlParam.jump;
		float floor;
		bool hasFloor = FindFloor(next, p.y, out floor);
		// In the air, gravity first lowers the velocity, then y moves by it. Velocity 5, gravity
		// 20, dt 0.05 gives velocity 4 and a 0.2 rise. The car lands only while falling and at or
		// below a floor; landing snaps it to the floor and resets the jump.
		if (jump.active || !ctlCharacter.isGrounded)
		{
			jump.velocity -= ctlParam.setting.gravity * _dt;
			next.y = p.y + jump.velocity * _dt;
			if (hasFloor && next.y <= floor && jump.velocity <= 0f)
			{
				next.y = floor;
				ctlCharacter.isGrounded = true;
				jump.active = false;
				jump.count = 0;
				jump.velocity = 0f;
				bodyAnim.PlayBaseAnim();
			}
		}
		else if (hasFloor && floor >= p.y - STEP)
		{
			next.y = floor;
		}
		else
		{
			ctlCharacter.isGrounded = false;
			jump.velocity = 0f;
		}
		compTransform.position = next;

		hitStatus.groundHit = ctlCharacter.isGrounded;
		ctlParam.slope.isLocated = ctlCharacter.isGrounded && floorBlock != null && floorBlock.CompareTag("slope");
		// The platform is the MovingBlock on the floor block's parent. The car leaves the old
		// platform before joining the new one, so at most one carries it.
		MovingBlock onBlock = ctlCharacter.isGrounded && floorBlock != null && floorBlock.parent != null ? floorBlock.parent.GetComponent<MovingBlock>() : null;
		if (onBlock != platform)
		{
			if (platform != null) platform.SetPlatformTarget(compTransform, false);
			platform = onBlock;
			if (platform != null) platform.SetPlatformTarget(compTransform, true);
		}
	}

	// The highest block top under _p that the car can stand on from height _fromY.
	bool FindFloor(Vector3 _p, float _fromY, out float _top)
	{
		// When nothing is found, _top stays float.MinValue and floorBlock stays null.
		_top = float.MinValue;
		floorBlock = null;
		List<Transform> cell;
		if (floors.TryGetValue(Key(_p), out cell))
			foreach (Transform t in cell)
				TryFloor(t, _fromY, ref _top);
		// Moving floors count when they are within 0.5 of _p in both x and z.
		foreach (Transform t in movingFloors)
			if (t != null && Mathf.Abs(t.position.x - _p.x) <= 0.5f && Mathf.Abs(t.position.z - _p.z) <= 0.5f)
				TryFloor(t, _fromY, ref _top);
		return floorBlock != null;
	}

	void TryFloor(Transform _block, float _fromY, ref float _top)
	{
		if (_block == null || !_block.gameObject.activeInHierarchy)
			return;
		// A block's top is its pivot plus groundOffset. Only tops up to STEP above _fromY count,
		// and the highest wins. From 1.5, tops 1.5 and 1.8 qualify, so 1.8 wins; 2.0 is too high.
		float top = _block.position.y + groundOffset;
		if (top <= _fromY + STEP && top > _top)
		{
			_top = top;
			floorBlock = _block;
		}
	}

	bool IsWall(Vector3 _p, float _fromY)
	{
		// Map terrain blocks only stop the car; it never stands on them, because FindFloor reads
		// floors and moving blocks only.
		return IsWall(floors, _p, _fromY) || IsWall(maps, _p, _fromY);
	}

	bool IsWall(Dictionary<long, List<Transform>> _dict, Vector3 _p, float _fromY)
	{
		List<Transform> cell;
		if (_dict.TryGetValue(Key(_p), out cell))
			foreach (Transform t in cell)
			{
				float top = t.position.y + groundOffset;
				// A block is a wall when its top is more than STEP above the car and the block,
				// taken as 1 high, reaches below the car's top. From 1.5 with height 0.6: a top of
				// 2.0 is a wall (1.0 < 2.1); a top of 3.2 passes overhead (2.2 ≥ 2.1).
				if (t != null && top > _fromY + STEP && top - 1f < _fromY + bodyBounds.height)
					return true;
			}
		return false;
	}

	// Tells the signs the car enters and leaves, and which touch sign is in range.
	void CheckSigns()
	{
		// Only the player's car reports signs and sets the touch sign.
		if (!isActor)
			return;

		SignBase touchSign = null;
		for (int i = 0; i < signs.Count; i++)
		{
			SignBase sign = signs[i];
			bool active = sign != null && sign.gameObject.activeInHierarchy;
			Vector3 d = active ? pos - sign.pos : Vector3.zero;
			// Inside means within 0.5 of the sign in x and z, and from 0.6 below to 1.2 above it.
			bool inside = active && Mathf.Abs(d.x) < 0.5f && Mathf.Abs(d.z) < 0.5f && d.y > -0.6f && d.y < 1.2f;
			bool was = insideSigns.Contains(sign);
			if (inside && !was)
			{
				insideSigns.Add(sign);
				sign.OnCarEnter(this);
			}
			else if (!inside && was)
			{
				insideSigns.Remove(sign);
				// A destroyed sign counts as left: it is dropped from the list without a call.
				if (sign != null)
					sign.OnCarExit(this);
			}
			if (active && sign.isTouchSign && sign.IsInTouchRange(this))
			{
				// The sign just turned at waits until the car has left its range.
				if (sign.compTransform != lastTouchedSign)
					touchSign = sign;
			}
			else if (sign != null && sign.compTransform == lastTouchedSign)
			{
				// Once the last touched sign is out of range or inactive, it may trigger again on
				// a later pass.
				lastTouchedSign = null;
			}
			// If a sign call just now killed the car or started a teleport, the remaining signs
			// and the touch-sign update wait for a later frame.
			if (isDead || ctlParam.teleport.active)
				return;
		}

		// With several touch signs in range, the last one in list order wins; the one replaced is
		// kept in Game.lastTriggeredSign.
		if (touchSign != Game.triggeredSign)
		{
			if (Game.triggeredSign != null)
				Game.lastTriggeredSign = Game.triggeredSign;
			Game.triggeredSign = touchSign;
		}
	}
	#endregion

	#region Actions
	public void Jump()
	{
		ParamControl.Jump jump = ctlParam.jump;
		// On the ground the count restarts, so the first jump is count 1; in the air more jumps
		// are allowed up to jumpCountMax.
		if (ctlCharacter.isGrounded)
			jump.count = 0;
		if (jump.count >= ctlParam.setting.jumpCountMax || ctlParam.teleport.active)
			return;

		jump.count++;
		jump.active = true;
		jump.velocity = ctlParam.setting.jumpPower;
		ctlCharacter.isGrounded = false;
		// Every jump after the first plays Jump2 and sends the event with isMulti set.
		bodyAnim.Play(jump.count > 1 ? TYPE_CAR_BODY_EXTRA_ANIM.Jump2 : TYPE_CAR_BODY_EXTRA_ANIM.Jump);
		G.ED.DispatchEvent(new EJumpEvent { type = CubieEventType.JUMP, isMulti = jump.count > 1 });
		if (canRecordGhost)
			ghostRec.AddAction(jump.count > 1 ? TYPE_GHOST_ACTION.actJumpX : TYPE_GHOST_ACTION.actJump1, pos, ctlParam.move.ToSyncParam());
	}

	public virtual void UseAbility()
	{
		mgrAbility.ExecuteActive();
	}

	public void UseItem(TYPE_ITEM _item)
	{
		// ctlParam.UseItem returns the effect's length; 0 or less means no trail and no alert.
		float duration = ctlParam.UseItem(_item);
		if (duration <= 0f)
			return;
		if (_item == TYPE_ITEM.shield)
			AddGfxTrail(TYPE_ITEM.shield, duration);
		if (isActor)
			ctlGame.ShowItemAlert(_item, duration);
	}

	// Tells when the energy gets low (one heart) and runs out.
	public void StartCheckStatus()
	{
		StartCoroutine(CheckStatus());
	}

	IEnumerator CheckStatus()
	{
		// Polls every 0.2 s of engine time until the car finishes. ENERGY_ONE_REMAIN fires only
		// when remains falls from above 2 to 1 or 2, so 3→2 fires and a later 2→1 does not.
		// ENERGY_EMPTY fires on each change to 0.
		int last = ctlParam.energy.remains;
		while (!isFinish)
		{
			int now = ctlParam.energy.remains;
			if (now != last)
			{
				if (now > 0 && now <= 2 && last > 2)
					G.ED.DispatchEvent(new EBatteryEvent { type = CubieEventType.ENERGY_ONE_REMAIN, amount = now });
				if (now == 0)
					G.ED.DispatchEvent(new EGameEvent { type = CubieEventType.ENERGY_EMPTY, pos = pos });
				last = now;
			}
			yield return new WaitForSeconds(0.2f);
		}
	}

	public virtual void ProcDead(TYPE_GAMEOVER _type)
	{
		isDead = true;
		controlable = false;
		ctlParam.move.speed = 0f;
		// Clearing the touch sign means a touch after death acts on nothing.
		Game.triggeredSign = null;
	}

	// The race is over for this car (clear or not): it stops where it is.
	public virtual void OnGameOver(bool _isClear)
	{
		isFinish = true;
		controlable = false;
		cancel = true;
		// finishTime is the lap clock at the moment this car's race ends.
		finishTime = ctlGame.mgrLap.time;
		Game.triggeredSign = null;
	}
	#endregion

	#region Sign events
	public virtual void OnEnterSignStart(SignStart _sign) { }
	public virtual void OnExitSignStart(SignStart _sign) { }
	public virtual void OnEnterSignEnd(SignEnd _sign) { }
	public virtual void OnExitSignEnd(SignEnd _sign) { }
	public virtual void OnEnterSignCheck(SignCheck _sign) { }
	#endregion

	#region Show
	public void Explosion()
	{
		GameObject fx = Resources.Load<GameObject>("GameKit/Effect/P_VFX_Explosion");
		if (fx != null)
			PrefabUtil.CreateGfx(fx, pos).RecycleAfter(1.5f);
		NGUITools.SetActive(modelTransform.gameObject, false);
		SetShadowActive(false);
		HideBalloon();
	}

	// Blown up and put back at the revive point at once, hidden until Revive shows it.
	public void ExplosionAndRevive()
	{
		Explosion();
		compTransform.position = ctlParam.revive.lastPosition;
		compTransform.rotation = ctlParam.revive.lastRotation;
		ctlParam.move.speed = 0f;
		ctlParam.jump.active = false;
		ctlCharacter.isGrounded = true;
	}

	public void Show()
	{
		NGUITools.SetActive(modelTransform.gameObject, true);
		SetShadowActive(true);
		// The body animation is unlocked before Run is played.
		bodyAnim.Unlock();
		bodyAnim.Play(TYPE_CAR_BODY_BASE_ANIM.Run);
	}

	public void ShowBalloon()
	{
		if (gfxBalloon != null)
			NGUITools.SetActive(gfxBalloon, true);
	}

	public void HideBalloon()
	{
		if (gfxBalloon != null)
			NGUITools.SetActive(gfxBalloon, false);
	}

	// The stuck balloon goes once the car moves on.
	public void CheckHideBalloon()
	{
		// The balloon goes only when the last Move found no wall ahead.
		if (gfxBalloon != null && gfxBalloon.activeSelf && !hitStatus.forwardHit)
			HideBalloon();
	}

	public void SetShadowActive(bool _active)
	{
		if (shadow != null)
			shadow.gameObject.SetActive(_active);
	}

	public void SetShadowSize_Origin()
	{
		if (shadow != null)
			shadow.localScale = Vector3.one;
	}

	public void SetShadowSize_Giant()
	{
		if (shadow != null)
			shadow.localScale = Vector3.one * 2f;
	}

	public void AddGfxTrail_Fever(float _duration)
	{
		AddGfxTrail(TYPE_ITEM.fever, _duration);
	}

	void AddGfxTrail(TYPE_ITEM _type, float _duration)
	{
		// Any trail already on goes first (none matches every kind), so only one trail shows at a
		// time.
		RemoveGfxTrail(TYPE_ITEM.none);
		gfxTrailType = _type;
		GameObject prefab = Resources.Load<GameObject>("GameKit/Effect/P_VFX_Trail_" + _type);
		if (prefab != null)
		{
			gfxTrail = ResourceUtil.Instantiate(prefab, compTransform);
			gfxTrail.transform.localPosition = Vector3.zero;
		}
		// The timer runs on game time and carries the trail's kind. If a shield trail is replaced
		// by a fever trail, the shield timer's removal finds a different kind and leaves the fever
		// trail alone.
		StartCoroutine(RemoveGfxTrailAfter(_type, _duration));
	}

	IEnumerator RemoveGfxTrailAfter(TYPE_ITEM _type, float _duration)
	{
		yield return new CTSWaitForSeconds(_duration);
		RemoveGfxTrail(_type);
	}

	// Removes the trail of that kind (none: whichever is on).
	public void RemoveGfxTrail(TYPE_ITEM _type)
	{
		if (_type != TYPE_ITEM.none && _type != gfxTrailType)
			return;
		if (gfxTrail != null)
			Destroy(gfxTrail);
		gfxTrail = null;
		gfxTrailType = TYPE_ITEM.none;
	}

	public void DestroyShield()
	{
		// Clears only the shield value and the shield trail; a trail of another kind stays.
		ctlParam.shield = 0f;
		RemoveGfxTrail(TYPE_ITEM.shield);
		G.ED.DispatchEvent(new EParamEvent { type = CubieEventType.END_SHIELD, paramName = "shield" });
	}
	#endregion
}
