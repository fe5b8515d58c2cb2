/*
 * Turns five or seven command-line arguments into one Alert, then either runs a single search and
 * prints what its events report, or adds the alert to the saved list and polls every saved alert
 * forever. Both modes print items through Print. In alert mode, one list of item IDs is shared by
 * the NewItemAlert handler and every CheckAlerts call.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace LocalBay.Example
{
    /// <summary>
    /// Plays the back end's caller: a search printed item by item, or an alert saved and then
    /// checked every 10 seconds.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // && binds tighter than ||, so this rejects a count other than 5 or 7, or an unknown
            // mode. With no arguments the count test is already true, so args[0] is never read.
            // Exit code 2 marks misuse.
            if (args.Length != 5 && args.Length != 7 || args[0] != "search" && args[0] != "alert")
            {
                Console.Error.WriteLine("usage: Example.exe search|alert KEYWORDS COUNTRY LISTINGTYPE SORTORDER [POSTCODE MILES]");
                return 2;
            }
            // Enum.Parse and int.Parse throw on an unknown name or a non-number. Without the two
            // extra arguments, the alert has no postcode and its distance is 0.
            Alert alert = new Alert
            {
                Query = args[1],
                Country = args[2],
                ListingType = (eBayControl.ListingType)Enum.Parse(typeof(eBayControl.ListingType), args[3]),
                SortOrder = (eBayControl.eBaySortOrder)Enum.Parse(typeof(eBayControl.eBaySortOrder), args[4]),
                PostalCode = args.Length == 7 ? args[5] : null,
                MaxDistance = args.Length == 7 ? int.Parse(args[6]) : 0
            };
            if (args[0] == "search")
            {
                eBayControl ec = new eBayControl();
                ec.ItemsReceived += Print;
                ec.SearchInfo += () => Console.WriteLine("page {0} of {1}, {2} listings in all",
                    ec.CurrentPageNumber, ec.TotalPages, ec.TotalEntries);
                ec.Error += message => Console.WriteLine("Error: " + message);
                ec.Search(alert.Query, 10, alert.Country, alert.PostalCode, alert.MaxDistance, 1, alert.SortOrder,
                    false, 0, alert.ListingType, false, false, 0);
                return 0;
            }

            eBayAlerts alerts = new eBayAlerts();
            alerts.CurrentAlerts.Add(alert);
            alerts.SaveAlerts();
            foreach (Alert saved in alerts.CurrentAlerts) Console.WriteLine("alert: " + saved);
            List<string> seen = new List<string>();
            alerts.NewItemAlert += item =>
            {
                // The handler keeps its own check, so an item reported again by a later check
                // prints only once.
                if (seen.Contains(item.ItemId)) return;
                seen.Add(item.ItemId);
                Print(item);
            };
            // The tests show CheckAlerts running one alert per call in turn, so with three saved
            // alerts each one is checked every 30 seconds. The loop ends only when the process is
            // stopped.
            while (true)
            {
                alerts.CheckAlerts(alerts.CurrentAlerts, seen);
                Thread.Sleep(10000);
            }
        }

        static void Print(eBayItem item)
        {
            Console.WriteLine("{0}  {1}  {2:0.00} {3}  {4} bids  {5} miles  {6}", item.ItemId, item.Title,
                item.CurrentPrice, item.CurrencyID, item.BidCount, item.Distance,
                item.GalleryImage == null ? "no image" : item.GalleryImage.Width + "x" + item.GalleryImage.Height + " image");
        }
    }
}
