/*
 * Relays parameterless calls made on this component. Six forward to the same-named methods on the
 * assigned AttackIslandUiView, and seven play minion or cannon sounds through
 * SoundFxController.Api. AttackUi must be set before any of the six forwarding calls runs, or it
 * throws NullReferenceException.
 */
using UnityEngine;

public class AttackAnim : MonoBehaviour {
	
	public AttackIslandUiView 	AttackUi;

	public void AnimGunAttackComplete()
	{
		AttackUi.AnimGunAttackComplete();
	}

	public void AnimGunAttackInitEffect()
	{
		AttackUi.AnimGunAttackInitEffect();
	}

	public void AnimGunAttackComeback()
	{
		AttackUi.AnimGunAttackComeback();
	}
	
	public void AnimGunAttackHideComplete()
	{
		AttackUi.AnimGunAttackHideComplete();
	}
	
	public void AnimChangeIslandLoadComplete()
	{
		AttackUi.AnimChangeIslandLoadComplete();
	}
	
	public void AnimChangeIslandNewComplete()
	{
		AttackUi.AnimChangeIslandNewComplete();
	}
	
	public void AnimMinionStartFallToCanon()
	{
		SoundFxController.Api.PlayMinionFallToCanon();
	}
	
	public void AnimMinionReadyFight()
	{
		SoundFxController.Api.PlayMinionReadyFight();
	}
	
	public void AnimCanonShot()
	{
		SoundFxController.Api.PlayCanonShot();
	}
	
	public void AnimMinonTouchShield()
	{
		SoundFxController.Api.PlayMinionTouchShield();
		// The shield-touch, building-destroy and reflect handlers each also pass the same value,
		// 8, to PauseMe on the shared BackgroundSoundController instance.
		BackgroundSoundController.instance.PauseMe(8);
	}
	
	public void AnimMinionSplashOnScreen()
	{
		SoundFxController.Api.PlayMinionSplashOnScreen();
	}
	
	public void AnimMinionTalk()
	{
		SoundFxController.Api.PlayMinionTalk();
	}
	
	public void AnimMinionDestroyBuilding()
	{
		SoundFxController.Api.PlayMinionDestroyBuilding();
		BackgroundSoundController.instance.PauseMe(8);
	}
	
	public void AnimMinionStartReflect()
	{
		// The sound played here is the minion fly sound.
		SoundFxController.Api.PlayMinionFly();
		BackgroundSoundController.instance.PauseMe(8);
	}
}
