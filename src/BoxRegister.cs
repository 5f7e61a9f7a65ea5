/*
 * Validates a registration form and passes the username and password to the web service. Start
 * wires the register button to Register, which stops at the first failing check (empty username,
 * empty password, mismatched confirmation) with a localized message box. If every check passes, it
 * stores the credentials in GameConfig and calls RegisterAcc with HandleRegisterComplete as its
 * callback. OnClickClose switches back to the login box.
 */
using System;
using System.Collections.Generic;

using com.torlabex;

using UnityEngine;
using UnityEngine.UI;

public class BoxRegister : MonoBehaviour
{
    public InputField InputUserName;
    public InputField InputPass;
    public InputField InputReTypePass;
    public Button ButtonRegister;
    public GameObject ObjBoxLogin;

    /// <summary>
    /// Assigned from outside and passed unchanged to RegisterAcc, so it is null unless something
    /// sets it before Register runs.
    /// </summary>
    public Action<Dictionary<string, object>> HandleRegisterComplete;
    #region local
    public void Start()
    {
        ButtonRegister.onClick.AddListener(Register);
    }

    public void Register()
    {
        if (InputUserName.text == string.Empty)
        {
            GameController.Api.ShowMessageBox(LanguageManager.api.GetKey("ID_SERVICE_ERR_EMPTY_USERNAME"));
            return;
        }
        if (InputPass.text == string.Empty)
        {
            GameController.Api.ShowMessageBox(LanguageManager.api.GetKey("ID_SERVICE_ERR_EMPTY_PASSWORD"));
            return;
        }
        if (InputPass.text != InputReTypePass.text)
        {
            GameController.Api.ShowMessageBox(LanguageManager.api.GetKey("ID_SERVICE_ERR_PASSWORD_AND_CONFIRM_PASSWORD_NOT_MATCH"));
            return;
        }
        // Credentials are stored before the request is sent, so they stay set whatever the
        // registration result is.
        GameConfig.UserName = InputUserName.text;
        GameConfig.Password = InputPass.text;

        WebService.Api.RegisterAcc(InputUserName.text, InputPass.text, HandleRegisterComplete);
    }

    public void OnClickClose()
    {
        ObjBoxLogin.SetActive(true);
        gameObject.SetActive(false);
    }
    #endregion
}
