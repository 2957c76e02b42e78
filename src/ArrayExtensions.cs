using UnityEngine;

public static class ArrayExtensions
{
    /// <summary>
    /// A random element of the array, each equally likely.
    /// </summary>
    public static T RandomItem<T>(this T[] items)
    {
        return items[Random.Range(0, items.Length)];
    }
}
