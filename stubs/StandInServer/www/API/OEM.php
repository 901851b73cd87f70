{
  "Title": "Stand-in Title",
  "HelpLink": "http://login.vendor.example/help.html",
  "Website": "http://login.vendor.example/",
  "Theme": "Blue",
  "AdLink": "http://login.vendor.example/ad.html",
  "AnnounceLink": "http://login.vendor.example/announce.json"
}
