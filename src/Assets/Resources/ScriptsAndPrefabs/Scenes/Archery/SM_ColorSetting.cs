/*
 * Holds five inspector-set colors, A to E, with no behavior.
 */
using UnityEngine;

public class SM_ColorSetting : MonoBehaviour {

    public Color A, B, C, D, E;
}
