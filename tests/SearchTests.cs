/*
 * Drives eBayControl.Search against FakeService and checks three things: how reply XML becomes
 * eBayItem values and paging totals, how each search option shows up in the request query, and
 * which replies end in the Error event instead. Bike and Lamp are the shared item fixtures, and
 * the Search helper fixes every argument the tests do not vary. Assertions run after Search
 * returns, relying on its events having fired by then.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using LocalBay.Properties;
using Xunit;

namespace LocalBay.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// A full listing with a point-decimal price and distance. GALLERY is replaced at run time
        /// with the fake's image URL, so its picture is fetched and read.
        /// </summary>
        const string Bike = "<item><itemId>110</itemId><title>Red mountain bike</title><globalId>EBAY-GB</globalId>"
            + "<primaryCategory><categoryId>177831</categoryId><categoryName>Bikes</categoryName></primaryCategory>"
            + "<galleryURL>GALLERY</galleryURL><postalCode>SW1A1AA</postalCode><location>London</location><country>GB</country>"
            + "<sellingStatus><currentPrice currencyId=\"GBP\">12.50</currentPrice><convertedCurrentPrice currencyId=\"GBP\">12.50</convertedCurrentPrice>"
            + "<bidCount>3</bidCount><sellingState>Active</sellingState></sellingStatus>"
            + "<listingInfo><buyItNowAvailable>true</buyItNowAvailable><buyItNowPrice currencyId=\"GBP\">15.25</buyItNowPrice>"
            + "<startTime>2026-12-10T09:00:00.000Z</startTime><endTime>2026-12-20T10:30:00.000Z</endTime></listingInfo>"
            + "<distance unit=\"mi\">3.5</distance></item>";

        /// <summary>
        /// A sparse listing with no image and no bid count. Its current price is USD 40 while the
        /// converted price is GBP 31, so the asserts show which of the two is read.
        /// </summary>
        const string Lamp = "<item><itemId>111</itemId><title>Blue lamp</title>"
            + "<primaryCategory><categoryId>20697</categoryId><categoryName>Lamps</categoryName></primaryCategory>"
            + "<sellingStatus><currentPrice currencyId=\"USD\">40.00</currentPrice><convertedCurrentPrice currencyId=\"GBP\">31.00</convertedCurrentPrice>"
            + "<sellingState>Active</sellingState></sellingStatus><distance unit=\"mi\">12</distance></item>";

        /// <summary>
        /// Fixes 10 a page, country GB, distance 25, page 2, nearest-first sort and Auction. Only
        /// keywords, postcode, alert flag, category and description search vary.
        /// </summary>
        static void Search(eBayControl ec, string keywords, string postCode, bool alert, int category = 0, bool description = false)
        {
            ec.Search(keywords, 10, "GB", postCode, 25, 2, eBayControl.eBaySortOrder.DistanceNearest, false, category,
                eBayControl.ListingType.Auction, description, alert, 2);
        }

        [Fact]
        public void Search_ReportsEachItemWithItsImage_ThenThePagingTotals()
        {
            // Under a culture with a decimal comma, so prices and distances must be read with a point.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the point is a group separator, so reading "12.50" by the current
            // culture would give 1250, not the 12.5 asserted below.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            using (FakeService service = new FakeService())
            {
                service.Reply = query => FakeService.Response(Bike.Replace("GALLERY", service.Root + "gallery.png") + Lamp);
                eBayControl ec = new eBayControl();
                List<eBayItem> items = new List<eBayItem>();
                string info = null;
                ec.ItemsReceived += item => items.Add(item);
                // items.Count is read each time SearchInfo fires, so "2 items" shows that the last
                // firing comes after both items.
                ec.SearchInfo += () => info = items.Count + " items, page " + ec.CurrentPageNumber + " of " + ec.TotalPages
                    + ", " + ec.EntriesPerPage + " a page, " + ec.TotalEntries + " in all";
                ec.Error += message => Assert.Fail(message);

                try { Search(ec, "bike", null, false); }
                finally { Thread.CurrentThread.CurrentCulture = culture; }

                Assert.Equal(2, items.Count);
                eBayItem bike = items[0];
                Assert.Equal("110", bike.ItemId);
                Assert.Equal("Red mountain bike", bike.Title);
                Assert.Equal(177831, bike.CategoryID);
                Assert.Equal("Bikes", bike.PrimaryCategory);
                Assert.Equal(12.5f, bike.CurrentPrice);
                Assert.Equal(15.25f, bike.BuyItNowPrice);
                Assert.Equal("GBP", bike.CurrencyID);
                Assert.Equal(3, bike.BidCount);
                // Compared in UTC so the check holds whatever zone EndTime is kept in.
                Assert.Equal(new DateTime(2026, 12, 20, 10, 30, 0, DateTimeKind.Utc), bike.EndTime.ToUniversalTime());
                Assert.Equal(3.5m, bike.Distance);
                Assert.Equal(3, bike.GalleryImage.Width);
                Assert.Equal(2, bike.GalleryImage.Height);
                eBayItem lamp = items[1];
                Assert.Equal("111", lamp.ItemId);
                Assert.Equal("Lamps", lamp.PrimaryCategory);
                Assert.Equal(40f, lamp.CurrentPrice);
                Assert.Equal("USD", lamp.CurrencyID);
                Assert.Equal(0, lamp.BidCount);
                Assert.Null(lamp.GalleryImage);
                Assert.Equal("2 items, page 2 of 4, 10 a page, 38 in all", info);
            }
        }

        [Fact]
        public void Search_BuildsTheRequestFromItsOptions()
        {
            using (FakeService service = new FakeService())
            {
                eBayControl ec = new eBayControl();
                DateTime since = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc);
                // An alert search's ModTimeFrom is expected to start 60 seconds before lastdate,
                // in round-trip format, so 08:00:00 gives 07:59:00.
                ec.lastdate = since;
                string window = since.AddSeconds(-60).ToString("o");

                // Keywords holding &, #, +, %, = and a double space must reach the service as one
                // value. The assert below expects them intact, except that the double space
                // becomes single.
                Search(ec, "Tom & Jerry  #1 + 50% = half", "SW1A 1AA", true);
                // Both alert searches use the default empty Reply, which does not load; the reply
                // changes only for the later searches.
                Search(ec, "bike", "", true);
                service.Reply = query => FakeService.Response("");
                // Category 9355 is passed while CategorySearch is off, so no categoryId is
                // expected.
                Search(ec, "bike", null, false, 9355, true);
                // Settings.Default is shared by all tests, so the finally block puts
                // CategorySearch back.
                Settings.Default.CategorySearch = true;
                try
                {
                    Search(ec, "bike", null, false, 9355);
                    Search(ec, "bike", null, false, 0);
                }
                finally
                {
                    Settings.Default.CategorySearch = false;
                }

                Dictionary<string, string> postCode = service.Requests[0];
                Assert.Equal("Tom & Jerry #1 + 50% = half", postCode["keywords"]);
                Assert.Equal("EBAY-GB", postCode["X-EBAY-SOA-GLOBAL-ID"]);
                Assert.Equal("findItemsAdvanced", postCode["OPERATION-NAME"]);
                Assert.Equal("DistanceNearest", postCode["sortOrder"]);
                Assert.Equal("2", postCode["paginationInput.pageNumber"]);
                Assert.Equal("10", postCode["paginationInput.entriesPerPage"]);
                Assert.Equal("SW1A 1AA", postCode["buyerPostalCode"]);
                // Filters are numbered in the order ListingType, MaxDistance, ModTimeFrom. A
                // filter left out shifts the later ones down, as in the next request.
                Assert.Equal("ListingType", postCode["itemFilter(0).name"]);
                Assert.Equal("Auction", postCode["itemFilter(0).value"]);
                Assert.Equal("MaxDistance", postCode["itemFilter(1).name"]);
                Assert.Equal("25", postCode["itemFilter(1).value"]);
                Assert.Equal("ModTimeFrom", postCode["itemFilter(2).name"]);
                Assert.Equal(window, postCode["itemFilter(2).value"]);
                Assert.False(postCode.ContainsKey("descriptionSearch"));

                Dictionary<string, string> noPostCode = service.Requests[1];
                Assert.False(noPostCode.ContainsKey("buyerPostalCode"));
                // With an empty postcode neither buyerPostalCode nor MaxDistance is sent, so
                // ModTimeFrom moves to index 1.
                Assert.Equal("ModTimeFrom", noPostCode["itemFilter(1).name"]);
                // The first reply did not load, so the window has not moved; a loaded one moves it.
                Assert.Equal(window, noPostCode["itemFilter(1).value"]);
                // By this point the three later searches, none of them alert searches, have loaded
                // replies.
                Assert.True(ec.lastdate > since);
                Assert.False(noPostCode.ContainsKey("itemFilter(2).name"));

                Dictionary<string, string> notAlert = service.Requests[2];
                // A non-alert search sends no ModTimeFrom, and with no postcode there is no
                // MaxDistance either, so there is no second filter.
                Assert.False(notAlert.ContainsKey("itemFilter(1).name"));
                Assert.False(notAlert.ContainsKey("categoryId"));
                Assert.Equal("True", notAlert["descriptionSearch"]);

                Assert.Equal("9355", service.Requests[3]["categoryId"]);
                Assert.False(service.Requests[4].ContainsKey("categoryId"));
            }
        }

        [Fact]
        public void Search_ReportsServiceErrorsAndMissingResultsThroughError()
        {
            using (FakeService service = new FakeService())
            {
                eBayControl ec = new eBayControl();
                List<string> events = new List<string>();
                ec.ItemsReceived += item => events.Add("item");
                ec.SearchInfo += () => events.Add("info");
                ec.Error += message => events.Add(message);

                // A reply with an errorMessage and no ack is expected to pass the error's message
                // text to Error.
                service.Reply = query => "<findItemsAdvancedResponse><errorMessage><error><errorId>18</errorId>"
                    + "<message>Invalid postal code for specified site.</message></error></errorMessage></findItemsAdvancedResponse>";
                Search(ec, "bike", "ZZ9", false);
                // A well-formed reply with no items is expected to give the fixed no-results
                // message.
                service.Reply = query => FakeService.Response("");
                Search(ec, "bike", null, false);
                // The lamp reply without paginationOutput is expected to end in an error with no
                // item reported, as the checks below show.
                service.Reply = query => FakeService.Response(Lamp, false);
                Search(ec, "bike", null, false);
                service.Reply = query => "<findItemsAdvancedResponse><ack>";
                Search(ec, "bike", null, false);

                // All four events are Error messages; the texts of the last two are not checked.
                Assert.Equal(4, events.Count);
                Assert.Equal("Invalid postal code for specified site.", events[0]);
                Assert.Equal("Sorry No Results Available!", events[1]);
                Assert.DoesNotContain("item", events);
                Assert.DoesNotContain("info", events);
            }
        }
    }
}
