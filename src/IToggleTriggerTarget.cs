/*
 * Contract for objects that a sign trigger switches on or off, with the state passed as one bool.
 */
using UnityEngine;

public interface IToggleTriggerTarget
{
    void OnSignTriggerToggle(bool _isOn);
}
