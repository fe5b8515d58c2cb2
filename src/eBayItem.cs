/*
 * Holds one listing as a plain set of auto-properties with no behaviour of its own: search
 * settings matching Alert's fields, plus identifiers, links, prices, bidding state, times and a
 * gallery image.
 */
using System;
using System.Drawing;

namespace LocalBay
{
    public class eBayItem
    {
        /// <summary>
        /// GlobalID through GetItFast share names with search parameters; ItemId onward hold the
        /// listing's own details.
        /// </summary>
        public string GlobalID { get; set; }
        public string Country { get; set; }
        public int CategoryID { get; set; }
        public string PrimaryCategory { get; set; }
        public string PostalCode { get; set; }
        public eBayControl.ListingType ListingType { get; set; }
        public bool CategorySearch { get; set; }
        public bool PostCodeSearch { get; set; }
        public string Query { get; set; }
        public bool DescriptionSearch { get; set; }
        public int MaxEntries { get; set; }
        public int MaxDistance { get; set; }
        public int Page { get; set; }
        public eBayControl.eBaySortOrder SortOrder { get; set; }
        public bool GetItFast { get; set; }
        public string ItemId { get; set; }
        public string Title { get; set; }
        public string GalleryURL { get; set; }
        public string ViewItemURL { get; set; }
        public string PaymentMethod { get; set; }
        public bool AutoPay { get; set; }
        public string Location { get; set; }
        public string ShoppingInfo { get; set; }
        public string SellingStatus { get; set; }
        public string ListingInfo { get; set; }
        /// <summary>
        /// Distance is decimal while the prices are float, so comparing or combining them needs an
        /// explicit conversion.
        /// </summary>
        public decimal Distance { get; set; }
        public string Condition { get; set; }
        public float CurrentPrice { get; set; }
        public float BuyItNowPrice { get; set; }
        public int BidCount { get; set; }
        public bool BestOfferEnabled { get; set; }
        public bool BuyItNowAvailable { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string CurrencyID { get; set; }
        public Image GalleryImage { get; set; }
        public bool Gift { get; set; }

        /// <summary>
        /// Leaves every property at its default: null strings and image, zero numbers, false flags
        /// and DateTime.MinValue times.
        /// </summary>
        public eBayItem()
        {
        }
    }
}
