/*
 * Tracks when planted fields become ready to harvest while the farm screen is closed, and raises a
 * notification flag for the game model. StartGetUserInfoField asks the server for the user's
 * fields. The response rebuilds the list, resets the timer, and sets the flag at once for planted
 * fields already at zero time. Update then adds frame time and removes each planted field whose
 * time has run out, setting the flag and notifying the model each time.
 */
using UnityEngine;
using System.Collections.Generic;
using Farm;


public class CoundDownPlantCanHarvert : MonoBehaviour {
    /// <summary>
    /// Set in Awake. FarmManager.DestroyMe reaches the instance through this field.
    /// </summary>
    public static CoundDownPlantCanHarvert Api;
    private List<FieldData> _lstFieldInfo;
    private float _startTimeCoundDown;
    private bool _isCoundDown;
    private bool _isHaveNotify;

    void Awake() {
        Api = this;
    }
    void Update() {
        if (_isCoundDown) {
            _startTimeCoundDown += Time.deltaTime;
            // Walks backward so that RemoveAt does not skip the element that shifts into index i.
            for(int i = _lstFieldInfo.Count - 1; i >= 0; i--) {
                var field = _lstFieldInfo[i];
                // Elapsed seconds since the last response are compared directly with remainTime.
                // For example, a field with remainTime 30 fires once the summed frame time reaches
                // 30.
                if (field.seedId != 0 && _startTimeCoundDown >= field.remainTime) {
                    _lstFieldInfo.RemoveAt(i);
                    _isHaveNotify = true;
                    GameModel.Api.NotifyNotifyChange();
                }
            }
            if(_lstFieldInfo.Count == 0) {
                _isCoundDown = false;
            }
		}
	}

    public void StartGetUserInfoField() {
        // Pauses Update so it does not walk the list while a replacement is pending.
        _isCoundDown = false;
        GameService.Api.RequestGetUserField(OnRequestGetUserFieldConplete);
    }

    public void OnRequestGetUserFieldConplete(object[] responseData) {
        //begin time count down
        _startTimeCoundDown = 0;

        var response = (Dictionary<string, object>)responseData[0];
        _lstFieldInfo = new List<FieldData>();
        var lstItem_Param = Utils.Get<List<object>>(response, "items");
        _isHaveNotify = false;
        for (int i = 0; i < lstItem_Param.Count; i++) {
            var item = lstItem_Param[i] as Dictionary<string, object>;
            var data = new FieldData();
            data.ParseData(item);
            _lstFieldInfo.Add(data);
            
            if (data.seedId != 0) {
                if (data.remainTime == 0) {
                    //lich su da co cay va da den gio thu hoach
                    _isHaveNotify = true;
                }
                if (data.remainTime > 0) {
                    // Countdown restarts only if some planted field still has time left.
                    _isCoundDown = true;
                } 
            }
            
        }
        GameModel.Api.NotifyNotifyChange();
    }

    public bool IsHaveNotify() {
        return _isHaveNotify;
    }
}
