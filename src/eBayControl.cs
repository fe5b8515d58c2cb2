/*
 * Queries a remote search service over HTTP and reports the results through events. Search builds
 * a query string from its arguments and the Settings defaults, loads the XML reply, and stores the
 * paging totals in public fields. It then turns each item element into an eBayItem for
 * ItemsReceived and raises SearchInfo once at the end. A load failure, an error message in the
 * reply or an empty page goes to Error instead; an exception while reading items also goes to
 * Error, after any items already raised. The lastdate field carries state between calls: a
 * successful load moves it forward, and alert searches use it to ask only for changed items.
 */
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Net;
using System.Drawing;
using System.IO;
using System;
using System.Globalization;
using LocalBay.Properties;

namespace LocalBay
{
    public class eBayControl
    {
        /// <summary>
        /// These paging figures come from the last reply that held no error message; a failed load
        /// or a service error leaves them as they were.
        /// </summary>
        public int TotalPages;
        public int TotalEntries;
        public int CurrentPageNumber;
        public int EntriesPerPage;
        /// <summary>
        /// Counts title elements anywhere in the reply rather than item elements, so it can differ
        /// from the number of ItemsReceived events.
        /// </summary>
        public int EntriesThisPage;
        /// <summary>
        /// UTC time of the last Search whose reply loaded; an alert search asks only for items
        /// modified since this time, less a margin.
        /// </summary>
        public DateTime lastdate;

        /// <summary>
        /// Raised once per parsed item, synchronously, on the thread that called Search.
        /// </summary>
        public event d_RX ItemsReceived;

        /// <summary>
        /// Raised once, after every item of a non-empty page has been raised.
        /// </summary>
        public event d_SearchInfo SearchInfo;

        /// <summary>
        /// Receives the message text for load failures, service errors, empty pages and exceptions
        /// thrown while reading the reply.
        /// </summary>
        public event d_Error Error;

        /// <summary>
        /// Starting at construction time means the first alert search looks back from when this
        /// object was made, less the margin.
        /// </summary>
        public eBayControl()
        {
            this.lastdate = DateTime.UtcNow;
        }

        /// <summary>
        /// Blocks until the reply and every gallery image have downloaded, and returns results only
        /// through the events. Keywords must not be null: Replace runs before the try block, so a
        /// null throws to the caller instead of going to Error. Country is appended after EBAY-
        /// without escaping.
        /// </summary>
        public void Search(string Keywords, int MaxEntries, string Country, string BuyerPostalCode, int MaxDistance, int Page, eBayControl.eBaySortOrder OrderBy, bool GetItFastOnly, int CategoryID, eBayControl.ListingType listingType, bool DescriptionSearch, bool AlertSearch, int TotalAlerts)
        {
            // Distance and page size are clamped to at least 1, so MaxEntries 0 or -5 is sent as
            // 1; no upper limit is applied here.
            if (MaxDistance < 1)
            {
                MaxDistance = 1;
            }
            if (MaxEntries < 1)
            {
                MaxEntries = 1;
            }
            string url = Settings.Default.ServiceURL;
            url += "X-EBAY-SOA-GLOBAL-ID=EBAY-" + Country + "&";
            url += "OPERATION-NAME=findItemsAdvanced&";
            // The category filter is added only when the ID is nonzero and the CategorySearch
            // setting is on; the & operator evaluates both sides every time.
            if (CategoryID != 0 & Settings.Default.CategorySearch)
            {
                url += "categoryId=" + CategoryID.ToString() + "&";
            }
            url += "SERVICE-VERSION=1.11.0&";
            url += "SECURITY-APPNAME=YOUR-APP-ID&";
            url += "RESPONSE-DATA-FORMAT=XML&";
            url += "REST-PAYLOAD&";
            url += "affiliate.networkId=9&";
            url += "affiliate.trackingId=YOUR-TRACKING-ID&";
            url += "affiliate.customId=Evrevik&";
            // Sends the enum member's name, for example StartTimeNewest, as the sortOrder text, so
            // renaming a member changes what is sent.
            url += "sortOrder=" + Enum.GetName(typeof(eBayControl.eBaySortOrder), OrderBy) + "&";
            // Page is sent as given, with no lower bound, unlike MaxEntries.
            url += "paginationInput.pageNumber=" + Page.ToString() + "&";
            url += "paginationInput.entriesPerPage=" + MaxEntries.ToString() + "&";
            // Double spaces are collapsed, then the keywords are escaped as a query value.
            Keywords = Keywords.Replace("  ", " ");
            // The replace makes one pass only: three spaces in a row become two, and four become
            // two as well.
            url = url + "keywords=" + Uri.EscapeDataString(Keywords);
            // The postal code is added without escaping, and both null and empty skip it;
            // comparing null to an empty string doesn't throw, so the order of the two tests is
            // harmless.
            if (BuyerPostalCode != "" & BuyerPostalCode != null)
            {
                url = url + "&buyerPostalCode=" + BuyerPostalCode;
            }
            // The listing type is always filter 0, and the branches below keep the later filter
            // indices consecutive.
            url = url + "&itemFilter(0).name=ListingType&itemFilter(0).value=" + Enum.GetName(typeof(eBayControl.ListingType), listingType);
            // The look-back margin is 30 seconds per alert, so with 4 alerts ModTimeFrom is
            // lastdate minus 120 seconds; TimeSpan accepts a seconds value above 59.
            int marginSeconds = TotalAlerts * 30;
            // With a postal code, MaxDistance is filter 1 and ModTimeFrom filter 2; without one,
            // MaxDistance is left out and ModTimeFrom becomes filter 1.
            if (BuyerPostalCode != "" & BuyerPostalCode != null)
            {
                url += "&itemFilter(1).name=MaxDistance";
                url += "&itemFilter(1).value=" + MaxDistance.ToString();
                if (AlertSearch)
                {
                    // The "o" format gives a round-trip ISO 8601 time, and since lastdate comes
                    // from UtcNow it ends in Z.
                    url += "&itemFilter(2).name=ModTimeFrom&itemFilter(2).value=" + this.lastdate.Subtract(new TimeSpan(0, 0, marginSeconds)).ToString("o");
                }
            }
            else if (AlertSearch)
            {
                url += "&itemFilter(1).name=ModTimeFrom&itemFilter(1).value=" + this.lastdate.Subtract(new TimeSpan(0, 0, marginSeconds)).ToString("o");
            }
            // Added only when true, so it always reads descriptionSearch=True.
            if (DescriptionSearch)
            {
                url += "&descriptionSearch=" + DescriptionSearch.ToString();
            }
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                try
                {
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // A DOCTYPE in the reply is skipped rather than processed or rejected.
                    readerSettings.DtdProcessing = DtdProcessing.Ignore;
                    // Given a URI string, XmlReader.Create fetches the reply itself, so network
                    // errors surface here and are caught just below.
                    using (XmlReader reader = XmlReader.Create(url, readerSettings))
                    {
                        xmlDocument.Load(reader);
                    }
                }
                catch (Exception ex)
                {
                    // Returning here also leaves the paging fields untouched and raises no item or
                    // SearchInfo events.
                    this.onError(ex.Message);
                    return;
                }
                // Updated only once the reply has loaded, so a failed request leaves the alert
                // window where it was.
                this.lastdate = DateTime.UtcNow;
                // Any errorMessage element marks a service error, and only the first error's
                // message child is reported; if that child is absent, the resulting exception
                // reaches the outer catch and is reported instead.
                XmlNodeList errorMessages = xmlDocument.GetElementsByTagName("errorMessage");
                if (errorMessages.Count > 0)
                {
                    this.onError(errorMessages[0].FirstChild["message"].InnerText);
                }
                else
                {
                    // Each total is read from the first matching element anywhere in the reply; a
                    // missing one throws and is reported through the outer catch.
                    this.TotalPages = int.Parse(xmlDocument.GetElementsByTagName("totalPages").Item(0).InnerText);
                    this.TotalEntries = int.Parse(xmlDocument.GetElementsByTagName("totalEntries").Item(0).InnerText);
                    this.CurrentPageNumber = int.Parse(xmlDocument.GetElementsByTagName("pageNumber").Item(0).InnerText);
                    this.EntriesPerPage = int.Parse(xmlDocument.GetElementsByTagName("entriesPerPage").Item(0).InnerText);
                    XmlNodeList titles = xmlDocument.GetElementsByTagName("title");
                    XmlNodeList items = xmlDocument.GetElementsByTagName("item");
                    this.EntriesThisPage = titles.Count;
                    // An empty page is reported as an error, so SearchInfo isn't raised, while the
                    // paging fields set above still hold that page's totals.
                    if (titles.Count < 1)
                    {
                        this.onError("Sorry No Results Available!");
                    }
                    else
                    {
                        // Each item's children are matched by element name; unknown names are
                        // ignored, and fields absent from the reply aren't set here.
                        foreach (XmlNode node in items)
                        {
                            eBayItem item = new eBayItem();
                            foreach (XmlNode xmlNode in node.ChildNodes)
                            {
                                switch (xmlNode.Name)
                                {
                                    case "itemId":
                                        {
                                            item.ItemId = xmlNode.InnerText;
                                            break;
                                        }
                                    case "title":
                                        {
                                            item.Title = xmlNode.InnerText;
                                            break;
                                        }
                                    case "globalId":
                                        {
                                            item.GlobalID = xmlNode.InnerText;
                                            break;
                                        }
                                    case "country":
                                        {
                                            item.Country = xmlNode.InnerText;
                                            break;
                                        }
                                    case "primaryCategory":
                                        {
                                            // Reads by position, not by name: the name comes from
                                            // the second child and the numeric ID from the first.
                                            item.PrimaryCategory = xmlNode.ChildNodes[1].InnerText;
                                            item.CategoryID = int.Parse(xmlNode.ChildNodes[0].InnerText);
                                            break;
                                        }
                                    case "galleryURL":
                                        {
                                            item.GalleryURL = xmlNode.InnerText;
                                            // Downloads each thumbnail synchronously; a failed
                                            // download leaves GalleryImage null instead of
                                            // stopping the search.
                                            item.GalleryImage = this.GetImageFromUrl(item.GalleryURL);
                                            break;
                                        }
                                    case "viewItemURL":
                                        {
                                            item.ViewItemURL = xmlNode.InnerText;
                                            break;
                                        }
                                    case "paymentMethod":
                                        {
                                            item.PaymentMethod = xmlNode.InnerText;
                                            break;
                                        }
                                    case "autoPay":
                                        {
                                            // bool.Parse accepts true or false in any letter case;
                                            // any other text throws, ending the search through the
                                            // outer catch after earlier items were already raised.
                                            item.AutoPay = bool.Parse(xmlNode.InnerText);
                                            break;
                                        }
                                    case "postalCode":
                                        {
                                            item.PostalCode = xmlNode.InnerText;
                                            break;
                                        }
                                    case "location":
                                        {
                                            item.Location = xmlNode.InnerText;
                                            break;
                                        }
                                    case "shoppingInfo":
                                        {
                                            item.ShoppingInfo = xmlNode.InnerText;
                                            break;
                                        }
                                    case "sellingStatus":
                                        {
                                            // Relies on the price being the first child and
                                            // bidCount, when present, the third. Prices are read
                                            // with a decimal point whatever the current culture.
                                            item.CurrentPrice = float.Parse(xmlNode.ChildNodes[0].InnerText, CultureInfo.InvariantCulture);
                                            // The currency code is an attribute of that same first
                                            // child.
                                            item.CurrencyID = xmlNode.ChildNodes[0].Attributes["currencyId"].InnerText;
                                            // BidCount is set only when the third child is named
                                            // bidCount; otherwise this code leaves it unset.
                                            if (xmlNode.ChildNodes[2].Name == "bidCount")
                                            {
                                                item.BidCount = int.Parse(xmlNode.ChildNodes[2].InnerText);
                                            }
                                            break;
                                        }
                                    case "listingInfo":
                                        {
                                            // Unlike sellingStatus, these children are matched by
                                            // name, so their order doesn't matter.
                                            foreach (XmlNode infoNode in xmlNode)
                                            {
                                                switch (infoNode.Name)
                                                {
                                                    case "bestOfferEnabled":
                                                        {
                                                            item.BestOfferEnabled = bool.Parse(infoNode.InnerText);
                                                            break;
                                                        }
                                                    case "startTime":
                                                        {
                                                            // DateTime.Parse uses the current culture, and a
                                                            // time ending in Z is converted to local time.
                                                            item.StartTime = DateTime.Parse(infoNode.InnerText);
                                                            break;
                                                        }
                                                    case "endTime":
                                                        {
                                                            item.EndTime = DateTime.Parse(infoNode.InnerText);
                                                            break;
                                                        }
                                                    case "buyItNowAvailable":
                                                        {
                                                            item.BuyItNowAvailable = bool.Parse(infoNode.InnerText);
                                                            break;
                                                        }
                                                    case "buyItNowPrice":
                                                        {
                                                            // Like the selling price, this is parsed with the
                                                            // invariant culture, so "12.50" reads as 12.5
                                                            // everywhere.
                                                            item.BuyItNowPrice = float.Parse(infoNode.InnerText, CultureInfo.InvariantCulture);
                                                            break;
                                                        }
                                                    case "gift":
                                                        {
                                                            item.Gift = bool.Parse(infoNode.InnerText);
                                                            break;
                                                        }
                                                }
                                            }
                                            break;
                                        }
                                    case "distance":
                                        {
                                            decimal value;
                                            // TryParse skips unreadable text instead of aborting
                                            // the search; "3.5" gives 3.5 in any culture.
                                            if (decimal.TryParse(xmlNode.InnerText, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                                            {
                                                item.Distance = value;
                                            }
                                            break;
                                        }
                                }
                            }
                            // Raised as soon as the item is built, before later items are parsed.
                            this.onRX(item);
                        }
                        this.onSearchInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches format and missing-element errors from anywhere in the reply handling;
                // by this point lastdate has already moved forward and earlier items may have been
                // raised.
                this.onError(ex.Message);
            }
        }

        /// <summary>
        /// Checks for subscribers first, since invoking an event with none attached would throw.
        /// </summary>
        private void onRX(eBayItem Item)
        {
            if (this.ItemsReceived != null)
            {
                this.ItemsReceived(Item);
            }
        }

        private void onSearchInfo()
        {
            if (this.SearchInfo != null)
            {
                this.SearchInfo.Invoke();
            }
        }

        /// <summary>
        /// Returns a bitmap that no longer depends on the downloaded bytes, or null on any failure,
        /// such as a bad URL or data that isn't an image.
        /// </summary>
        private Image GetImageFromUrl(string URL)
        {
            Image result = null;
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    byte[] buffer = webClient.DownloadData(URL);
                    MemoryStream memoryStream = new MemoryStream(buffer);
                    // Copied, as an image read from a stream needs that stream for as long as it lives.
                    using (Image image = Image.FromStream(memoryStream))
                    {
                        result = new Bitmap(image);
                    }
                    memoryStream.Close();
                    return result;
                }
            }
            catch
            {
            }
            return null;
        }

        private void onError(string message)
        {
            if (this.Error != null)
            {
                this.Error(message);
            }
        }

        /// <summary>
        /// Each name is sent verbatim through Enum.GetName as the sortOrder value, so its spelling
        /// matters.
        /// </summary>
        public enum eBaySortOrder
        {
            BestMatch,
            BidCountFewest,
            BidCountMost,
            CountryAscending,
            CountryDescending,
            CurrentPriceHighest,
            DistanceNearest,
            EndTimeSoonest,
            PricePlusShippingHighest,
            PricePlusShippingLowest,
            StartTimeNewest
        }

        /// <summary>
        /// Names are sent verbatim as the ListingType filter value, so spelling matters here too.
        /// </summary>
        [Serializable]
        public enum ListingType
        {
            Auction,
            AuctionWithBIN,
            FixedPrice,
            StoreInventory
        }

        /// <summary>
        /// These delegates fix the signatures of the three events above.
        /// </summary>
        public delegate void d_RX(eBayItem Item);

        public delegate void d_SearchInfo();

        public delegate void d_Error(string Message);
    }
}
