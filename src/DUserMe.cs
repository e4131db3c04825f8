using System.Collections.Generic;

/// <summary>
/// The local player (G.ME), filled from the "account" of replies: profile and statuses, the
/// equipped car and pet, the owned cards, item counts ("items": reward type → count) and pots
/// ("pots": reward type → amount). Also holds values a run keeps from before the game.
/// </summary>
public class DUserMe : DUser
{
	public DCar car;
	public DPet pet;
	public List<DCar> purchasedCarList = new List<DCar>();
	public List<DPet> purchasedPetList = new List<DPet>();
	public Dictionary<TYPE_REWARD, SafeInt> pots = new Dictionary<TYPE_REWARD, SafeInt>();
	public int lastUnlockStageID;

	// kept before a game to show the change on the result screens
	public int chapterIdBeforAdv;
	public int totalStarBeforAdv;
	public List<bool> missionClearBeforeAdv;
	public int rankPointBeforeRace;

	private Dictionary<int, int> items = new Dictionary<int, int>();

	public DUserMe(string _uid) : base(_uid) { }

	public override int carMid
	{
		get { return car == null ? 0 : car.mid; }
	}
	public override int petMid
	{
		get { return pet == null ? 0 : pet.mid; }
	}
	public override int carCount
	{
		get { return purchasedCarList.Count; }
	}
	public override int petCount
	{
		get { return purchasedPetList.Count; }
	}

	public string faceCachePath
	{
		get { return string.IsNullOrEmpty(faceRemoteUrl) ? string.Empty : RequestUtil.GetCacheFilepath(faceRemoteUrl); }
	}

	/// <summary>
	/// Skill of the equipped car's collection, at the level of the cards owned in its group.
	/// </summary>
	public RowCollectionSkill cubieCollectionSkill
	{
		get { return Singleton<TableCar>.instance.GetCollectionSkill(car.group, UnityEngine.Mathf.Max(1, purchasedCarList.FindAll(e => e.group == car.group).Count)); }
	}
	public RowCollectionSkill petCollectionSkill
	{
		get { return Singleton<TablePet>.instance.GetCollectionSkill(pet.group, UnityEngine.Mathf.Max(1, purchasedPetList.FindAll(e => e.group == pet.group).Count)); }
	}

	public override void UpdateByJson(Dictionary<string, object> _json)
	{
		base.UpdateByJson(_json);
		lastUnlockStageID = GetInt(_json, "lastUnlockStageID", lastUnlockStageID);

		if (_json.Has("car")) car = new DCar(int.Parse(_json["car"].ToString()), true);
		if (_json.Has("pet")) pet = new DPet(int.Parse(_json["pet"].ToString()), true);

		if (_json.Has("cars"))
		{
			purchasedCarList = new List<DCar>();
			foreach (var pid in _json["cars"] as List<object>)
				purchasedCarList.Add(new DCar(int.Parse(pid.ToString()), false));
			Singleton<TableCar>.instance.InjectInfo(purchasedCarList);
		}
		if (_json.Has("pets"))
		{
			purchasedPetList = new List<DPet>();
			foreach (var pid in _json["pets"] as List<object>)
				purchasedPetList.Add(new DPet(int.Parse(pid.ToString()), false));
			Singleton<TablePet>.instance.InjectInfo(purchasedPetList);
		}

		if (_json.Has("items"))
		{
			items.Clear();
			foreach (var item in _json["items"] as Dictionary<string, object>)
				items[int.Parse(item.Key)] = int.Parse(item.Value.ToString());
		}
		if (_json.Has("pots"))
		{
			pots.Clear();
			foreach (var item in _json["pots"] as Dictionary<string, object>)
			{
				var amount = new SafeInt();
				amount.Reset(int.Parse(item.Value.ToString()));
				pots[(TYPE_REWARD)int.Parse(item.Key)] = amount;
			}
		}
	}

	public int GetItemCount(TYPE_REWARD _type)
	{
		return items.Has((int)_type) ? items[(int)_type] : 0;
	}

	public void AddPurchasedCar(DCar _car)
	{
		if (purchasedCarList.FindIndex(e => e.pid == _car.pid) < 0)
			purchasedCarList.Add(_car);
	}
	public void AddPurchasedPet(DPet _pet)
	{
		if (purchasedPetList.FindIndex(e => e.pid == _pet.pid) < 0)
			purchasedPetList.Add(_pet);
	}
}
