// Stand-in for the device bridge's store product (AlleTro.ProductTemplate): the store here has no
// listing, so a product has no price and no currency.
namespace AlleTro
{
    public class ProductTemplate
    {
        public float GetPrice()
        {
            return 0f;
        }

        public string GetCurrencyCode()
        {
            return string.Empty;
        }
    }
}
