/*
 * Switches an obstacle's shadows, animation event listeners and particles on while any of its
 * renderers is visible and off when none is, within limits set by the game quality. Start collects
 * the parts, registers for visibility and quality-change events, then forces a first visibility
 * check. Shadows are allowed at normal quality or above and particles only at high quality; the
 * hideShadow and hideParticle flags block the turn-on paths, so a visibility change cannot bring
 * back what the quality setting hid. Visibility is also forwarded to an AnimationCull on the same
 * object when one exists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ObstacleOptimization : MonoBehaviour
{
    /// <summary>
    /// Child objects whose names contain PF_Shadow, toggled together with projectors and followers.
    /// </summary>
    private List<GameObject> textureShadows = new List<GameObject>();

    private bool visible;
    private Projector[]         shadowProjectors;
    private ShadowFollower[]    shadowFollowers;
    private ObstacleAniEventListener[] aniEventListners;
    private List<ParticleSystem> particles;
    /// <summary>
    /// Set from the quality setting; while true, the matching turn-on method returns without doing
    /// anything.
    /// </summary>
    private bool hideShadow;
    private bool hideParticle;
    
    public bool IsVisible()
    {
        return visible;
    }

    // Use this for initialization
    void Start()
    {
        // Callbacks are registered and every part collected before CheckImmediately, so the first
        // visibility result finds them ready.
        var visibleCheck = new VisibleCheckControl(gameObject);
        visibleCheck.AddListener(this.OnVisible, this.OnInvisible);

        AnimationCull aniCull = this.GetComponent<AnimationCull>();
        if (null != aniCull)
        {
            aniCull.SetVisibleCallback(visibleCheck);
        }

        if(G.ED != null)
        {
            // The dispatcher is checked for null here and in OnDestroy, so neither registration
            // nor removal runs without it.
            G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
        }

        InitShadows();

        InitAniEventListeners();

        InitParticles();

        visibleCheck.CheckImmediately();
    }

    void OnDestroy()
    {
        // Removes the quality listener so the dispatcher stops calling into this destroyed
        // component.
        if(G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
        }
    }

	/// <summary>
	/// Below QUALITY_NORMAL shadows are hidden and switched off; at or above it they are switched
	/// on whatever the current visibility.
	/// </summary>
	private void SetShadows(float _quality)
	{
		if (_quality < UserStorage.QUALITY_NORMAL)
		{
			hideShadow = true;
		}
		else
		{
			hideShadow = false;
		}

		if (_quality < UserStorage.QUALITY_NORMAL)
		{
			TurnOffShadows();
		}
		else
		{
			TurnOnShadows();
		}
	}

    private void InitShadows()
    {
        // Collected once; children added later are not tracked, and entries destroyed later are
        // skipped by the null checks.
        this.shadowProjectors = this.GetComponentsInChildren<Projector>();
        this.shadowFollowers  = this.GetComponentsInChildren<ShadowFollower>();


        Transform[] childrenTransforms = this.GetComponentsInChildren<Transform>();
        for(int i = 0; i < childrenTransforms.Length; i++)
        {
            // Matched by name substring, so PF_Shadow_01 and MyPF_Shadow both count.
            if (childrenTransforms[i].name.Contains("PF_Shadow"))
            {
                textureShadows.Add(childrenTransforms[i].gameObject);
            }
        }
        
		SetShadows(G.gameQuality);
    }

    private void TurnOnShadows()
    {
		if(hideShadow)
		{
			return;
		}

        if (this.shadowProjectors != null)
        {
            for (int i = 0; i < this.shadowProjectors.Length; ++i)
            {
                if (null != this.shadowProjectors[i])
                {
                    this.shadowProjectors[i].gameObject.SetActive(true);
                }

            }
        }

        if (this.shadowFollowers != null)
        {
            for (int i = 0; i < this.shadowFollowers.Length; ++i)
            {
                if (null != this.shadowFollowers[i])
                {
                    this.shadowFollowers[i].enabled = true;
                }
            }
        }

        for(int i = 0; i < textureShadows.Count; i++)
        {
            if(textureShadows[i] != null)
            {
                textureShadows[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Ignores hideShadow, so switching off works at every quality.
    /// </summary>
    private void TurnOffShadows()
    {
        if (this.shadowProjectors != null)
        {
            for (int i = 0; i < this.shadowProjectors.Length; ++i)
            {
                if (null != this.shadowProjectors[i])
                {
                    this.shadowProjectors[i].gameObject.SetActive(false);
                }
            }
        }

        if (this.shadowFollowers != null)
        {
            for (int i = 0; i < this.shadowFollowers.Length; ++i)
            {
                if (null != this.shadowFollowers[i])
                {
                    this.shadowFollowers[i].enabled = false;
                }

            }
        }

        for (int i = 0; i < textureShadows.Count; i++)
        {
            if (textureShadows[i] != null)
            {
                textureShadows[i].SetActive(false);
            }
        }
    }


    private void InitAniEventListeners()
    {
        this.aniEventListners = this.GetComponentsInChildren<ObstacleAniEventListener>();
    }

    private void TurnOnAniEventListeners()
    {
        if(this.aniEventListners == null)
        {
            return;
        }

        for (int i = 0; i < this.aniEventListners.Length; i++)
        {
            this.aniEventListners[i].TurnOn();
        }
    }

    private void TurnOffAniEventListeners()
    {
        if (this.aniEventListners == null)
        {
            return;
        }

        for (int i = 0; i < this.aniEventListners.Length; i++)
        {
            this.aniEventListners[i].TurnOff();
        }
    }


    private void InitParticles()
    {
        // Particles on objects tagged except are dropped from the list and never toggled by this
        // component.
        this.particles = new List<ParticleSystem>( this.GetComponentsInChildren<ParticleSystem>());

        List<ParticleSystem> deleteParticles = new List<ParticleSystem>();

        for (int i = 0; i < this.particles.Count; ++i )
        {
            if(this.particles[i].gameObject.CompareTag("except"))
            {
                deleteParticles.Add(this.particles[i]);
            }
        }

        // Removed in a second pass because removing while walking the same list by index would
        // shift later entries and skip some.
        for (int i = 0; i < deleteParticles.Count; i++ )
        {
            this.particles.Remove(deleteParticles[i]);
        }

		SetParticles(G.gameQuality);
    }

	private void SetParticles(float _quality)
	{
		// Particles stay enabled only when MathUtil.IsSame reports the quality equal to
		// QUALITY_HIGH; every other result hides them.
		if( MathUtil.IsSame(_quality, UserStorage.QUALITY_HIGH) )
		{
			hideParticle = false;
		}
		else
		{
			hideParticle = true;
		}

		if( MathUtil.IsSame(_quality, UserStorage.QUALITY_HIGH) )
		{
			TurnOnParticles();
		}
		else
		{
			TurnOffParticles();
		}
    } 

    private void TurnOnParticles()
    {
		if(hideParticle)
		{
			return;
		}

        if(this.particles == null)
        {
            return;
        }

        for (int i = 0; i < this.particles.Count; i++)
        {
            this.particles[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Unlike TurnOnParticles, ignores hideParticle.
    /// </summary>
    private void TurnOffParticles()
    {
        if (this.particles == null)
        {
            return;
        }

        for (int i = 0; i < this.particles.Count; i++)
        {
            this.particles[i].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Called when the first renderer becomes visible; shadows and particles still respect their
    /// quality flags.
    /// </summary>
    void OnVisible()
    {
        this.visible = true;

        TurnOnShadows();

        TurnOnAniEventListeners();

        TurnOnParticles();
    }

    /// <summary>
    /// Called when the last visible renderer becomes invisible.
    /// </summary>
    void OnInvisible()
    {
        this.visible = false;

        TurnOffShadows();

        TurnOffAniEventListeners();
        
        TurnOffParticles();
    }
    
	/// <summary>
	/// Reapplies both quality rules at once, independent of visibility.
	/// </summary>
	void OnChangeGameQuality(EUIEvent _e)
	{
		SetShadows(_e.quality);
        SetParticles(_e.quality);
	}
}
