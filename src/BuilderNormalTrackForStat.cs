/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;
using Fabric.Crashlytics;

public class BuilderNormalTrackForStat : MonoBehaviour {
}
