/// <summary>
/// 이미 보유 중인 상품의 구매 안내 팝업 클래스
/// </summary>
public class PanelOverlapPurchaseConfirm : PanelConfirmBase
{
    private ItemEventShopList.Data productInfo;
    private bool canBuy;

    /// <summary>
    /// 클래스 생성자
    /// </summary>
    public PanelOverlapPurchaseConfirm() : base() { }

    #region PUBLIC_MEMBER_FUNCTION

    /// <summary>
    /// 파괴
    /// </summary>
    public override void Close()
    {
        OnBeforeClosing();

        DestroyWithoutTween();
    }

    /// <summary>
    ///  초기화
    /// </summary>
    public void Init(DReward _overlapInfo, ItemEventShopList.Data _productInfo, bool _canBuy)
    {
        productInfo = _productInfo;
        canBuy = _canBuy;

        InitWithDesc(GetDesc(_overlapInfo));
    }

    protected override void OnBeforeClosing()
    {
        if (false == canBuy)
        {
            return;
        }

        PanelPackagePurchaseConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.packagePurchaseConfirm, gameObject, history) as PanelPackagePurchaseConfirm;
        panel.Init(productInfo);
    }

    private string GetDesc(DReward _overlapInfo)
    {
        if (false == canBuy)
        {
            return Localization2.Get("@AD_0262");   // [AD_0262]이미 보유하고 있거나 수집한 상품으로, 추가로 구매할 수 없습니다
        }

        string item = string.Empty;

        if (TYPE_REWARD.car == _overlapInfo.type)
        {
            item = CubieUtil.GetCubieName(_overlapInfo.param);
        }
        else if (TYPE_REWARD.pet == _overlapInfo.type)
        {
            item = CubieUtil.GetPetName(_overlapInfo.param);
        }

        return Localization2.Get("@AD_0082|" + item);   // [AD_0082]이미 보유 중인 {%s}은(는) 이벤트 상품을 구입할 수 없습니다.
    }
    #endregion
}
