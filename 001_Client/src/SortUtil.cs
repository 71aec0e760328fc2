/*
 * Sorts lists and arrays in place by a sequence of public field or property names read through
 * reflection; a leading "!" sorts that key in descending order. The public overloads store the
 * keys in static _args, reset _index, and hand the two-argument comparer to List.Sort or
 * Array.Sort. That comparer tries the key at _index and moves to the next key only on a tie.
 * Because the keys live in static fields shared by every caller, one sort must finish before
 * another starts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
/// <summary>
/// Arrays 和 Lists 排序类
/// 典型实例：
/// ArrayList list = new ArrayList() ;
/// Info info1 = new Info() ;
/// info1.name = "a" ; info1.age = 12 ; info1.money = 133 ;
/// Info info2 = new Info() ;
/// info2.name = "b" ; info2.age = 21 ; info2.money = 444 ;
/// list.Add( info1 ) ;
/// list.Add( info2 ) ;
/// ////按照年龄排序
/// list = (ArrayList)Sort( list.ToArray(), new string[]{"age"} ) ;
/// ////按照名字和年龄排序，如果名字一样则按照年龄排序，以此类推
/// list = (ArrayList)Sort( list.ToArray(), new string[]{"name", "age"} ) ;
/// ////按照金钱倒序排序
/// list = (ArrayList)Sort( list.ToArray(), new string[]{"!money"} ) ;
/// </summary>
public class SortUtil
{
    private static string[] _args = null;

    private static int _index;

    public static List<T> Sort<T>(List<T> list, string[] args)
    {
        // Null or empty input, or no keys, returns the input unchanged.
        if (list == null || list.Count == 0 || args == null || args.Length == 0)
        {
            return list;
        }
        _args = args;
        _index = 0;
        list.Sort(Sort<T>);
        return list;
    }

    public static T[] Sort<T>(T[] array, string[] args)
    {
        if (array == null || array.Length == 0 || args == null || args.Length == 0)
        {
            return array;
        }
        _args = args;
        _index = 0;
        Array.Sort(array, Sort<T>);
        return array;
    }

    private static int Sort<T>(T a, T b)
    {
        // Every key compared equal, so the pair is a tie.
        if (_index == _args.Length)
        {
            return 0;
        }
        string param = _args[_index];
        int v = Sort<T>(a, b, param);
        if (v == 0)
        {
            _index++;
            // With keys {"name","age"}, two items with equal names move to _index 1, and ages 12
            // vs 21 give -1.
            v = Sort<T>(a, b);
        }
        // Reset so the next pair handed to the comparer starts again at the first key.
        _index = 0;
        return v;
    }

    private static int Sort<T>(T a, T b, string p)
    {
        bool desc = false;
        string field;
        // If the key contains '!', its first character is dropped, so the '!' must come first:
        // "!money" becomes "money".
        if (p.IndexOf("!") > -1)
        {
            field = p.Substring(1, p.Length - 1);
            desc = true;
        }
        else
        {
            field = p;
        }
        Type aType = a.GetType();
        // Checks a public field first, then a public property; if neither exists the property
        // lookup is null and GetValue throws.
        FieldInfo aInfo = aType.GetField(field);
        object aP;
        if (aInfo == null)
        {
            PropertyInfo aPInfo = aType.GetProperty(field);
            aP = aPInfo.GetValue(a, null);
        }
        else
        {
            aP = aInfo.GetValue(a);
        }
        // The lookup is repeated on b's own runtime type, since a and b may be different
        // subclasses.
        Type bType = b.GetType();
        FieldInfo bInfo = bType.GetField(field);
        object bP;
        if (bInfo == null)
        {
            PropertyInfo bPInfo = bType.GetProperty(field);
            bP = bPInfo.GetValue(b, null);
        }
        else
        {
            bP = bInfo.GetValue(b);
        }

        int ret;

        if (aP is Boolean)
        {
            // false sorts before true.
            ret = ((Boolean)aP) ? 1 : 0;
            int bB = ((Boolean)bP) ? 1 : 0;
            return Sort(ret, bB, desc);
        }

        if (aP is Int32)
        {
            ret = (Int32)aP;
            int bI = (Int32)bP;
            return Sort(ret, bI, desc);
        }
        if (aP is Enum)
        {
            // Unboxing to int works when the enum's underlying type is int.
            ret = (int)aP;
            int bI = (int)bP;
            return Sort(ret, bI, desc);
        }
        if (aP is String)
        {
            // string.Compare is culture-sensitive, and null sorts before any string.
            int cmp = string.Compare((string)aP, (string)bP);
            return desc ? -cmp : cmp;
        }
        // Other value types, such as long or float, compare as equal, so the next key decides.
        return 0;
    }

    /// <summary>
    /// Returns -1, 0 or 1 for ascending order; isDesc swaps the sign, so 12 vs 21 gives 1.
    /// </summary>
    private static int Sort(int a, int b, bool isDesc)
    {
        if (a < b)
        {
            if (isDesc)
            {
                return 1;
            }
            return -1;
        }
        if (a > b)
        {
            if (isDesc)
            {
                return -1;
            }
            return 1;
        }
        return 0;
    }
}
