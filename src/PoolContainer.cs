using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of one prefab, kept on its owner object (so it goes with it). Free objects wait
/// inactive under the pool's parent; an empty pool makes a new copy.
/// </summary>
public class PoolContainer : MonoBehaviour
{
    /// <summary>
    /// Put on each copy that has no IPoolObject of its own, so callers can find pooled objects.
    /// </summary>
    public class PoolObject : MonoBehaviour, IPoolObject
    {
    }

    private string m_Name;
    private GameObject m_Prefab;
    private Transform m_Parent;
    private Stack<GameObject> m_Free = new Stack<GameObject>();

    //-----------------------------------------------------------------------
    public static PoolContainer CreatePool(string name, GameObject owner, GameObject prefab, Transform parent, int count)
    {
        PoolContainer pool = owner.AddComponent<PoolContainer>();
        pool.m_Name = name;
        pool.m_Prefab = prefab;
        pool.m_Parent = parent;
        for (int i = 0; i < count; i++)
        {
            pool.m_Free.Push(pool.Create());
        }
        return pool;
    }

    //-----------------------------------------------------------------------
    private GameObject Create()
    {
        GameObject go = Instantiate(m_Prefab, m_Parent);
        go.name = m_Name;
        if (go.GetComponent<IPoolObject>() == null)
        {
            go.AddComponent<PoolObject>();
        }
        go.SetActive(false);
        return go;
    }

    //-----------------------------------------------------------------------
    public GameObject Spawn()
    {
        GameObject go = m_Free.Count > 0 ? m_Free.Pop() : Create();
        go.SetActive(true);
        return go;
    }

    //-----------------------------------------------------------------------
    public void Despawn(IPoolObject obj)
    {
        GameObject go = ((Component)obj).gameObject;
        go.SetActive(false);
        go.transform.SetParent(m_Parent, false);
        m_Free.Push(go);
    }
}
