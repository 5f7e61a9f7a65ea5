/*
 * Persistent sound-effect player shared through the static Api property. The first instance
 * creates AudioSource components on its own GameObject, loading clips from Resources, and it
 * survives scene loads; later instances destroy themselves. Each Play method goes through
 * PlaySound, which applies the current effect volume and starts the source. Farm and pet sounds
 * can be removed and loaded again on their own. The circle-rotate effect uses a pool of sources so
 * that several copies can overlap.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundFxController : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance's Awake; until then Api returns null.
	/// </summary>
	private static SoundFxController _api;

	public static SoundFxController Api
	{
		get
		{
			return _api;
		}
	}

	/// <summary>
	/// Each effect has its own AudioSource, so different effects can sound at the same time while
	/// one effect restarts itself.
	/// </summary>
	private AudioSource menuClick;
	private AudioSource getShield;
	private AudioSource getMoreSpins;
	private AudioSource minionFallToCanon;
	private AudioSource minionReadyFight;
	private AudioSource canonShot;
	private AudioSource minionDestroyBuilding;
	private AudioSource minionTouchShield;
	private AudioSource minionWithShield;
	private AudioSource minionSplashOnScreen;
	private AudioSource findCashKing;
	private AudioSource menuBack;
	private AudioSource uiClick;
	private AudioSource chooseCard;
	private AudioSource sortCards;
	private AudioSource islandCompleted;
	private AudioSource rotateCards;
	private AudioSource buyClick;
	private AudioSource collectCoin;
	private AudioSource building;
	private AudioSource buttonRotate;
	private AudioSource minionTalk;
	private AudioSource minionFly;
	private AudioSource rewardCoinFromSpinLvl1;
	private AudioSource rewardCoinFromSpinLvl2;
	private AudioSource rewardCoinFromSpinLvl3;
	private AudioSource rewardCoinFromSpinLvl4;
	private AudioSource rewardCoinFromSpinLvl5;
 private AudioSource steal;
	private AudioSource failFindCashKing;
	private AudioSource openBigDailybonus;


	//HunterBoss
	private AudioSource ShootBossCool;
	private AudioSource ShootBossPerfect;
	private AudioSource BossHit;
	private AudioSource BossLaught;
	private AudioSource ShieldHit;
	private AudioSource TouchTarget;
	private AudioSource GetItemHunterBoss;

	/// <summary>
	/// Pool of sources sharing one clip, used in turn by PlayCircleRotate.
	/// </summary>
	private List<AudioSource> circleRotates;
	/// <summary>
	/// Static, so the rotation position belongs to the class; the starting value -1 makes the first
	/// call use index 0.
	/// </summary>
	private static int currentIdxCircleRotate = -1;
	/// <summary>
	/// Size of the circleRotates pool, read when LoadSound builds it.
	/// </summary>
	private int totalSoundResourceForCirleRotates = 10;

	private AudioSource petBreakEgg;
	private AudioSource petEatBanana;
	private AudioSource petLevelUp;
	private AudioSource petMinionTalk;

	private AudioSource farmOpenStoreSeed;
	private AudioSource farmCollect;
	private AudioSource farmWatering;

	private void Awake()
	{
		// Only the first instance loads sounds, and DontDestroyOnLoad keeps it across scene
		// changes. A later copy, for example from a scene that also contains one, destroys its own
		// GameObject.
		if ( _api == null) 
		{
			_api = this;
			LoadSound();
			DontDestroyOnLoad (this.gameObject);
		}
		else
		{
			GameObject.Destroy (gameObject);
		}
	}

	/// <summary>
	/// Creates the source only when the field is empty, so LoadSoundFarm and LoadSoundPet can run
	/// again without adding duplicate components. Once RemoveSound's deferred Destroy has finished,
	/// Unity's null check treats the field as empty, and the sound can be loaded again.
	/// </summary>
	private void LoadAudio(ref AudioSource sfx, string name)
	{
		if(sfx != null)
			return;

		sfx = gameObject.AddComponent<AudioSource>();
		sfx.playOnAwake = false;
		sfx.clip = Resources.Load(name) as AudioClip;
	}
	/// <summary>
	/// Always adds a new AudioSource for the caller to store. Resources.Load returns null for a
	/// missing path, and the as cast then leaves the clip null.
	/// </summary>
	private AudioSource LoadAudio(string name)
	{
		AudioSource sfx = gameObject.AddComponent<AudioSource> ();
		sfx.playOnAwake = false;
		sfx.clip = Resources.Load(name) as AudioClip;
		return sfx;
	}
	/// <summary>
	/// Destroys only this AudioSource component, not the GameObject; the field keeps its reference.
	/// </summary>
	private void RemoveSound(AudioSource sfx)
	{
		if(sfx == null)
			return;

		GameObject.Destroy(sfx);
	}

	/// <summary>
	/// Called once, from the first instance's Awake. Every LoadAudio call here adds components, so
	/// running it again would duplicate all sources except the farm and pet ones, which use the ref
	/// overload.
	/// </summary>
	private void LoadSound()
	{
		menuClick  = LoadAudio("Sound/sfx_menuClick");
		getShield  = LoadAudio("Sound/sfx_get_shield");
		getMoreSpins  = LoadAudio("Sound/sfx_getMoreSpins");
		minionFallToCanon = LoadAudio("Sound/sfx_minionFallToCanon");
		minionReadyFight = LoadAudio("Sound/sfx_MinionReadyFight");
		canonShot = LoadAudio("Sound/sfx_canonShot");
		minionDestroyBuilding = LoadAudio("Sound/sfx_explodeMinion");
		minionTouchShield = LoadAudio("Sound/sfx_minionColShield");
		minionWithShield = LoadAudio("Sound/sfx_MinionWithShield");
		minionSplashOnScreen = LoadAudio("Sound/sfx_minionSplashOnScreen");
		collectCoin = LoadAudio("Sound/sfx_collectCoin");
		building = LoadAudio("Sound/sfx_build");
		findCashKing = LoadAudio("Sound/sfx_findCashKing");
		menuBack = LoadAudio("Sound/sfx_menuBack");
		uiClick = LoadAudio("Sound/sfx_uiClick");
		chooseCard = LoadAudio("Sound/sfx_chooseCards");
		sortCards = LoadAudio("Sound/sfx_sortCard3");
		islandCompleted = LoadAudio("Sound/sfx_island_completed");
		rotateCards = LoadAudio("Sound/sfx_rotateCards");;
		buyClick = LoadAudio("Sound/sfx_buy");
		buttonRotate = LoadAudio("Sound/sfx_buttonRotate");
		minionTalk = LoadAudio("Sound/sfx_minionTalk");
		minionFly = LoadAudio("Sound/sfx_minionFly");
		rewardCoinFromSpinLvl1 = LoadAudio("Sound/sfx_rewardCoinFromSpinLvl1");
		rewardCoinFromSpinLvl2 = LoadAudio("Sound/sfx_rewardCoinFromSpinLvl2");
		rewardCoinFromSpinLvl3 = LoadAudio("Sound/sfx_rewardCoinFromSpinLvl3");
		rewardCoinFromSpinLvl4 = LoadAudio("Sound/sfx_rewardCoinFromSpinLvl4");
		rewardCoinFromSpinLvl5 = LoadAudio("Sound/sfx_rewardCoinFromSpinLvl5");

		ShootBossCool = LoadAudio("Sound/HunterBoss/voiCool");
		ShootBossPerfect = LoadAudio("Sound/HunterBoss/voiPerfect");
		BossHit = LoadAudio("Sound/HunterBoss/sfxBossHit");
		BossLaught = LoadAudio("Sound/HunterBoss/sfxBossLaught");
		ShieldHit = LoadAudio("Sound/HunterBoss/sfxShieldHit");
		TouchTarget = LoadAudio("Sound/HunterBoss/sfxCircleHit");
		GetItemHunterBoss = LoadAudio("Sound/HunterBoss/sfx_ItemGet");

		LoadSoundFarm();
		LoadSoundPet();

		// All entries load the same clip path, each on its own component.
		circleRotates = new List<AudioSource>();
		for(int i = 0 ; i < totalSoundResourceForCirleRotates ; i++) {
			circleRotates.Add(LoadAudio("Sound/sfx_rotate_circle"));
		}

		steal = LoadAudio ("Sound/sfx_steal");
		failFindCashKing = LoadAudio ("Sound/sfx_failFindCashKing");
		openBigDailybonus = LoadAudio ("Sound/sfx_OpenBigDailybonus");
	}

	/// <summary>
	/// Null sources are ignored, including farm or pet sounds whose removal has finished.
	/// </summary>
	private void PlaySound(AudioSource sfx)
	{
		if(sfx == null) 
		{
			return;
		}
		// Volume is read from GameConfig on every play, so a settings change applies to the next
		// sound.
		sfx.volume = GameConfig.VolumeSoundFx;
		// A repeated call restarts the effect from the beginning, so one source never plays two
		// copies at once.
		if (sfx.isPlaying) {
			sfx.Stop ();
		}

		sfx.Play ();
	}


	public void PlayClickOnMenu()
	{
		PlaySound(menuClick);
	}

	public void PlayGetShield()
	{
		PlaySound(getShield);
	}

	public void PlayGetMoreSpin()
	{
		PlaySound(getMoreSpins);
	}

	public void PlayMinionFallToCanon()
	{
		PlaySound(minionFallToCanon);
	}

	public void PlayMinionReadyFight()
	{
		PlaySound(minionReadyFight);
	}

	public void PlayCanonShot()
	{
		PlaySound(canonShot);
	}

	public void PlayMinionDestroyBuilding()
	{
		PlaySound(minionDestroyBuilding);
	}

	public void PlayMinionTouchShield()
	{
		PlaySound(minionTouchShield);
	}

	public void PlayMinionWithShield()
	{
		PlaySound(minionWithShield);
	}

	public void PlayMinionSplashOnScreen()
	{
		PlaySound(minionSplashOnScreen);
	}

	public void PlayBuilding()
	{
		PlaySound(building);
	}

	public void PlayCollectCoin()
	{
		PlaySound(collectCoin);
	}

	public void PlayFindCashKing()
	{
		PlaySound(findCashKing);
	}

	public void PlayClickOnMenuBack()
	{
		PlaySound(menuBack);
	}

	public void PlayUIClick(){
		PlaySound (uiClick);
	}

	public void PlayChooseCard(){
		PlaySound (chooseCard);
	}

	public void PlaySortCards(){
		PlaySound (sortCards);
	}
	public void PlayRotateCards(){
		PlaySound (rotateCards);
	}

	public void PlayIslandCompleted(){
		PlaySound (islandCompleted);
	}

	public void PlayClickBuy(){
		PlaySound (buyClick);
	}

	public void PlayButtonRotate(){
		PlaySound (buttonRotate);
	}

	public void PlayMinionTalk(){
		PlaySound (minionTalk);
	}

	public void PlayMinionFly(){
		PlaySound (minionFly);
	}

	public void PlayRewardCoinFromSpinLvl1(){
		PlaySound (rewardCoinFromSpinLvl1);
	}

	public void PlayRewardCoinFromSpinLvl2(){
		PlaySound (rewardCoinFromSpinLvl2);
	}
	public void PlayRewardCoinFromSpinLvl3(){
		PlaySound (rewardCoinFromSpinLvl3);
	}
	public void PlayRewardCoinFromSpinLvl4(){
		PlaySound (rewardCoinFromSpinLvl4);
	}
	public void PlayRewardCoinFromSpinLvl5(){
		PlaySound (rewardCoinFromSpinLvl5);
	}


	/// <summary>
	/// Cycles through the pool: with 10 sources the indexes run 0..9, and the call after 9 wraps to
	/// 0. So up to 10 rotate sounds can overlap, while single-source effects restart.
	/// </summary>
	public void PlayCircleRotate(){
		currentIdxCircleRotate++;
		if(currentIdxCircleRotate >= circleRotates.Count) {
			currentIdxCircleRotate = 0;
		}
		PlaySound(circleRotates[currentIdxCircleRotate]);
	}

	public void PlaySteal() {
		PlaySound (steal);
	}

	public void PlayFailFindCashKing() {
		PlaySound (failFindCashKing);
	}

	public void PlayOpenBigDailybonus() {
		PlaySound (openBigDailybonus);
	}

	public void PlayShootPefect() {
		PlaySound (ShootBossPerfect);
	}

	public void PlayShootCool() {
		PlaySound (ShootBossCool);
	}

	public void PlayShootBossHit() {
		PlaySound (BossHit);
	}

	public void PlayShootBossLaught() {
		PlaySound (BossLaught);
	}

	public void PlayTouchTarget() {
		PlaySound (TouchTarget);
	}

	public void PlayShieldHit() {
		PlaySound (ShieldHit);
	}

	public void PlayGetItem() {
		PlaySound (GetItemHunterBoss);
	}

	/// <summary>
	/// Destroys the GameObject with all its sources. Once it is destroyed, _api compares equal to
	/// null in Unity, so the next instance's Awake becomes the new Api.
	/// </summary>
	public void DestroyMe()
	{
		GameObject.Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Farm sources that are already loaded are kept, so a repeated call adds nothing; LoadSound
	/// calls this at start-up.
	/// </summary>
	public void LoadSoundFarm()
	{
		LoadAudio(ref farmOpenStoreSeed, "Sound/Farm/sfx_clickOpenStoreSeed_farm");
		LoadAudio(ref farmCollect, "Sound/Farm/sfx_thuhoach");
		LoadAudio(ref farmWatering, "Sound/Farm/sfx_water");
	}

	/// <summary>
	/// Pairs with LoadSoundFarm; once removal finishes, the play methods for these sounds do
	/// nothing.
	/// </summary>
	public void UnLoadSoundFarm()
	{
		RemoveSound(farmOpenStoreSeed);
		RemoveSound(farmCollect);
		RemoveSound(farmWatering);
	}

	public void PlayFarmOpenStoreSeed()
	{
		PlaySound(farmOpenStoreSeed);
	}

	public void PlayFarmCollect()
	{
		PlaySound(farmCollect);
	}

	public void PlayFarmWatering()
	{
		PlaySound(farmWatering);
	}

	/// <summary>
	/// Same pattern as LoadSoundFarm, for the four pet sounds.
	/// </summary>
	public void LoadSoundPet()
	{
		LoadAudio(ref petBreakEgg, "Sound/Pet/sfx_breakEgg");
		LoadAudio(ref petEatBanana, "Sound/Pet/sfx_eatBanana");
		LoadAudio(ref petLevelUp, "Sound/Pet/sfx_levelup");
		LoadAudio(ref petMinionTalk, "Sound/Pet/sfx_minion_talk");
	}

	/// <summary>
	/// Pet counterpart of UnLoadSoundFarm.
	/// </summary>
	public void UnLoadSoundPet()
	{
		RemoveSound(petBreakEgg);
		RemoveSound(petEatBanana);
		RemoveSound(petLevelUp);
		RemoveSound(petMinionTalk);
	}

	public void PlayPetBreakEgg()
	{
		PlaySound(petBreakEgg);
	}

	public void PlayPetEatBanana()
	{
		PlaySound(petEatBanana);
	}

	public void PlayPetLevelUp()
	{
		PlaySound(petLevelUp);
	}

	public void PlayPetMinionTalk()
	{
		PlaySound(petMinionTalk);
	}
}
