using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every screen and popup. Panels are opened through ScreenController.Show and leave
/// through Close; Show and Hide are called by the ScreenController only.
/// </summary>
public class BasePanel : MonoBehaviour
{
    /// <summary>
    /// Set: the back key does not close the panel.
    /// </summary>
    protected bool blockInputClose;
    /// <summary>
    /// Marks popups; informational, ScreenController treats every panel alike.
    /// </summary>
    protected bool isPopup;
    /// <summary>
    /// Marks panels of which one instance at a time is open; ScreenController hands back the open
    /// instance of every panel type.
    /// </summary>
    protected bool isUnique;

    private readonly List<Action> closeActions = new List<Action>();

    public bool IsShown { get; private set; }

    protected virtual void Awake()
    {
        UIRoot.OnChangeOrientation += OnChangeOrientation;
    }

    protected virtual void OnDestroy()
    {
        UIRoot.OnChangeOrientation -= OnChangeOrientation;
    }

    /// <summary>
    /// Activates the panel and refreshes its localized labels.
    /// </summary>
    public virtual void Show()
    {
        gameObject.SetActive(true);
        IsShown = true;
        OnLocalizationUpdated();
    }

    public virtual void Hide()
    {
        IsShown = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaves the screen stack (hidden, then destroyed), then runs the close actions once.
    /// </summary>
    public virtual void Close()
    {
        if (ScreenController.Instance == null || !ScreenController.Instance.Close(this))
        {
            return;
        }
        Action[] actions = closeActions.ToArray();
        closeActions.Clear();
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i]();
        }
    }

    /// <summary>
    /// Back key; closes unless blockInputClose is set.
    /// </summary>
    public virtual void CloseByInputButton()
    {
        if (!blockInputClose)
        {
            Close();
        }
    }

    /// <summary>
    /// Enter key; nothing by default.
    /// </summary>
    public virtual void OnEnterDown()
    {
    }

    public virtual void OnLocalizationUpdated()
    {
    }

    /// <summary>
    /// Fed by UIRoot.OnChangeOrientation while the panel exists, shown or not.
    /// </summary>
    protected virtual void OnChangeOrientation(Orientation _newOrientation)
    {
    }

    /// <summary>
    /// Actions to run when the panel closes, in order.
    /// </summary>
    public BasePanel AddCloseActions(params Action[] _actions)
    {
        closeActions.AddRange(_actions);
        return this;
    }

    /// <summary>
    /// Removes by delegate equality, so a method group built again matches.
    /// </summary>
    public void RemoveCloseAction(Action _action)
    {
        closeActions.Remove(_action);
    }

    public void RemoveCloseActions()
    {
        closeActions.Clear();
    }
}
