/*
 * Drives the level-select screen. On start it loads the profile, tints each level button by
 * whether its index is within the opened-level count, and shows the coin total. Three panels
 * (main, shop and legend) are swapped by sliding coroutines, and activeObject tracks the one on
 * screen, so hide must run before activeObject is reassigned. Level buttons write the chosen index
 * to the profile before loading the game scene. Shop buttons spend coins through profile, and each
 * change saves the profile and refreshes the shop items.
 */
using UnityEngine;
using System.Collections;

public class levelSelect : MonoBehaviour {

	public GameObject[] buttons;
    public tk2dTextMesh thndLev;
    /// <summary>
    /// Opened-level count, read once in Start; the startLevel checks compare against this copy, not
    /// against the profile.
    /// </summary>
    private int level;

    public GameObject mainContainer;
    public GameObject shopContainer;
    public GameObject legendContainer;
    
    public tk2dTextMesh shopText;
    public tk2dTextMesh legendText;

    public tk2dTextMesh coinCount;
    public tk2dTextMesh messager;

    /// <summary>
    /// Set in Awake so the static changeCoins and showMess can reach the scene's instance.
    /// </summary>
    public static levelSelect instance;
    private GameObject activeObject;

    void Awake() {
        instance = this;
        activeObject = mainContainer;
    }

	// Use this for initialization
	void Start () {
        profile.Load();
        level = profile.Get(paramType.Level);
        for (int i = 0; i < buttons.Length; i++) {
            var t = buttons[i].GetComponentInChildren<tk2dTextMesh>();
            if(t) {
                // Index i counts from 0, so with the default Level of 2 the first three buttons
                // get the first colour prefix and the rest get the second.
                if (i <= level) {
                    t.text = "^c0F08" + t.text;
                } else {
                    t.text = "^cF008" + t.text;
                }
            }
        }
        // Saving here writes back values that Load filled in, such as the default Level of 2,
        // together with a fresh checksum.
        profile.Save();
        changeCoins();
	}

    static public void changeCoins() {
        // profile calls this on every coin change; the null check covers calls made while instance
        // was never set.
        if (instance != null) instance.coinCount.text = profile.Get(paramType.Coin).ToString() + " Coins";
    }

    public void refreshShop() {
        var list = shopContainer.GetComponentsInChildren<shopItem>(true);
        foreach (var item in list) {
            item.init();
        }
    }

    static public void showMess(string pText) {
        instance.StartCoroutine(instance.showMessage(pText));
    }

    /// <summary>
    /// Enables the object first so it is visible while it moves. Each fixed step then moves it
    /// towards pDest by at most Time.deltaTime * 5, and once it is within 0.1 units (squared
    /// distance 0.01) it snaps to pDest and takes the requested active state.
    /// </summary>
    IEnumerator mover(GameObject go, Vector3 pDest, bool pActive) {
        go.SetActive(true);
        yield return new WaitForFixedUpdate();
        while (Vector3.SqrMagnitude(go.transform.localPosition - pDest) > 0.01f) {
            go.transform.localPosition = Vector3.MoveTowards(go.transform.localPosition, pDest, Time.deltaTime * 5);
            yield return new WaitForFixedUpdate();
        }
        go.transform.localPosition = pDest;
        go.SetActive(pActive);
    }

    IEnumerator showMessage(string pText) {
        messager.gameObject.SetActive(true);
        messager.text = pText;
        // Each call runs its own coroutine, so when two messages come within two seconds, the
        // first one's timer hides the second.
        yield return new WaitForSeconds(2);
        messager.gameObject.SetActive(false);
    }

    //кнопка "Магазин" - показывает или скрывает магазин
    void ShowShop() {
        if (shopContainer.activeSelf) { // если магазин активен - гасим его
            hide(shopContainer);
            StartCoroutine(mover(mainContainer, Vector3.zero, true));
            activeObject = mainContainer;
        } else { // если не активен - гасим текущий объект и включаем магазин
            // hide slides whatever activeObject holds, so it must run before activeObject is
            // reassigned below.
            hide(activeObject);
            StartCoroutine(mover(shopContainer, Vector3.zero, true));
            // Re-inits every shopItem, inactive ones included, so prices and counts match the
            // profile.
            refreshShop();
            shopText.text = "Levels";
            activeObject = shopContainer;
        }
    }

    /// <summary>
    /// Slides the panel held in activeObject, not go, three units to the right and deactivates it
    /// at the end; both toggle labels are reset so that only the newly shown panel relabels its own
    /// button.
    /// </summary>
    void hide(GameObject go) {
        shopText.text = "Shop";
        legendText.text = "Legend";
        StartCoroutine(mover(activeObject, Vector3.right * 3, false));
    }

    //кнопка "Легенда" - показывает или скрывает легенду
    void ShowLegend() {
        if (legendContainer.activeSelf) { // если легенда активна - гасим ее
            hide(legendContainer);
            StartCoroutine(mover(mainContainer, Vector3.zero, true));
            activeObject = mainContainer;
        } else { // если не активна - гасим текущий объект и включаем легенду
            hide(activeObject);
            StartCoroutine(mover(legendContainer, Vector3.zero, true));
            legendText.text = "Levels";
            activeObject = legendContainer;
        }
    }

    void Policy() {
        Application.OpenURL("http://studio.example/privacy.html");
    }

    void MoreApps() {
        CBArcher.ShowMore();
    }

    void startLevel1() {
        // curLevel is a 0-based index; the first level has no lock check.
        profile.Set(paramType.curLevel, 0);
        Application.LoadLevel("main");
    }

    void startLevel2() {
        // level > 0 mirrors the tint in Start, where index 1 shows as open when 1 <= level.
        if (level > 0) {
            profile.Set(paramType.curLevel, 1);
            Application.LoadLevel("main");
        } else {
            showMess("Sorry! Need open first.");
        }
    }

    void startLevel3() {
        if (level > 1) {
            profile.Set(paramType.curLevel, 2);
            Application.LoadLevel("main");
        } else {
            showMess("Sorry! Need open first.");
        }
    }

    void startLevel4() {
        if (level > 2) {
            profile.Set(paramType.curLevel, 3);
            Application.LoadLevel("main");
        } else {
            showMess("Sorry! Need open first.");
        }
    }

    void buyBall() {
        buyBomb(paramType.Ball);
    }

    void buyAtom() {
        buyBomb(paramType.Atom);
    }

    void buySpike() {
        buyBomb(paramType.Spike);
    }

    void buySplit() {
        showMess("coming soon!");
    }

    void buyWheel() {
        showMess("coming soon!");
    }

    void buyWood() {
        showMess("coming soon!");
    }

    void buyBomb(paramType pType) {
        // getPrice adds 1000 for each item already owned: owning 2 Atoms gives 2 * 1000 + 1000 =
        // 3000.
        int price = profile.getPrice(pType);
        int coin = profile.Get(paramType.Coin);
        if (coin >= price) {
            // Each Add saves the profile, so the coin deduction is saved before the item is
            // granted.
            profile.Add(paramType.Coin, -price);
            profile.Add(pType, 1);
        } else {
            showMess("Sorry! Need " + price.ToString() + " coins ");
        }
        // Runs after both success and failure so the shop entries show the current counts and
        // prices.
        refreshShop();
    }
}
