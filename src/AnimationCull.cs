/*
 * Pauses a GameObject's child CTSAnimation components while it is off screen, but only after one
 * of them has reported its first play. Visibility events come from a VisibleCheckControl handed to
 * SetVisibleCallback. The nested control collects the children in Awake and funnels every child's
 * first-play report into a single call to OnPlayAniFirst, which turns the animations off if the
 * object is not visible at that moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AnimationCull : MonoBehaviour
{
    private CTSAnimationControl aniControl;

    private bool visible;
    /// <summary>
    /// Set once a child animation has first played; until then OnInvisible leaves the animations
    /// running.
    /// </summary>
    private bool aniFirst;
    
    public void SetVisibleCallback(VisibleCheckControl _visibleCheck)
    {
        _visibleCheck.AddListener(this.OnVisible, this.OnInvisible);
    }

    void Awake()
    {
        // Created in Awake so it exists before visibility callbacks, wired in other components'
        // Start, call TurnOn or TurnOff.
        this.aniControl = new CTSAnimationControl(this.gameObject, this.OnPlayAniFirst);
    }
    
    void OnVisible()
    {
        this.visible = true;
        this.aniControl.TurnOn();
    }

    void OnInvisible()
    {
        this.visible = false;

        if (this.aniFirst)
        {
            this.aniControl.TurnOff();
        }
    }

    void OnPlayAniFirst()
    {
        this.aniFirst = true;

        if (this.visible)
        {
            return;
        }

        this.aniControl.TurnOff();
    }

    #region CTSAniControl
    class CTSAnimationControl
    {
        private List<CTSAnimation> ctsAniList = new List<CTSAnimation>();
        /// <summary>
        /// Starts as a no-op and is replaced by the constructor argument.
        /// </summary>
        private System.Action onPlayFirst = () => { };

        private bool playFirst;

        public CTSAnimationControl(GameObject _owner, System.Action _onPlayFirst)
        {
            this.onPlayFirst = _onPlayFirst;

            CTSAnimation[] ctsAniArray = _owner.GetComponentsInChildren<CTSAnimation>(true);
            if (ctsAniArray.IsNullOrEmpty() == false)
            {
                for (int i = 0; i < ctsAniArray.Length; i++)
                {
                    // Every child reports to the same OnPlayFirst, which forwards only the first
                    // report.
                    ctsAniArray[i].onPlayFirst = this.OnPlayFirst;
                    this.ctsAniList.Add(ctsAniArray[i]);
                }

                ctsAniList = new List<CTSAnimation>(ctsAniArray);        
            }
        }

        public void TurnOn()
        {
            if(this.ctsAniList == null)
            {
                return;
            }

            for (int i = 0; i < this.ctsAniList.Count; i++)
            {
                this.ctsAniList[i].TurnOn();
            }
        }

        public void TurnOff()
        {
            if(this.ctsAniList == null)
            {
                return;
            }

            for (int i = 0; i < this.ctsAniList.Count; i++)
            {
                this.ctsAniList[i].TurnOff();
            }
        }

        private void OnPlayFirst()
        {
            if(!this.playFirst)
            {
                this.playFirst = true;
                this.onPlayFirst();                
            }
        }
    }
    #endregion
}
