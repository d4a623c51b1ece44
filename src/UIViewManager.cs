/*
 * Keeps an ordered list of live views, whose last entry is the front view, and an optional return
 * callback for each view. PushView loads the prefab named after the view type, initializes it,
 * hides or half-hides the previous front view, then shows the new one. RemoveView destroys a view,
 * passes its OutMessage to its callback and shows whatever view becomes the front. A push, the
 * removal of the front view and RemoveAll raise OnFrontViewChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stack of views made from the prefabs "UI/&lt;TypeName&gt;" under this object, plus the shared top
/// bar, bottom bar, notices and loading panel. The last view pushed is the front view.
/// </summary>
public class UIViewManager : SingletonMonoBehaviour<UIViewManager>
{
    public UITop Top;
    public UIBottom Bottom;
    public UICommon Common;

    [SerializeField]
    private GameObject m_Loading;

    public Action OnFrontViewChanged;

    /// <summary>
    /// Every key in m_Returns is a view in m_Views: PushView adds to both, RemoveView removes from
    /// both and RemoveAll clears both.
    /// </summary>
    private List<UIView> m_Views = new List<UIView>();
    private Dictionary<UIView, Action<Dictionary<string, object>>> m_Returns = new Dictionary<UIView, Action<Dictionary<string, object>>>();

    //-----------------------------------------------------------------------
    public override void Init()
    {
        // OnFrontViewChanged is set by AppManager before this runs, so it is kept.
        m_Loading.SetActive(false);
    }

    //-----------------------------------------------------------------------
    public UIView PushView(Type viewType, Dictionary<string, object> inMessage = null, Action<Dictionary<string, object>> onReturn = null)
    {
        GameObject prefab = Resources.Load<GameObject>("UI/" + viewType.Name);
        // A type with no prefab under Resources/UI returns null before anything on screen changes.
        // ShowMessageBox casts that result and uses it at once, so the UIMessageBox prefab must
        // exist.
        if (prefab == null)
        {
            return null;
        }

        UIView view = Instantiate(prefab, transform).GetComponent<UIView>();
        // Views always get a non-null InMessage, so they can read it in InitView without checks.
        view.InMessage = inMessage != null ? inMessage : new Dictionary<string, object>();
        // InitView runs before the view is added to m_Views, so GetFrontView called inside it
        // still returns the previous front view.
        view.InitView();

        // A popup leaves the view under it on screen; a full view hides it.
        UIView under = GetFrontView();
        if (under != null)
        {
            if (view.isPopup)
            {
                under.HideTransparentView();
            }
            else
            {
                under.HideView();
                // Deactivating here as well as calling HideView keeps the covered view off even if
                // a HideView override does not deactivate it.
                under.gameObject.SetActive(false);
            }
        }

        m_Views.Add(view);
        if (onReturn != null)
        {
            m_Returns[view] = onReturn;
        }

        // ShowView comes after the add, so inside it this view is already the front view.
        view.ShowView();
        if (OnFrontViewChanged != null)
        {
            OnFrontViewChanged();
        }
        return view;
    }

    //-----------------------------------------------------------------------
    public void RemoveView(UIView view)
    {
        // A view already gone (e.g. removed by its own callback) is ignored.
        int index = m_Views.IndexOf(view);
        if (index < 0)
        {
            return;
        }

        // This must be worked out before RemoveAt, because afterwards the index no longer tells
        // whether the view was on top.
        bool wasFront = index == m_Views.Count - 1;
        m_Views.RemoveAt(index);
        Action<Dictionary<string, object>> onReturn;
        m_Returns.TryGetValue(view, out onReturn);
        m_Returns.Remove(view);

        view.RemoveView();
        view.HideView();
        Destroy(view.gameObject);

        if (onReturn != null)
        {
            // The callback may push or remove views. wasFront was fixed earlier, so the reshow
            // below acts on whichever view is front after the callback has run.
            onReturn(view.OutMessage != null ? view.OutMessage : new Dictionary<string, object>());
        }

        // Removing a view that is not on top leaves the front as it was, so nothing is reshown and
        // no event is raised.
        if (wasFront)
        {
            UIView front = GetFrontView();
            if (front != null)
            {
                front.ShowView();
            }
            if (OnFrontViewChanged != null)
            {
                OnFrontViewChanged();
            }
        }
    }

    //-----------------------------------------------------------------------
    public void BackView()
    {
        UIView front = GetFrontView();
        if (front != null)
        {
            RemoveView(front);
        }
    }

    /// <summary>
    /// Drops every view, front first. Return callbacks are not run: nothing is returned to.
    /// </summary>
    public void RemoveAll()
    {
        // The copy lets the loop go through the views after the list is emptied. A RemoveView hook
        // that asks for the front view sees an empty stack, and a RemoveView call made from a hook
        // is ignored.
        List<UIView> views = new List<UIView>(m_Views);
        m_Views.Clear();
        m_Returns.Clear();
        for (int i = views.Count - 1; i >= 0; i--)
        {
            views[i].RemoveView();
            views[i].HideView();
            Destroy(views[i].gameObject);
        }

        if (OnFrontViewChanged != null)
        {
            OnFrontViewChanged();
        }
    }

    //-----------------------------------------------------------------------
    public UIView Find(Type viewType)
    {
        // Searching from the front returns the newest view of that type when there are several.
        // The match is on the exact type, so a subclass does not count.
        for (int i = m_Views.Count - 1; i >= 0; i--)
        {
            if (m_Views[i].GetType() == viewType)
            {
                return m_Views[i];
            }
        }
        return null;
    }

    //-----------------------------------------------------------------------
    public UIView GetFrontView()
    {
        return m_Views.Count > 0 ? m_Views[m_Views.Count - 1] : null;
    }

    //-----------------------------------------------------------------------
    public int GetCount()
    {
        return m_Views.Count;
    }

    //-----------------------------------------------------------------------
    public void ShowLoading()
    {
        m_Loading.SetActive(true);
    }

    //-----------------------------------------------------------------------
    public void StopLoading()
    {
        m_Loading.SetActive(false);
    }

    /// <summary>
    /// Two buttons when cancel is given, one otherwise.
    /// </summary>
    public void ShowMessageBox(string title, string message, Action ok, Action cancel = null)
    {
        UIMessageBox box = (UIMessageBox)PushView(typeof(UIMessageBox));
        if (cancel != null)
        {
            box.Create(title, message, ok, cancel);
        }
        else
        {
            box.Create(title, message, ok);
        }
    }

    //-----------------------------------------------------------------------
    public void ShowGoldMessageBox(Action ok, Action cancel)
    {
        UIMessageBox box = (UIMessageBox)PushView(typeof(UIMessageBox));
        box.CreateBuyGold(ok, cancel);
    }
}
