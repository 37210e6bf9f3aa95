using UnityEngine;

// Sizes a scroll list; Bg2Controller only holds a reference to it.
public class SizeScroll : MonoBehaviour
{
}
