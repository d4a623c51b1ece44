using UnityEngine;

/// <summary>
/// Finds components on named descendants.
/// </summary>
public static class UtilFind
{
    /// <summary>
    /// The T on the first descendant named childName (depth first, inactive ones too), or null.
    /// </summary>
    public static T GetComponentInChildren<T>(GameObject root, string childName) where T : Component
    {
        Transform parent = root.transform;
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == childName)
            {
                T component = child.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }

            T found = GetComponentInChildren<T>(child.gameObject, childName);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
