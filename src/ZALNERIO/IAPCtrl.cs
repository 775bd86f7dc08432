/*
 * Exposes static purchase calls backed by one Purchaser created with the class; Awake starts its
 * initialization. BuyProduct maps the game's product code to a store id, subscribes the callback
 * to IapResult and starts the purchase.
 */
using System;
using UnityEngine;

namespace ZALNERIO
{
    public class IAPCtrl : MonoBehaviour
    {
        static Purchaser _Purchaser = new Purchaser();

        void Awake()
        {
            _Purchaser.Init();
        }

        public static void BuyProduct(string productId, Action<bool> iapResult)
        {
            string realId = string.Empty;
            // Only 1001 maps to the id that Purchaser registers.
            if (productId == "1001")
            {
                realId = "pinballnoad911";
            }
            else if (productId == "1002")
            {
                realId = string.Empty;
            }
            _Purchaser.IapResult += iapResult;
            _Purchaser.BuyProductID(realId);
        }

        public static void RestorePurchases()
        {
            _Purchaser.RestorePurchases();
        }

        /// <summary>
        /// 是否会员.
        /// </summary>
        /// <returns></returns>
        public static bool isVip()
        {
            return _Purchaser.isVip();
        }
    }
}
