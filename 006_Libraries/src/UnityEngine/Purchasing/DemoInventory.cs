using UnityEngine;
namespace UnityEngine.Purchasing {
    // Receives fulfillment messages for purchased products.
    [AddComponentMenu("")] // Hide during Component searches.
    public class DemoInventory : MonoBehaviour {

        /// <summary>
        /// A null productId reaches the default case.
        /// </summary>
        public void Fulfill(string productId) {
            // A real game would probably have more complex inventory consisting of virtual goods, and the
            // quantity that the player has of each.  In our demo we just log a debug message.
            switch (productId) {
                // Only this id grants anything. Ids must match exactly, including case.
                case "100.gold.coins":
                    Debug.Log("You Got Money!");
                    break;
                default:
                    // Unknown ids are only logged. Nothing is granted, and no error is raised.
                    Debug.Log(string.Format("Unrecognized productId \"{0}\"", productId));
                    break;
            }
        }
    }
}
