using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads sprites, materials and prefabs from Resources and sets user pictures.
/// </summary>
public class ResourceManager : SingletonMonoBehaviour<ResourceManager>
{
    //-----------------------------------------------------------------------
    public Sprite GetSprite(string name)
    {
        return Resources.Load<Sprite>("Sprite/" + name);
    }

    //-----------------------------------------------------------------------
    public Sprite GetFlag(string countryCode)
    {
        return Resources.Load<Sprite>("Flag/" + countryCode);
    }

    /// <summary>
    /// Null for no name, so callers keep the lane's own material.
    /// </summary>
    public Material GetLaneMaterial(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        return Resources.Load<Material>("Material/" + name);
    }

    //-----------------------------------------------------------------------
    public GameObject LoadPrefab(string path)
    {
        return Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// Copies the prefab at path under parent (may be null). The flag is Unity's
    /// instantiateInWorldSpace: true keeps the prefab's world pose, false its pose relative to parent.
    /// </summary>
    public GameObject LoadAndInstantiate(string path, Transform parent, bool instantiateInWorldSpace)
    {
        GameObject prefab = LoadPrefab(path);
        if (prefab == null)
        {
            return null;
        }
        return Instantiate(prefab, parent, instantiateInWorldSpace);
    }

    /// <summary>
    /// This build has no image download: a picture url gets a blank sprite named after it, and an
    /// empty url leaves the image as it is.
    /// </summary>
    public void RequestUserImage(Image target, string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        target.sprite = Resources.Load<Sprite>(url);
    }

    //-----------------------------------------------------------------------
    public void ForceDestroyImmediate(GameObject go)
    {
        DestroyImmediate(go);
    }
}
