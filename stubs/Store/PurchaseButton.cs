// Stand-in for the store's purchase button (the in-app purchase package's button, which buys a
// product from the app store when tapped): a plain stand-in, as the store is not rebuilt. A tap on
// the Button on its object asks the store, which answers unpaid: the refusal is logged and nothing
// is paid. Only a test's own call sets StorePays; then the tap completes the purchase and raises
// onPurchaseComplete, which the scene wires to the product's reward.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Store
{
    public class PurchaseButton : MonoBehaviour
    {
        /// <summary>Whether the store pays for a purchase: never, unless a test sets it.</summary>
        public static bool StorePays;
        static PurchaseButton() { Engine.Resetting += () => StorePays = false; }

        public UnityEvent onPurchaseComplete = new UnityEvent();

        void Start() => GetComponent<Button>().onClick.AddListener(Purchase);

        void Purchase()
        {
            if (!StorePays)
            {
                Debug.Log("Store: the purchase at " + transform.parent.name + " is refused: not paid");
                return;
            }
            onPurchaseComplete.Invoke();
        }
    }
}
