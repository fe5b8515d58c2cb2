#!/usr/bin/env python3
"""A stand-in for the marketplace's Finding service, for trying the back end on this machine.

It answers the findItemsAdvanced operation (REST, XML replies) from a listings file, worked out
from each request that eBayControl.Search builds, and serves a blank placeholder image as every
listing's gallery picture. It is not the real service.

    python3 stubs/finding_service.py [PORT] [LISTINGS]

serves on 127.0.0.1 (PORT 8080, LISTINGS stubs/listings.json by default) and reads LISTINGS
afresh on every request, so a listing added while it runs is found by the next alert check.
"""
import json
import math
import os
import re
import struct
import sys
import zlib
from datetime import datetime, timezone
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit
from xml.sax.saxutils import escape

PATH = "/services/search/FindingService/v1"
NAMESPACE = "http://www.ebay.com/marketplace/search/v1/services"
AUCTIONS = ("Auction", "AuctionWithBIN")
EARTH_RADIUS_MILES = 3958.8


class ServiceError(Exception):
    """A request the service refuses; its text goes back in errorMessage."""


def placeholder_png(width=64, height=48, grey=224):
    """A blank grey PNG image."""
    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    rows = b"".join(b"\0" + bytes([grey]) * width for _ in range(height))
    header = struct.pack(">IIBBBBB", width, height, 8, 0, 0, 0, 0)
    return b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", header) + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b"")


def parse_time(text):
    """A time in the service's format, such as 2026-12-01T09:00:00.000Z, as naive UTC."""
    match = re.fullmatch(r"(\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d)(?:\.(\d+))?Z", text)
    if not match:
        raise ServiceError("Invalid time: " + text)
    fraction = (match[2] or "")[:6].ljust(6, "0")
    return datetime.strptime(match[1], "%Y-%m-%dT%H:%M:%S").replace(microsecond=int(fraction))


def format_time(moment):
    return moment.strftime("%Y-%m-%dT%H:%M:%S.") + "%03dZ" % (moment.microsecond // 1000)


def postcode_key(postcode):
    return postcode.replace(" ", "").upper()


def miles(one, other):
    """Great-circle distance between two (latitude, longitude) points."""
    lat1, lon1, lat2, lon2 = map(math.radians, (*one, *other))
    a = math.sin((lat2 - lat1) / 2) ** 2 + math.cos(lat1) * math.cos(lat2) * math.sin((lon2 - lon1) / 2) ** 2
    return 2 * EARTH_RADIUS_MILES * math.asin(math.sqrt(a))


def price_plus_shipping(listing):
    return listing["currentPrice"] + listing.get("shippingCost", 0)


SORT_ORDERS = {
    "BestMatch": (None, False),
    "BidCountFewest": (lambda l: l.get("bidCount", 0), False),
    "BidCountMost": (lambda l: l.get("bidCount", 0), True),
    "CountryAscending": (lambda l: l["globalId"][5:], False),
    "CountryDescending": (lambda l: l["globalId"][5:], True),
    "CurrentPriceHighest": (lambda l: l["currentPrice"], True),
    "DistanceNearest": (lambda l: l.get("distance", 0), False),
    "EndTimeSoonest": (lambda l: parse_time(l["endTime"]), False),
    "PricePlusShippingHighest": (price_plus_shipping, True),
    "PricePlusShippingLowest": (price_plus_shipping, False),
    "StartTimeNewest": (lambda l: parse_time(l["startTime"]), True),
}


def item_filters(query):
    """The itemFilter(n).name and .value pairs, in any order, as a dict of name to value."""
    names, values = {}, {}
    for key, value in query.items():
        match = re.fullmatch(r"itemFilter\((\d+)\)\.(name|value)", key)
        if match:
            (names if match[2] == "name" else values)[match[1]] = value
    return {name: values.get(index, "") for index, name in names.items()}


def find(query, data):
    """The listings that match the request, sorted, with each one's distance where asked."""
    if query.get("OPERATION-NAME") != "findItemsAdvanced":
        raise ServiceError("Unsupported operation: " + query.get("OPERATION-NAME", ""))
    words = query.get("keywords", "").split()
    if not words:
        raise ServiceError("Keywords are required.")
    site = query.get("X-EBAY-SOA-GLOBAL-ID", "EBAY-US")
    postcodes = {postcode_key(code): place for code, place in data["postcodes"].get(site[5:], {}).items()}
    filters = item_filters(query)
    buyer = None
    if "buyerPostalCode" in query:
        buyer = postcodes.get(postcode_key(query["buyerPostalCode"]))
        if buyer is None:
            raise ServiceError("Invalid postal code for specified site.")
    order = query.get("sortOrder", "BestMatch")
    if order not in SORT_ORDERS:
        raise ServiceError("Invalid sort order: " + order)
    since = parse_time(filters["ModTimeFrom"]) if "ModTimeFrom" in filters else None

    found = []
    for listing in data["listings"]:
        text = listing["title"]
        if query.get("descriptionSearch") == "True":
            text += " " + listing.get("description", "")
        if listing["globalId"] != site or not all(word.lower() in text.lower() for word in words):
            continue
        if "categoryId" in query and str(listing["categoryId"]) != query["categoryId"]:
            continue
        if "ListingType" in filters and listing["listingType"] != filters["ListingType"]:
            continue
        if since is not None and parse_time(listing["startTime"]) < since:
            continue
        listing = dict(listing)
        if buyer is not None:
            listing["distance"] = miles(buyer, postcodes[postcode_key(listing["postalCode"])])
            if "MaxDistance" in filters and listing["distance"] > float(filters["MaxDistance"]):
                continue
        found.append(listing)
    key, descending = SORT_ORDERS[order]
    if key:
        found.sort(key=key, reverse=descending)
    return found


def item_xml(listing, host):
    def element(name, value, **attributes):
        attrs = "".join(' %s="%s"' % pair for pair in attributes.items())
        return "<%s%s>%s</%s>" % (name, attrs, escape(str(value)), name)

    currency = listing["currency"]
    auction = listing["listingType"] in AUCTIONS
    selling = element("currentPrice", "%.2f" % listing["currentPrice"], currencyId=currency) \
        + element("convertedCurrentPrice", "%.2f" % listing["currentPrice"], currencyId=currency) \
        + (element("bidCount", listing.get("bidCount", 0)) if auction else "") \
        + element("sellingState", "Active")
    buy_it_now = listing.get("buyItNowPrice")
    info = element("bestOfferEnabled", str(listing.get("bestOfferEnabled", False)).lower()) \
        + element("buyItNowAvailable", str(buy_it_now is not None).lower()) \
        + (element("buyItNowPrice", "%.2f" % buy_it_now, currencyId=currency) if buy_it_now is not None else "") \
        + element("startTime", format_time(parse_time(listing["startTime"]))) \
        + element("endTime", format_time(parse_time(listing["endTime"]))) \
        + element("listingType", listing["listingType"]) \
        + element("gift", "false")
    return "<item>" + element("itemId", listing["itemId"]) + element("title", listing["title"]) \
        + element("globalId", listing["globalId"]) \
        + "<primaryCategory>" + element("categoryId", listing["categoryId"]) \
        + element("categoryName", listing["categoryName"]) + "</primaryCategory>" \
        + element("galleryURL", "http://%s/gallery/%s.png" % (host, listing["itemId"])) \
        + element("viewItemURL", "http://%s/itm/%s" % (host, listing["itemId"])) \
        + element("paymentMethod", "PayPal") + element("autoPay", "false") \
        + element("postalCode", listing["postalCode"]) + element("location", listing["location"]) \
        + element("country", listing["globalId"][5:]) \
        + "<sellingStatus>" + selling + "</sellingStatus><listingInfo>" + info + "</listingInfo>" \
        + (element("distance", "%.1f" % listing["distance"], unit="mi") if "distance" in listing else "") \
        + "</item>"


def response(body, ack="Success"):
    return ('<?xml version="1.0" encoding="UTF-8"?><findItemsAdvancedResponse xmlns="%s"><ack>%s</ack>'
            '<version>1.11.0</version><timestamp>%s</timestamp>%s</findItemsAdvancedResponse>'
            % (NAMESPACE, ack, format_time(datetime.now(timezone.utc)), body))


def reply(query, data, host):
    """The XML reply to one request: a page of items with its paging, or the service's error."""
    try:
        found = find(query, data)
        page = max(int(query.get("paginationInput.pageNumber", "1")), 1)
        per_page = max(int(query.get("paginationInput.entriesPerPage", "100")), 1)
    except (ServiceError, ValueError) as error:
        return response("<errorMessage><error><errorId>1</errorId><domain>Marketplace</domain>"
                        "<severity>Error</severity><message>%s</message></error></errorMessage>"
                        % escape(str(error)), "Failure")
    shown = found[(page - 1) * per_page:page * per_page]
    return response('<searchResult count="%d">%s</searchResult>' % (len(shown), "".join(item_xml(l, host) for l in shown))
                    + "<paginationOutput><pageNumber>%d</pageNumber><entriesPerPage>%d</entriesPerPage>"
                      "<totalPages>%d</totalPages><totalEntries>%d</totalEntries></paginationOutput>"
                    % (page, per_page, math.ceil(len(found) / per_page), len(found)))


class Handler(BaseHTTPRequestHandler):
    listings = os.path.join(os.path.dirname(os.path.abspath(__file__)), "listings.json")
    image = placeholder_png()

    def do_GET(self):
        url = urlsplit(self.path)
        if url.path.startswith("/gallery/"):
            self.send(self.image, "image/png")
        elif url.path == PATH:
            with open(self.listings, encoding="utf-8") as file:
                data = json.load(file)
            query = dict(parse_qsl(url.query, keep_blank_values=True))
            self.send(reply(query, data, self.headers["Host"]).encode("utf-8"), "text/xml; charset=utf-8")
        else:
            self.send_error(404)

    def send(self, body, kind):
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
    if len(sys.argv) > 2:
        Handler.listings = os.path.abspath(sys.argv[2])
    print("Finding service stand-in on http://127.0.0.1:%d%s, listings from %s" % (port, PATH, Handler.listings))
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
