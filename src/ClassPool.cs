using System.Collections.Generic;

/// <summary>
/// 컨트롤 - 클래스를 풀링합니다
/// </summary>
public class ClassPool<T>
    where T : ClassPoolItemBase, new()
{
    //-------------------------------------


    /** 거대한 풀. 풀 가용 범위보다 크다면 풀을 확장한다. */
    private List<T> pool;
    //-------------------------------------


    //---------------------------------------------------------------------
    //-------------------------------------
    /// <summary>
    /// 스몰 사이즈의 풀을 생성.
    /// </summary>
    public ClassPool(int _size)
    {
        int actualSize = _size * 2;
        this.pool = new List<T>(actualSize);

        // 만들어둘 것 만들어둔다.
        for (int i = 0; i < _size; ++i)
        {
            pool.Add(new T());
        }
    }
    //-------------------------------------


    //---------------------------------------------------------------------
    //-------------------------------------

    /// <summary>
    /// 컨트롤러 - 풀에 저장된 것 중 비활성화된 것을 반환한다.
    /// </summary>
    public T Get()
    {
        var ret = default(T);

        var idx = pool.FindIndex(e => e.CanUse());
        if (idx == -1)
        {
            // 새로만들어서 반환해준다.
            ret = new T();
            pool.Add(ret);
        }
        else
        {
            ret = pool[idx];
        }

        ret.Use();

        return ret;
    }

    public void Restore(T _item)
    {
        _item.UnUse();
        _item.Clear();
    }
}
