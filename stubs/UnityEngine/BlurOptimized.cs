// Stand-in for the camera blur image effect of Unity's standard assets. There is no renderer, so
// it only keeps whether it is enabled.
using UnityEngine;

public class BlurOptimized : MonoBehaviour
{
}
