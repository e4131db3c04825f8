/*
 * Language picker panel. Init chooses whether the close button appears; useClose is read later, in
 * the opening tween callback. The language list is given the close handler.
 */
using UnityEngine;

public class PanelLanguageSelection : BasePanel
{
    [SerializeField] LanguageList languageList;
    [SerializeField] UIButton btnClose;

    bool useClose;

#region Public Functions
    public override void Close()
    {
        DestroyWithTween();
    }

    public void Init(bool _useClose = true)
    {
        useClose = _useClose;
    }
#endregion

#region Private Functions
    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();

        StartTweenDelay(() =>
        {
            NGUITools.SetActive(btnClose.gameObject, useClose);

            if (useClose)
            {
                EventDelegate.Set(btnClose.onClick, OnClick_Close);
            }

            // The list gets the close handler, so the panel can close from the list even when the
            // close button is hidden.
            languageList.Init(OnClick_Close);
        });
    }

    void OnClick_Close()
    {
        Close();
    }
#endregion
}
