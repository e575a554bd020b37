// Plain stand-ins of the HTSpriteSheet and Water2D renderer plug-ins: components that draw nothing.
using UnityEngine;

public class HTSpriteSheet : MonoBehaviour
{
	public float waittingTime;
}

public class Water2D : MonoBehaviour { }
