using UnityEngine;

// An item on a cell: a coin, a bomb or the star.
public class item : MonoBehaviour {
    public paramType type;
    public float gameScale = 1;
}
