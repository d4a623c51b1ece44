using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every screen and popup. UIViewManager calls InitView once per instance, sets InMessage,
/// then ShowView; HideView or HideTransparentView when another view covers it; RemoveView before it
/// is destroyed. OutMessage goes to the return callback of the push.
/// </summary>
public class UIView : MonoBehaviour
{
    // Set in the prefab file of popups: the view under a popup stays shown.
    public bool isPopup = false;

    public Dictionary<string, object> InMessage { get; set; }
    public Dictionary<string, object> OutMessage { get; set; }

    //-----------------------------------------------------------------------
    public virtual void InitView()
    {
    }

    //-----------------------------------------------------------------------
    public virtual void ShowView()
    {
        gameObject.SetActive(true);
    }

    //-----------------------------------------------------------------------
    public virtual void HideView()
    {
        gameObject.SetActive(false);
    }

    //-----------------------------------------------------------------------
    public virtual void HideTransparentView()
    {
    }

    //-----------------------------------------------------------------------
    public virtual void RemoveView()
    {
    }
}
