/*
 * Wraps one map block in this object and tweens it between its original position and a lowered
 * position with the same x and z. Init must run first: it moves this object onto the block,
 * reparents the block under it and records both positions.
 */
using UnityEngine;

public class CrazyMapBlock : MonoBehaviour
{
    private Transform block;
    private Vector3 originPos = Vector3.zero;
    private Vector3 bottomPos = Vector3.zero;
    
    private System.Action onMoveEnd = () => {};

    public void Init(Transform _block, float _bottomY)
    {
        block = _block;
        transform.position = _block.position;
        _block.parent = transform;
        originPos = _block.position;
        bottomPos = new Vector3(originPos.x, _bottomY, originPos.z);
    }

    public void MoveDown(System.Action _onEnd)
    {
        // Sinks over a fixed 0.42 s with easeInBack, which lifts slightly before dropping.
        Move(originPos, bottomPos, 0.42f, iTween.EaseType.easeInBack, _onEnd);
    }
    
    public void MoveDownDirectly()
    {
        // Jumps straight to the bottom with no tween and no callback.
        block.position = bottomPos;
    }
    
    public void MoveUp(float _duration, System.Action _onEnd)
    {
        Move(bottomPos, originPos, _duration, iTween.EaseType.easeOutBack, _onEnd);
    }

    private void Move(Vector3 _from, Vector3 _to, float _duration, iTween.EaseType _easeType, System.Action _onEnd)
    {
        // Only one callback is kept, so starting another move replaces a pending one.
        onMoveEnd = _onEnd;
        
        // iTween looks up OnUpdateTween and OnCompleteTween on this object by name, so renaming
        // them silently breaks the move.
        iTween.ValueTo(block.gameObject, iTween.Hash("name", "MoveDownCrazyMapBlock",
                                                     "from", _from,
                                                     "to", _to,
                                                     "time", _duration,
                                                     "easetype", _easeType,
                                                     "onupdate", "OnUpdateTween",
                                                     "onupdatetarget", gameObject,
                                                     "oncomplete", "OnCompleteTween",
                                                     "oncompletetarget", gameObject));
    }

    private void OnUpdateTween(Vector3 _curPos)
    {
        block.position = _curPos;
    }
    
    private void OnCompleteTween()
    {
        onMoveEnd();
    }
}
