/*
 * Shows one collection group as a cell with a thumbnail, a state image with a text label, and a
 * focus marker. Awake caches the child objects by path, so SetData can only work after Awake has
 * run. SetData stores the group and then refreshes the thumbnail, state and focus from it.
 * RealIndex is set by Init and kept for callers to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemCollection : MonoBehaviour
{
    #region Value

    public int RealIndex { get; set; }

    #endregion

    PanelCollection.CollectionGroup data;
    UITexture Thumbnail;
    List<GameObject> stateImgList;
    UILabel stateLabel;
    GameObject focus;

    #region Method

    public void Init(PanelCollection _parent, int _realIndex)
    {
        RealIndex = _realIndex;
    }

    public void SetData(PanelCollection.CollectionGroup _data)
    {
        data = _data;

        SetThumbnail();
        SetState();
        SetFocus(data.focus);
    }

    public void SetFocus(bool _on)
    {
        focus.SetActive(_on);
    }

    void Awake()
    {
        Thumbnail = transform.FindChild("Thumbnail").GetComponent<UITexture>();
        stateImgList = new List<GameObject>();

        // Values 0 to 2 are cast to CollectionState and their names form the child paths. So
        // stateImgList[n] is the image for the state whose integer value is n, which SetState
        // relies on when it indexes by (int)state.
        for (int i = 0; i < 3; i++)
        {
            string objName = string.Format("State/Img_{0}", (PanelCollection.CollectionState)i);
            GameObject obj = transform.FindChild(objName).gameObject;
            stateImgList.Add(obj);
        }

        stateLabel = transform.FindChild("State/Text/Lbl").GetComponent<UILabel>();
        focus = transform.FindChild("Focus").gameObject;
    }

    void SetThumbnail()
    {
        PanelCollection.CollectionItemData completeItemData = data.GetCompleteGachaData();
        string texPath = string.Empty;
        // Character and CompleteCharGacha items use the car image path for the completed item's
        // mid. Every other type falls back to the pet image path.
        if (completeItemData.type == PanelCollection.CollectionItemType.Character ||
            completeItemData.type == PanelCollection.CollectionItemType.CompleteCharGacha)
        {
            texPath = PrefabUtil.GetCarImg(completeItemData.mid);
        }
        else
        {
            texPath = PrefabUtil.GetPetImg(completeItemData.mid);
        }

        ResourceUtil.SetTexture(Thumbnail, texPath);
    }

    void SetState()
    {
        PanelCollection.CollectionState state = data.GetCollectionState();

        // 이전 State 비활성화
        for (int i = 0; i < stateImgList.Count; i++)
        {
            stateImgList[i].SetActive(false);
        }

        // state 활성화
        stateImgList[(int)state].SetActive(true);

        string stateMsg = string.Empty;
        // Complete and Reward get fixed text. Any other state shows progress, e.g. 3 owned of 5
        // gives "3 / 5".
        if (state == PanelCollection.CollectionState.Complete)
        {
            stateMsg = "Complete!";
        }
        else if (state == PanelCollection.CollectionState.Reward)
        {
            stateMsg = "Reward!";
        }
        else
        {
            stateMsg = string.Format("{0} / {1}", data.GetHasNum(), data.GetTotalNum());
        }

        stateLabel.text = stateMsg;
    }

    void OnClick()
    {
    }
    #endregion
}
