/*
 * Checks eBayAlerts against FakeService and the alerts file. One test shows that CheckAlerts sends
 * one request per call, cycling through the given list, and raises NewItemAlert for each listing.
 * The other shows that SaveAlerts writes a list that a fresh instance reads back in the same
 * order. Each test deletes the file first, so no earlier list is loaded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LocalBay.Tests
{
    public class AlertsTests
    {
        // The same path the back end uses, so the tests find the file wherever it lands.
        static readonly string AlertsFile = Application.StartupPath + "\\alerts.bin";

        /// <summary>
        /// Fills every optional field, so its ToString shows each part. Lamp leaves postcode,
        /// distance and category unset and gets the short form.
        /// </summary>
        static Alert Bike()
        {
            return new Alert { Query = "mountain bike", Country = "GB", PostalCode = "SW1A 1AA", MaxDistance = 25,
                CategoryID = 177831, CategoryName = "Bikes", DescriptionSearch = true,
                SortOrder = eBayControl.eBaySortOrder.DistanceNearest, ListingType = eBayControl.ListingType.Auction };
        }

        static Alert Lamp()
        {
            return new Alert { Query = "lamp", Country = "US",
                SortOrder = eBayControl.eBaySortOrder.BestMatch, ListingType = eBayControl.ListingType.FixedPrice };
        }

        [Fact]
        public void CheckAlerts_RunsOneAlertACallInTurn_AndReportsEachListing()
        {
            File.Delete(AlertsFile);
            using (FakeService service = new FakeService())
            {
                // The reply echoes the keywords into the item ID, so each reported ID names the
                // alert whose request produced it, e.g. "lamp 1".
                service.Reply = query => FakeService.Response(
                    "<item><itemId>" + query["keywords"] + " 1</itemId><title>" + query["keywords"] + "</title></item>");
                eBayAlerts alerts = new eBayAlerts();
                List<string> found = new List<string>();
                alerts.NewItemAlert += item => found.Add(item.ItemId);

                alerts.CheckAlerts(new List<Alert>(), new List<string>());
                Assert.Empty(service.Requests);

                List<Alert> list = new List<Alert> { Bike(), Lamp() };
                // Three calls over two alerts wrap back to the first. Each call gets a fresh seen
                // list, and the third call still reports the bike item.
                for (int i = 0; i < 3; i++) alerts.CheckAlerts(list, new List<string>());

                Assert.Equal(new[] { "mountain bike", "lamp", "mountain bike" }, service.Requests.Select(query => query["keywords"]));
                Assert.Equal(new[] { "EBAY-GB", "EBAY-US", "EBAY-GB" }, service.Requests.Select(query => query["X-EBAY-SOA-GLOBAL-ID"]));
                // ModTimeFrom is looked for among the values because its itemFilter index depends
                // on which other filters are sent.
                Assert.All(service.Requests, query => Assert.Contains("ModTimeFrom", query.Values));
                Assert.Equal(new[] { "mountain bike 1", "lamp 1", "mountain bike 1" }, found);
            }
        }

        [Fact]
        public void SaveAlerts_WritesTheListThatANewInstanceLoads()
        {
            File.Delete(AlertsFile);
            try
            {
                eBayAlerts alerts = new eBayAlerts();
                alerts.CurrentAlerts.Add(Bike());
                alerts.CurrentAlerts.Add(Lamp());
                alerts.SaveAlerts();
                long both = new FileInfo(AlertsFile).Length;

                Assert.Equal(new[] { "mountain bike cat: Bikes, SW1A 1AA, 25 miles, description, DistanceNearest, Auction",
                    "lamp, BestMatch, FixedPrice" }, new eBayAlerts().CurrentAlerts.Select(alert => alert.ToString()));

                // Saving after the removal must replace the file rather than add to it, which the
                // smaller length shows.
                alerts.CurrentAlerts.RemoveAt(0);
                alerts.SaveAlerts();

                Assert.True(new FileInfo(AlertsFile).Length < both);
                Assert.Equal(new[] { "lamp, BestMatch, FixedPrice" }, new eBayAlerts().CurrentAlerts.Select(alert => alert.ToString()));
            }
            finally
            {
                File.Delete(AlertsFile);
            }
        }
    }
}
