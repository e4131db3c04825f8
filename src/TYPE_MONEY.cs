/// <summary>
/// 게임에서 사용되는 재화 타입.
/// </summary>
public enum TYPE_MONEY
{ 
    free = 0,
    coin = 1, // 게임 재화
    cube = 2, // 유료 재화(인게임에서 구매 가능)
    bube = 3, // 유료 재화(캐쉬구매로만 획득 가능)
    cash = 4, // 현금
	ad = 5  // 광고 재화
}
