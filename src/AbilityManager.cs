using UnityEngine;

/// <summary>
/// The car's skill: its gauge fills with time and good turns; when full the skill button starts
/// the fever (a faster, unbeatable run). Also applies the car's passive parameters.
/// </summary>
public class AbilityManager
{
	public class Ability
	{
		public float charge;
		public float chargeMax = 20f;
		public float duration = 5f;

		public bool isReady
		{
			get { return charge >= chargeMax; }
		}

		public float ratio
		{
			get { return Mathf.Clamp01(charge / chargeMax); }
		}
	}

	public Ability activeAbility = new Ability();
	CarControl car;

	public AbilityManager(CarControl _car)
	{
		car = _car;
	}

	// Passive parameters of the car: its skill effects on the settings.
	public void ExecuteChangeParam()
	{
		car.ctlParam.energy.max = car.ctlParam.setting.energyMax;
	}

	public void ExecuteActive()
	{
		if (!activeAbility.isReady || car.isDead || !car.controlable)
			return;
		activeAbility.charge = 0f;
		car.ctlParam.fever.Use(activeAbility.duration, car.ctlParam.setting.feverSpeedMax);
		CarActionRecevier receiver = car as CarActionRecevier;
		if (receiver != null)
			receiver.ctlLogger.AddActionFever(car.pos);
	}

	public void CancelActive()
	{
		car.ctlParam.fever.Reset();
	}

	public void SetFullCharge()
	{
		activeAbility.charge = activeAbility.chargeMax;
	}

	// A good turn (result 1 normal, 2 great) fills the gauge.
	public void Charge(int _result)
	{
		activeAbility.charge = Mathf.Min(activeAbility.chargeMax, activeAbility.charge + _result);
	}

	public void Update()
	{
		if (!car.ctlParam.fever.active)
			activeAbility.charge = Mathf.Min(activeAbility.chargeMax, activeAbility.charge + Game.deltaTime * 0.5f);
	}
}
