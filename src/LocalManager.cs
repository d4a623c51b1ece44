using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The texts of the game by id, read from Resources "Local/strings".
/// </summary>
public class LocalManager : SingletonMonoBehaviour<LocalManager>
{
    private Dictionary<int, string> m_Strings = new Dictionary<int, string>();

    //-----------------------------------------------------------------------
    public override void Init()
    {
        TextAsset asset = Resources.Load<TextAsset>("Local/strings");
        m_Strings = JsonConvert.DeserializeObject<Dictionary<int, string>>(asset.text);
    }

    /// <summary>
    /// An unknown id gives the id itself as text.
    /// </summary>
    public string Get(int id)
    {
        string text;
        return m_Strings.TryGetValue(id, out text) ? text : id.ToString();
    }
}
