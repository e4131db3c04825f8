/*
 * Empty component: Start and Update have no bodies.
 */
using UnityEngine;

public class LobbyTutorialFocusPosControl : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    
    }
}
