/*
 * Menu page with a product text field and a button that starts a canvas payment for that product,
 * reporting the response through HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    /// <summary>
    /// Sample for pay menu
    /// </summary>
    internal class Pay : MenuBase
    {
        /// <summary>
        /// Starts empty and is edited in place by LabelAndTextField through ref.
        /// </summary>
        private string payProduct = string.Empty;

        /// <summary>
        /// Creates the gui elements
        /// </summary>
        protected override void GetGui()
        {
            this.LabelAndTextField(
                "Product: ",
                ref this.payProduct);

            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // Buys a quantity of 1 with the purchaseitem action, and the five optional arguments
            // are all passed as null.
            FB.Canvas.Pay(
                    this.payProduct,
                    "purchaseitem",
                    1,
                    null,
                    null,
                    null,
                    null,
                    null,
                    this.HandleResult);
        }
    }
}
