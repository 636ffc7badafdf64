using UnityEngine;

/// <summary>
/// Catches what the character runs over, keeps one bomb in the bag and brings out the star once
/// every coin is caught.
/// </summary>
public class Player : MonoBehaviour {
    public static Player instance;
    public static int totalCoins;
    private item have;
    private bool starOut;

    void Awake() {
        instance = this;
    }

    public static void catchItem(cellType pCell) {
        item it = pCell.myItem;
        pCell.myItem = null;
        if (it.type == paramType.Coin) {
            Destroy(it.gameObject);
            profile.Add(paramType.Coin, 1);
            totalCoins--;
        } else if (profile.isBomb(it.type)) {
            // The bag holds one bomb, and a newer one replaces it.
            if (instance.have) Destroy(instance.have.gameObject);
            it.gameObject.SetActive(false);
            instance.have = it;
        } else if (it.type == paramType.Star) {
            int next = profile.Get(paramType.curLevel) + 1;
            if (next > profile.Get(paramType.Level)) profile.Set(paramType.Level, next);
            Application.LoadLevel("menu");
        }
    }

    // Called on each cell reached.
    public static void step() {
        if (totalCoins == 0 && !instance.starOut) {
            instance.starOut = true;
            map.setItem(map.getItem(paramType.Star), pacmah.instance.ExPoint);
        }
    }

    // Puts the bag's bomb on the cell just left.
    public void placeHave() {
        if (have) {
            have.gameObject.SetActive(true);
            map.setItem(have, pacmah.instance.ExPoint);
            have = null;
        }
    }

    public static void Explose(Vector3 pPos) {
        Instantiate(map.instance.explosionPrefab).transform.position = pPos;
    }
}
