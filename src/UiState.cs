using System;

/// <summary>
/// The current UI action; SetAction stores it and tells every listener, even when it is the same.
/// </summary>
public class UiAction
{
    public UiActionName Current;

    private Action<UiActionName> _listeners;

    public void SetAction(UiActionName action)
    {
        this.Current = action;
        if (this._listeners != null)
        {
            this._listeners(action);
        }
    }

    public void AddListener(Action<UiActionName> listener)
    {
        this._listeners += listener;
    }
}

/// <summary>
/// The current scene state; SetAction stores it and tells every listener, even when it is the same.
/// </summary>
public class SceneState
{
    public SceneName Current;

    private Action<SceneName> _listeners;

    public void SetAction(SceneName state)
    {
        this.Current = state;
        if (this._listeners != null)
        {
            this._listeners(state);
        }
    }

    public void AddListener(Action<SceneName> listener)
    {
        this._listeners += listener;
    }
}

/// <summary>
/// A view's status; every SetStatus calls back, even with the same status.
/// </summary>
public class ViewState
{
    private ViewStatus _status;
    private readonly Action<ViewStatus> _onStatusChange;

    public ViewState(Action<ViewStatus> onStatusChange)
    {
        this._onStatusChange = onStatusChange;
    }

    public ViewStatus GetStatus()
    {
        return this._status;
    }

    public void SetStatus(ViewStatus status)
    {
        this._status = status;
        this._onStatusChange(status);
    }
}
