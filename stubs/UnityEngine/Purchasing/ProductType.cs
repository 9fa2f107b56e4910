// Stand-in for Unity IAP (UnityEngine.Purchasing): the kinds of store product. The scripts only
// name them; no purchase is made through this stand-in.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2
    }
}
