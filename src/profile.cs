/*
 * Keeps the player's persisted numbers (coins, item counts, opened and current level, and a
 * checksum) in a dictionary of counter objects keyed by paramType, stored as PlayerPrefs integers
 * under each enum name. Load must run before Save, Set or Add, since only Load creates entries and
 * Save indexes the Code entry directly. Every Set or Add saves at once, recomputing the checksum
 * as an XOR over the other entries. Load zeroes the whole profile when the stored checksum
 * differs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//класс для счета - для медленного счета монет.
public class counter {
    /// <summary>
    /// The value is never stored whole; count is always cnt1 + cnt2.
    /// </summary>
    int cnt1, cnt2;

    public counter(int cnt) {
        count = cnt;
    }

    public int count {
        get { return cnt1 + cnt2; }
        set {
            // The split point is random in [0, value), and value 0 gives two zero parts; setting
            // 500 might store 173 and 327.
            cnt1 = UnityEngine.Random.Range(0, value);
            cnt2 = (value - cnt1);
        }
    }

    /// <summary>
    /// Changes only cnt2, moving the sum by cnt; profile uses the count setter instead, which draws
    /// a new split.
    /// </summary>
    public void Add(int cnt) {
        cnt2+=cnt;
    }

    public void Dec(int cnt) {
        cnt2 -= cnt;
    }
}

//статический класс для работы с профилем(количеством монет, баллов, уровнем и т.д.)
public static class profile {
    /// <summary>
    /// Filled only by Load, with one entry per member of keys; Get, Set and Add log an error for
    /// any other type, such as Lives.
    /// </summary>
    static Dictionary<paramType, counter> param = new Dictionary<paramType, counter>();
    public static bool loaded = false;
    public static paramType[] bombs = new paramType[]{paramType.Ball, paramType.Atom, paramType.Spike,
                            paramType.Split, paramType.Wheel, paramType.Wood};

    //набор расчетных "ключей" - хранится только для расчета контрольной суммы.
    public static paramType[] keys = new paramType[] { paramType.Level, paramType.Coin, paramType.curLevel,
        paramType.Ball, paramType.Atom, paramType.Spike, paramType.Split, paramType.Wheel, paramType.Wood,
        paramType.Code
    };

    //проверяет на принадлежность к типу бомб
    public static bool isBomb(paramType pType) {
        foreach(paramType item in bombs) {
            if (pType == item) return true;
        }
        return false;
    }

    //устанавливает значение
    public static void Set(paramType pType, int pVal) {
        if (param.ContainsKey(pType)) {
            param[pType].count = pVal;
        } else {
            Debug.LogError("have no key " + pType.ToString());
        }
        if (pType == paramType.Coin) levelSelect.changeCoins();
        Save();
    }
    //прибавить значение
    public static void Add(paramType pType, int pVal) {
        if (param.ContainsKey(pType)) {
            // The += reads the sum and writes it back through the setter, so the value is split
            // again at random.
            param[pType].count += pVal;
        } else {
            Debug.LogError("have no key " + pType.ToString());
        }
        if (pType == paramType.Coin) levelSelect.changeCoins();
        Save();
    }
    //получить занчение
    public static int Get(paramType pType) {
        if (param.ContainsKey(pType)) {
            return param[pType].count;
        } else {
            Debug.LogError("have no key " + pType.ToString());
        }
        return 0;
    }

    //получить цену бомбы
    public static int getPrice(paramType pType) {
        int price = 1000;
        switch (pType) {
            case paramType.Ball:
                price = -1500;
                break;
            case paramType.Atom:
                price = 1000;
                break;
            case paramType.Spike:
                price = 1500;
                break;
            case paramType.Split:
                price = 2000;
                break;
            case paramType.Wheel:
                price = 2500;
                break;
            case paramType.Wood:
                price = 3000;
                break;
            default:
                price = 1000;
                break;
        }
        // The final price is 1000 for each item already held, plus the base amount from the
        // switch.
        return Get(pType) * 1000 + price;
    }

    //получить контрольную сумму
    static int getCode() {
        int res = 0;
        foreach (var item in param) {
            // Code is skipped because it stores this result. Each entry XORs in its key's hash and
            // its count, and XOR makes the result independent of dictionary order.
            if (item.Key != paramType.Code) {
                res ^= item.Key.GetHashCode();
                if (item.Value != null) {
                    res ^= item.Value.count.GetHashCode();
                } else {
                    Debug.Log(item.Key + " null");
                }
            }
        }
        return res;
    }
    //сохранить профиль
    public static void Save() {
        //считаем контрольную сумму
        param[paramType.Code].count = getCode();
        //сохраняем
        foreach (var item in param) {
            PlayerPrefs.SetInt(item.Key.ToString(), item.Value.count);
        }
        PlayerPrefs.Save();
    }

    //загрузить профиль
    public static void Load() {
        //создаем параметры под раннее сохраниные, если они не созданны - создаем с нулями
        foreach (paramType item in keys) {
            // A new counter replaces any existing entry, so calling Load again re-reads every
            // value from PlayerPrefs.
            param[item] = new counter(0);
            if (PlayerPrefs.HasKey(item.ToString())) {
                param[item].count = PlayerPrefs.GetInt(item.ToString());
            }
        }
        //проверяем профиль - если контрольные сумма не совпали - обнуляем весь профиль
        int code = getCode();
        // A mismatch zeroes every entry, Code included.
        if (code != param[paramType.Code].count) {
            Debug.Log("err");
            foreach (var item in param) {
                item.Value.count = 0;
            }
        }
        //если уровней нет - записываем 2 в количество уровней
        if (param[paramType.Level].count == 0) {
            // Runs after the check, so a reset or new profile starts with Level 2, kept in memory
            // only until the next Save.
            param[paramType.Level].count = 2;
        }
        loaded = true;
    }
}
