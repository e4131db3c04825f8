/*
 * Popup that shows one collection reward entry by name and 3D model. The caller opens it and then
 * calls Init; setup runs once the open tween starts.
 */
using UnityEngine;

public class PanelCollectionReward : BasePanel
{
    [SerializeField]
    private UIButton btnClose;
    [SerializeField]
    private UILabel lblName;
    [SerializeField]
    private Character3DView cubieView;
    [SerializeField]
    private Pet3DView petView;

    public override void Close()
    {
        DestroyWithTween();
    }

    public void Init(PanelCollection.CollectionItemData _data)
    {
        StartTweenDelay(() =>
        {
            // 이벤트 핸들러 초기화
            EventDelegate.Set(btnClose.onClick, OnClick_Close);

            lblName.text = _data.name;

            // Characters and character rewards use the character view; every other type uses the
            // pet view.
            if (_data.type == PanelCollection.CollectionItemType.Character ||
                _data.type == PanelCollection.CollectionItemType.CompleteCharGacha)
            {
                cubieView.CreateModel(_data.mid);
            }
            else
            {
                petView.CreateModel(_data.mid);
            }
        });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();
    }

    private void OnClick_Close()
    {
        Close();
    }
}
