// Stand-in for 2D Toolkit's text mesh: a component with a text, nothing drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
    public string text = "";
}
