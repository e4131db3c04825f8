/*
 * Turns named and typed animation sounds into playback or events for the car set through Init.
 * Awake pools every prefab in eventSoundList and indexes it by object name, and PlaySoundByName
 * plays from that index. PlaySound forwards typed sounds as events only for an actor car; footstep
 * sounds also require the car to be on the ground or a slope and neither teleporting nor jumping.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarAnimationEventListener : AniEventListenerBase
{
    public GameObject[] eventSoundList = null;

    private CarControl ctlCar;
    private Dictionary<string, GameObject> sounds = new Dictionary<string, GameObject>();

    public CarAnimationEventListener()
    {
    }

    public void Init(CarControl _ctlCar)
    {
        ctlCar = _ctlCar;
    }

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < eventSoundList.Length; ++i)
        {
            string key = eventSoundList[i].name;

            // Two pooled instances are created per prefab; a repeated object name makes
            // Dictionary.Add throw.
            ObjectPoolExtensions.CreatePool(eventSoundList[i], 2);
            sounds.Add(key, eventSoundList[i]);
        }
    }

    private void PlaySoundByName(string _soundName)
    {
        if (sounds.ContainsKey(_soundName) == false)
        {
            Debug.LogError(string.Format("There is no sound: {0}", _soundName));
            return;
        }

        SingletonMB<SoundManager>.instance.PlaySound(sounds[_soundName]);
    }

    private void PlaySound(ANI_SOUND_TYPE _aniSoundType)
    {
        // Also covers PlaySound arriving before Init has set ctlCar.
        if (ctlCar == null || ctlCar.isActor == false)
        {
            return;
        }

        switch (_aniSoundType)
        {
            case ANI_SOUND_TYPE.FootStep:
                if (CanPlayFootSound() == true)
                {
                    G.ED.DispatchEvent(EventCreator.FootStepAniSoundEvent());
                }
                break;
            case ANI_SOUND_TYPE.FootStep_L:
                if (CanPlayFootSound() == true)
                {
                    G.ED.DispatchEvent(EventCreator.FootStepLeftAniSoundEvent());
                }
                break;
            case ANI_SOUND_TYPE.FootStep_R:
                if (CanPlayFootSound() == true)
                {
                    G.ED.DispatchEvent(EventCreator.FootStepRightAniSoundEvent());
                }
                break;
            default:
                G.ED.DispatchEvent(EventCreator.AniSoundEvent(_aniSoundType));
                break;
        }
    }

    private bool CanPlayFootSound()
    {
        if (ctlCar.ctlParam.teleport.active == true)
        {
            return false;
        }

        if (ctlCar.ctlParam.jump.active == true)
        {
            return false;
        }

        // The car counts as airborne only when there is no ground hit and it is not located on a
        // slope.
        if (ctlCar.hitStatus.groundHit == false && ctlCar.ctlParam.slope.isLocated == false)
        {
            return false;
        }

        return true;
    }
}
