using System;

/// <summary>
/// A current value; SetAction stores it and tells every listener, even when it is the same.
/// </summary>
public class ActionState<T>
{
    public T Current;

    private Action<T> _listeners;

    public void SetAction(T action)
    {
        this.Current = action;
        if (this._listeners != null)
        {
            this._listeners(action);
        }
    }

    public void AddListener(Action<T> listener)
    {
        this._listeners += listener;
    }
}

/// <summary>
/// The current UI action.
/// </summary>
public class UiAction : ActionState<UiActionName>
{
}

/// <summary>
/// The current scene state.
/// </summary>
public class SceneState : ActionState<SceneName>
{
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
