using UnityEngine;
using System;

[Serializable]
//тип предмета
public class iType {
    public string Name; // в данный момент не используется
    public paramType itemType; //тип предмета
    public item itemPrefab; //ссылка на конкретный префаб
}

//менеджер уровня
public class map : MonoBehaviour {
    /// <summary>
    /// Indexed as [x, z] in cell units. Empty cells are null.
    /// </summary>
    public cellType[,] levelMap; //карта уровня
    public Explosion explosionPrefab; //префаб взырва
    public GameObject ghostPrefab;
	public static map instance; //статическая переменная для общего доступа
	public iType[] itemPrefabs;


	/// <summary>
	/// Covers starting this scene without passing through the menu first.
	/// </summary>
	void Awake() {
		instance = this;
		if (!profile.loaded) 
			profile.Load();
    }
	// Use this for initialization
	void Start () {
        // Every child of the map is a coin marker. The grid size comes from the largest rounded
        // cell indices.
        Player.totalCoins = 0;
        Algorithms.Point curPoint;
        int xMax = 0, x;
        int zMax = 0, z;
        int i;

        //определяем размеры карты
        for (i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            curPoint = WorldToPoint(child.position);
            if (curPoint.X > xMax) xMax = curPoint.X;
            if (curPoint.Y > zMax) zMax = curPoint.Y;
        }

        //создаем карту
        levelMap = new cellType[xMax + 1, zMax + 1];
        //проставляем в нее монеты
        for (i = 0; i < transform.childCount; i++) {
            //определяем координаты
            Transform child = transform.GetChild(i);
            curPoint = WorldToPoint(child.position);
            cellType curCell = new cellType();
            curCell.coords = child.position;
            levelMap[curPoint.X, curPoint.Y] = curCell;
            // The marker is only a placeholder. The real item is created from defType below.
            Destroy(child.gameObject);
            Player.totalCoins++;
        }

        //заменяем часть монет, на бомбы, для этого проходи по списку возможны бомб
        foreach (paramType item in profile.bombs) {
            //получаем кол-во бомб данного типа из профиля
            int c = profile.Get(item);
            //раскидываем случайные бомбы на карте, где лежат монеты
            // Stops once no coin cell is left: bombs beyond them are not placed.
            while (c > 0 && Player.totalCoins > 0) {
                // Range excludes its upper bound, so + 1 takes in the last row and column.
                x = UnityEngine.Random.Range(0, xMax + 1);
                z = UnityEngine.Random.Range(0, zMax + 1);
                if (levelMap[x, z] != null && levelMap[x, z].defType == paramType.Coin) {
                    levelMap[x, z].defType = item;
                    c--;
                    // Each bomb takes the place of a coin, so totalCoins counts only coins that
                    // remain.
                    Player.totalCoins--;
                }
            }
        }

        //проходим по карте и заменяем все предметы в ячейках defType на префабы
        for (x = 0; x <= xMax; x++) {
            for (z = 0; z <= zMax; z++) {
                cellType curCell = levelMap[x, z];
                if (curCell != null) {
                    // The first itemPrefabs entry whose itemType matches defType is used.
                    item newItem = getItem(curCell.defType);
                    setItem(newItem, curCell);
                }
            }
        }

        //выберем кол-во призраков на норму.
        int gn = 4 + ((profile.Get(paramType.curLevel) + profile.Get(paramType.Level)) * 2);

        Vector3 curPos = Vector3.zero; //вспомогательная переменная
        //раскладываем призраков
        while (gn > 0) {
            x = UnityEngine.Random.Range(0, xMax + 1);
            z = UnityEngine.Random.Range(0, zMax + 1);
            if (levelMap[x, z] != null) {
                curPos = pointToWorld(new Algorithms.Point(x, z));
                // проверяем, не слишком ли близко склады к пакману - и если да - размещяем
                if ((pacmah.instance.transform.position - curPos).sqrMagnitude > 15000) {
                    var go = Instantiate(ghostPrefab);
                    go.transform.localScale = Vector3.one;
                    go.transform.position = curPos;
                    gn--;
                }
            }
        }
    }


    //пересчет координат из мира - в карту
    public static Algorithms.Point WorldToPoint(Vector3 pPoint) {
        // Only x and z are used, and height is ignored. For example, x = 27 gives 2.7, which
        // rounds to 3.
        return new Algorithms.Point((int)Mathf.Round(pPoint.x / step), (int)Mathf.Round(pPoint.z / step));
    }
    //константа асштаба. Через нее можно переналаживать масштаб между картой и размером блоков
    public static float step = 10;

    //проверка на существование точки на карте 
    public static bool havePoint(Algorithms.Point p) {
        // False for negative or out-of-range indices and for empty cells.
        if (p.X < 0 || p.Y < 0) return false;
        if (instance.levelMap.GetLength(0) <= p.X || instance.levelMap.GetLength(1) <= p.Y) return false;
        return (instance.levelMap[p.X, p.Y] != null);
    }

    //вытаскивание предмета "на себя"
    public static void catchDrop(Algorithms.Point pPoint) {
        // Not bounds-checked. pPoint must address an existing cell.
        cellType lp = instance.levelMap[pPoint.X, pPoint.Y];
        if (lp.type != paramType.NONE) {
            Player.catchItem(lp);
        }
    }

    //вытаскивание соседней точки на карте
    public static Algorithms.Point getPoint(Algorithms.Point curPoint, Algorithms.Point pDirection) {
        Algorithms.Point tmpPoint = curPoint + pDirection;
        if (havePoint(tmpPoint))
            return tmpPoint;
        else
            return Algorithms.Point.Zero;
    }

    //пересчет из карты в координаты мира
    public static Vector3 pointToWorld(Algorithms.Point p) {
        cellType lp = getPlatform(p);
        if (lp != null)
            return lp.coords;
        else {
            Debug.Log("e");
            return Vector3.zero;
        }
    }


    //Вытаскивание ячейки с карты
    public static cellType getPlatform(Algorithms.Point pPoint) {
        if (pPoint.X >= 0 && pPoint.Y >= 0 && instance.levelMap.GetLength(0) > pPoint.X && instance.levelMap.GetLength(1) > pPoint.Y)
            return instance.levelMap[pPoint.X, pPoint.Y];
        else
            return null;
    }

    //вытаскиваем ячейку которая имеет ссылку на указанный предмет
    public static cellType getMyPlatform(item pItem) {
        // First tries the cell under the item's position. If that fails, it scans the whole grid,
        // for items that have moved off their cell.
        Algorithms.Point pPoint = WorldToPoint(pItem.transform.position);
        cellType lp = getPlatform(pPoint);
        if (lp != null && lp.myItem == pItem) return lp;

        for (int x = instance.levelMap.GetLength(0) - 1; x >= 0; x--) {
            for (int y = instance.levelMap.GetLength(1) - 1; y >= 0; y--) {
                lp = instance.levelMap[x, y];
                if (lp != null && lp.myItem == pItem) return lp;
            }
        }
        return null;
    }

    //создаем предмет нужного типа
    public static item getItem(paramType pType) {
        foreach (iType item in instance.itemPrefabs) {
            if (item.itemType == pType) {
                GameObject go = Instantiate<GameObject>(item.itemPrefab.gameObject);
                return go.GetComponent<item>();
            }
        }
        return null;
    }
    //устанавливаем предмет в ячейку
    public static void setItem(item pItem, cellType pCell) {
        pItem.transform.parent = instance.transform;
        pItem.transform.localScale = Vector3.one * pItem.gameScale;
        // The item sits 7 units above the cell coordinates, scaled by its own gameScale.
        pItem.transform.localPosition = pCell.coords + Vector3.up * 7;
        pCell.myItem = pItem;
    }

    /// <summary>
    /// pPoint must address an existing cell.
    /// </summary>
    public static void setItem(item pItem, Algorithms.Point pPoint) {
        cellType cell = getPlatform(pPoint);
        setItem(pItem, cell); 
    }
}
