using UnityEngine;

/// <summary>
/// Resource paths of the game's prefabs and images, and spawning of pooled sound and effect copies.
/// Car and pet models are named P_Car_&lt;mid&gt; / P_Pet_&lt;mid&gt;, so AssetBundleSettings finds their kits.
/// </summary>
public static class PrefabUtil
{
	#region Cars and pets
	public static string GetCarModel(int _mid, TYPE_CP_MODEL _type = TYPE_CP_MODEL.lobby)
	{
		return string.Format("CarKit/Car{0}/P_Car_{0}_{1}", _mid, _type);
	}

	public static string GetPetModel(int _mid, TYPE_CP_MODEL _type = TYPE_CP_MODEL.lobby)
	{
		return string.Format("PetKit/Pet{0}/P_Pet_{0}_{1}", _mid, _type);
	}

	public static string GetCarImg(int _mid)
	{
		return "Image/Car/IMG_Car_" + _mid;
	}

	public static string GetPetImg(int _mid)
	{
		return "Image/Pet/IMG_Pet_" + _mid;
	}

	public static string GetCarDefaultProfileImg(int _mid)
	{
		return "Image/Car/IMG_CarProfile_" + _mid;
	}
	#endregion

	#region Lobby
	public static string GetAdventureWorldIcon(int _chapterId)
	{
		return "LobbyKit/Adventure/P_AdventureWorld_" + _chapterId;
	}

	public static string GetAdventureWorldImg(int _chapterId)
	{
		return "LobbyKit/Adventure/IMG_AdventureWorld_" + _chapterId;
	}

	public static string GetCrazyWorldImg(int _chapterId)
	{
		return "LobbyKit/Crazy/IMG_CrazyWorld_" + _chapterId;
	}
	#endregion

	#region Game
	public static string GetBullet(int _type)
	{
		return "GameKit/Weapon/P_Bullet_" + _type;
	}

	public static string GetMissile(int _type)
	{
		return "GameKit/Weapon/P_Missile_" + _type;
	}

	public static string GetFieldItem(TYPE_ITEM _type)
	{
		return "GameKit/Items/PI_" + _type;
	}

	public static string GetItemShadow(int _type)
	{
		return "GameKit/Shadow/PF_Shadow_" + _type;
	}

	public static string GetItemShadowBig(int _type)
	{
		return "GameKit/Shadow/PF_ShadowBig_" + _type;
	}

	public static string GetGameBg(string _name)
	{
		return "GameKit/Bg/" + _name;
	}

	// Stage record prefabs by name: P_Sign_ signs, PO_ obstacles, PI_ items, P_SM_ lobby map bases, PF_/P_a areas, else world blocks.
	public static string GetStagePrefabPath(string _name)
	{
		if (_name.StartsWith("P_Sign_")) return "GameKit/Signs/" + _name;
		if (_name.StartsWith("PO_")) return "GameKit/Obstacle/" + _name;
		if (_name.StartsWith("PI_")) return "GameKit/Items/" + _name;
		if (_name.StartsWith("P_SM_")) return "LobbyKit/StageMap/" + _name;
		if (_name.StartsWith("PF_") || _name.StartsWith("P_a")) return "AreaKit/" + _name;
		return "WorldKit/" + _name;
	}

	public static string GetStartCounter(bool _first)
	{
		return _first ? "GameKit/UI/P_StartCounter" : "GameKit/UI/P_ResumeCounter";
	}

	// Blocks a car can stand on (moving floors): the ground and block families.
	public static bool IsGroundPrefab(string _name)
	{
		return _name.Contains("Block") || _name.Contains("Ground") || _name.Contains("Road");
	}
	#endregion

	#region Spawn
	public static AudioSource CreateSfx(GameObject _prefab)
	{
		if (_prefab == null) return null;
		return _prefab.Spawn().GetComponent<AudioSource>();
	}

	public static GameObject CreateGfx(GameObject _prefab, Vector3 _pos)
	{
		GameObject go = _prefab.Spawn();
		go.transform.position = _pos;
		return go;
	}
	#endregion
}
