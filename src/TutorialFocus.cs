/*
 * OnEnable dispatches an event with focusMark and focusType, and OnDisable one with focusMark
 * only, so listeners can track which marks are shown.
 */
using UnityEngine;

/// <summary>
/// チュートリアル フォーカスクラス
/// </summary>
public class TutorialFocus : MonoBehaviour
{
    [SerializeField]
    private Transform focusMark = null;
    
    [SerializeField]
    private TutorialFocusType focusType = TutorialFocusType.None;

    private void OnEnable()
    {
        G.DispatchEvent(EventCreator.EnableTutorialFocus(focusMark, this.focusType));
    }

    private void OnDisable()
    {
        G.DispatchEvent(EventCreator.DisableTutorialFocus(focusMark));
    }
}
