// How an event shop product is paid: a price with its money icon, free, or by watching an ad.
using UnityEngine;

public class EventShopPurchaseWay : MonoBehaviour
{
	[SerializeField] private GameObject normalRoot = null;
	[SerializeField] private GameObject freeRoot = null;
	[SerializeField] private GameObject adRoot = null;
	[SerializeField] private UILabel lblPrice = null;
	[SerializeField] private UISprite sprMoney = null;

	public void Init(ItemEventShopList.Data _data)
	{
		ItemEventShopList.PurchaseWay _way = GetPurchaseWay(_data);
		NGUITools.SetActive(normalRoot, ItemEventShopList.PurchaseWay.Normal == _way);
		NGUITools.SetActive(freeRoot, ItemEventShopList.PurchaseWay.Free == _way);
		NGUITools.SetActive(adRoot, ItemEventShopList.PurchaseWay.Ad == _way);
		if (ItemEventShopList.PurchaseWay.Normal != _way)
			return;

		// cash products show the store's local price when the store knows it
		if (TYPE_MONEY.cash == _data.moneyType && null != StoreManager.price && StoreManager.price.Has(_data.sid))
		{
			lblPrice.text = StoreManager.price[_data.sid];
		}
		else
		{
			lblPrice.text = _data.price.ToString("N0");
		}
		NGUITools.SetActive(sprMoney.gameObject, TYPE_MONEY.cash != _data.moneyType);
		sprMoney.spriteName = GetMoneyIcon(_data.moneyType);
	}

	// A random box paid by ad opens free while its free timer is over.
	ItemEventShopList.PurchaseWay GetPurchaseWay(ItemEventShopList.Data _data)
	{
		if (TYPE_MONEY.free == _data.moneyType || (TYPE_MONEY.ad == _data.moneyType && 0 == _data.remainFree))
			return ItemEventShopList.PurchaseWay.Free;
		if (TYPE_MONEY.ad == _data.moneyType)
			return ItemEventShopList.PurchaseWay.Ad;
		return ItemEventShopList.PurchaseWay.Normal;
	}

	string GetMoneyIcon(TYPE_MONEY _moneyType)
	{
		switch (_moneyType)
		{
		case TYPE_MONEY.coin: return "Icon_Coin";
		case TYPE_MONEY.cube: return "Icon_Gem";
		}
		return "Icon_BlackGem";
	}
}
