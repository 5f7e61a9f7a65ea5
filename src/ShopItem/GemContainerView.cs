/*
 * Builds and runs the gem purchase panel, which has three tab containers, two price lists and two
 * payment flows: a card serial sent to PaymentByCard and a QR serial sent to RequestConfirmQrCode.
 * Awake wires the button listeners, shows any discount labels that GameModel supplies, fills both
 * price lists from the config's exchange-rate entries, and opens the default tab. Each Load method
 * hides all three containers, resets all three button tints, then shows one container and darkens
 * one button, so only one tab looks selected. ShopContainerView.Start hands itself over through
 * InitMe, and the card payment callback later uses it to refresh the gem text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ShopItem
{
    public class GemContainerView : MonoBehaviour {

        public Button btnIPA;
        public Button btnCard;
        public Button btnQrCode;

        public Button BtnConfirmQrCode;
        public Button BtnConfirmCard;
        public Button BtnRedShop;

        public Button BtnInfoReddot;
    
        public GameObject goIPA;
        public GameObject GoReddot;
        public GameObject GoMectel;
        
        public GameObject PrefabObjGemValueInQrCode;

        public Text2 LabelDiscontIap;
        public Text2 LabelDiscontMectel;
        public Text2 LabelDiscontReddot;

        public InputField cardSerial;
        public InputField qrSerial;

        public RectTransform contentCardType;
        public RectTransform ContentGemTypeInQrCode;
        public RectTransform contentCardDescription;

        public RawImage RawImageQrCode;

        private ShopContainerView _shopContainerView;
        private GameObject _goCardDescription;

        /// <summary>
        /// This runs before ShopContainerView.Start calls InitMe, so nothing here may touch
        /// _shopContainerView.
        /// </summary>
        public void Awake()
        {
            // This is the same gray tint that CheckButton uses for a selected tab, and
            // CheckOpenButton at the end may re-tint it.
            btnIPA.image.color = new Color32(161,161,161,255);

            goIPA.gameObject.SetActive(false);
            GoReddot.gameObject.SetActive(false);

            InitGemValueInChargeCard();

            BtnConfirmQrCode.onClick.AddListener(ConfirmReddot);

            BtnRedShop.onClick.AddListener(OnClickOpenRedShop);

            BtnConfirmCard.onClick.AddListener(OnMectelSubmitClick);

            BtnInfoReddot.onClick.AddListener(OpenInfoBoxReddot);

            // A discount badge's parent is switched on only when its text is not empty. Otherwise
            // the badge keeps whatever active state the prefab gave it.
            if (GameModel.Api.DiscountIAP != string.Empty)
            {
                LabelDiscontIap.transform.parent.gameObject.SetActive(true);
                LabelDiscontIap.text = GameModel.Api.DiscountIAP;
            }
        
            if (GameModel.Api.DiscountMectel != string.Empty)
            {
                LabelDiscontMectel.transform.parent.gameObject.SetActive(true);
                LabelDiscontMectel.text = GameModel.Api.DiscountMectel;
            }

            if (GameModel.Api.DiscountReddot != string.Empty)
            {
                LabelDiscontReddot.transform.parent.gameObject.SetActive(true);
                LabelDiscontReddot.text = GameModel.Api.DiscountReddot;
            }

            InitGemValueInQrCode();

            CheckOpenButton();
        }

        public void InitMe(ShopContainerView shopContainerView)
        {
            _shopContainerView = shopContainerView;
        }

        public void UncheckAllButton()
        {
            UncheckButton(btnIPA);
            UncheckButton(btnCard);
            UncheckButton(btnQrCode);
        }

        private void UncheckButton(Button btn)
        {
            btn.image.color = new Color(1,1,1,1);
        }

        private void CheckButton(Button btn)
        {
            btn.image.color = new Color32(161,161,161,255);
        }

        private void HideAllContainer()
        {
            goIPA.gameObject.SetActive(false);
            GoReddot.gameObject.SetActive(false);
            GoMectel.gameObject.SetActive(false);
        }

        /// <summary>
        /// The info box opens by itself on the first three clicks only. The GameConfig counter goes
        /// 0, 1, 2 and stops at 3. After that the tab still opens, but without the box.
        /// </summary>
        public void OnClickReddot()
        {
            if (GameConfig.NumberTimeAutoOpenInfoReddot < 3)
            {
                GameConfig.NumberTimeAutoOpenInfoReddot++;
                OpenInfoBoxReddot();
            }
            LoadReddot();
        }

        /// <summary>
        /// Hiding everything and resetting the tints first leaves exactly one visible container and
        /// one darkened button. LoadReddot and LoadMectel follow the same order.
        /// </summary>
        public void LoadIPA()
        {
            HideAllContainer();
        
            UncheckAllButton();
        
            goIPA.gameObject.SetActive(true);

            CheckButton(btnIPA);
        }

        /// <summary>
        /// This shows GoReddot but darkens btnCard, and LoadMectel pairs GoMectel with btnQrCode.
        /// </summary>
        public void LoadReddot()
        {
            HideAllContainer();

            UncheckAllButton();

            GoReddot.gameObject.SetActive(true);

            CheckButton(btnCard);
        }

        public void LoadMectel()
        {
            HideAllContainer();
        
            UncheckAllButton();
        
            GoMectel.SetActive(true);

            CheckButton(btnQrCode);
        }

        /// <summary>
        /// Stacks one CardDescriptionView per exchange-rate entry of type 2, each 100 units below
        /// the last, then sets the content height to the total. For example, three such entries
        /// land at y 0, -100 and -200, and the height becomes 300. The prefab is loaded once and
        /// cached in _goCardDescription, which InitGemValueInChargeCard shares.
        /// </summary>
        private void InitGemValueInQrCode()
        {
            if (_goCardDescription == null)
            {
                var bundleData = new BundleData();
                _goCardDescription = bundleData.GetPrefabCardDescription();
            }

            var height = 100f;
            var y = 0f;
            var posY = 0f;
            var x = 0f;

            for (int i = 0; i < GameModel.Api.Config.lstGemVNDExchangeRate.Count; i++)
            {
                if (GameModel.Api.Config.lstGemVNDExchangeRate[i].type != 2)
                    continue;

                var item = GameModel.Api.Config.lstGemVNDExchangeRate[i];

                var obj = Instantiate(_goCardDescription);
                var component = obj.GetComponent<CardDescriptionView>();
                var objRectTransform = component.gameObject.GetComponent<RectTransform>();
                component.InitMe(item.vnd, item.gem);

                // Passing false keeps the prefab's local layout, so the anchoredPosition set next
                // is measured inside the content.
                objRectTransform.SetParent(ContentGemTypeInQrCode.transform, false);
                objRectTransform.anchoredPosition = new Vector3(x, posY + y * -1, objRectTransform.localPosition.z);
                objRectTransform.localScale = new Vector3(1f, 1f, 1f);

                y += height;
            }

            ContentGemTypeInQrCode.sizeDelta = new Vector2(ContentGemTypeInQrCode.sizeDelta.x, y);
        }

        /// <summary>
        /// Uses the same layout as InitGemValueInQrCode, but for type 1 entries placed under
        /// contentCardDescription.
        /// </summary>
        public void InitGemValueInChargeCard()
        {
            if (_goCardDescription == null)
            {
                var bundleData = new BundleData();
                _goCardDescription = bundleData.GetPrefabCardDescription();
            }

            var height = 100f;
            var y = 0f;
            var posY = 0f;
            var x = 0f;

            for (int i = 0; i < GameModel.Api.Config.lstGemVNDExchangeRate.Count; i++)
            {
                if (GameModel.Api.Config.lstGemVNDExchangeRate[i].type != 1)
                    continue;

                var item = GameModel.Api.Config.lstGemVNDExchangeRate[i];

                var obj = Instantiate(_goCardDescription);
                var component = obj.GetComponent<CardDescriptionView>();
                var objRectTransform = component.gameObject.GetComponent<RectTransform>();
                component.InitMe(item.vnd, item.gem);

                objRectTransform.SetParent(contentCardDescription.transform, false);
                objRectTransform.anchoredPosition = new Vector3(x, posY + y * -1, objRectTransform.localPosition.z);
                objRectTransform.localScale = new Vector3(1f, 1f, 1f);

                y += height;
            }

            contentCardDescription.sizeDelta = new Vector2(contentCardDescription.sizeDelta.x, y);
        }

        /// <summary>
        /// An empty serial only shows a prompt. Otherwise the request goes out after the user
        /// accepts the dialog, and a loading box stays up until OnSendCardPaymentCompleted hides
        /// it.
        /// </summary>
        public void OnMectelSubmitClick()
        {
            if (cardSerial.text == string.Empty)
            {
                GameController.Api.ShowMessageBox("ID_ASK_NHAP_THE");
                return;
            }
        
            GameController.Api.ShowMessageBox("ID_THONG_BAO", "ID_ASK_MUA" ,"ID_MUA", () =>
            {
                GameController.Api.ShowLoadingBox();
                WebService.Api.PaymentByCard(cardSerial.text, OnSendCardPaymentCompleted);
            });
        }

        /// <summary>
        /// The server's msg is always shown. Only when res is "2" is the gem amount g sent to
        /// analytics. In every case the serial field is cleared and the parent shop's gem text
        /// refreshed.
        /// </summary>
        private void OnSendCardPaymentCompleted(Dictionary<string, object> data)
        {
            var result = data["res"].ToString();
            var message = data["msg"].ToString();
            GameController.Api.HideLoadingBox();
            GameController.Api.ShowMessageBox(message);
            if (result == "2")
            {
                var gemvalue = Utils.Get<int>(data,"g");

                // The id is the local time down to milliseconds as 17 digits, then a dash, then
                // five random digits from 1 to 9, because the int upper bound of Random.Range is
                // exclusive.
                var transactionID = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                transactionID += "-";
                for (int i = 0; i < 5; i++)
                {
                    transactionID += UnityEngine.Random.Range(1,10);
                }
                Analytics.gua.sendEventHit("Buy Gem", gemvalue + " GEM");
                Analytics.gua.sendTransactionHit(transactionID, string.Empty, gemvalue, gemvalue, 0, "KYA");
            }
            OnCardResetClick();
            _shopContainerView.DisplayGem();
        }

        private void ConfirmReddot()
        {
            GameController.Api.ShowLoadingBox();
            WebService.Api.RequestConfirmQrCode(qrSerial.text, HandleConfirmQrCodeComplete);
        }

        /// <summary>
        /// A non-empty msg from the server is shown as is and ends the handler. Only an empty msg
        /// leads to the success message.
        /// </summary>
        private void HandleConfirmQrCodeComplete(Dictionary<string, object> obj)
        {
            GameController.Api.HideLoadingBox();

            var msg = Utils.Get<string>(obj, "msg");
            if (msg != string.Empty)
            {
                GameController.Api.ShowMessageBox(msg);
                return;
            }

            GameController.Api.ShowMessageBox("ID_NHAN_PHAN_THUONG_THANH_CONG");
        }

        private void OnClickOpenRedShop()
        {
            Application.OpenURL("http://www.reddotnetwork.com/store-locator");
        }

        /// <summary>
        /// Each of the three tab buttons is shown or hidden by its own config flag.
        /// DefaultOpenTabBuyGem values 1, 2 and 3 open LoadIPA, LoadReddot and LoadMectel, and any
        /// other value opens no tab.
        /// </summary>
        public void CheckOpenButton()
        {
            btnIPA.gameObject.SetActive(GameModel.Api.Config.IsOpenIAP);

            btnCard.gameObject.SetActive(GameModel.Api.Config.IsOpenChargeCard);

            btnQrCode.gameObject.SetActive(GameModel.Api.Config.IsOpenQRCode);
        
            switch (GameModel.Api.Config.DefaultOpenTabBuyGem)
            {
                case 1:
                    LoadIPA();
                    break;
                case 2:
                    LoadReddot();
                    break;
                case 3:
                    LoadMectel();
                    break;
            }
        }

        public void OnCardResetClick()
        {
            cardSerial.text = string.Empty;
        }
    
        private void OpenInfoBoxReddot()
        {
            GameController.Api.ShowInfoReddot();
        }
    }
}
