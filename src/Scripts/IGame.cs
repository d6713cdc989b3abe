using UnityEngine;

public class IGame : MonoBehaviour
{
}
