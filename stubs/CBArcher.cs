// Stand-in for the ad service: only says that its more-apps page would open.
using UnityEngine;

public static class CBArcher {
    public static void ShowMore() {
        Debug.Log("CBArcher: the more-apps page would open");
    }
}
