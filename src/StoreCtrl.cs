/*
 * Provides button handlers that pass each of three coin packs and three gem packs to the matching
 * purchase call on IAPController. The store panel itself does not check or record the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreCtrl : MonoBehaviour
{

    public void OnPurchaseCoinPack_1()
    {
        IAPController._instance_.PurchaseCoinPack1();
    }

    public void OnPurchaseCoinPack_2()
    {
        IAPController._instance_.PurchaseCoinPack2();
    }

    public void OnPurchaseCoinPack_3()
    {
        IAPController._instance_.PurchaseCoinPack3();
    }


    public void OnPurchaseGemPack_1()
    {
        IAPController._instance_.PurchaseGemPack1();
    }

    public void OnPurchaseGemPack_2()
    {
        IAPController._instance_.PurchaseGemPack2();
    }

    public void OnPurchaseGemPack_3()
    {
        IAPController._instance_.PurchaseGemPack3();
    }
}
