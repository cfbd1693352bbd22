using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;


/// <summary>
/// Handles the two non-consumable store products through Unity IAP. The controller and extensions
/// are static, so the setup is shared by every instance.
/// </summary>
public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    private static IStoreController storeController;
    private static IExtensionProvider extensionProvider;

    public const string productId1 = "hiddenroom_remove_add_5000";
    //광고제거
    public const string productId2 = "hiddenroom_donation_75000"; //후원

    bool IsInitialized()
    {
        return storeController != null && extensionProvider != null;
    }

    string textresult;

    void Start()
    {
        InitializePurchasing();
    }

    //처음 Initialize를 하면 실행되는 함수
    public void InitializePurchasing()
    {
        // Repeat calls do nothing once the store has reported OnInitialized.
        if (IsInitialized())
        {
            return;
        }

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        //도메인에 선언해둔 productId1을 이용해 id1의 정보를 불러옴, 종류는 비소모품.
        builder.AddProduct(productId1, ProductType.NonConsumable, new IDs()
        {
            {productId1, AppleAppStore.Name },
            {productId1, GooglePlay.Name  },
        });

        //도메인에 선언해둔 productId2을 이용해 id2의 정보를 불러옴, 종류는 비소모품.
        builder.AddProduct(productId2, ProductType.NonConsumable, new IDs()
        {
            {productId2, AppleAppStore.Name },
            {productId2, GooglePlay.Name  },
        });
        UnityPurchasing.Initialize(this, builder);
    }

    //상품ID를 이용해서 구매를 진행하는 함수
    public void BuyProductID(string productId)
    {
        ShowLoadingInfo();

        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = storeController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    // The outcome arrives later through ProcessPurchase or OnPurchaseFailed, not
                    // through this method.
                    storeController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    textresult = "구매 실패. 제품 존재 X";
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                textresult = "구매 실패. 초기화 미완";
            }
        }
        catch (Exception)
        {
            textresult = "오류 발생";
        }

    }

    //소모품이 아닌 다른 패키지나 프리미엄 ,광고설치 여부를 복구하는 함수
    public void RestorePurchase()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");

            textresult = "초기화 실패로 인한 비소모성 아이템 저장 실패";

            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            textresult = "구매 저장 시작";

            // Fetch the Apple store-specific subsystem.
            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // iOS에서는 딱히 메시지 출력되는 곳 없으니 그냥 Debug.Log

                //result는 상품 복원 작업이 정상적으로 실행되면 true가 됨.
                //우리는 비소모품이 아이폰에서 잘 작동되는지 검사하고 있는것임
                //result가 실패라면 복원할 구입이 없어 똑같이 검사 실시 ㅅㄱ
                textresult = "RestorePurchases continuing: " + result +
                        ". If no further messages, no purchases available to restore.";

                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);

            textresult = "RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform;
        }
    }


    //Initialize되면 호출되는 함수
    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        textresult = "OnInitialized : PASS";   //Text에 결과 보여줌

        storeController = sc;
        extensionProvider = ep;
    }

    //Initialize가 실패하면 호출되는 함수
    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        textresult = "OnInitializeFailed InitializationFailureReason:" + reason;
    }

    //구매완료시 실행되는 함수 args를 사용해 어떤 아이디인지 판단후 실행
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Now Paying..1");

        // 영수증 검증
        #region 영수증검증

            bool validPurchase = true; // Presume valid for platforms with no R.V.

            // Prepare the validator with the secrets we prepared in the Editor
            // obfuscation window.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
                AppleTangle.Data(), Application.identifier);

            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                var result = validator.Validate(e.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Debug.Log("Receipt is valid. Contents:");
                bool productMatched = false;
                foreach (IPurchaseReceipt receipt in result)
                {
                    // Matching uses the store-specific ID, since receipts from Apple can list
                    // several products.
                    if (receipt.productID == e.purchasedProduct.definition.storeSpecificId)
                    {
                        productMatched = true;
                    }
                    GooglePlayReceipt google = receipt as GooglePlayReceipt;
                    if (null != google)
                    {
                    }
                }
                // The receipt must contain the product that was purchased.
                validPurchase = productMatched;
            }
            catch (IAPSecurityException)
            {
                validPurchase = false;
            }

        #endregion

        // 완료된 상품 구매가 어떤 어떤 상품인지 확인
        switch (e.purchasedProduct.definition.id)
        {
            case productId1://Remove_AD

                if (validPurchase)
                {
                    Core.instance.user.CurrentRemoveAD = true;
                    Core.instance.ADM.HideBannerAD();
                    //Product Pay_A 구매시 AD 없애줌 ㅅㄱ
                    gameObject.transform.GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    Core.instance.user.CurrentRemoveAD = false;
                }
                break;
            case productId2://후원 결제 부분입니다.
                if (validPurchase)
                {
                    Core.instance.user.DonatedBuy = true;

                    //후원 완료 프리팹 꺼주는 처리 bool 값을 true로 바꿈
                    LobbyUI.instance.DonatePanel.SetActive(false);
                    Debug.Log("Now Paying..3");
                }
                else
                {
                    Debug.Log("Now Paying..4");
                    Core.instance.user.DonatedBuy = false;
                }
                break;
        }

        // The purchase is always marked Complete, even when validation fails, so the store does
        // not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        textresult = string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason);
    }

    void ShowLoadingInfo()
    {
        // The purchase progress indicator is shown in the UI that matches the current scene. Any
        // scene other than Main or Lobby uses the in-game UI.
        if (LoadSceneManager.instance.currentSceneName == SceneName.Main)
            MainUI.instance.setting.OnClickBtnState(7);
        else if (LoadSceneManager.instance.currentSceneName == SceneName.Lobby)
            LobbyUI.instance.BuyInfo.SetActive(true);
        else
            InGameUI.instance.OnClickBuyInfo();
    }

}
