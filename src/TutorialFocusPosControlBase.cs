/*
 * Base for tutorial focus controllers. Create adds T to a new GameObject, whose Awake subscribes
 * the subclass handlers to the focus enable and disable events. Awake also caches the game and UI
 * cameras that SetPos uses to lay a UI mark over a world point's screen position.
 */
using UnityEngine;

/// <summary>
/// チュートリアルのフォーカス位置のコントロールをするコンポーネントの基底コンポーネント
/// </summary>
public abstract class TutorialFocusPosControlBase<T> : MonoBehaviour where T : TutorialFocusPosControlBase<T>
{
    private static T instance = null;
    
    protected Camera gameCam = null;
    protected Camera uiCam = null;

    abstract protected void OnEnableTutorialFocus(EUIEvent _e);

    abstract protected void OnDisableTutorialFocus(EUIEvent _e);

    public static T Create()
    {
        // Each call replaces the static instance.
        instance = new GameObject().AddComponent<T>();
        instance.name = typeof(T).ToString();
        
        return instance;
    }

    private void Awake()
    {
        G.ED.AddEventListener<EUIEvent>(CubieEventType.ENABLE_TUTORIAL_FOCUS, OnEnableTutorialFocus);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.DISABLE_TUTORIAL_FOCUS, OnDisableTutorialFocus);
        gameCam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        uiCam = UICamera.mainCamera;
    }

    protected void SetPos(Transform _target, Camera _destObjCam, Transform _dest)
    {
        this.SetPos(_target, _destObjCam, _dest, Vector2.zero);
    }

    protected void SetPos(Transform _target, Camera _destObjCam, Transform _dest, Vector3 _padding)
    {
        Vector3 scnPos = _destObjCam.WorldToScreenPoint(_dest.position);
        // Only x and y follow the destination; the target keeps its own z.
        scnPos.z = 0.0f;
        
        float z = _target.position.z;

        // スクリーン座標をワールド座標に変換
        Vector3 targetPos = uiCam.ScreenToWorldPoint(scnPos);
        targetPos.z = z;
        _target.position = targetPos;
        // Padding is added in local space; assigning a Vector2 leaves local z at 0.
        _target.localPosition = new Vector2(_target.localPosition.x + _padding.x, _target.localPosition.y + _padding.y);
    }
}
