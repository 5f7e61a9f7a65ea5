using System;
using System.Collections.Generic;

using UnityEngine;

using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System.Linq;

/// <summary>
/// Panel with world and friend tabs. It feeds ItemLeaderBoardView cells through EnhancedScroller.
/// </summary>
public class LeaderBoardView : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller Scroller;
    public EnhancedScrollerCellView CellViewPrefab;
    public RectTransform Holder;
    public AttackIslandUiView AttackUi;

    /// <summary>
    /// Rebuilt on every tab switch. GetNumberOfCells reads it, so it must be filled before
    /// ReloadData.
    /// </summary>
    private List<ButtonTargetServerInfo> _listButtonTargetInfo;

    /// <summary>
    /// Every row gets this fixed height.
    /// </summary>
    private float itemHeight = 150f;
    private float itemStartY = 250f;
    private float itemDataSpaceY = 50f;

    #region public method

    public void Init()
    {
        gameObject.SetActive(true);
        WorldOnclick();
    }

    #endregion

    #region private method

    public void Awake()
    {
        // The delegate is set in Awake so it is in place before the scroller asks for cells.
        Scroller.Delegate = this;
    }

    private void InitWorldView()
    {
        _listButtonTargetInfo = new List<ButtonTargetServerInfo>();

        foreach (KeyValuePair<int, BasePlayerData> pair in GameModel.Api.WorldLeaderBoard)
        {
            // Rows follow the collection's enumeration order, and the key is the rank number shown
            // on the row.
            _listButtonTargetInfo.Add(new ButtonTargetServerInfo { Index = pair.Key, Data = pair.Value, OnClick = ElementOnclick });
        }

        Scroller.ReloadData();
    }

    private void InitFriendView()
    {
        _listButtonTargetInfo = new List<ButtonTargetServerInfo>();

        foreach (KeyValuePair<int, BasePlayerData> pair in GameModel.Api.FriendLeaderBoard)
        {
            _listButtonTargetInfo.Add(new ButtonTargetServerInfo { Index = pair.Key, Data = pair.Value, OnClick = ElementOnclick });
        }

        Scroller.ReloadData();
    }

    /// <summary>
    /// Stores the chosen player as the enemy. It then switches to the ViewSpace scene, or, if
    /// already there, has the attack UI change island in place.
    /// </summary>
    private void ElementOnclick(ItemLeaderBoardView val)
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }
        // Hide only starts a slide-out tween and returns at once.
        Hide();
        GameModel.Api.AttackPlayer.Enemy = val.Data;
        SceneName state = GameController.Api.GetSceneState();

        if (state != SceneName.ViewSpace)
        {
            GameController.Api.SetSceneState(SceneName.ViewSpace, UiActionName.HideAllUi, true);
        }
        else
        {
            AttackUi.ChangeIsland();
        }
    }

    #endregion

    #region button call back

    public void WorldOnclick()
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }
        // The holder is hidden and recentred before loading, so the previous list is not seen
        // while waiting.
        Reset();
        GameController.Api.ShowLoadingBox();
        // The board is requested only while the cached value is null. Later clicks reuse it and
        // call the handler directly with null, which it ignores.
        if (GameModel.Api.WorldLeaderBoard == null)
        {
            GameService.Api.RequestGetWorldLeaderBoard(OnGetWorldLeaderBoardComplete);
        }
        else
        {
            OnGetWorldLeaderBoardComplete(null);
        }
    }

    public void FriendOnclick()
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }
        Reset();
        GameController.Api.ShowLoadingBox();
        if (GameModel.Api.FriendLeaderBoard == null)
        {
            GameService.Api.RequestGetFriendLeaderBoard(OnGetFriendLeaderBoardComplete);
        }
        else
        {
            OnGetFriendLeaderBoardComplete(null);
        }
    }

    private void OnGetWorldLeaderBoardComplete(object[] val)
    {
        InitWorldView();
        GameController.Api.HideLoadingBox();
        Show();
    }

    private void OnGetFriendLeaderBoardComplete(object[] val)
    {
        InitFriendView();
        GameController.Api.HideLoadingBox();
        Show();
    }

    public void CloseOnclick()
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }
        // From the Spin scene, closing also deactivates the panel and sets the Spin scene state
        // again. Elsewhere it only slides out.
        if (GameController.Api.GetSceneState() == SceneName.Spin)
        {
            OnReadyClose();
        }
        Hide();
    }

    #endregion

    private void Reset()
    {
        Holder.gameObject.SetActive(false);
        Holder.anchoredPosition = Vector3.zero;
    }

    private void Show()
    {
        Holder.gameObject.SetActive(true);
        // Slides in from an offset of four screen heights to 0 over one second, e.g. from 7680 on
        // a 1920-pixel-high screen.
        LeanTween.value(gameObject, OnUpdatePos, Screen.height * 4, 0f, 1f).setEase(LeanTweenType.easeOutExpo);
    }

    private void Hide()
    {
        // Tweens from the current position, so a slide-out started mid slide-in does not jump.
        LeanTween.value(gameObject, OnUpdatePos, Holder.anchoredPosition.y, Screen.height * 4, 1f).setEase(LeanTweenType.easeOutExpo);
    }

    public void OnReadyClose()
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }
        gameObject.SetActive(false);
        GameController.Api.SetSceneState(SceneName.Spin, UiActionName.ShowNormal, false);
    }

    private void OnUpdatePos(float val)
    {
        Holder.anchoredPosition = new Vector2(0, val);
    }

    #region EnhancedScroller Handlers
    /// <summary>
    /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells</returns>

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _listButtonTargetInfo.Count;
    }

    /// <summary>
    /// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
    /// to be uniform. For vertical scrollers the cell size will be the height. For horizontal scrollers the
    /// cell size will be the width.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <returns>The size of the cell</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return itemHeight;
    }

    /// <summary>
    /// Gets the cell to be displayed. You can have numerous cell types, allowing variety in your list.
    /// Some examples of this would be headers, footers, and other grouping cells.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <param name="cellIndex">The index of the list. This will likely be different from the dataIndex if the scroller is looping</param>
    /// <returns>The cell for the scroller to use</returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The returned cell may be a recycled one. SetData overwrites its content.
        ItemLeaderBoardView cellView = scroller.GetCellView(CellViewPrefab) as ItemLeaderBoardView;

        cellView.name = "Cell " + dataIndex.ToString();

        // set the cell item's data
        cellView.SetData(_listButtonTargetInfo[dataIndex]);

        return cellView;
    }

    #endregion
}

public class ButtonTargetServerInfo
{
    public int Index;
    public BasePlayerData Data;
    public Action<ItemLeaderBoardView> OnClick;
}
