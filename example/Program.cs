// The start: does the host's part (builds the scenes "menu" and "main", feeds input, runs the
// frames, prints the screen) and reads the commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Algorithms;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program {
    static void Main() {
        register();
        Application.LoadLevel("menu");
        Console.WriteLine(command("wait 1"));
        string line;
        while ((line = Console.ReadLine()) != null) {
            Console.WriteLine("> " + line);
            Console.WriteLine(command(line.Trim()));
        }
        Application.Quit();
    }

    public static void register() {
        Application.scenes["menu"] = buildMenu;
        Application.scenes["main"] = buildMain;
    }

    // A method name is sent to the scene's objects as a click; a key is held for one frame;
    // "swipe DX DY" drags the mouse; "wait S" runs S seconds. Returns the screen.
    public static string command(string line) {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        KeyCode key;
        if (w.Length == 0) return screen();
        if (w[0] == "wait") {
            frames(float.Parse(w[1], CultureInfo.InvariantCulture));
            return screen();
        }
        if (w[0] == "swipe") {
            Input.mousePosition = new Vector3(200, 200, 0);
            Input.mouse = true;
            Application.frame();
            Input.mousePosition += new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0);
            Application.frame();
            Input.mouse = false;
            Application.frame();
        } else if (Enum.TryParse(w[0], out key)) {
            Input.keys.Add(key);
            Application.frame();
            Input.keys.Clear();
        } else {
            foreach (var t in Object.FindObjectsOfType<Transform>()) {
                if (t.parent == null) t.gameObject.SendMessage(w[0]);
            }
        }
        frames(1);
        return screen();
    }

    static void frames(float seconds) {
        for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Application.frame();
    }

    // In the level the grid, top row first, then the coins; in the menu every visible label.
    public static string screen() {
        if (!map.instance || map.instance.levelMap == null) {
            return string.Join(" | ", Object.FindObjectsOfType<tk2dTextMesh>().Where(t => t.text != "").Select(t => t.text));
        }
        cellType[,] m = map.instance.levelMap;
        Point me = map.WorldToPoint(pacmah.instance.transform.position);
        Point[] ghosts = Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == "ghost(Clone)")
            .Select(t => map.WorldToPoint(t.position)).ToArray();
        var s = new StringBuilder();
        for (int z = m.GetLength(1) - 1; z >= 0; z--) {
            for (int x = 0; x < m.GetLength(0); x++) {
                Point p = new Point(x, z);
                cellType c = m[x, z];
                s.Append(p.Equals(me) ? 'C' : ghosts.Contains(p) ? 'G' : c == null ? ' ' : c.type == paramType.NONE ? '.' :
                    c.type == paramType.Coin ? 'o' : c.type == paramType.Star ? '*' : 'b');
            }
            s.AppendLine();
        }
        return s.Append("coins left: " + Player.totalCoins + ", coins: " + profile.Get(paramType.Coin)).ToString();
    }

    static GameObject child(string name, GameObject parent, float x, float z) {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, 0, z);
        return go;
    }

    static tk2dTextMesh label(string name, GameObject parent, string text) {
        var t = child(name, parent, 0, 0).AddComponent<tk2dTextMesh>();
        t.text = text;
        return t;
    }

    // As the menu scene holds it: the level buttons, and the shop and legend waiting at x = 3.
    static void buildMenu() {
        var menu = child("menu", null, 0, 0).AddComponent<levelSelect>();
        menu.mainContainer = child("levels", menu.gameObject, 0, 0);
        menu.shopContainer = child("shop", menu.gameObject, 3, 0);
        menu.legendContainer = child("legend", menu.gameObject, 3, 0);
        menu.shopContainer.SetActive(false);
        menu.legendContainer.SetActive(false);
        menu.buttons = new GameObject[4];
        for (int i = 0; i < 4; i++) {
            menu.buttons[i] = child("button" + (i + 1), menu.mainContainer, 0, -i);
            label("label", menu.buttons[i], "Level " + (i + 1));
        }
        foreach (paramType t in profile.bombs) {
            var s = child(t.ToString(), menu.shopContainer, 0, 0).AddComponent<shopItem>();
            s.type = t;
            label("name", s.gameObject, t.ToString());
            s.priceText = label("price", s.gameObject, "");
        }
        menu.shopText = label("shopText", menu.gameObject, "Shop");
        menu.legendText = label("legendText", menu.gameObject, "Legend");
        menu.coinCount = label("coinCount", menu.gameObject, "");
        menu.messager = label("messager", menu.gameObject, "");
        menu.messager.gameObject.SetActive(false);
        menu.thndLev = label("thndLev", menu.gameObject, "");
    }

    // As the level scene holds it: a loop around x 1..17, z 1..9 with a cross corridor at x = 9,
    // a coin marker on each cell, the character at (1, 1) and the prefabs out of the scene.
    static void buildMain() {
        var level = child("map", null, 0, 0).AddComponent<map>();
        for (int x = 1; x <= 17; x++) {
            for (int z = 1; z <= 9; z++) {
                if (x == 1 || x == 9 || x == 17 || z == 1 || z == 9) child("coin", level.gameObject, x * map.step, z * map.step);
            }
        }
        var pac = child("pacmah", null, map.step, map.step);
        pac.AddComponent<pacmah>();
        pac.AddComponent<Animator>();
        child("player", null, 0, 0).AddComponent<Player>();
        var prefabs = child("prefabs", null, 0, 0);
        prefabs.SetActive(false);
        level.itemPrefabs = profile.bombs.Concat(new[] { paramType.Coin, paramType.Star }).Select(t => {
            var it = child(t.ToString(), prefabs, 0, 0).AddComponent<item>();
            it.type = t;
            return new iType { Name = t.ToString(), itemType = t, itemPrefab = it };
        }).ToArray();
        level.explosionPrefab = child("explosion", prefabs, 0, 0).AddComponent<Explosion>();
        level.ghostPrefab = child("ghost", prefabs, 0, 0);
    }
}
