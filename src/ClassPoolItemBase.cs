/// <summary>
/// 정의 - ClassPool에 넣을 클래스는 이 클래스를 상속 받아야 합니다
/// </summary>
public abstract class ClassPoolItemBase
{
    /// <summary>
    /// 컨트롤러 - 풀에서 재사용 가능한 상태인지 조회합니다
    /// </summary>
    public bool CanUse()
    {
        return this.use == false;
    }

    /// <summary>
    /// 컨트롤러 - 풀에서 가용 상태임을 표시합니다
    /// </summary>
    public void Use()
    {
        this.use = true;
    }


    public void UnUse()
    {
        this.use = false;
    }

    public abstract void Clear();


    private bool use = false;
}
