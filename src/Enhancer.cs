using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Small helpers: delayed calls for StartCoroutine and random picks from a collection.
/// </summary>
public static class Enhancer
{
    public static IEnumerator DelayMethod(this MonoBehaviour mono, float waitTime, Action action)
    {
        yield return new WaitForSeconds(waitTime);
        action();
    }

    public static IEnumerator DelayMethod<T>(this MonoBehaviour mono, float waitTime, Action<T> action, T t)
    {
        yield return new WaitForSeconds(waitTime);
        action(t);
    }

    /// <summary>
    /// One element at random; throws on an empty collection.
    /// </summary>
    public static T PickRandom<T>(this IEnumerable<T> source)
    {
        var l = source.ToList();
        if (l.Count == 0)
        {
            throw new InvalidOperationException("PickRandom on an empty collection");
        }
        return l[UnityEngine.Random.Range(0, l.Count)];
    }

    /// <summary>
    /// n distinct elements at random, or all of them in random order when there are fewer.
    /// </summary>
    public static List<T> PickRandom<T>(this IEnumerable<T> source, int n)
    {
        return source.OrderBy(z => UnityEngine.Random.Range(0f, 1f)).Take(n).ToList();
    }
}
