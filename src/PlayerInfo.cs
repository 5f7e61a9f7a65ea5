/*
 * Keeps the local player's state and the data of other players met in attacks, steals, friend and
 * revenge lists, all filled from key-value maps through Utils.Get. PlayerInfo.Parse loads the full
 * profile and calls BasePlayerData.Parse for the island and pet part; later Update methods apply
 * partial results. Each countdown is stored as a value in seconds plus the
 * Time.realtimeSinceStartup moment it was set, and the GetTimer methods subtract the elapsed time
 * from that value. Gold, gem, spin, shield and star go through GLong and GInt wrappers that expose
 * Data and LastData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerInfo {
	
	/// <summary>
	/// Default cap used until Parse or UpdateByVip overwrite it from max_shield; AddShield stops
	/// adding once Shield reaches it.
	/// </summary>
	public int MaxShield = 3;
	public GLong Gem;
	public GLong Gold;
	public int Ticket;
	public IslandStatus UpdateStatus;
	public GInt Shield;
	public int MaxSpin;
	public GInt CurrentSpin;

	public int TimeVip;
	public int TimeFlect;
	public int ActiveFlectStatus;

	/// <summary>
	/// Seconds left on the spin regeneration timer at the moment it was set. The setter stamps
	/// _timeStartFreeSpin so GetTimerFreeSpin can subtract elapsed time. Example: set to 300 at 100
	/// s after startup, GetTimerFreeSpin returns 240 at 160 s.
	/// </summary>
	float _timeFreeSpin;
	public float TotalTimeFreeSpin;
	public float TimeFreeSpin {
		get { return _timeFreeSpin; }
		set { 
			_timeFreeSpin = value; 
			_timeStartFreeSpin = Time.realtimeSinceStartup;
		}
	}
	public int TimeTreasure;
	
	/// <summary>
	/// Same pattern as TimeFreeSpin: assigning through the property restarts the countdown that
	/// GetTimerDailyBonus reads.
	/// </summary>
	float _timeDailyBonus;
	public float TimeDailyBonus {
		get { return _timeDailyBonus; }
		set { 
			_timeDailyBonus = value;
			_timeStartDailyBonus = Time.realtimeSinceStartup;
		}
	}
	public GInt FreeDailyBonus;

	public BasePlayerData BaseData;

	public Dictionary<int, EnemyData> FriendList;
	public Dictionary<int, EnemyData> RevengeList;

	/// <summary>
	/// Realtime stamps that each countdown is measured from; realtimeSinceStartup keeps counting
	/// regardless of Time.timeScale.
	/// </summary>
	float _timeStartDailyBonus;
	float _timeStartFreeSpin;
	float _timeStartVip;
	float _timeStartFlect;

	public int VipDailyBonusSpin;

	public bool IsFirstTimeEnterGame;

    public int QuestTrialVip;

	public bool IsFirstPay;

	public Dictionary<int, SpecialItemInfo> ItemsSupport;

	public int GemRequirePlayMiniGameCard;

	public bool isFirstSpin = false;
	public bool isFirstSpinAttack = false;
	public bool isFirstSpinSteal = false;

	/// <summary>
	/// Creates the wrapped counters so Add and Set calls work before the first Parse; FriendList
	/// and RevengeList stay null until their parse methods run.
	/// </summary>
	public PlayerInfo() {
		BaseData = new BasePlayerData();
		Gold = new GLong(0);
		Gem = new GLong(0);
		CurrentSpin = new GInt(0);
		Shield = new GInt(0);
		FreeDailyBonus = new GInt(0);
		ItemsSupport = new Dictionary<int, SpecialItemInfo>();
	}

	/// <summary>
	/// Loads the full profile and returns this for chaining. FriendList is cleared to null, so the
	/// friend list has to be parsed again afterwards.
	/// </summary>
	public PlayerInfo Parse(Dictionary<string, object> data){
		FriendList = null;

		UpdateStatus = (IslandStatus)Utils.Get<int>(data,"status");

		Gold.Data = Utils.Get<long>(data,"gold");
		Gem.Data = Utils.Get<long>(data,"gem");
		Shield.Data = Utils.Get<int>(data,"shield");
		MaxSpin = Utils.Get<int>(data,"max_spin");
		CurrentSpin.Data = Utils.Get<int>(data,"current_spin");
		// When spins are already at or above the cap, the timer is set to -1, so GetTimerFreeSpin
		// starts out negative.
		TimeFreeSpin = CurrentSpin.Data >= MaxSpin ? -1 : Utils.Get<int>(data,"remaining_time_regen_spin");
		TotalTimeFreeSpin = Utils.Get<int>(data,"time_regen_spin");
		_timeStartFreeSpin = Time.realtimeSinceStartup;
		TimeDailyBonus = Utils.Get<int>(data,"timedb");
		TimeTreasure = Utils.Get<int>(data, "timetrs");
		FreeDailyBonus.Data = Utils.Get<int>(data,"fmgcr");

		// base player data
		BaseData.Parse ( Utils.Get<Dictionary<string, object>>(data, "plbase") );

		// Must come after BaseData.Parse, which sets VipId. Only for VipId 2 is IsHaveShieldVip
		// read here, as a bool; for other VIP levels it keeps its previous value.
		if (BaseData.VipId == 2) {
			Debug.Log ( Utils.Get<bool>(data, "IsHaveShieldVip") );
			BaseData.IsHaveShieldVip = Utils.Get<bool>(data, "IsHaveShieldVip");
		}

		_timeStartVip = Time.realtimeSinceStartup;
		TimeVip = Utils.Get<int>(data,"timeVip");

		_timeStartFlect = Time.realtimeSinceStartup;
		TimeFlect = Utils.Get<int>(data,"timeVipReflection");
		ActiveFlectStatus = Utils.Get<int>(data,"activeVipReflection");

		QuestTrialVip = Utils.Get<int>(data,"QuestTrialVip");

		MaxShield = Utils.Get<int>(data,"max_shield");

		VipDailyBonusSpin = Utils.Get<int>(data,"vipDailyBonusSpin");

		// These flags arrive as ints and any nonzero value means true, while receiveFirstCharge
		// below counts only when it is exactly 1.
		IsFirstTimeEnterGame = Utils.Get<int>(data, "IsFirstTimeEnterGame") == 0 ? false : true;

		isFirstSpin = Utils.Get<int>(data, "firstSpin") == 0 ? false : true;

		IsFirstPay = Utils.Get<int>(data, "receiveFirstCharge") == 1;
		ParseItem (data);

		GemRequirePlayMiniGameCard = Utils.Get<int>(data, "gemRequirePlayMiniGameCard");

		// Writes the gacha costs into static GameConfig fields as strings, so each Parse changes
		// them for every reader.
		GameConfig.CostForOpenGacha = Utils.Get<int>(data, "cog").ToString();
		GameConfig.CostForOpenGachaVip = Utils.Get<int>(data, "cogv").ToString();
		return this;
	}

	/// <summary>
	/// Rebuilds ItemsSupport from the optional items list, keyed by item Id; with no items key the
	/// map is left empty. Dictionary.Add throws on a repeated Id.
	/// </summary>
	public void ParseItem(Dictionary<string, object> data)
	{
		ItemsSupport = new Dictionary<int, SpecialItemInfo>();
		if(data.ContainsKey("items"))
		{
			List<object> items = Utils.Get<List<object>> (data, "items");
			foreach(Dictionary<string, object> item in items)
			{
				SpecialItemInfo itemSpecail = new SpecialItemInfo (item);
				ItemsSupport.Add(itemSpecail.Id, itemSpecail);
			}
		}
	}
	
	/// <summary>
	/// Replaces the list, keyed by PlayerId. Each element must be a string-keyed map, and a
	/// duplicate PlayerId makes Dictionary.Add throw. ParseRevenge below works the same way.
	/// </summary>
	public void ParseFriend(List<object> data){
		FriendList = new Dictionary<int, EnemyData>();
		foreach (Dictionary<string, object> item in data) {
			EnemyData player = new EnemyData(item);
			FriendList.Add(player.PlayerId, player);
		}
	}

	public void ParseRevenge(List<object> data){
		RevengeList = new Dictionary<int, EnemyData>();
		foreach (Dictionary<string, object> item in data) {
			EnemyData player = new EnemyData(item);
			RevengeList.Add(player.PlayerId, player);
		}
	}

	public void AddGold(long gold){
		Gold.Data += gold;
	}

	public void SetGold(long gold){
		Gold.Data = gold;
	}
	
	/// <summary>
	/// Writes the gold only when it differs and returns whether it did, so callers can skip updates
	/// when nothing changed.
	/// </summary>
	public bool IsCanSetGold(long gold)
	{
		bool isSetGold = Gold.Data != gold;
		if (isSetGold)
			Gold.Data = gold;
		return isSetGold;
	}

	public bool IsCanSetTicket(int newTicket)
	{
		bool isSetTicket = Ticket != newTicket;
		if (isSetTicket)
			Ticket = newTicket;
		return isSetTicket;
	}

	public void SetGem(long gem){
		Gem.Data = gem;
	}

	/// <summary>
	/// Difference between the current gold and GLong's LastData; for example, 1500 - 1200 gives
	/// 300.
	/// </summary>
	public long GetDifGold(){
		return Gold.Data - Gold.LastData;
	}

	/// <summary>
	/// Seconds left, going negative once the countdown has passed.
	/// </summary>
	public float GetTimerDailyBonus() {
		return TimeDailyBonus - (Time.realtimeSinceStartup - _timeStartDailyBonus);
	}

	/// <summary>
	/// Adds the gold reward, then restarts the daily bonus countdown from cdpmgc and sets the
	/// treasure time.
	/// </summary>
	public void UpdateDailyBonus(Dictionary<string, object> data){
		long goldPluss = Utils.Get<long>(data, "gold");
		int totalTimeDb = Utils.Get<int>(data, "cdpmgc");
		int timeTreasure = Utils.Get<int>(data,"ttpmg");
		
		AddGold(goldPluss);
		TimeDailyBonus = totalTimeDb;
		TimeTreasure = timeTreasure;
	}
	
	/// <summary>
	/// Gold is added as a delta, while gem and the free counter are replaced with the received
	/// values.
	/// </summary>
	public void UpdateDailyFree(Dictionary<string, object> data) {
		long goldPluss = Utils.Get<long>(data, "gold");
		long gemPluss = Utils.Get<long>(data, "g");
		int freeDb = Utils.Get<int>(data, "fmgcr");
		GemRequirePlayMiniGameCard = Utils.Get<int>(data, "grpmgc");
		int timeTreasure = Utils.Get<int>(data,"ttpmg");
		
		AddGold(goldPluss);
		TimeTreasure = timeTreasure;
		Gem.Data = gemPluss;
		FreeDailyBonus.Data = freeDb;
	}

	public void UpdateOpenTreasure(Dictionary<string, object> data) {
		long goldPluss = Utils.Get<long>(data, "gold");
		int timeTreasure = Utils.Get<int>(data,"ttpmg");

		AddGold(goldPluss);
		TimeTreasure = timeTreasure;
	}

	public void NextIsland(){
		BaseData.NextIsland();
	}

	public void SetNextIsland(int id){
		BaseData.NextIslandId = id;
	}

	public void AddFreeSpin(int spins){
		CurrentSpin.Data += spins;
	}

	public void SetSpin(int spin){
		CurrentSpin.Data = spin;
	}

	/// <summary>
	/// Restarts the countdown at the full regeneration period read from time_regen_spin.
	/// </summary>
	public void ResetTimeSpin(){
		TimeFreeSpin = TotalTimeFreeSpin;
	}

	/// <summary>
	/// Only the value before adding is checked: with MaxShield 3, Shield 2 plus 2 gives 4.
	/// </summary>
	public void AddShield(int shields){
		if (Shield.Data >= MaxShield)
			return;
		Shield.Data += shields;
	}

	public bool IsPlusShield(){
		return Shield.LastData < Shield.Data;
	}

	public bool IsSpinFull() {
		return CurrentSpin.Data >= MaxSpin;
	}

	/// <summary>
	/// Spins above the cap, never negative: 53 spins with a cap of 50 gives 3.
	/// </summary>
	public int GetExtraSpin() {
		return Mathf.Max(0, CurrentSpin.Data - MaxSpin);
	}

	/// <summary>
	/// Negative after the timer runs out, or at once when Parse set it to -1.
	/// </summary>
	public float GetTimerFreeSpin() {
		return TimeFreeSpin - (Time.realtimeSinceStartup - _timeStartFreeSpin);
	}

	/// <summary>
	/// Divides by the MaxSpin of GameModel.Api.Me, not this instance's, and clamps to 1, so 60 of
	/// 50 gives 1. The float cast avoids integer division.
	/// </summary>
	public float GetSpinProgress() {
		return Mathf.Min(1, (float)CurrentSpin.Data / GameModel.Api.Me.MaxSpin);
	}

	/// <summary>
	/// Returns how many of the offered spins fit under the cap: 48 current, cap 50 and an offer of
	/// 5 gives 2. If the whole offer fits, it is returned unchanged.
	/// </summary>
	public int GetFreeSpin(int freeSpin) {
		int checkSpin = CurrentSpin.Data + freeSpin;
		return checkSpin > MaxSpin ? MaxSpin - CurrentSpin.Data : freeSpin;
	}

	public void ReduceSpin(int spins) {
		CurrentSpin.Data -= spins;
	}

	public bool IsEmptySpin() {
		// Compares the GInt itself with 0, which relies on GInt supporting comparison with an int.
		return CurrentSpin <= 0;
	}

	public bool IsEnoughGold(int price) {
		return Gold.Data >= price;
	}

	/// <summary>
	/// Gold still missing for a price: a price of 500 with 200 gold gives 300. The result is zero
	/// or negative when the gold is enough.
	/// </summary>
	public long GetGoldEnoughBuyItem(int price) {
		return price - Gold.Data;
	}

	public void SetStar(int star) {
		BaseData.Star.Data = star;
	}

	public void SetShield(int shield) {
		Shield.Data = shield;
	}

	/// <summary>
	/// True when the next island differs from the current one and the island status is None.
	/// </summary>
	public bool IsNextIsland() {
		return BaseData.NextIslandId != BaseData.CurrentIsland.Id && UpdateStatus == IslandStatus.None;
	}

	public bool IsVip() {
		return TimeVip > 0;
	}

	public bool IsSuperVip() {
		return BaseData.VipId == 2;
	}

	/// <summary>
	/// Zeroing TimeVip makes IsVip false; the reflection status is cleared as well.
	/// </summary>
	public void UpdateEndVip() {
		TimeVip = 0;
		ActiveFlectStatus = 0;
	}

	public float GetTimerVip() {
		return TimeVip - (Time.realtimeSinceStartup - _timeStartVip);
	}

	/// <summary>
	/// Restamps both VIP start times so GetTimerVip counts down from the new timeVip.
	/// IsHaveShieldVip is read as an int here and is true only for 1, unlike the bool read in
	/// Parse. Shield is then passed its own current value through SetData with the true flag.
	/// </summary>
	public void UpdateByVip(Dictionary<string, object> data) {
		TimeVip = Utils.Get<int>(data,"timeVip");
		_timeStartVip = Time.realtimeSinceStartup;
		TimeFlect = Utils.Get<int>(data,"timeVipReflection");
		_timeStartFlect = Time.realtimeSinceStartup;
		ActiveFlectStatus = Utils.Get<int>(data,"activeVipReflection");

		MaxShield = Utils.Get<int>(data,"max_shield");
		BaseData.VipId = Utils.Get<int>(data,"vipid");
		BaseData.IsHaveShieldVip = Utils.Get<int>(data,"IsHaveShieldVip") == 1 ? true : false;
		Shield.SetData(Shield.Data, true);
	}

	/*
	 * Tra ve quantity item vat pham, moi cai la mot vat pham, khong phai la number
	 */
	public int GetQuantityItem(int id)
	{
		// Ids that are not present give 0.
		return ItemsSupport.ContainsKey (id) ? ItemsSupport[id].Quantity : 0;
	}

	public void UpdateShield(int shield, int maxShield)
	{
		Shield.SetData(shield, true);
		MaxShield = maxShield;
	}

	/// <summary>
	/// Returns the first item of the given type in dictionary enumeration order, or null if none
	/// matches.
	/// </summary>
	public SpecialItemInfo GetSpecialItemByType(SpecialItemType type)
	{
		foreach (KeyValuePair<int, SpecialItemInfo> pair in ItemsSupport) {
			if(pair.Value.Type == type)
			{
				return pair.Value;
			}
		}
		return null;
	}
}

/// <summary>
/// Opponent in an attack: built from the enemy's record, after which ParseResultAttack adds the
/// outcome code.
/// </summary>
public class PlayerAttack {
	public BasePlayerData Enemy;
	public AttackStatus Status;
	public bool IsX2;

	public PlayerAttack() { }

	public PlayerAttack(Dictionary<string, object> data){
		Enemy = new BasePlayerData().Parse(data);
	}

	public void ParseResultAttack(Dictionary<string, object> data){
		Status = (AttackStatus)Utils.Get<int>(data,"atkstt");
	}
}

/// <summary>
/// Steal targets are read from stealinf at construction; ParseResult later fills EnemysInfo, which
/// GetGoldByIndex and IsCashking read by index.
/// </summary>
public class PlayerSteal {
	public bool IsLucky;
	public int LuckyPlayerId;
	public List<BasePlayerData> Enemys;
	public List<CashkingData> EnemysInfo;

	public bool IsX2;

	public PlayerSteal(Dictionary<string, object> data){
		// IsLucky is true only when vipCanRemoveIsland is 1; UpdateUseLucky clears it.
		IsLucky = Utils.Get<int>(data,"vipCanRemoveIsland") == 1;

		List<object> listData = Utils.Get<List<object>>(data,"stealinf");
		Enemys = new List<BasePlayerData>();
		for (int i = 0; i < listData.Count; i++) {
			BasePlayerData player = new BasePlayerData().Parse(listData[i] as Dictionary<string, object>);
			Enemys.Add(player);
		}
	}

	public void ParseResult(List<object> data){
		EnemysInfo = new List<CashkingData>();
		foreach (Dictionary<string, object> item in data) {
			EnemysInfo.Add(new CashkingData(item));
		}
	}

	/// <summary>
	/// Returns null for an index at or past the end of the list.
	/// </summary>
	public CashkingData GetGoldByIndex(int index){
		if (index < EnemysInfo.Count)
			return EnemysInfo[index];
		return null;
	}

	public BasePlayerData GetPlayerByIndex(int index){
		if (index < Enemys.Count)
			return Enemys[index];
		return null;
	}

	/// <summary>
	/// The index is 1-based here, unlike in GetGoldByIndex. Returns true when no entry has more
	/// gold, so ties count: with golds 100, 300, 300, index 2 gives true.
	/// </summary>
	public bool IsCashking(int index){
		long gold = EnemysInfo[index - 1].Gold;
		for (int i = 0; i < EnemysInfo.Count; i++) {
			if (EnemysInfo[i].Gold > gold)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Position in Enemys of LuckyPlayerId, which UpdateUseLucky sets. Returns 0 when the id is not
	/// found, the same value as for the first entry.
	/// </summary>
	public int GetIndexLucky(){
		for (int i = 0; i < Enemys.Count; i++) {
			if (Enemys[i].PlayerId == LuckyPlayerId)
				return i;
		}
		return 0;
	}

	public void UpdateUseLucky(Dictionary<string, object> data){
		IsLucky = false;
		LuckyPlayerId = Utils.Get<int>(data,"plid");
	}
}

#region Base

/// <summary>
/// Player record shared by the local player and opponents, holding progress for five island item
/// types and the active pet.
/// </summary>
public class BasePlayerData {
	public int PlayerId;
	public int CurrentFlag;
	public string PlayerName;
	public string FacebookId;
	public GInt Star;
	public string Decoration;
	public int VipId;
	public bool IsVip;
	public bool IsHaveShieldVip;

	public int TimeShieldVipCurrent;
	public int TimeShieldVipTotal;

	public IslandData CurrentIsland;
	public int LevelShip;
	public int LevelTree;
	public int LevelPet;
	public int LevelHouse;
	public int LevelIcon;

	public ItemStatus StatusShip;
	public ItemStatus StatusTree;
	public ItemStatus StatusPet;
	public ItemStatus StatusHouse;
	public ItemStatus StatusIcon;

	public int NextIslandId;

	public PetInfo activePet;

	public int DamegeHunterBoss;

	public BasePlayerData() {
		Star = new GInt(0);
	}

	/// <summary>
	/// Looks up CurrentIsland in GameModel.Api.Islands.Data by islid, so islands must be loaded
	/// first. Any nonzero vipid sets IsVip. A new PetInfo is built from the same map on each call.
	/// </summary>
	public BasePlayerData Parse(Dictionary<string, object> data){
		PlayerId = Utils.Get<int>(data,"plid");
		CurrentFlag = Utils.Get<int>(data,"plflag");
		PlayerName = Utils.Get<string>(data,"plname");
		FacebookId = Utils.Get<string>(data,"facebookId");
		Decoration = Utils.Get<string>(data,"decoration");
		CurrentIsland = GameModel.Api.Islands.Data[Utils.Get<int>(data,"islid")];
		Star.Data = Utils.Get<int>(data,"star");
		VipId = Utils.Get<int>(data, "vipid");
		IsVip = VipId == 0 ? false : true;
		TimeShieldVipCurrent = Utils.Get<int>(data, "TimeShieldVipCurrent");
		TimeShieldVipTotal = Utils.Get<int>(data, "TimeShieldVipTotal");

		LevelShip = Utils.Get<int>(data,"lvlsh");
		LevelTree = Utils.Get<int>(data,"lvltr");
		LevelPet = Utils.Get<int>(data,"lvlpe");
		LevelHouse = Utils.Get<int>(data,"lvlho");
		LevelIcon = Utils.Get<int>(data,"lvlic");

		StatusShip = (ItemStatus)Utils.Get<int>(data,"ifixsh");
		StatusTree = (ItemStatus)Utils.Get<int>(data,"ifixtr");
		StatusPet = (ItemStatus)Utils.Get<int>(data,"ifixpe");
		StatusHouse = (ItemStatus)Utils.Get<int>(data,"ifixho");
		StatusIcon = (ItemStatus)Utils.Get<int>(data,"ifixic");

		activePet = new PetInfo ();
		activePet.ParseDataForPlayerBase (data);
		return this;
	}

	/// <summary>
	/// Reads a row of the boss ranking: nick as the name, score as the damage, and rank stored in
	/// Star. All other fields keep their previous values.
	/// </summary>
	public BasePlayerData ParsePlayerHunterBoss(Dictionary<string,object> data)
	{
		PlayerId = Utils.Get<int>(data, "plid");
		CurrentFlag = Utils.Get<int>(data, "plflag");
		PlayerName = Utils.Get<string>(data, "nick");
		FacebookId = Utils.Get<string>(data, "facebookId");
		DamegeHunterBoss = Utils.Get<int>(data, "score");
		Star.Data = Utils.Get<int>(data, "rank");

		return this;
	}

	/// <summary>
	/// Types outside the five cases change nothing.
	/// </summary>
	public void SetLevel(ItemType type, int level, ItemStatus status){
		switch (type) {
			case ItemType.House:
				LevelHouse = level;
				StatusHouse = status;
				break;
			case ItemType.Icon:
				LevelIcon = level;
				StatusIcon = status;
				break;
			case ItemType.Pet:
				LevelPet = level;
				StatusPet = status;
				break;
			case ItemType.Ship:
				LevelShip = level;
				StatusShip = status;
				break;
			case ItemType.Tree:
				LevelTree = level;
				StatusTree = status;
				break;
		}
	}

	public bool IsFix(){
		return StatusShip != ItemStatus.Broken || StatusHouse != ItemStatus.Broken || StatusPet != ItemStatus.Broken || StatusTree != ItemStatus.Broken || StatusIcon != ItemStatus.Broken;
	}

	/// <summary>
	/// Unknown types give 0; GetStatus below gives Normal for them.
	/// </summary>
	public int GetLevel(ItemType type){
		switch (type) {
			case ItemType.House:
				return LevelHouse;
			case ItemType.Icon:
				return LevelIcon;
			case ItemType.Pet:
				return LevelPet;
			case ItemType.Ship:
				return LevelShip;
			case ItemType.Tree:
				return LevelTree;
			default:
				return 0;
		}
	}

	public ItemStatus GetStatus(ItemType type){
		switch (type) {
			case ItemType.House:
				return StatusHouse;
			case ItemType.Icon:
				return StatusIcon;
			case ItemType.Pet:
				return StatusPet;
			case ItemType.Ship:
				return StatusShip;
			case ItemType.Tree:
				return StatusTree;
		}
		return ItemStatus.Normal;
	}

	/// <summary>
	/// Level 5 is the top for each item, matching the level-below-5 checks in CanBuyItem.
	/// </summary>
	public bool IsFull(){
		return LevelHouse >= 5 && LevelIcon >= 5 && LevelPet >= 5 && LevelShip >= 5 && LevelTree >= 5;
	}

	/// <summary>
	/// Does nothing if NextIslandId is not a loaded island; otherwise moves there and resets all
	/// five items to level 0 and Normal status.
	/// </summary>
	public void NextIsland(){
		if (!GameModel.Api.Islands.Data.ContainsKey(NextIslandId))
			return;
		CurrentIsland = GameModel.Api.Islands.Data[NextIslandId];
		LevelHouse = 0;
		LevelIcon = 0;
		LevelPet = 0;
		LevelShip = 0;
		LevelTree = 0;

		StatusHouse = ItemStatus.Normal;
		StatusIcon = ItemStatus.Normal;
		StatusPet = ItemStatus.Normal;
		StatusShip = ItemStatus.Normal;
		StatusTree = ItemStatus.Normal;
	}

	/// <summary>
	/// True when every level is 0 and at least one item has Destroy status.
	/// </summary>
	public bool IsIslandEmpty(){
		return LevelHouse == 0 && LevelIcon == 0 && LevelPet == 0 && LevelShip == 0 && LevelTree == 0 && (StatusHouse == ItemStatus.Destroy || StatusIcon == ItemStatus.Destroy || StatusPet == ItemStatus.Destroy || StatusShip == ItemStatus.Destroy || StatusTree == ItemStatus.Destroy);
	}

	/// <summary>
	/// True if the gold covers at least one item below level 5. A broken item is priced one level
	/// lower with the broken flag set; for example, a broken house at level 3 is priced as
	/// GetPrice(House, 2, true).
	/// </summary>
	public bool CanBuyItem(long gold){
		return (LevelHouse < 5 && gold >= CurrentIsland.GetPrice(ItemType.House,StatusHouse == ItemStatus.Broken ? LevelHouse-1 : LevelHouse , StatusHouse == ItemStatus.Broken)) ||
			(LevelTree < 5 && gold >= CurrentIsland.GetPrice(ItemType.Tree,StatusTree == ItemStatus.Broken ? LevelTree-1 : LevelTree , StatusTree == ItemStatus.Broken)) ||
			(LevelIcon < 5 && gold >= CurrentIsland.GetPrice(ItemType.Icon,StatusIcon == ItemStatus.Broken ? LevelIcon-1 : LevelIcon , StatusIcon == ItemStatus.Broken)) ||
			(LevelShip < 5 && gold >= CurrentIsland.GetPrice(ItemType.Ship,StatusShip == ItemStatus.Broken ? LevelShip-1 : LevelShip , StatusShip == ItemStatus.Broken)) ||
			(LevelPet < 5 && gold >= CurrentIsland.GetPrice(ItemType.Pet,StatusPet == ItemStatus.Broken ? LevelPet-1 : LevelPet , StatusPet == ItemStatus.Broken));
	}

	/// <summary>
	/// Copies only the egg flag and asset prefix, which is enough for avatarAsset and petAsset to
	/// follow the new pet; the other fields of activePet stay as they were.
	/// </summary>
	public void ChangeActivePet(PetInfo pi)
	{
		activePet.isEgg = pi.isEgg;
		activePet.assetPrefix = pi.assetPrefix;
	}
}

/// <summary>
/// IsVip here is true only for vipid 1, while BasePlayerData treats any nonzero vipid as VIP.
/// </summary>
public class EnemyData {
	public int PlayerId;
	public string FacebookId;
	public string PlayerName;
	public float Distance;

	public bool IsVip;

	public EnemyData(Dictionary<string, object> data){
		PlayerId = Utils.Get<int>(data,"plid");
		FacebookId = Utils.Get<string>(data,"facebookId");
		PlayerName = Utils.Get<string>(data,"plname");
		Distance = Utils.Get<float>(data,"distance");
		IsVip = Utils.Get<int>(data,"vipid") == 1;
	}

	/// <summary>
	/// Distance stays at 0 when the object is built from a BasePlayerData.
	/// </summary>
	public EnemyData(BasePlayerData data){
		PlayerId = data.PlayerId;
		FacebookId = data.FacebookId;
		PlayerName = data.PlayerName;
		IsVip = data.IsVip;
	}
}

/// <summary>
/// One entry of a steal result, carrying the gold that IsCashking compares.
/// </summary>
public class CashkingData {
	public int AvatarId;
	public string FacebookId;
	public string Name;
	public long Gold;

	public CashkingData(Dictionary<string,object> data){
		AvatarId = Utils.Get<int>(data,"avatarId");
		FacebookId = Utils.Get<string>(data,"facebookId");
		Name = Utils.Get<string>(data,"plname");
		Gold = Utils.Get<long>(data,"gold");
	}
}
#endregion
