/*
 * Switches between the three main screens of the bottom bar. SetCategory first clears the whole
 * view stack and then pushes the chosen screen, so exactly one main view is on the stack, and Init
 * opens on the lobby.
 */
using UnityEngine;

/// <summary>
/// Bottom menu bar. Each tab clears the view stack and shows its main view.
/// </summary>
public class UIBottom : MonoBehaviour
{
    public enum Category
    {
        Lobby,
        Equip,
        Shop,
    }

    //-----------------------------------------------------------------------
    public void Init()
    {
        SetCategory(Category.Lobby);
    }

    //-----------------------------------------------------------------------
    public void SetCategory(Category category)
    {
        UIViewManager viewManager = SingletonMonoBehaviour<UIViewManager>.Instance;
        // The stack is cleared before pushing, so switching tabs never leaves older views
        // underneath.
        viewManager.RemoveAll();
        switch (category)
        {
            case Category.Lobby:
                viewManager.PushView(typeof(UILobby));
                break;
            case Category.Equip:
                viewManager.PushView(typeof(UIEquip));
                break;
            case Category.Shop:
                viewManager.PushView(typeof(UIShop));
                break;
        }
    }
}
