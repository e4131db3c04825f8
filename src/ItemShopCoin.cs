/*
 * Shows one coin offer row. Init fills the name, description, amount and price labels and hands
 * the money type and price to the LabelStyleBuyable that Awake bound to the price label. It then
 * turns on the badges and the one icon chosen by the icon string. A buy click is forwarded by
 * SendMessage to the owner stored in Init, so Init has to run before any click.
 */
using System;
using UnityEngine;

public class ItemShopCoin : MonoBehaviour
{
	public UIButton btnBuy;
	public UILabel lblName;
	public UILabel lblDesc;
	public UILabel lblCount;
	public UILabel lblPrice;

	/// <summary>
	/// 아이콘.
	/// </summary>
	/// <remarks>
	/// 내용상 보석 1 ~ 6 까지 4번 인덱스는 빈 스프라이트 입니다. 
	/// </remarks>
	public UIWidget[] sprIcon;
	public UIWidget widSale;
	public UIWidget widPupular;
	public UIWidget widBest;

	[NonSerialized]
	public DProdCoin info;

	GameObject owner;





	/// <summary>
	/// 보석아이템 초기화.
	/// </summary>
	/// <param name="_owner">상위 ItemShopCoin 게임오브젝트</param>
	/// <param name="_info">아이템정보</param>
	public void Init(GameObject _owner, DProdCoin _info)
	{
		owner = _owner;

		info = _info;

		lblName.text = info.name;
		lblDesc.text = info.desc;
		lblCount.text = info.amount.ToString("N0");
		lblPrice.text = info.price.ToString("N0");
		labelStyleBuyable.SetData(info.moneyType, info.price);

		NGUITools.SetActive(widPupular.gameObject, info.icon == "4");
		NGUITools.SetActive(widBest.gameObject, info.icon == "6");
		NGUITools.SetActive(widSale.gameObject, info.desc != string.Empty);
		// The icon string is read as a 1-based number, so "3" turns on sprIcon[2]. A non-numeric
		// string makes int.Parse throw, and a number outside the array throws an index error.
		NGUITools.SetActive(sprIcon[int.Parse(info.icon) - 1].gameObject, true);
	}


	public void OnClick_Buy()
	{
		owner.SendMessage("OnClick_Buy", info, SendMessageOptions.DontRequireReceiver);
	}


	LabelStyleBuyable labelStyleBuyable;

	void Awake()
	{
		// Created and bound to lblPrice here so that Init can call SetData on it and have the
		// price text styled for the money type.
		labelStyleBuyable = gameObject.AddComponent<LabelStyleBuyable>();
		labelStyleBuyable.Init(lblPrice);
	}

}
