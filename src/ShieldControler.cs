/*
 * Animates the two shield halves on the boss screen. ShieldExit slides them in from x = ±10 to
 * their resting x, and only after that do taps count. Each accepted tap spawns a break effect and
 * pushes the halves 0.15 further apart. Update then pulls them back at a speed that grows every
 * frame and resets on the next tap. FinishShield slides them out and hides them.
 */
using UnityEngine;

public class ShieldControler : MonoBehaviour 
{
	public Transform[] TransformsShield;

	private float _speedRecover = 0.01f;
	private float _speedFollowTime;
	/// <summary>
	/// Starts true, so taps are ignored until the first slide-in completes.
	/// </summary>
	private bool _isFinishShield = true;

	private SanBossController _sanBossController;
	private float _distance;
    private GameObject _objPrefabBrokenShield;

	private void Update() {
        if (this._distance > 0)
			{
                // The speed term rises by 0.5 each frame before use, so the halves close faster
                // the longer no tap arrives; by the third frame after a tap the speed is 0.01 +
                // 1.5. The update stops once _distance reaches 0 or below.
                this._distance -= (this._speedRecover + (this._speedFollowTime += 0.5f)) * Time.deltaTime;
                this.UpdateShield();
            }
	}

	public void ShieldExit(SanBossController sanBossController)
	{
		this._sanBossController = sanBossController;
		TransformsShield [0].gameObject.SetActive (true);
		TransformsShield [1].gameObject.SetActive (true);
		TransformsShield [0].localPosition = new Vector3 (10f, 0, 0);
		LeanTween.moveLocalX (TransformsShield [0].gameObject, 1.71f, 1f).setEase(LeanTweenType.easeInOutBack);

		TransformsShield [1].localPosition = new Vector3 (-10f, 0, 0);
		LeanTween.moveLocalX (TransformsShield [1].gameObject, -1.64f, 1f).setEase(LeanTweenType.easeInOutBack).setOnComplete(this.ShieldExitComplete);

		BundleData bundleData = new BundleData();
        this._objPrefabBrokenShield = bundleData.GetPrefabEffectBrokenShield();
	}

	public void ShieldExitComplete()
	{
		_isFinishShield = false;
		_sanBossController.ShieldExitComplete ();

	}

    public void UpdateShield() {
		// Each half sits _distance beyond its resting x, so 0.15 moves them to 1.86 and -1.79.
		TransformsShield[0].localPosition  = new Vector3(1.71f + _distance, 0, 0);
        TransformsShield[1].localPosition = new Vector3(-1.64f - _distance, 0, 0);
    }

	public void OnClickOnShield ()
	{
        // A tap counts only while a shield is up, no popup is open and GameController reports
        // ready.
        if (!this._isFinishShield && !this._sanBossController.IsPopupOpen && GameController.Api.IsReady) {

            GameObject brokenShieldObj = Instantiate(this._objPrefabBrokenShield);
            brokenShieldObj.transform.SetParent(this.transform, false);
            ShieldBrokenView broken = brokenShieldObj.GetComponent<ShieldBrokenView>();
            broken.Play();
            this._distance += 0.15f;
            this._speedFollowTime = 0f;
            this.UpdateShield();
            _sanBossController.OnClickOnShield();
        }
	}

	public void FinishShield()
	{
		_isFinishShield = true;
		LeanTween.moveLocalX (TransformsShield [0].gameObject, 10f, 1f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalX(TransformsShield[1].gameObject, -10f, 1f).setEase(LeanTweenType.easeInBack).setOnComplete(FinishShieldComplete);
	}

	public void FinishShieldComplete()
	{
		TransformsShield [0].gameObject.SetActive (false);
		TransformsShield [1].gameObject.SetActive (false);
	}
}
