/*
 * Wraps the Bazaar in-app billing plugin as one persistent object. PurchaseItem shows a wait panel
 * and starts a purchase, a successful purchase is consumed at once, and a successful consume adds
 * the product's coin amount to the saved Coin total. Scene code listens through four Action
 * fields. These are cleared on every scene load, so each scene's listeners must subscribe again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InAppPurchaseController : MonoBehaviour
{
    const string PublicKey = "YOUR_BAZAAR_RSA_PUBLIC_KEY";

    public static InAppPurchaseController Instance { get; private set; }

    /// <summary>
    /// Catalogue searched by ProductId when a consume succeeds; PurchaseItem(int) indexes it
    /// directly by position.
    /// </summary>
    public List<Product> skus;

    public GameObject waitPanel;

    public Action OnPurchaseSuccess;
    public Action OnPurchaseFailed;
    public Action OnConsumeSuccess;
    public Action OnConsumeFailed;

    private void Awake()
    {
        // Keeps the first instance; a copy arriving with a later scene destroys itself before
        // subscribing, so plugin events are handled by one object.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        BazaarPlugin.BazaarIAB.init(PublicKey);

        BazaarPlugin.IABEventManager.purchaseSucceededEvent += IABEventManagerOnpurchaseSucceededEvent;
        BazaarPlugin.IABEventManager.purchaseFailedEvent += IABEventManagerOnpurchaseFailedEvent;

        BazaarPlugin.IABEventManager.consumePurchaseSucceededEvent += IABEventManagerOnconsumePurchaseSucceededEvent;
        BazaarPlugin.IABEventManager.consumePurchaseFailedEvent += IABEventManagerOnconsumePurchaseFailedEvent;
        
        SceneManager.sceneLoaded += SceneManagerOnsceneLoaded;
        
        waitPanel.SetActive(false);

        DontDestroyOnLoad(gameObject);
    }

    private void SceneManagerOnsceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // Empties the invocation lists so handlers added by the previous scene's objects are no
        // longer called.
        OnPurchaseSuccess = null;
        OnPurchaseFailed = null;
        OnConsumeFailed = null;
        OnConsumeSuccess = null;
    }

    private void IABEventManagerOnpurchaseSucceededEvent(BazaarPlugin.BazaarPurchase obj)
    {
        Debug.Log("Purchase success ---- " + obj.ProductId);
        // Coins are not granted here; they are added only when the plugin reports this consume as
        // succeeded.
        BazaarPlugin.BazaarIAB.consumeProduct(obj.ProductId);
        waitPanel.SetActive(false);
        OnPurchaseSuccess?.Invoke();
    }
    
    private void IABEventManagerOnpurchaseFailedEvent(string obj)
    {
        Debug.Log("Purchase failed ---- " + obj);
        waitPanel.SetActive(false);
        OnPurchaseFailed?.Invoke();
    }

    private void IABEventManagerOnconsumePurchaseSucceededEvent(BazaarPlugin.BazaarPurchase obj)
    {
        // Maps the consumed ProductId back to its catalogue entry to find how many coins it
        // grants.
        var coin = skus.FirstOrDefault(p => p.sku == obj.ProductId).coin;
        AddCoin(coin);
        OnConsumeSuccess?.Invoke();
    }

    private void IABEventManagerOnconsumePurchaseFailedEvent(string obj)
    {
        Debug.Log("consume failed ---- " + obj);
        OnConsumeFailed?.Invoke();
    }

    public void AddCoin(int value)
    {
        // Read, add, write on PlayerPrefs; the on-screen count is not touched here, and
        // MenuController refreshes it through OnConsumeSuccess.
        var coin = PlayerPrefs.GetInt(Prefs.Coin.ToString());
        
        coin += value;
        
        PlayerPrefs.SetInt(Prefs.Coin.ToString(), coin);
    }

    public void PurchaseItem(string sku)
    {
        BazaarPlugin.BazaarIAB.purchaseProduct(sku);
        waitPanel.SetActive(true);
    }

    public void PurchaseItem(int id)
    {
        PurchaseItem(skus[id].sku);
    }
}
