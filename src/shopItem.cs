using UnityEngine;

// A shop entry: shows the price of its bomb.
public class shopItem : MonoBehaviour {
    public paramType type;
    public tk2dTextMesh priceText;

    public void init() {
        priceText.text = profile.getPrice(type).ToString();
    }
}
