// The inventory grid of cubies or pets (rows of InvenGroupDetailListItem).
public class InvenGroupDetailList : InvenGroupDetailListBase
{
	protected override string GetItemPrefabPath()
	{
		return "Scene/PanelItems/InvenGroupDetailListItem";
	}

	protected override InvenGroupDetailItemSubBase.DataBase CreateItemSubData(PanelInvenBase.DataBase _invenData)
	{
		InvenGroupDetailItemSubBase.DataBase _data = new InvenGroupDetailItemSubBase.DataBase();
		_data.invenData = _invenData;
		return _data;
	}
}
