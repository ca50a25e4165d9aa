/*
 * Provides enum bit-mask helpers and a collection kept sorted by hash. EnumMask does its bit
 * operations by converting enum values to int, and EnumMask<T> derives empty and full masks from a
 * type's declared values. HashList keeps its items ordered by GetHashCode and binary-searches that
 * order, caching each found index until UpdateList re-sorts. StringExtension adds helpers for
 * formatting, URL escaping and labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region EnumMask
public struct EnumMask
{
    /// <summary>
    /// Non-enum types, and any enum with a value equal to 0 (such as None = 0), return false. An
    /// enum with no members passes.
    /// </summary>
    public static bool IsMask(Type enumType)
    {
        if (enumType.IsEnum == false)
            return false;

        foreach (object e in Enum.GetValues(enumType))
        {
            if (Convert.ToInt32(e) == 0)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Index 0 gives 2 and index 3 gives 16, that is 1 &lt;&lt; (index + 1).
    /// </summary>
    public static int ToMask(int index)
    {
        return 2 << index;
    }

    /// <summary>
    /// The minus one offsets ToMask's extra shift: layer 5 gives ToMask(4) = 32, which is bit 5.
    /// </summary>
    public static int ToLayerMask(string layerName)
    {
        return ToMask(LayerMask.NameToLayer(layerName) - 1);
    }

    public static void Add<T>(ref T enumValue, T addValue)
    {
        enumValue = (T)Enum.ToObject(typeof(T), Convert.ToInt32(enumValue) | Convert.ToInt32(addValue));
    }

    public static void Remove<T>(ref T enumValue, T removeValue)
    {
        enumValue = (T)Enum.ToObject(typeof(T), Convert.ToInt32(enumValue) & ~Convert.ToInt32(removeValue));
    }

    /// <summary>
    /// True when any bit is shared, not all bits: 6 against 2 gives true, and anything against 0
    /// gives false.
    /// </summary>
    public static bool Contains<T>(T enumValue, T enumMask)
    {
        return (Convert.ToInt32(enumValue) & Convert.ToInt32(enumMask)) != 0;
    }
}

public struct EnumMask<T> where T : struct
{
    public static bool IsMask
    {
        get
        {
            return EnumMask.IsMask(typeof(T));
        }
    }

    public static T Nothing
    {
        get
        {
            return (T)Enum.ToObject(typeof(T), 0);
        }
    }

    public static T Everything
    {
        get
        {
            // ORs every declared value, so flags 1, 2 and 4 give 7.
            int everything = 0;

            foreach (T e in Enum.GetValues(typeof(T)))
            {
                everything |= Convert.ToInt32(e);
            }

            return (T)Enum.ToObject(typeof(T), everything);
        }
    }
}

#endregion

#region HashList
/// <summary>
/// Binary search needs items ordered by GetHashCode. A string key matches an item only when
/// key.GetHashCode() equals that item's hash.
/// </summary>
[Serializable]
[CallFunction("/DrawItems", false)]
public class HashList<T> : System.Collections.IEnumerable, IEnumerable<T> where T : class
{
    [SerializeField]
    protected T[] items;

    private Dictionary<int, int> indexCache;

    [SerializeField]
    protected List<HashListOrder> itemOrder = new List<HashListOrder>();
    protected bool forceSort;


    public HashList()
    {
        items = new T[0];
        itemOrder = null;
    }

    /// <summary>
    /// Passing sort false requires items that are already ordered by hash.
    /// </summary>
    public HashList(ref T[] items, bool sort = true)
    {
        if (sort)
            ItemSort(ref items);

        this.items = items;
        itemOrder = null;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public int Count
    {
        get { return items.Length; }
    }

    public T this[string key]
    {
        get
        {
            int index = IndexOf(key);
            if (index != -1)
                return items[index];
            return null;
        }
    }

    public T this[int hashCode]
    {
        get
        {
            int index = IndexOf(hashCode);
            if (index != -1)
                return items[index];
            return null;
        }
    }

    public int IndexOf(string key)
    {
        return IndexOf(key.GetHashCode());
    }

    public int IndexOf(T item)
    {
        return IndexOf(item.GetHashCode());
    }

    /// <summary>
    /// Example with hashes 10, 20, 30, 40, seeking 40: mid 1 moves lowend to 2, mid 2 moves it to
    /// 3, the loop ends, and the check at lowend finds index 3. lowend never passes the last index.
    /// </summary>
    public int IndexOf(int hashCode)
    {
        if (items.Length == 0)
            return -1;

        if (indexCache == null)
            indexCache = new Dictionary<int, int>(items.Length);

        if (indexCache.ContainsKey(hashCode) == true)
            return indexCache[hashCode];

        int index   = -1;
        int highend = items.Length - 1;
        int lowend  = 0;
        while (lowend < highend)
        {
            int mid     = (highend + lowend) >> 1;
            int midHash = items[mid].GetHashCode();
            if (midHash > hashCode)
                highend = mid - 1;
            else if (midHash < hashCode)
                lowend = mid + 1;
            else
            {
                index = mid;
                break;
            }
        }
        if (items[lowend].GetHashCode() == hashCode)
            index = lowend;

        if (index != -1)
            indexCache.Add(hashCode, index);

        return index;
    }

    public bool Contains(string key)
    {
        return Contains(key.GetHashCode());
    }

    public bool Contains(T item)
    {
        return Contains(item.GetHashCode());
    }

    public bool Contains(int hashCode)
    {
        return IndexOf(hashCode) != -1;
    }

    public T[] MakeOrderList()
    {
        return items;
    }

    public System.Collections.Generic.IEnumerator<T> GetEnumerator()
    {
        foreach (T value in items)
            yield return value;
    }

    private int HashSortComparer(T x, T y)
    {
        int x1 = x.GetHashCode();
        int x2 = y.GetHashCode();
        if (x1 > x2)
            return 1;

        if (x1 < x2)
            return -1;

        return 0;
    }

    protected void ItemSort(ref T[] items)
    {
        List<T> sorted = new List<T>(items);
        sorted.Sort(HashSortComparer);

        items = sorted.ToArray();
    }

    private void InitOrderList()
    {
    }

    protected void DrawItems(AttributeVariable variable)
    {
    }

    /// <summary>
    /// Needs at least one item and one itemOrder entry. Re-sorting moves indices, so the cache must
    /// be dropped.
    /// </summary>
    public void UpdateList()
    {
        itemOrder[itemOrder.Count - 1].index = items.Length - 1;
        itemOrder[itemOrder.Count - 1].hashCode = items[items.Length - 1].GetHashCode();

        ItemSort(ref items);
        indexCache = null;

        Event.current.Use();
    }
}

[Serializable]
public class HashListOrder
{
    public int index;
    public int hashCode;

    public HashListOrder(int index, int hashCode)
    {
        this.index = index;
        this.hashCode = hashCode;
    }
}
#endregion

public static class StringExtension
{
    /// <summary>
    /// Fills the text's placeholders, as CMNUtil.StrFormat does.
    /// </summary>
    public static string StrFormat(this string self, params string[] args)
    {
        return CMNUtil.StrFormat(self, args);
    }

    public static string ToUrl(this string self)
    {
        return WWW.EscapeURL(self, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// "maxValue" becomes "Max Value", while "HTTPServer" stays whole because a space goes only
    /// before a capital that follows a non-capital.
    /// </summary>
    public static string ToLabel(this string self)
    {
        System.Text.StringBuilder newString = new System.Text.StringBuilder();
        char prevChar = ' ';
        foreach (char c in self)
        {
            if (newString.Length == 0)
            {
                newString.Append(System.Char.ToUpper(c));
                prevChar = System.Char.ToUpper(c);
            }
            else if (System.Char.IsUpper(c) && !System.Char.IsUpper(prevChar))
            {
                newString.Append(' ').Append(c);
                prevChar = c;
            }
            else
            {
                newString.Append(c);
                prevChar = c;
            }
        }

        return newString.ToString();
    }
}
