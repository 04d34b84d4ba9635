// Stand-in for the Image Effects package's MotionBlur: a camera effect switched on or off by enabled.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
}
