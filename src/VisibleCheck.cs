/*
 * Reports a renderer's visibility to a VisibleCheckControl by id, both when Unity raises
 * visibility changes and when Check is called.
 */
using UnityEngine;

public class VisibleCheck : MonoBehaviour
{
    private VisibleCheckControl owner = null;
    private Renderer ren;
    private int id = -1;

    public void Init(VisibleCheckControl _owner, Renderer _renderer, int _id)
    {
        owner = _owner;
        ren = _renderer;
        id = _id;
    }

    /// <summary>
    /// Needs Init first, since owner and ren start null.
    /// </summary>
    public void Check()
    {
        if (ren.isVisible)
        {
            OnBecameVisible();
        }
        else
        {
            OnBecameInvisible();
        }
    }

    void OnBecameVisible() 
    {
        owner.OnVisible(id);
    }  

    void OnBecameInvisible() 
    {
        owner.OnInvisible(id);
    }
}
