/*
 * Fills a row of fixed sub-slots: every slot is hidden, then one slot per entry is shown and
 * filled in order.
 */
using UnityEngine;
using System.Collections.Generic;


public class ItemKeyAskList : ScrollViewItemBase {
    public class Data : ScrollViewItemBase.DataBase {
        public List<ItemKeyAskListSub.Data> subDataList;
        public Data (int _dataID) : base (_dataID) {
        }
    }
    [SerializeField]
    private List<ItemKeyAskListSub> subList;

    private ItemKeyAskList.Data realData;


    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        this.realData = _data as ItemKeyAskList.Data;

        for ( int i = 0; i < subList.Count; i++)
        {
            subList[i].gameObject.SetActive( false);
        }


        // subDataList must not hold more entries than subList has slots; with 2 entries and 4
        // slots, slots 0 and 1 are shown and slots 2 and 3 stay hidden.
        for ( int i = 0; i < realData.subDataList.Count; i++)
        {
            subList[i].gameObject.SetActive( true);
            subList[i].SetData( realData.subDataList[i]);
        }
    }


}
