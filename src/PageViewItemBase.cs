// Base of the cells of a paged view (PageViewBase).
using UnityEngine;

public abstract class PageViewItemBase : MonoBehaviour
{
	public virtual void SetData(DataBase _data)
	{
	}

	public class DataBase
	{
	}
}
