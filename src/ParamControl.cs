using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The car's run-time parameters: way and speed, energy (half hearts), combo, jump, fever and
/// power-up effects, revive point; and the sign actions that change them (turn, teleport, boss
/// attack, lane alignment, pause). The player's car and the ghosts each have one.
/// </summary>
public class ParamControl
{
	#region Parts
	public class Move
	{
		public float speed;
		public int dirIdx;
		// Driving along the x axis (right or left).
		public bool useX;
		// speed / speedMax
		public float speedPercent;
		public bool paused;

		public void SetDirIdx(int _dirIdx, Vector3 _pos, CarBounds _bounds)
		{
			dirIdx = (_dirIdx % 4 + 4) % 4;
			useX = dirIdx % 2 == 1;
		}

		public string ToSyncParam()
		{
			return string.Format("{0}|{1}", speed.ToString("F3", System.Globalization.CultureInfo.InvariantCulture), dirIdx);
		}
	}

	public class Energy
	{
		public int remains;
		public int max = 18;

		// Changes the energy within 0..max; returns the change made.
		public int Incr(int _amount)
		{
			int old = remains;
			remains = Mathf.Clamp(remains + _amount, 0, max);
			return remains - old;
		}
	}

	public class Combo
	{
		public int count;

		public void Reset()
		{
			count = 0;
		}
	}

	public class Setting
	{
		public int energyMax = 18;
		public float speedMax = 4f;
		public float feverSpeedMax = 6f;
		public float acc = 4f;
		public float gravity = 20f;
		public float jumpPower = 6.5f;
		public float colliderScale = 1f;
		public int jumpCountMax = 1;

		// The car's skills by its grade: each grade adds to the top speeds and the second from grade 3 a double jump.
		public void CalcSkillEffect(ParamControl _param)
		{
			int grade = Game.car != null ? Game.car.grade : 0;
			speedMax *= 1f + 0.03f * grade;
			feverSpeedMax *= 1f + 0.03f * grade;
			if (grade >= 3) jumpCountMax = 2;
		}
	}

	public class Effect
	{
		public bool hasTween;
		public float speedRate = 1f;
		ParamControl owner;

		public Effect(ParamControl _owner)
		{
			owner = _owner;
		}

		// The stage weather: rain and snow make the road slippery (slower), sand heavy.
		public void ApplyWeatherEffect()
		{
			switch (owner.car.ctlGame.mgrTrack.weather)
			{
				case TYPE_WEATHER.rain: case TYPE_WEATHER.snow: speedRate = 0.9f; break;
				case TYPE_WEATHER.sand: speedRate = 0.85f; break;
				default: speedRate = 1f; break;
			}
		}
	}

	public class Teleport
	{
		public bool active;
		public float remain;
		public Vector3 exitPos;
		public Quaternion exitRot;
	}

	public class Slope
	{
		public bool isLocated;
	}

	public class Jump
	{
		public bool active;
		public int count;
		public float velocity;
	}

	public class Status
	{
		public float momentaryShield;

		public void SetMomentaryShield(float _duration)
		{
			momentaryShield = Mathf.Max(momentaryShield, _duration);
		}
	}

	public class ReviveInfo
	{
		public Vector3 lastPosition;
		public Quaternion lastRotation = Quaternion.identity;
		public int pathIdx;
		public bool canBuy;
		public int items;

		public bool available
		{
			get { return items > 0; }
		}

		public void Use()
		{
			items--;
		}

		// The revive offer was answered (a paid or watched revive, or none): it is made once a run.
		public void Buy(TYPE_REVIVE _reviveType)
		{
			canBuy = false;
		}

		public override string ToString()
		{
			return string.Format("{0}|{1}", lastPosition.ToStringCode(), pathIdx);
		}
	}

	public class Fever
	{
		public bool active;
		public float remain;

		public void Use(float _duration, float _speed)
		{
			remain = _duration;
			if (active)
				return;
			active = true;
			G.ED.DispatchEvent(new EFeverEvent { type = CubieEventType.FEVER_START, duration = _duration });
			G.ED.DispatchEvent(new EParamEvent { type = CubieEventType.PARAM_START, paramName = "fever" });
		}

		public void Reset()
		{
			if (!active)
				return;
			active = false;
			remain = 0f;
			G.ED.DispatchEvent(new EFeverEvent { type = CubieEventType.FEVER_END });
			G.ED.DispatchEvent(new EParamEvent { type = CubieEventType.PARAM_END, paramName = "fever" });
		}
	}
	#endregion

	public readonly CarControl car;
	public Move move = new Move();
	public Energy energy = new Energy();
	public Combo combo = new Combo();
	public Setting setting = new Setting();
	public Effect effect;
	public Teleport teleport = new Teleport();
	public Slope slope = new Slope();
	public Jump jump = new Jump();
	public Status status = new Status();
	public ReviveInfo revive = new ReviveInfo();
	public Fever fever = new Fever();
	public bool isGiantMode;
	// Seconds left of the magnet and score x2 power-ups, and of the shield.
	public float magnet;
	public float score2x;
	public float shield;
	float giant;
	int startEnergy;

	public ParamControl(CarControl _car)
	{
		car = _car;
		effect = new Effect(this);
	}

	// Knocks obstacles away: fever, shield, giant.
	public bool isUnbeatable
	{
		get { return fever.active || shield > 0f || isGiantMode; }
	}

	public int scoreRate
	{
		get { return score2x > 0f ? 2 : 1; }
	}

	#region Init
	// Energy from the stage hearts (2 per heart); boosters: 1 a full skill gauge, 2 one more heart, 3 a revive.
	public void InitActor()
	{
		energy.max = setting.energyMax;
		energy.remains = 0;
		energy.Incr((Game.heart > 0 ? Game.heart : 3) * 2 + (Game.useBooster2 ? 2 : 0));
		startEnergy = energy.remains;
		revive.items = Game.useBooster3 ? 1 : 0;
		revive.canBuy = Game.gameMode == TYPE_GAME_MODE.adventure || Game.gameMode == TYPE_GAME_MODE.adventureBoss || Game.gameMode == TYPE_GAME_MODE.crazy;
		if (Game.useBooster1)
			car.mgrAbility.SetFullCharge();
	}
	#endregion

	#region Update
	public void Update(float _dt)
	{
		if (teleport.active)
		{
			teleport.remain -= _dt;
			if (teleport.remain <= 0f)
				EndTeleport();
			return;
		}

		if (fever.active && (fever.remain -= _dt) <= 0f)
			fever.Reset();
		if (status.momentaryShield > 0f)
			status.momentaryShield -= _dt;
		Count(ref magnet, _dt, CubieEventType.END_MAGNET, "magnet");
		Count(ref score2x, _dt, CubieEventType.END_SCORE2x, "score2x");
		Count(ref shield, _dt, CubieEventType.END_SHIELD, "shield");
		if (isGiantMode && Count(ref giant, _dt, CubieEventType.END_GIANT, "giant"))
		{
			isGiantMode = false;
			setting.colliderScale = 1f;
		}

		float top = fever.active ? setting.feverSpeedMax : setting.speedMax;
		if (energy.remains == 0 || move.paused)
			top = 0f;
		move.speed = Mathf.MoveTowards(move.speed, top * effect.speedRate, (top == 0f ? setting.acc * 2f : setting.acc) * _dt);
		move.speedPercent = setting.speedMax > 0f ? move.speed / setting.speedMax : 0f;
	}

	// Counts a power-up down; at the end tells its end. True when it ended now.
	bool Count(ref float _remain, float _dt, CubieEventType _endType, string _name)
	{
		if (_remain <= 0f || (_remain -= _dt) > 0f)
			return false;
		_remain = 0f;
		G.ED.DispatchEvent(new EParamEvent { type = _endType, paramName = _name });
		G.ED.DispatchEvent(new EParamEvent { type = CubieEventType.PARAM_END, paramName = _name });
		return true;
	}

	// A power-up of a field item or ability; returns how long it lasts.
	public float UseItem(TYPE_ITEM _item)
	{
		CubieEventType start;
		float duration = 8f;
		switch (_item)
		{
			case TYPE_ITEM.fever:
			case TYPE_ITEM.feverGhost:
				fever.Use(5f, setting.feverSpeedMax);
				return 5f;
			case TYPE_ITEM.shield: shield = duration; start = CubieEventType.START_SHIELD; break;
			case TYPE_ITEM.score2x: score2x = duration; start = CubieEventType.START_SCORE2x; break;
			case TYPE_ITEM.magnet: magnet = duration; start = CubieEventType.START_MAGNET; break;
			case TYPE_ITEM.giant: isGiantMode = true; giant = duration; setting.colliderScale = 2f; start = CubieEventType.START_GIANT; break;
			default: return 0f;
		}
		G.ED.DispatchEvent(new EParamEvent { type = start, paramName = _item.ToString() });
		G.ED.DispatchEvent(new EParamEvent { type = CubieEventType.PARAM_START, paramName = _item.ToString() });
		return duration;
	}
	#endregion

	#region Score
	// Game score, the lap bonus plus 100 a great sign, and 1000 a heart left.
	public FinalGameScore CalcFinalScore(int _score, int _bonusScore, int _greatSignCount)
	{
		return new FinalGameScore { gameScore = _score, bonusScore = _bonusScore + _greatSignCount * 100, heartScore = GetRemainHeartNum() * 1000 };
	}

	public int GetRemainHeartNum()
	{
		return (energy.remains + 1) / 2;
	}
	#endregion

	#region Revive
	public void SetReviveData(Vector3 _pos, Quaternion _rot, int _pathIdx)
	{
		revive.lastPosition = _pos;
		revive.lastRotation = _rot;
		revive.pathIdx = _pathIdx;
	}

	// Back at the revive point, standing; a paid, watched or item revive also gives the start energy back.
	public void Revive(Transform _car, TYPE_REVIVE _reviveType)
	{
		_car.position = revive.lastPosition;
		_car.rotation = revive.lastRotation;
		move.SetDirIdx(revive.lastRotation.ToDirIndex(), _car.position, car.bodyBounds);
		move.speed = 0f;
		move.paused = false;
		teleport.active = false;
		jump.active = false;
		jump.count = 0;
		combo.Reset();
		if (_reviveType != TYPE_REVIVE.none)
			energy.Incr(startEnergy - energy.remains);
		car.roadPathChecker.pathIdx = revive.pathIdx;
		car.ctlGame.mgrTrack.ResetSignActionState();
		Game.triggeredSign = null;
	}
	#endregion

	#region Sign actions
	// Turns at the sign; result 0..2 = bad, normal, great. A first touch counts for the combo.
	public void ProcTurn(Transform _car, Transform _sign, TYPE_TURN _turn, int _result, bool _isNew)
	{
		int dir = _turn == TYPE_TURN.absolute ? _sign.rotation.ToDirIndex() : move.dirIdx + (int)_turn;
		_car.position = new Vector3(_sign.position.x, _car.position.y, _sign.position.z);
		move.SetDirIdx(dir, _car.position, car.bodyBounds);
		_car.rotation = Constants.ROTATIONS[move.dirIdx];

		if (_isNew)
		{
			if (_result > 0)
			{
				combo.count++;
				Game.result.comboMax = Mathf.Max(Game.result.comboMax, combo.count);
				car.mgrAbility.Charge(_result);
			}
			else
			{
				combo.Reset();
			}
		}
		Game.lastTriggeredSign = Game.triggeredSign;
		Game.triggeredSign = null;
	}

	public void ProcTeleport(Transform _car, Transform _model, Vector3 _signPos, Vector3 _exitPos, Vector3 _exitEuler)
	{
		StartTeleport(_car, _signPos, _exitPos, Quaternion.Euler(_exitEuler));
	}

	// Hits the boss (bonus damage) and lands at the exit.
	public void ProcAttack(Transform _car, Transform _model, Transform _sign, Transform _exit, BossControl _boss, int _bonus)
	{
		if (_boss != null)
			_boss.Damage(_bonus);
		StartTeleport(_car, _sign.position, _exit.position, _exit.rotation);
	}

	void StartTeleport(Transform _car, Vector3 _from, Vector3 _to, Quaternion _rot)
	{
		_car.position = new Vector3(_from.x, _car.position.y, _from.z);
		teleport.active = true;
		teleport.remain = 0.4f;
		teleport.exitPos = _to;
		teleport.exitRot = Constants.ROTATIONS[_rot.ToDirIndex()];
		NGUITools.SetActive(car.modelTransform.gameObject, false);
	}

	void EndTeleport()
	{
		teleport.active = false;
		car.compTransform.position = teleport.exitPos;
		car.compTransform.rotation = teleport.exitRot;
		move.SetDirIdx(teleport.exitRot.ToDirIndex(), teleport.exitPos, car.bodyBounds);
		jump.active = false;
		NGUITools.SetActive(car.modelTransform.gameObject, true);
		G.ED.DispatchEvent(new EActionEvent { type = CubieEventType.TELEPORT_END, pos = teleport.exitPos });
	}

	// Puts the car on the sign's lane: _to 0 lines up x, 1 lines up z.
	public void ProcAlign(Vector3 _pos, Vector3 _sign, int _to, float _halfWidth)
	{
		Vector3 p = car.compTransform.position;
		if (_to == 0) p.x = _sign.x;
		else p.z = _sign.z;
		car.compTransform.position = p;
	}

	// A pause sign held: the car stops until released.
	public void ProcPause(bool _pause)
	{
		move.paused = _pause;
	}
	#endregion

	public string ToSyncParam()
	{
		return string.Format("{0}|{1}", move.ToSyncParam(), energy.remains);
	}

	public override string ToString()
	{
		return string.Format("{0}|{1}|{2}|{3}", setting.speedMax, setting.feverSpeedMax, setting.acc, energy.remains);
	}
}
