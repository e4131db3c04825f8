/*
 * Title screen controller input using InputManager's behavior unchanged.
 */
using UnityEngine;

public class TitleInputManager : InputManager {

}
