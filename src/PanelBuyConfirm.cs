/*
 * Purchase confirm panel for the shop. Each Init* method stores the callback name and its item
 * data in the base fields, then fills in the title, message, currency icon and price. OnClickBuy
 * closes with tweens and sends them to owner. Close and OnClickClose close with an empty callback,
 * so no message is sent.
 */
using UnityEngine;

public class PanelBuyConfirm : BasePanel
{
	public UILabel lblTitle;
	public UILabel lblMessage;
	public UISprite sprPrice;
	public UILabel lblPrice;

	public override void Close()
	{
		DestroyWithTween();
	}
	
	private void Init( TYPE_MONEY _moneyType, string _title, string _message, int _price )
	{
		lblTitle.text = _title;
		lblMessage.text = _message;

		// Cube money shows the gem icon; every other money type shows the coin icon.
		if( _moneyType == TYPE_MONEY.cube )
		{
			sprPrice.spriteName = "Icon_Gem";
		}
		else
		{
			sprPrice.spriteName = "Icon_Coin";
		}

		// N0 adds group separators with no decimals; for example, 12500 gives "12,500" under an
		// English culture.
		lblPrice.text = _price.ToString( "N0" );
	}
	
	public void InitBatteryBuy( TYPE_MONEY _type, int _price, string _callback )
	{
		// With a null param, the owner still receives null rather than the panel GameObject,
		// because OnClickBuy always takes the with-param path.
		onEndCallback = _callback;
		onEndCallbackParam = null;
		Init( _type,
		     Localization.Get( "@UI_DYN_SHOP_BUY_BATTERY_1" ),
		     Localization.Get( "@UI_DYN_SHOP_BUY_BATTERY_2" ),
		     _price );
	}

	public void InitBatteryItem( DProd _info, string _callback )
	{
		onEndCallback = _callback;
		onEndCallbackParam = _info;
		Init( _info.moneyType,
		     Localization.Get( "@UI_DYN_SHOP_BUY_BATTERY_1" ),
		     Localization.Get( "@UI_DYN_SHOP_BUY_BATTERY_2" ),
		     _info.price );
	}
	
	public void InitCoinItem( DProdCoin _info, string _callback )
	{
		onEndCallback = _callback;
		onEndCallbackParam = _info;
		Init( _info.moneyType,
		     Localization.Get( "@UI_DYN_SHOP_BUY_COIN_1" ),
		     Localization.Get( "@UI_DYN_SHOP_BUY_COIN_2" ),
		     _info.price );
	}
	
	public void InitBoostItem( ItemShopBoost _item, string _callback )
	{
		onEndCallback = _callback;
		onEndCallbackParam = _item;
		Init( _item.info.moneyType,
		     Localization.Get( "@UI_DYN_SHOP_BUY_BOOST_1" ),
		     Localization.Get( "@UI_DYN_SHOP_BUY_BOOST_2" ),
		     _item.info.price );
	}
	
	public void InitCarItem( DProdCar _info, string _callback )
	{
		onEndCallback = _callback;
		onEndCallbackParam = _info;
		Init( _info.moneyType,
		     Localization.Get( "@UI_DYN_SHOP_BUY_CAR_1" ),
		     Localization.Get( "@UI_DYN_SHOP_BUY_CAR_2" ),
		     _info.price );
	}
	
	public void InitGatchaCarItem( TYPE_MONEY _type, int _price, string _callback )
	{
		onEndCallback = _callback;
		onEndCallbackParam = null;
		Init( _type,
		     Localization.Get( "@UI_DYN_SHOP_BUY_CAR_1" ),
		     Localization.Get( "@UI_DYN_SHOP_BUY_CAR_2" ),
		     _price );
	}
	
	public void InitPetItem( DProdPet _info, string _callback )
	{
		onEndCallback = _callback;
		onEndCallbackParam = _info;
		Init( _info.moneyType,
		     Localization.Get( "@UI_DYN_SHOP_BUY_PET_1" ),
		     Localization.Get( "@UI_DYN_SHOP_BUY_PET_2" ),
		     _info.price );
	}
	
	public void InitGatchaPetItem( TYPE_MONEY _type, int _price, string _callback )
	{
		onEndCallback = _callback;
		onEndCallbackParam = null;
		Init( _type,
		     Localization.Get( "@UI_DYN_SHOP_BUY_PET_1" ),
		     Localization.Get( "@UI_DYN_SHOP_BUY_PET_2" ),
		     _price );
	}

	public void OnClickBuy()
	{
		// Sets onEndCallbackWithParam before closing, so LazyDestroy sends the stored param to
		// owner's method, and only if owner is non-null.
		DestroyWithTween(onEndCallback, onEndCallbackParam);
	}

	public void OnClickClose()
	{
		Close();
	}
}
