/*
 * Pools inactive copies of a UI prefab under a shared root beneath the UIManager canvas. The
 * constructor makes a holder object and creates startSize clones in advance. Get reactivates the
 * first inactive clone or, if allowed, makes a new one, and Destroy resets an item, reparents it
 * and deactivates it. Active state is the only marker of use, so an item deactivated elsewhere is
 * handed out again. The type is a struct with reference fields, so its copies share the same list
 * and holder.
 */
using System.Collections;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;

public struct UIObjectPool<T> : IEnumerable<T>
    where T : Component, IPoolableObject, new()
{
    private readonly List<T> _itemPool;
    private readonly Transform _poolParent;
    private readonly T _baseObject;

    public UIObjectPool(T baseObject, int startSize = 64)
    {
        _poolParent = new GameObject("_PoolParent").transform;
        _poolParent.SetParent(GetUIPoolRoot());
        _poolParent.localPosition = Vector3.zero;
        _poolParent.localScale = Vector3.one;
        _poolParent.localEulerAngles = Vector3.zero;

        _baseObject = baseObject;

        _itemPool = new List<T>(startSize);
        for (int i = 0; i < startSize; i++)
        {
            Instantiate();
        }
    }

    /// <summary>
    /// Reuses the first object named UIPoolRoot found in the scene and creates one under the root
    /// canvas only when none is found, so every pool shares one root.
    /// </summary>
    public static Transform GetUIPoolRoot()
    {
        GameObject poolRootObj = GameObject.Find("UIPoolRoot");
        if (poolRootObj == null)
        {
            poolRootObj = new GameObject("UIPoolRoot");
            poolRootObj.transform.SetParent(SingletonMonoAllScene<UIManager>.Instance.RootCanvas.transform);

            poolRootObj.transform.localPosition = Vector3.zero;
            poolRootObj.transform.localScale = Vector3.one;
            poolRootObj.transform.localEulerAngles = Vector3.zero;
        }
        return poolRootObj.transform;
    }

    public T Instantiate()
    {
        // Every clone is added to the list, including those made by Get, so the pool only grows.
        T instance = GameObject.Instantiate(_baseObject);
        instance.transform.SetParent(_poolParent);
        instance.gameObject.SetActive(false);
        _itemPool.Add(instance);
        return instance;
    }

    public T Get(bool createWhenNoneLeft = true)
    {
        foreach (var t in _itemPool)
        {
            if (!t.gameObject.activeSelf)
            {
                t.gameObject.SetActive(true);
                return t;
            }
        }

        //创建一个
        if (createWhenNoneLeft)
        {
            Debug.Log("New object created, considering increasing the pool size if this is logged often");
            return Instantiate();
        }

        return null;
    }

    /// <summary>
    /// Items are never removed from the list, and the item's Reset runs before it is hidden.
    /// </summary>
    public void Destroy(T item)
    {
        item.Reset();
        item.transform.SetParent(_poolParent);
        item.gameObject.SetActive(false);
    }

    public void DestroyAll()
    {
        foreach (var t in _itemPool)
        {
            Destroy(t);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public IEnumerator<T> GetEnumerator()
    {
        return ((IEnumerable<T>)_itemPool).GetEnumerator();
    }
}

public class UIObjectPoolUtil
{
    public static void ResetTransform(Transform transform)
    {
        transform.localPosition = Vector3.zero;
        RectTransform rectTransform = transform.gameObject.GetComponent<RectTransform>();
        if (rectTransform != null)
        {
            rectTransform.anchoredPosition = Vector2.zero;
        }
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }
}
