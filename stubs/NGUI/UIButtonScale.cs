// Stand-in for NGUI's UIButtonScale: the code only turns it on and off; it scales nothing.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
