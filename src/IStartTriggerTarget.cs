/*
 * Contract for objects that a sign trigger starts, through one parameterless callback.
 */
using UnityEngine;

public interface IStartTriggerTarget
{
    void OnSignTriggerStart();
}
