/*
 * Empty MonoBehaviour component; it defines no fields or behavior.
 */
using UnityEngine;

public class LobbyCollectionStageMgr : MonoBehaviour {

	
}
