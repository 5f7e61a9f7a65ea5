using System;
using System.Collections.Generic;
using welralia;

/// <summary>
/// file config service va limit tinh nang
/// </summary>
public class ServiceConfigInfo
{
    public string Device;
    public string Version;
    public bool CanGoGame;
    public string IapType;
    public string CpidUrl;
    public string ResourceUrl;
    public string AssetBundleUrl;
    public string[] LanguageList;
    public string LanguageDefault;
    public bool IsMaintainServer;
    public string TitileMaintain;
    public string MessageMaintain;
    public int MaxThread;

    public bool forceUpdateGame;
    public string forceUpdateGameMessage;
    public string forceUpdateGameUrl;

    List<LimitOfFunctionData> lstLimitOfFunctionData = new List<LimitOfFunctionData>();

    public ServiceConfigInfo()
    {
    }

    /// <summary>
    /// Only the "data" node is read here; the other public fields are left as they are. Returns
    /// this so the call can be chained.
    /// </summary>
    public ServiceConfigInfo Parse(string conent)
    {
        welralia.Json json = JsonUtils.ToJson(conent);

        //các function Limit nằm ở node data
        ParseLimitOfFunctionData(json.Get<List<object>>("data"));
        return this;
    }

    /// <summary>
    /// phân ra các function limit
    /// </summary>
    /// <param name="lstData"></param>
    public void ParseLimitOfFunctionData(List<object> lstData)
    {
        // The list is replaced on every call, so a later parse drops earlier limits instead of
        // merging with them.
        lstLimitOfFunctionData = new List<LimitOfFunctionData>();
        // A missing or null "data" node leaves the list empty, so every function counts as
        // unlocked.
        if (lstData == null)
        {
            lstData = new List<object>();
        }

        for (int i = 0; i < lstData.Count; i++)
        {
            // Each entry must be a Dictionary<string, object>; any other element type makes this
            // cast throw.
            lstLimitOfFunctionData.Add(new LimitOfFunctionData((Dictionary<string, object>)lstData[i]));
        }
    }

    /// <summary>
    /// lấy thông tin giới hạn của một function (null neu không bị giới hạn)
    /// </summary>
    /// <param name="funName"></param>
    /// <returns></returns>
    public LimitOfFunctionData GetLockedFunction(string funName)
    {
        LimitOfFunctionData data = null;
        // The first entry with a matching name decides; later entries with the same name are never
        // reached.
        for (int i = 0; i < lstLimitOfFunctionData.Count; i++)
        {
            data = lstLimitOfFunctionData[i];
            if (data.funName == funName)
            {
                // A function unlocks once the current island id reaches levelUnlock. With
                // levelUnlock 5, island 5 returns null and island 4 returns the limit.
                if (GameModel.Api.Me.BaseData.CurrentIsland.Id >= data.levelUnlock)
                {
                    return null;
                }

                return data;
            }
        }
        return null;
    }


    /// <summary>
    /// xử lý một tính năng có bị limit hay không . Tự ẩn, mờ và chỉ nút đó nếu bị chặn
    /// </summary>
    /// <param name="funName"></param>
    /// <param name="btn"></param>
    /// <returns>True - Không bị giới hạn ,False - Bị giới hạn</returns>
    public bool ProcessLimitFunction(string funName, UnityEngine.UI.Button btn)
    {
        // FindChild searches direct children only. Without a child named "Text" the label is left
        // untouched, but the button is still processed.
        UnityEngine.Transform txtTran = btn.transform.FindChild("Text");
        Text2 txt = null;
        if (txtTran != null)
        {
            txt = txtTran.GetComponent<Text2>();
        }

        return ProcessLimitFunction(funName, btn, txt);
    }

    public bool ProcessLimitFunction(string funName, UnityEngine.UI.Toggle btn)
    {
        UnityEngine.Transform txtTran = btn.transform.FindChild("Text");
        Text2 txt = null;
        if (txtTran != null)
        {
            txt = txtTran.GetComponent<Text2>();
        }

        return ProcessLimitFunction(funName, btn, txt);
    }

    /// <summary>
    /// get status of function and impl UI
    /// </summary>
    /// <param name="funName"></param>
    /// <param name="btn"></param>
    /// <param name="txt"></param>
    /// <returns>True - Không bị giới hạn ,False - Bị giới hạn</returns>
    public bool ProcessLimitFunction(string funName, UnityEngine.UI.Button btn, Text2 txt)
    {
        LimitOfFunctionData data = GameModel.Api.ServiceConfig.GetLockedFunction(funName);

        // Visibility and interactivity are restored first, so a button unlocked since an earlier
        // call does not stay hidden or disabled.
        btn.interactable = true;
        btn.gameObject.SetActive(true);
        if (data == null)
        {
            if (txt != null)
            {
                // Clears a level message left by an earlier locked call and redraws the label.
                txt.alternativeText = string.Empty;
                txt.OnLanguageChanged();
            }

            return true;
        }

        // HiddenType.disable keeps the button visible but inert, with the required level on its
        // label; every other hidden type hides the object.
        if (data.hiddenType == HiddenType.disable)
        {
            if (txt != null)
            {
                List<object> param = new List<object>();
                // levelUnlock is the only format argument passed to ID_GUI_LEVEL_UNLOCK.
                param.Add(data.levelUnlock);
                txt.alternativeText = com.torlabex.LanguageManager.api.GetKey("ID_GUI_LEVEL_UNLOCK", param);
                txt.OnLanguageChanged();
            }
            btn.interactable = false;
        }
        else
        {
            btn.gameObject.SetActive(false);
        }
        return false;
    }

    /// <summary>
    /// get status of function and impl UI
    /// </summary>
    /// <param name="funName"></param>
    /// <param name="btn"></param>
    /// <param name="txt"></param>
    /// <returns>True - Không bị giới hạn ,False - Bị giới hạn</returns>
    public bool ProcessLimitFunction(string funName, UnityEngine.UI.Toggle btn, Text2 txt)
    {
        // Same steps as the Button overload; keep the two in step when either one changes.
        LimitOfFunctionData data = GameModel.Api.ServiceConfig.GetLockedFunction(funName);

        btn.interactable = true;
        btn.gameObject.SetActive(true);
        if (data == null)
        {
            if (txt != null)
            {
                txt.alternativeText = string.Empty;
                txt.OnLanguageChanged();
            }

            return true;
        }

        if (data.hiddenType == HiddenType.disable)
        {
            if (txt != null)
            {
                List<object> param = new List<object>();
                param.Add(data.levelUnlock);
                txt.alternativeText = com.torlabex.LanguageManager.api.GetKey("ID_GUI_LEVEL_UNLOCK", param);
                txt.OnLanguageChanged();
            }
            btn.interactable = false;
        }
        else
        {
            btn.gameObject.SetActive(false);
        }
        return false;
    }
}
