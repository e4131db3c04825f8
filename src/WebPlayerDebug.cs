/*
 * Declares an empty class that has no members or behavior.
 */
using UnityEngine;

public class WebPlayerDebug {


}
