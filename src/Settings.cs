using UnityEngine;
using System;

/// <summary>
/// Members are stored in PlayerPrefs under their names, so renaming one loses its saved value.
/// </summary>
[Serializable]
//список типов предметов
public enum paramType : byte {
    //монеты
    Coin=0,
    //предметы, которые можно добаить в сумку игрока
    Ball=1, Atom=2, Spike=3, Split=4, Wheel=5, Wood=6,
    //звезда - выходит при сборе всех монет на уровне
    Star = 8,
    //кол-во открытых уровней
    Level = 34,
    //номер активного уровня
    curLevel = 35,
    //жизни
    Lives = 36,
    //контрольная сумма в сохранениях
    Code = 255,
    NONE = 254,
};

//тип предмета, который можно добавить в уровень через редактор
public class cellType {
    public item myItem;
    public Vector3 coords;
    //дефолтный тип(Монета, бомба и т.д.) выводится на основе типа конкретного предмета(myItem)
    public paramType defType = paramType.Coin;
    public paramType type {
        get {
            // NONE marks a cell with no item. catchDrop relies on this check.
            return (myItem == null) ? paramType.NONE : myItem.type;
        }
    }
}
