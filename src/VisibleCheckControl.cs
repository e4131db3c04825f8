/*
 * Combines per-renderer visibility reports into two events for a whole object: visible when any
 * renderer is seen, and invisible when none are. Each renderer under the owner, active or not,
 * gets a VisibleCheck initialized with this control and an index into states. Listeners added with
 * AddListener run on these transitions, and CheckImmediately asks every VisibleCheck to report
 * now.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VisibleCheckControl
{
    private List<bool> states = new List<bool>();
    private List<VisibleCheck> visibleCheckList = new List<VisibleCheck>();

    private List<System.Action> onVisibles = new List<System.Action>();
    private List<System.Action> onInvisibles = new List<System.Action>();

    public VisibleCheckControl(GameObject _owner)
    {
        InitChild(_owner);
    }

    public void CheckImmediately()
    {
        for (int i = 0; i < visibleCheckList.Count; i++)
        {
            this.visibleCheckList[i].Check();
        }
    }

    public void AddListener(System.Action _onVisible, System.Action _onInvisible)
    {
        this.onVisibles.Add(_onVisible);
        this.onInvisibles.Add(_onInvisible);
    }

    public void OnVisible(int _id)
    {
        // Listeners fire only on the change from all invisible to some visible: with states
        // [F,F,F], OnVisible(1) fires them and a later OnVisible(2) does not.
        bool beforeAllInvisible = IsAllInvisible();

        this.states[_id] = true;

        if (beforeAllInvisible)
        {
            for(int i = 0; i < this.onVisibles.Count; i++)
            {
                this.onVisibles[i]();
            }            
        }
    }

    public void OnInvisible(int _id)
    {
        bool beforeAllInvisible = IsAllInvisible();

        this.states[_id] = false;

        // Fires only when the last visible renderer turns invisible; repeated reports for an id
        // that is already invisible change nothing.
        if (!beforeAllInvisible && IsAllInvisible())
        {
            for (int i = 0; i < this.onInvisibles.Count; i++)
            {
                this.onInvisibles[i]();
            }            
        }
    }

    
	private void InitChild(GameObject _owner)
	{
		Renderer[] renderArray = _owner.GetComponentsInChildren<Renderer>(true);
        
        VisibleCheck visibleCheck = null;

        // Ids run 0, 1, 2 in renderer order, matching each entry's position in states, so an id
        // outside that range throws in OnVisible or OnInvisible.
        int id = 0;
		for( int i=0; i<renderArray.Length; i++ )
		{
            visibleCheck = renderArray[i].GetComponent<VisibleCheck>();
            if (null == visibleCheck)
            {
                visibleCheck = renderArray[i].gameObject.AddComponent<VisibleCheck>();
            }

            visibleCheck.Init(this, renderArray[i], id++);
            
			states.Add(false);

            visibleCheckList.Add(visibleCheck);
		}
	}

    /// <summary>
    /// With no renderers this stays true and no listener ever fires.
    /// </summary>
    private bool IsAllInvisible()
    {
        bool allInvisible = true;

        for (int i = 0; i < states.Count; i++)
        {
            if (states[i])
            {
                allInvisible = false;
                break;
            }
        }

        return allInvisible;
    }
}
