/*
 * A scroll-list row that shows one language. Its Data carries a language code, SetData turns that
 * code into a display name through an "@LN_" localization key, and a click hands the row's wrap
 * index and data back to the owning scroll view.
 */
using UnityEngine;

public class ItemLanguageList : ScrollViewItemBase
{
    new public class Data : ScrollViewItemBase.DataBase
    {
        public string languageName = string.Empty;
            
        public Data(int _dataID) : base( _dataID )
        { }
    }

    private UILabel languageName = null;
    private Data realData = null;

    //===============================================
    //				::::: ctor :::::
    //===============================================
    public ItemLanguageList() { }

    //===============================================
    //				::::: Setter :::::
    //===============================================
    public override void SetData(DataBase _data)
    {
        base.SetData( _data );

        realData = _data as Data;
        // The key is the code with an "@LN_" prefix, so "English" becomes "@LN_English". SetData
        // expects an ItemLanguageList.Data: with any other type the as-cast gives null and this
        // line throws.
        languageName.text = Localization2.Get("@LN_" + realData.languageName);
                
    }

    //===============================================
    //				::::: Unity Callbacks :::::
    //===============================================
    private void Awake()
    {
        // Finds the child label named "Text". SetData writes to this label, so it must be found
        // here first.
        languageName = transform.FindChild("Text").GetComponent<UILabel>();        
    }

    //===============================================
    //				::::: Button Callback :::::
    //===============================================
    private void OnClick()
    {
        // Passes back the same Data object SetData stored, so the list can read the language code
        // from it.
        scrollView.OnClick_Item(this.WrapIndex, realData);
    }
}
