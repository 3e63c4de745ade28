/*
 * Store button for one in-app product. Init shows the point amount for known product ids and the
 * store's localized price. Tap starts a purchase through the game's IAP controller, or shows a
 * notice when that isn't possible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using TMPro;

public class PurchaseBtn : MonoBehaviour {
    public TextMeshProUGUI content;
    public Text price;
    Product item = null;

    // 初期化時
    public void Init(Product item){
        this.item = item;

        //文言表示
        switch (item.definition.id){
            case "pd1":
                content.text = "60 Point";
                break;

            case "pd2":
                content.text = "480 Point";
                break;

            case "pd3" :
                content.text = "1800 Point";
                break;

            case "pd4" :
                content.text = "4900 Point ";
                break;

            default:
                content.text = string.Empty;
                break;
        }

        //値段表示
        price.text = item.metadata.localizedPriceString;
    }

    //　タップする時
    public void Tap(){
        // Tapping before Init, or when the store reports the product unavailable, shows the "Not
        // found item" notice instead of purchasing.
        if(item != null && item.availableToPurchase){
            SingletonMonoBehaviour<GameMgr>.Instance.iap.controller.InitiatePurchase(item);
        }else{
            //エラーが発生したら警告
            SingletonMonoBehaviour<NortificationMgr>.Instance.Nortify("Not found item");
        }
    }
}
