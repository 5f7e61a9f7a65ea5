using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Leaderboard panel for the weekend event. Row objects are kept in _listUserInLeaderboard and
/// reused by later Init calls.
/// </summary>
public class LeaderBoardEventHappyWeekend : MonoBehaviour {

    public GameObject PrefabUserLeaderBoard;
    public Transform ContentUserInLeaderboard;
    public GameObject ObjBoxInfo;
    public GameObject ObjBoxTop;
    public Button ButtonClose;
    private List<GameObject> _listUserInLeaderboard;
    // Use this for initialization
    public void Awake () {
        ButtonClose.onClick.AddListener(OnClickOpenBoxInfo);
        _listUserInLeaderboard = new List<GameObject>();

    }

    /// <summary>
    /// data[0] must be a dictionary holding a "leaderboard" list with one dictionary per player.
    /// Row i reuses pooled object i, and a new row is instantiated only when the list is longer
    /// than the pool. Pooled rows past the list are hidden.
    /// </summary>
    public void Init(object[] data) {
        var response = data[0] as Dictionary<string, object>;
        var leaderboard = Utils.Get<List<object>>(response, "leaderboard");
        for (int i = 0; i < leaderboard.Count; i++) {
            var userInfo = leaderboard[i] as Dictionary<string, object>;
            GameObject newPosUserInLeaderboard = null;
            if (i >= _listUserInLeaderboard.Count) {
                newPosUserInLeaderboard = Instantiate(PrefabUserLeaderBoard);
                _listUserInLeaderboard.Add(newPosUserInLeaderboard);
            } else {
                newPosUserInLeaderboard = _listUserInLeaderboard[i];
            }

            newPosUserInLeaderboard.SetActive(true);
            // Passing false keeps the prefab's local layout under the content parent.
            newPosUserInLeaderboard.transform.SetParent(ContentUserInLeaderboard, false);
            var script = newPosUserInLeaderboard.GetComponent<UserLeaderBoardInEventHappyWeekend>();
            script.Init(userInfo);
        }
        for (int i = leaderboard.Count; i < _listUserInLeaderboard.Count; i++) {
            _listUserInLeaderboard[i].SetActive(false);
        }
    }

    public void OnClickOpenBoxInfo() {
        // The info box opens only after the server replies.
        GameService.Api.OpenTopHappyWeekend(HandleOpenBoxInfoComplete);
    }

    public void HandleOpenBoxInfoComplete(object[] data) {
        ObjBoxInfo.SetActive(true);
        ObjBoxTop.SetActive(false);
    }
}
