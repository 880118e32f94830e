/*
 * Holds prices for one fund code: a general price, offer and bid prices, and the last price date
 * and type as strings.
 */
using System;

namespace FenleRex.WelneLix.Models.ILAS
{
    public class FundBidPriceDataModel
    {
        public int FundCode { get; set; }
        public Double Price { get; set; }
        public Double OfferPrice { get; set; }
        public Double BidPrice { get; set; }
        public String PriceLastDate { get; set; }
        public String PriceType { get; set; }
    }
}
