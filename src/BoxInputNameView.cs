/*
 * Name-entry box used by the tutorial. The player can fetch a random name from the server into the
 * field, and confirming sends the typed name as a nickname change. The tutorial view is told on
 * every reply, but only an "ec" of 0 runs HandleClickConfirm, updates the stored name and closes
 * the box, so HandleClickConfirm must be set before a successful reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoxInputNameView : MonoBehaviour {

	public Button ButtonAutoGenName;
    public Button ButtonConfirm;
    public InputField userName;
    public TutorialView TutorialBoxView;
    public Action HandleClickConfirm;
	private string _randomName;
	private string newNick = string.Empty;



    public void Start () 
	{
        ButtonAutoGenName.onClick.AddListener(OnClickGenName);
        ButtonConfirm.onClick.AddListener(OnClickConfirm);

	}
	
	public void OnClickConfirm()
    {
		if (userName.text == string.Empty)
		{
			GameController.Api.ShowMessageBox("ID_ASK_NHAP_TEN"); //Please enter your name that you want to change to
			return;
		}
		// The submitted text is kept so the model gets the name actually sent, even if the field
		// changes before the reply.
		newNick = userName.text;
		GameService.Api.ChangeNick(userName.text, OnChangeUserNameComplete);
    }

	

	public void OnChangeUserNameComplete(object[] responseData)
	{
		this.TutorialBoxView.BoxInputNameOnClickConfirm();
		Dictionary<string, object> param = (Dictionary<string, object>)responseData[0];
		
		if (Utils.Get<int>(param, "ec", true) != 0)
		{
            return;
        }
		
		HandleClickConfirm ();
		GameModel.Api.Me.BaseData.PlayerName = newNick;
		this.gameObject.SetActive(false);
	}
	
	public void OnClickGenName()
    {
        GameService.Api.RequestRandomName(HandleRandomName);
    }
	

	public void HandleRandomName(object[] obj)
	{
		Dictionary<string, object> data = (Dictionary<string, object>)obj [0];
		// Overwrites whatever the player typed. The name is read from the reply's "name" key.
		_randomName = Utils.Get<string>(data, "name", true);
		userName.text = _randomName;
    }
}
