/*
 * Shows one farm plot in one of three states: locked with its star and purchase price, owned but
 * empty, or planted with a countdown and a gem price to finish early. InitMe picks the state from
 * fieldData and can be called again to refresh the same view. For a planted plot it loads the tree
 * prefab for the current phase and starts a once-a-second coroutine that decrements
 * fieldData.remainTime and updates the button. When the time reaches zero, the button offers
 * harvest on the last phase and watering on earlier ones. Collect, Shower and Plant only spawn
 * short-lived effects under fxPos.
 */
using System.Collections;
using UnityEngine;
using com.torlabex;
using UnityEngine.UI;

namespace Farm
{
    public class Field : MonoBehaviour
    {
        public Text2 txtButtonTitle;
        public ImageUIHelper ImgButtonIcon;

        public GameObject goTime;
        public Text txtTime;

        public GameObject goLock;
        public Text txtStartRequire;

        public FieldData fieldData;
        [HideInInspector]
        public RectTransform rectTransform;

        public Button btnCommand;
        public GameObject prefFxCollect;
        public GameObject prefFxShower;
        public RectTransform seedPos;
        public RectTransform fxPos;

        public GameObject iconNotify;

        private RectTransform _rtTree;

        /// <summary>
        /// Sprite names passed to ImgButtonIcon.SetSprite for the gem and gold price icons.
        /// </summary>
        private string _gemIcon = "gem_1";
        private string _goldIcon = "gold_1";

        /// <summary>
        /// rectTransform is cached here, at instantiation, so FieldBlock can parent the field right
        /// after creating it.
        /// </summary>
        public void Awake()
        {
            goLock.gameObject.SetActive(false);
            goTime.gameObject.SetActive(false);
            rectTransform = GetComponent<RectTransform>();
        }

        public void InitMe(FieldData fieldData)
        {
            iconNotify.gameObject.SetActive(false);
            this.fieldData = fieldData;

            // A fieldId above zero means the plot is owned; zero or below is shown as a locked
            // plot with its purchase price.
            if (fieldData.fieldId > 0)
            {
                DisplayBoughtSeed();
            }
            else
            {
                DisplayUnBuyField();
            }
        }

        private void DisplayUnBuyField()
        {
            goLock.gameObject.SetActive(true);
            txtStartRequire.text = fieldData.starRequireUpgrade.ToString();

            // The gold price takes precedence; the gem price is shown only when the gold
            // requirement is zero or less.
            if (fieldData.goldRequireUpgrade > 0)
            {
                txtButtonTitle.text = fieldData.goldRequireUpgrade.ToString();
                ImgButtonIcon.SetSprite(_goldIcon);
            }
            else
            {
                txtButtonTitle.text = fieldData.gemRequireUpgrade.ToString();
                ImgButtonIcon.SetSprite(_gemIcon);
            }
        }

        private void DisplayBoughtSeed()
        {
            goLock.gameObject.SetActive(false);

            // A seedId below 1 means nothing is planted, so RemoveTree plays the harvest animation
            // on any tree still shown.
            if (fieldData.seedId < 1)
            {
                txtButtonTitle.SetLocalize("ID_TRONG");
                ImgButtonIcon.gameObject.SetActive(false);
                RemoveTree();
            }
            else
            {
                ImgButtonIcon.gameObject.SetActive(true);
                DisplayRemainTime();
                ProcessRemainingTime();

                // Stopping by name before restarting keeps repeated InitMe calls from stacking
                // counters that would each decrement remainTime every second.
                StopCoroutine("RunRemainTime");
                StartCoroutine("RunRemainTime");

                LoadSeed();
            }
        }

        private void LoadSeed()
        {
            // The prefab name joins the prefix and the current phase, so prefix "abc" at phase 2
            // loads "abc_2".
            string treeNamePrefab = fieldData.assetNamePrefix + "_" + fieldData.phase;

            AssetBundleLoader.Api.LoadTree(treeNamePrefab, OnLoadSeedComplete);
        }

        private void OnLoadSeedComplete(GameObject bundle)
        {
            // The previous tree is cleared first, so only the newest loaded tree sits under
            // seedPos.
            RemoveTree();
            _rtTree = Instantiate(bundle).GetComponent<RectTransform>();
            _rtTree.SetParent(seedPos, false);
        }

        private void RemoveTree()
        {
            if (_rtTree != null)
            {
                // After a harvest the tree plays "garden_tree_get" and is destroyed 0.5s later. If
                // the tree has no Animation, anim is null and Play throws, so the catch destroys
                // the tree at once.
                if (fieldData.seedId < 1)
                {
                    try
                    {
                        Animation anim = _rtTree.gameObject.GetComponent<Animation>();
                        anim.Play("garden_tree_get");
                        StartCoroutine(WaitAndDestroyTree(0.5f));
                    }
                    catch
                    {
                        DestroyTree();
                    }
                }
                else
                {
                    // When a seed is still planted, the old tree is being replaced by a new phase
                    // and goes without animation.
                    DestroyTree();
                }
            }
        }

        IEnumerator WaitAndDestroyTree(float time)
        {
            var tree = _rtTree;
            yield return new WaitForSeconds(time);
            // A tree loaded meanwhile has already destroyed this one in RemoveTree, and stays.
            if (tree == _rtTree)
                DestroyTree();
        }

        /// <summary>
        /// Each step has its own try, so a missing Animation component does not prevent the
        /// Destroy.
        /// </summary>
        void  DestroyTree()
        {
            try
            {
                _rtTree.gameObject.GetComponent<Animation>().Stop();
            }
            catch
            {
            }
            try
            {
                Destroy(_rtTree.gameObject);
            }
            catch
            {
            }
        }

        private void DisplayRemainTime()
        {
			// The gem cost rounds up. With remainTime 125 and secondSpeedUpPerGem 60, the integer
			// division gives 2 and 2.083 > 2 raises it to 3; with 120 the cost stays 2.
			int gem = fieldData.remainTime / fieldData.secondSpeedUpPerGem;

			if (fieldData.remainTime / (float)fieldData.secondSpeedUpPerGem > gem)
			{
				gem++;
			}

			txtButtonTitle.text = gem + " gem";
            txtTime.text = Utils.GetTimeFormat(fieldData.remainTime);
        }

        private void ProcessRemainingTime()
        {
			if (fieldData.remainTime < 1)
			{
				// This is the last phase. With maxPhase 3, phase 2 offers harvest, while phases 0
				// and 1 ask for watering and show the notify icon.
				if (fieldData.phase >= fieldData.maxPhase - 1)
				{
					if (iconNotify.gameObject.activeSelf)
					{
						iconNotify.gameObject.SetActive (false);
					}
					txtButtonTitle.SetLocalize("ID_THU_HOACH");
				}
				else
				{
					txtButtonTitle.SetLocalize("ID_TUOI");
					if (!iconNotify.gameObject.activeSelf)
					{
						iconNotify.gameObject.SetActive (true);
					}
				}

                // Once the timer has run out, there is no gem price or time to show.
                ImgButtonIcon.gameObject.SetActive(false);
                goTime.SetActive(false);
            }
			else
			{
				// While counting down, the gem price is recomputed on every tick and the gem icon
				// is forced back on.
				if (iconNotify.gameObject.activeSelf)
				{
					iconNotify.gameObject.SetActive (false);
				}
				DisplayRemainTime();
                ImgButtonIcon.gameObject.SetActive(true);
                ImgButtonIcon.SetSprite(_gemIcon);
                goTime.SetActive(true);
            }
        }

        /// <summary>
        /// The loop runs until it is stopped and keeps waking each second at zero. Only the tick
        /// that brings remainTime to zero calls ProcessRemainingTime to switch to the ready state.
        /// </summary>
        private IEnumerator RunRemainTime()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);

                if (fieldData.remainTime > 0)
                {
                    fieldData.remainTime--;
                    ProcessRemainingTime();
                }
            }
        }

        /// <summary>
        /// Collect plays the same effect as Plant.
        /// </summary>
        public void Collect()
        {
            Plant();
        }

        public void Shower()
        {
            SoundFxController.Api.PlayFarmWatering();
            // The effect is parented to fxPos as the last sibling, so it draws above the other
            // children, and it removes itself after 2 seconds.
            var effect = Instantiate(prefFxShower);
            var rt = effect.GetComponent<RectTransform>();
            rt.SetParent(fxPos, false);
            rt.SetAsLastSibling();
            Destroy(effect, 2f);
        }

        public void Plant()
        {
            var effect = Instantiate(prefFxCollect);
            var rt = effect.GetComponent<RectTransform>();
            rt.SetParent(fxPos, false);
            rt.SetAsLastSibling();
            Destroy(effect, 1.283f);
        }
    }
}
