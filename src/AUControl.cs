using UnityEngine;
using Facebook.Unity;
using System.Collections.Concurrent;
using Facebook.Unity.Mobile.Android;

public class AUControl : MonoBehaviour {
    
}
