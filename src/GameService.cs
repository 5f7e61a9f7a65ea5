/*
 * Sends named game commands to the server through SmartfoxServerClient and routes each reply, with
 * the caller's callback, to GameController. Every public request method maps to one command
 * string, plus alternating key and value arguments passed to SendRequest. A dictionary keyed by
 * command name holds the callback of each request still awaiting a reply. As a result only one
 * request per command can be pending, and a repeat is dropped until the server answers. Replies
 * reach this class only through the handlers Init registers.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Sfs2X.Entities.Data;
using UnityEngine;

public class GameService {
	private static GameService _api;
	/// <summary>
	/// Maps a command name to the callback waiting for its reply; a command sent without a callback
	/// is stored with a null value, so it still blocks repeats.
	/// </summary>
	private Dictionary<string, Action<object[]>> _response;
	/// <summary>
	/// Created on first access together with its callback dictionary.
	/// </summary>
	public static GameService Api {
		get {
			if (_api == null) {
				_api = new GameService();
				_api._response = new Dictionary<string, Action<object[]>>();
			}
			return _api;
		}
	}
	
	/// <summary>
	/// Drops the instance and with it every stored callback; the next Api access starts with an
	/// empty dictionary.
	/// </summary>
	public void Reset() {
		_api = null;
	}
	
	public void Init(string serverIp, int serverPort, string userName, string password, string zoneName, string roomName) {
		// Handlers are registered before the client is started, so events raised once it starts
		// have somewhere to go.
		SmartfoxServerClient.Api.RegisterDispatchEvent(OnServerResponse, OnDisconnect);
		SmartfoxServerClient.Api.Init(serverIp, serverPort, userName, password, zoneName, roomName);
	}
	
	/// <summary>
	/// keyValueHash alternates keys and values, e.g. ("id", 5, "quantity", 1). If a request with
	/// the same cmd is still pending, the call returns without sending, and its onComplete is never
	/// called. Otherwise it clears GameController.IsReady, stores the callback, shows the loading
	/// box for some commands and sends the command.
	/// </summary>
	void SendRequest(string cmd, Action<object[]> onComplete, params object[] keyValueHash) {
		//find old request
		if (_response.ContainsKey(cmd)) {
			return;
		}
		GameController.Api.IsReady = false;//waiting to server response! 
		_response.Add(cmd, onComplete);
		ProcessShowLoadingWhenSendDataToServer(cmd);
		SmartfoxServerClient.Api.Send(cmd, keyValueHash);
	}
	
	
	/// <summary>
	/// Only these six commands show the loading box; any other command is sent without it.
	/// </summary>
	public void ProcessShowLoadingWhenSendDataToServer(string cmd) {
		switch (cmd) {
		    case "BUY_FIELD":
			case "SPEED_UP_FIELD":
			case "BUY_SEED":
			case "BUY_SHOP_ITEM":
			case "FEED_PET":
			case "SUBMIT_PET_LEVEL_UP":
				GameController.Api.ShowLoadingBox();
				break;
		}
	}


	
	/// <summary>
	/// The stored callback, or null if none is pending, is handed to GameController with the reply;
	/// the entry is then removed so the same command can be sent again. Replies to commands never
	/// sent from here still reach GameController, with a null callback.
	/// </summary>
	void OnServerResponse (string cmd, Dictionary<string, object> data) {
		GameController.Api.OnServerComand(cmd, data, _response.ContainsKey(cmd) ? _response[cmd] : null);
		
		if (_response.ContainsKey (cmd)) {
			_response.Remove (cmd);
		}
	}
	
	void OnDisconnect() {
		GameController.Api.OnServerDisconnect();
	}
	
	public void RequestSpin(Action<object[]> onComplete) {
		// A basic spin sends no arguments; any other selection also sends its type and the id of
		// the player's special item of that type.
		if ((int)GameModel.Api.CurrentItemSelect == (int)GameItemAttribute.SpinTypeValue.BASIC_SPIN) {
			SendRequest("GSPIN", onComplete);
		} else {
			SendRequest("GSPIN", onComplete, "type", (int)GameModel.Api.CurrentItemSelect, "id", GameModel.Api.Me.GetSpecialItemByType(GameModel.Api.CurrentItemSelect).Id);
		}
	}
	
	public void RequestSubmitSteal(int target, Action<object[]> onComplete) {
		
		// target counts from 1: target 1 reads the player at index 0, whose id is sent as plid.
		int playerId = GameModel.Api.StealPlayer.GetPlayerByIndex(target - 1).PlayerId;
		
		SendRequest("SBSTEAL", onComplete, "plid", playerId);
	}
	
	public void RequestMyIslandData(Action<object[]> onComplete) {
		SendRequest("GMYISLANDINFO", onComplete);
	}
	
	public void ClaimGold(Action<object[]> onComplete) {
		SendRequest("CLAIM_GOLD", onComplete);
	}
	
	public void AddWorker(int islandId, Action<object[]> onComplete) {
		SendRequest("ADD_WORKER", onComplete, "islid", islandId);
	}
	
	public void RequestSubmitAttack(int target, Action<object[]> onComplete) {
		// target is sent under itemtyp, the same key RequestBuildIsland uses for itemType.
		SendRequest("SBATTACK", onComplete, "itemtyp", target);
	}
	
	public void RequestBuildIsland(int itemType, Action<object[]> onComplete) {
		SendRequest("BUILD", onComplete, "itemtyp", itemType);
	}
	
	public void RequestGetFriend(Action<object[]> onComplete) {
		SendRequest("GET_FRIEND_LIST", onComplete);
	}
	
	public void RequestRevengeList(Action<object[]> onComplete) {
		SendRequest("GET_ENEMY", onComplete);
	}
	
	public void RequestChangeAttack(int playerId, Action<object[]> onComplete, int idDanhSach) {
		// idDanhSach is sent under the key gshr.
		SendRequest("GATTACK", onComplete, "plid", playerId, "gshr", idDanhSach);
	}
	
	public void RequestGetWorldLeaderBoard(Action<object[]> onComplete) {
		SendRequest("GET_LEADER_BOARD_WORLD", onComplete);
	}
	
	public void RequestGetFriendLeaderBoard(Action<object[]> onComplete) {
		SendRequest("GET_LEADER_BOARD_FRIEND", onComplete);
	}
	
	public void RequestGetNews(Action<object[]> onComplete) {
		SendRequest("GET_NEWS", onComplete);
	}
	
	public void RequestGetNeighbor(Action<object[]> onComplete, float longtitude, float latitude) {
		// Coordinates go under the keys longitude and latitude.
		SendRequest("GET_USER_NEAR_BY", onComplete, "longitude", longtitude, "latitude", latitude);
	}
	
	public void BuyShopItem(int shopItemId, Action<object[]> onComplete) {
		// Buys a single item through the quantity overload.
		BuyShopItem (shopItemId, 1, onComplete);
	}
	
	public void BuyShopItem(int shopItemId, int Quantity, Action<object[]> onComplete) {
		SendRequest("BUY_SHOP_ITEM", onComplete, "id", shopItemId, "quantity", Quantity);
	}
	
	public void RequestGetShopItem(Action<object[]> onComplete) {
		SendRequest("LOAD_SHOP_ITEM", onComplete);
	}
	
	public void RequestGetShopSpin(Action<object[]> onComplete) {
		SendRequest("LOAD_SHOP_SPIN", onComplete);
	}
	
	public void RequestActiveFlect(Action<object[]> onComplete) {
		SendRequest("VIP_ACTIVE_REFLECTION", onComplete);
	}
	
	public void RequestActiveShieldSuperVip(Action<object[]> onComplete) {
		SendRequest("OPEN_SHIELD_IN_SUPER_VIP", onComplete);
	}
	
	public void RequestStealLucky(Action<object[]> onComplete) {
		SendRequest("VIP_REMOVE_ISLAND_FOR_STEAL", onComplete);
	}
	
	public void ChangeFlag(int flagId, Action<object[]> onComplete) {
		SendRequest("SET_USER_FLAG", onComplete, "id", flagId);
	}
	
	public void ChangeNick(string userName, Action<object[]> onComplete) {
		SendRequest("CHANGE_NICK", onComplete, "nick", userName);
	}
	
	#region Mission
	public void RequestGetMission(Action<object[]> onComplete) {
		SendRequest("QUEST_TRIAL_VIP", onComplete);
	}

	public void RequestSubmitMission(Action<object[]> onComplete) {
		SendRequest("RECEIVE_TRIAL_VIP", onComplete);
	}
	#endregion
	
	public void RequestGetFirstGiftInfo(Action<object[]> onComplete) {
		SendRequest("GET_FIRST_CHARGE_REWARD_INFO", onComplete);
	}

	
	public void RequestGetNextAttack( Action<object[]> onComplete) {
		                
		SendRequest("GET_NEXT_ATTACK", onComplete);
	}
	
	public void RequestGetNextSteal(Action<object[]> onComplete) {
	
		SendRequest("GET_NEXT_STEAL", onComplete);
	}
	
	public void RequestNotifyReady() {
		// No callback is stored, but the null entry still blocks another NOTIFY_READY until the
		// server replies.
		SendRequest("NOTIFY_READY", null);
	}
	
	#region Farming
	public void RequestGetUserSeed(Action<object[]> onComplete) {
		SendRequest("GET_USER_SEED", onComplete);
	}
	
	public void RequestGetUserField(Action<object[]> onComplete) {
		SendRequest("GET_USER_FIELD", onComplete);
	}
	
	public void RequestLoadShopSeed(Action<object[]> onComplete) {
		SendRequest("LOAD_SHOP_SEED", onComplete);
	}
	
	public void RequestPlantSeed(int fieldId, int seedId, Action<object[]> onComplete) {
		SendRequest("PLANT_SEED", onComplete, "fieldId", fieldId, "seedId", seedId);
	}
	
	public void RequestBuySeed(int id, int quantityBuy, Action<object[]> onComplete) {
		SendRequest("BUY_SEED", onComplete, "id", id, "quantity", quantityBuy);
	}
	
	public void RequestActionOnField(int fieldId, Action<object[]> onComplete) {
		SendRequest("ACTION_ON_FIELD", onComplete, "fieldId", fieldId);
	}
	
	public void RequestSpeedUpField(int fieldId, Action<object[]> onComplete) {
		SendRequest("SPEED_UP_FIELD", onComplete, "fieldId", fieldId);
	}
	
	public void RequestBuyField(Action<object[]> onComplete) {
		SendRequest("BUY_FIELD", onComplete);
	}
	
	#endregion
	
	public void RequestFinishTutorial(Action<object[]> onComplete) {
		SendRequest("FINISH_TUTORIAL", onComplete);
	}
	
	public void RequestSubmitTutorial(int id, int step) {
		// Sent without a callback; while one SUBMIT_TUTORIAL is pending, the next step sent is
		// dropped, so steps reach the server one reply at a time.
		SendRequest("SUBMIT_TUTORIAL", null, "tutorialId", id, "tutorialStep", step);
	}

	
	//HunterBoss
	public void RequestGetHunterLeaderBoard() {
		SendRequest("BOSS_LEADER_BOARD", null);
	}
	
	public void RequestJoinHunterBoss(Action<object[]> onComplete) {
		// The pending dictionary compares command names exactly, so the reply must carry the same
		// mixed-case spelling for this callback to be found.
		SendRequest("JoinBossEvent", onComplete);
	}
	
	public void RequestLeaveHunterBoss(Action<object[]> onComplete) {
		SendRequest("LeaveBossEvent", onComplete);
	}
	
	public void RequestCreateTargetShootBoss(Action<object[]> onComplete) {
		SendRequest("CreateTargetShootBoss", onComplete);
	}
	
	public void RequestShootBoss(Action<object[]> onComplete) {
		SendRequest("ShootBoss", onComplete);
	}
	
	public void RequestBreakShield(Action<object[]> onComplete, int remainTime) {
		SendRequest("BREAK_SHIELD", onComplete, "remaintime", remainTime);
	}
	
	/// <summary>
	/// This and the claim below pass no callback, so their replies reach GameController with null.
	/// </summary>
	public void RequestListHunterItemReward() {
		SendRequest("GET_USER_BOSS_REWARD", null);
	}
	
	public void RequestClaimItemReward() {
		SendRequest("CLAIM_USER_BOSS_REWARD", null);
	}
	
	public void RequestGetListItemRewardInTopHunterBoss(Action<object[]> onComplete) {
		SendRequest("GET_LIST_REWARD_TOP_LIST", onComplete);
	}
	
	public void RequestClaimItemRewardInTopHunterBoss(Action<object[]> onComplete) {
		SendRequest("CLAIM_REWARD_TOP_LIST", onComplete);
	}
	
	
	public void RequestGetUserPet(Action<object[]> onComplete) {
		SendRequest("GET_USER_PET", onComplete);
	}
	
	public void RequestGetPetDetail(int petId, Action<object[]> onComplete) {
		SendRequest("GET_PET_DETAIL", onComplete, "id", petId);
	}
	
	public void RequestBreakEgg(int petId, Action<object[]> onComplete) {
		SendRequest("BREAK_EGG", onComplete, "id", petId);
	}
	
	public void RequestActivePet(int petId, Action<object[]> onComplete) {
		SendRequest("ACTIVE_PET", onComplete, "id", petId);
	}
	
	public void RequestFeedPet(int petId, Action<object[]> onComplete) {
		SendRequest("FEED_PET", onComplete, "id", petId);
	}
	
	public void RequestSubmitPetLevelUp(int petId, Action<object[]> onComplete) {
		SendRequest("SUBMIT_PET_LEVEL_UP", onComplete, "id", petId);		
	}
	
	public void RequestListDailyReward() {
		SendRequest("OPEN_DAILY_REWARD", null);
	}
	
	public void RequestClaimDailyRewardItem(Action<object[]> onComplete) {
		SendRequest("CLAIM_DAILY_REWARD", onComplete);
	}
	
	public void RequestOpenGacha(Action<object[]> onComplete) {
		SendRequest("OPEN_GACHA", onComplete);
	}
	
	public void RequestOpenGachaVip(Action<object[]> onComplete) {
		SendRequest("OPEN_GACHA_VIP", onComplete);
	}
	
	public void RequestSpinGacha(Action<object[]> onComplete) {
		SendRequest("SPIN_GACHA", onComplete);
	}
	
	public void RequestGachaHistoryReward(Action<object[]> onComplete) {
		SendRequest("SPIN_GACHA_HISTORY_REWARD", onComplete);
	}
	
	public void RequestGachaTicketInfo(Action<object[]> onComplete) {
		SendRequest("TICKET_INFO_EARN", onComplete);
	}
	
	//Mail box
	public void RequestMailBox(Action<object[]> onComplete) {
		SendRequest("GET_MAIL_BOX", onComplete);
	}
	
	public void UserReadMail(int id, Action<object[]> onComplete) {
		SendRequest("RECEIVE_MAIL", onComplete, "id", id);
	}
	
	public void RequestGiftCode(Action<object[]> onComplete) {
		// Sends the same GET_MAIL_BOX command as RequestMailBox, so the two share one pending
		// slot: while either is waiting, the other is dropped.
		SendRequest("GET_MAIL_BOX", onComplete);
	}
	//Event		
	
	//Happy weekend
	public void OpenEvenHappyWeekend(Action<object[]> onComplete) {
		SendRequest("OPEN_EVENT_HAPPY_WEEKEND", onComplete);
	}
	
	public void CliamRewardHappyWeekend(int eventType, Action<object[]> onComplete) {
		// eventType is passed on unchanged under the key eventType.
		SendRequest("CLAIM_REAWARD_EVENT_HAPPY_WEEKEND", onComplete, "eventType", eventType);
	}
	
	public void OpenTopHappyWeekend(Action<object[]> onComplete) {
		SendRequest("OPEN_TOP_HAPPY_WEEKEND", onComplete);
	}
	
	public void RequestChangeLangeuage(Action<object[]> onComplete) {
		// Only the command name is sent; no language value goes with it.
		SendRequest("CHANGE_LANGUAGE", onComplete);
	}
	
	#region Background
	public void RequestGetSkyboxBackground(Action<object[]> onComplete) {
		SendRequest("GET_SKY_BOX", onComplete);
	}
	
	public void RequestSubmitNewBackground (int id, Action<object[]> onComplete) {
		SendRequest("SET_SKY_BOX", onComplete, "id", id);
	}
	#endregion
	
		public void RequestVideoAdComplete(Action<object[]> onComplete) {
        SendRequest("WATCH_VIDEO_AD_COMPLETE", onComplete);
    }

    public void RequestRandomName(Action<object[]> onComplete)
    {
        SendRequest("GET_RANDOM_NAME", onComplete);
    }
}
