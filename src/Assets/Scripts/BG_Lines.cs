using UnityEngine;

/// <summary>
/// holds a set of BG_Blocks assigned in the inspector
/// </summary>
public class BG_Lines : MonoBehaviour {
    public BG_Blocks[] blocks;
}
