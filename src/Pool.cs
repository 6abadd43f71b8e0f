using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the object pools: a scene singleton per pool type whose Initialize fills it with Size
/// inactive child objects.
/// </summary>
public class Pool<T> : MonoBehaviour where T : Pool<T>
{
    public static T Instance { get; private set; }

    public int Size = 10;

    protected List<GameObject> m_Objects = new List<GameObject>();

    protected virtual void Awake()
    {
        Instance = (T)this;
    }

    public virtual void Initialize()
    {
        for (int i = 0; i < Size; i++)
        {
            GameObject obj = new GameObject(string.Format("{0}_{1}", typeof(T).Name, i));
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            m_Objects.Add(obj);
        }
    }
}
