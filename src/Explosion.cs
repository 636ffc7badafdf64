using UnityEngine;

// The explosion prefab's component.
public class Explosion : MonoBehaviour {
}
