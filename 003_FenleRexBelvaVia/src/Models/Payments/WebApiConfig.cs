/*
 * Defines the address and billing shapes for customer payments: CustomerBillingInfo holds card,
 * buyer, product and price data plus billing and shipping CustomerAddress objects.
 */
namespace FenleRex.BelvaVia.Models.Payments
{
    public class CustomerAddress
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string CountryCode { get; set; }
        /// <summary>
        /// City and state are int codes, while the country is a string code.
        /// </summary>
        public int CityCode { get; set; }
        public int StateCode { get; set; }
        public string PostalCode { get; set; }

        public string Phone { get; set; }
    }
    public class CustomerBillingInfo
    {
        public string CardHolderName { get; set; }
        public long CardNo { get; set; }
        public string ExpiryInfo { get; set; }
        public int CVC { get; set; }

        public int USERID { get; set; }
        public string USERNAME { get; set; }
        public string email { get; set; }
        public int price { get; set; }
        public string COUNTRY_CODE { get; set; }
        public int product_code { get; set; }
        public string product_desc { get; set; }
        public string promo_code { get; set; }
        public CustomerAddress BillingAddress { get; set; }
        public CustomerAddress ShippingAddress { get; set; }
        /// <summary>
        /// Defaults to true, so an instance reads as shipping-same until a caller sets it false.
        /// </summary>
        public bool ShippingAddressSame { get; set; } = true;
    }
}
