/*
 * Places level pieces for prototyping. The Move methods step the guide transform one unit along a
 * world axis, and the AddBlock methods instantiate a prefab, loaded by resource path, at the
 * guide's position and rotation.
 */
using UnityEngine;

public class BuilderProto : MonoBehaviour
{
	[SerializeField] Transform guide;
	
	/// <summary>
	/// T/B move along y, BR/TL along x, and TR/BL along z, so each pair of methods undoes the
	/// other.
	/// </summary>
	Vector3 MOVE_T = new Vector3(0f, 1f, 0f);
	Vector3 MOVE_B = new Vector3(0f, -1f, 0f);
	Vector3 MOVE_BR = new Vector3(1f, 0f, 0f);
	Vector3 MOVE_TR = new Vector3(0f, 0f, 1f);
	Vector3 MOVE_BL = new Vector3(0f, 0f, -1f);
	Vector3 MOVE_TL = new Vector3(-1f, 0f, 0f);
	
	public void MoveT()
	{
		guide.position = guide.position + MOVE_T;
	}
	public void MoveB()
	{
		guide.position = guide.position + MOVE_B;
	}
	public void MoveBR()
	{
		guide.position = guide.position + MOVE_BR;
	}
	public void MoveTR()
	{
		guide.position = guide.position + MOVE_TR;
	}
	public void MoveBL()
	{
		guide.position = guide.position + MOVE_BL;
	}
	public void MoveTL()
	{
		guide.position = guide.position + MOVE_TL;
	}
	
	public void AddBlock01()
	{
		AddBlock("WorldKit/BlockA/P_BlockA01");
	}
	
	public void AddBlock02()
	{
		AddBlock("WorldKit/BlockA/P_BlockA04");
	}
	
	public void AddBlock03()
	{
		AddBlock("WorldKit/BlockA/P_BlockA07");
	}
	
	public void AddBlock04()
	{
		AddBlock("WorldKit/BlockA/P_BlockA10");
	}
	
	public void AddBlock05()
	{
		AddBlock("WorldKit/BlockA/P_BlockA13");
	}
	
	public void AddBlock06()
	{
		AddBlock("WorldKit/BlockB/P_BlockB04");
	}
	
	public void AddBlock07()
	{
		AddBlock("WorldKit/BlockB/P_BlockB07");
	}
	
	public void AddBlock08()
	{
		AddBlock("WorldKit/BlockB/P_BlockB10");
	}
	
	public void AddBlock09()
	{
		AddBlock("AreaKit/Trees/PF_NTree001");
	}
	
	public void AddBlock10()
	{
		AddBlock("GameKit/Obstacle/PO_T1_001_Cone");
	}
	
	void AddBlock(string _t)
	{
		// Each call makes a new instance and keeps no reference to it, so two calls without a move
		// place two copies at the same spot.
		GameObject.Instantiate(ResourceUtil.Load<GameObject>(_t), guide.position, guide.rotation);
	}
}
