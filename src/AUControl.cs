/*
 * Declares an empty MonoBehaviour component that holds no state and defines no behaviour.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Concurrent;

public class AUControl : MonoBehaviour {
    
}
