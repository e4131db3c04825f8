/*
 * Draws a square outline of four thin quads around road signs that the controlled car is
 * approaching. SignTouchGuide.Update collects candidate signs each frame from the triggered sign
 * and from raycasts along the car's direction, and keeps one SignGuide per sign. It then calls
 * CheckGuide on each guide. CheckGuide measures the car's distance to the sign along the car's
 * axis of travel, resizes and fades the outline from that distance, and returns false when the
 * guide should go. The caller then calls Clear to destroy the guide's objects and drops the guide
 * from the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class SignGuide{
	private SignBase sign;
	private Transform[] touchGuides;
	private Material[] touchGuideMaterials;
	private float guideThickness = 0.1f;
	private Vector3 signPos;
	private Vector3 carPos = Vector3.zero;

	public SignGuide(SignBase _sign){
		sign = _sign;
		signPos = sign.pos;

		// Each guide is an empty parent holding one flattened cube. The cube is scaled in the
		// parent's space, so scaling the parent stretches the side.
		touchGuides = new Transform[4];
		touchGuides[0] = new GameObject().transform;
		touchGuides[1] = new GameObject().transform;
		touchGuides[2] = new GameObject().transform;
		touchGuides[3] = new GameObject().transform;

		List<Material> _touchGuideMaterials = new List<Material>();

		for(int i = 0; i < 4; ++i){
			touchGuides[i].name = "Z_TouchGuide_" + i;

			GameObject guide = GameObject.CreatePrimitive(PrimitiveType.Cube);
			Transform tr = guide.transform;
			Renderer mr = guide.GetComponent<Renderer>();
			// The collider is removed so the guide quads are not hit by raycasts or physics.
			Object.Destroy(guide.GetComponent<BoxCollider>());
			tr.parent = touchGuides[i].transform;
			mr.material.color = ColorUtil.GetColor(0, 255, 255, 0.5f);
			mr.material.shader = Shader.Find("UNIT5/MobileGrayAlpha");
			_touchGuideMaterials.Add(mr.material);

			switch(i){
				case 0:
				// Sides 0 and 2 run along x, and sides 1 and 3 run along z. Each is 0.1 thick and
				// nearly flat.
				tr.localScale = new Vector3(1f, 0.001f, 0.1f);
				break;

				case 1:
				tr.localScale = new Vector3(0.1f, 0.001f, 1f);
				break;

				case 2:
				tr.localScale = new Vector3(1f, 0.001f, 0.1f);
				break;

				case 3:
				tr.localScale = new Vector3(0.1f, 0.001f, 1f);
				break;
			}

			// The guides are parked far above the scene until the first DrawTouchGuide places
			// them.
			touchGuides[i].SetPositionY(9999f);
		}

		touchGuideMaterials = _touchGuideMaterials.ToArray();
	}

	public void Clear(){
		Object.Destroy(touchGuides[0].gameObject);
		Object.Destroy(touchGuides[1].gameObject);
		Object.Destroy(touchGuides[2].gameObject);
		Object.Destroy(touchGuides[3].gameObject);

		touchGuideMaterials = null;
		touchGuides = null;
		sign = null;
	}

	public bool CheckGuide(CarActor _ctlCar, float _detectDistMax){		
		// The car is projected onto the sign along one axis, so dist measures separation only
		// along the axis of travel, at the sign's height.
		if(_ctlCar.ctlParam.move.useX){
			carPos.x = signPos.x;
			carPos.z = _ctlCar.pos.z;
		}else{
			carPos.x = _ctlCar.pos.x;
			carPos.z = signPos.z;
		}
		carPos.y = signPos.y;
		float dist = Vector3.Distance(carPos, signPos);

		if(dist >= _detectDistMax){
			return false;
		}

		bool isWayBack = false;
		// The direction index picks which side of the sign counts as behind. For index 0, a car
		// with smaller z than the sign is behind it.
		switch(_ctlCar.ctlParam.move.dirIdx){
			case 0:
			if(carPos.z < signPos.z){
				isWayBack = true;
			}
			break;

			case 1:
			if(carPos.x < signPos.x){
				isWayBack = true;
			}
			break;

			case 2:
			if(carPos.z > signPos.z){
				isWayBack = true;
			}
			break;

			case 3:
			if(carPos.x > signPos.x){
				isWayBack = true;
			}
			break;
		}

		// A car behind the sign drops the guide once it is at least half a unit plus half its body
		// length away.
		if(isWayBack && dist >= 0.5f + _ctlCar.bodyBounds.halfLength){
			return false;
		}

		float distGreat = 0f;
		float distGood = 0f;
		if(sign.useTouchRange){
			distGreat = sign.distGreat * 0.5f;
			distGood = sign.distGood * 0.5f;
		}else{
			distGreat = 0.5f + _ctlCar.bodyBounds.halfLength;
		}

		float alpha = 0.5f;
		if(dist >= distGreat){
			if(!isWayBack){
				// Approaching, alpha falls linearly from 0.5 at distGreat to 0.1 at the detection
				// limit. With distGreat 0.5, limit 2 and dist 1.25, alpha is 0.5 - 0.4 × 0.75 /
				// 1.5 = 0.3.
				alpha = 0.5f - 0.4f * (dist - distGreat) / (_detectDistMax - distGreat);
			}else{
				if(dist < 0.7f){
					alpha = 0.5f - 0.4f * dist / 0.7f;
				}else{
					alpha = 0.1f;
				}
			}
		}

		float guideRange = 0f;
		float halfGuideRange = 0f;
		if(sign.useTouchRange){
			if(dist < distGreat){
				halfGuideRange = sign.guideRadiusGreat;
			}else if(dist < distGood){
				guideRange = sign.guideRadiusGood - sign.guideRadiusGreat;
				// The outline grows linearly between the two radii. With radii 0.5 and 1,
				// distGreat 0.25, distGood 0.75 and dist 0.5, the half size is 0.5 + 0.5 × 0.5 =
				// 0.75.
				halfGuideRange = sign.guideRadiusGreat + ((dist - distGreat) / (distGood - distGreat) * guideRange);
			}else if(!isWayBack){
				guideRange = sign.guideRadiusMax - sign.guideRadiusGood;
				halfGuideRange = sign.guideRadiusGood + ((dist - distGood) / (_detectDistMax - distGood) * guideRange);
			}else{
				halfGuideRange = sign.guideRadiusGood;
			}
		}else{
			if(dist < distGreat){
				halfGuideRange = sign.guideRadiusGreat;
			}else if(!isWayBack){
				guideRange = sign.guideRadiusMax - sign.guideRadiusGreat;
				halfGuideRange = sign.guideRadiusGreat + ((dist - distGreat) / (_detectDistMax - distGreat) * guideRange);
			}else{
				halfGuideRange = sign.guideRadiusGood;
			}
		}

		// The outline stays centered on the sign, and only its half size and alpha change.
		DrawTouchGuide(signPos, halfGuideRange, alpha);

		return true;
	}

	private void DrawTouchGuide(Vector3 _pos, float _dist, float _alpha){
		touchGuideMaterials[0].SetAlpha(_alpha);
		touchGuideMaterials[1].SetAlpha(_alpha);
		touchGuideMaterials[2].SetAlpha(_alpha);
		touchGuideMaterials[3].SetAlpha(_alpha);

		// Sides sit half a size away from the center. Each spans the full width plus the thickness
		// so the corners overlap.
		touchGuides[0].position = new Vector3(_pos.x, _pos.y, _pos.z + _dist);
		touchGuides[2].position = new Vector3(_pos.x, _pos.y, _pos.z - _dist);
		touchGuides[1].position = new Vector3(_pos.x + _dist, _pos.y, _pos.z);
		touchGuides[3].position = new Vector3(_pos.x - _dist, _pos.y, _pos.z);

		touchGuides[0].SetLocalScaleX((_dist * 2f) + guideThickness);
		touchGuides[2].SetLocalScaleX((_dist * 2f) + guideThickness);
		touchGuides[1].localScale = new Vector3(1f, 1f, (_dist * 2f) + guideThickness);
		touchGuides[3].localScale = new Vector3(1f, 1f, (_dist * 2f) + guideThickness);
	}
}

public class SignTouchGuide : MonoBehaviour {

	/// <summary>
	/// Guides only appear once Init has assigned the car and the dictionary. Until then, the null
	/// check on the car makes Update return.
	/// </summary>
	private CarActor ctlCar;
	private float detectDistMax = 2f;
	private Dictionary<SignBase, SignGuide> guides;

	public void Init(CarActor _ctlCar){
		ctlCar = _ctlCar;
		guides = new Dictionary<SignBase, SignGuide>();
	}

	private void Update(){
		if(ctlCar == null || ctlCar.cancelUpdate){ return; }
		if(ctlCar.ctlParam.teleport.active){ return; }

		//	 트리거 시작한 표지판
		Vector3 start = ctlCar.pos;
		// The ray starts at the rounded car height plus 0.3. A second ray starts 0.5 lower, for
		// jumps.
		start.y = Mathf.Round(start.y) + 0.3f;
		if(Game.triggeredSign != null){
			if(!guides.Has(Game.triggeredSign)){
				if(Game.triggeredSign.NeedTouchGuide(ctlCar.ctlParam.move.dirIdx)){
					AddToGuides(Game.triggeredSign);
				}
			}
		}

		//	십자가 방향
		RaycastHit hit;
		SignBase hitSign = null;
		if(Physics.Raycast(start, Constants.DIRECTIONS[ctlCar.ctlParam.move.dirIdx], out hit, detectDistMax, Constants.LAYER_SIGN)){
			hitSign = GetSign(hit);
		}

		start.y -= 0.5f;
		//	점프중일때
		#region Jump
		if(hitSign == null){
			if(ctlCar.ctlParam.jump.active){
				if(Physics.Raycast(start, Constants.DIRECTIONS[ctlCar.ctlParam.move.dirIdx], out hit, detectDistMax, Constants.LAYER_SIGN)){
					hitSign = GetSign(hit);
				}
			}
		}
		#endregion

		if(hitSign != null){
			AddToGuides(hitSign);
		}

		// The guide for the sign the car last triggered is removed immediately, before the
		// distance checks.
		if(Game.lastTriggeredSign != null && guides.Has(Game.lastTriggeredSign)){
			guides[Game.lastTriggeredSign].Clear();
			guides.Remove(Game.lastTriggeredSign);
		}

		// Removals are collected first because changing a Dictionary while enumerating its keys
		// throws.
		List<SignBase> removeList = new List<SignBase>();
		foreach(SignBase key in guides.Keys){
			if(!guides[key].CheckGuide(ctlCar, detectDistMax)){ removeList.Add(key); }
		}

		for(int i = 0; i < removeList.Count; ++i){
			guides[removeList[i]].Clear();
			guides.Remove(removeList[i]);
		}
	}

	private SignBase GetSign(RaycastHit _hit){
		if(_hit.transform.GetComponent<SignBase>() == null){ 
			return null; 
		}

		SignBase ret = _hit.transform.GetComponent<SignBase>();
		// A sign that needs no guide for the current direction is treated as no hit.
		if(!ret.NeedTouchGuide(ctlCar.ctlParam.move.dirIdx)){ return null; }

		return ret;
	}

	private void AddToGuides(SignBase _sign){
		// A sign that already has a guide is ignored, so the per-frame raycasts never create
		// duplicates.
		if(guides.Has(_sign)){ return; }

		#region Check Valid
		Vector3 carPos_tmp = ctlCar.pos;
		Vector3 signPos_tmp = _sign.pos;
		carPos_tmp.y = signPos_tmp.y;
		if(ctlCar.ctlParam.move.useX){
			carPos_tmp.x = signPos_tmp.x;
		}else{
			carPos_tmp.z = signPos_tmp.z;
		}

		// The same axis projection as CheckGuide, so a sign is only added if CheckGuide would keep
		// it.
		float dist = Vector3.Distance(carPos_tmp, signPos_tmp);
		if(dist >= detectDistMax){ return; }
		#endregion

		guides.Add(_sign, new SignGuide(_sign));
	} 
}
