/*
 * Checks for updates to the launcher and to BYOND over HTTP. CheckForUpdate downloads an XML feed
 * and copies each Updates/Version element's Name and Link into an UpdateModel. CheckForByondUpdate
 * downloads an HTML listing and returns the text of a link naming the byondexe package. The
 * properties hold the launcher's current version and the URLs these checks use.
 */
using HtmlAgilityPack;
using System;
using System.Linq;
using System.Net;
using System.Xml;

namespace byond2exe
{
    class UpdateController
    {
        public string LauncherVersion { get;} = "2.0.2";

        /// <summary>
        /// Numeric form of LauncherVersion with the dots removed: "2.0.2" becomes 202.
        /// </summary>
        public int version = 202;
        public string UpdateURL { get; } = "https://launcher-updates.example/Content/LauncherUpdate.xml";

        public string LatestFiles { get; } = "https://launcher-updates.example/Content/DragonUniverse.zip";


        public static string LatestBYOND { get; } = "http://www.byond.com/download/build/LATEST/";
        public UpdateModel CheckForUpdate(string url)
        {
            UpdateModel updatemodel = new UpdateModel();

            XmlTextReader reader = new XmlTextReader(url);
            XmlDocument xmlDoc = new XmlDocument(); //* create an xml document object.
           
            xmlDoc.Load(url);


            string xmlcontents;
            XmlDocument doc;
            using (WebClient wc = new WebClient())
            {
                xmlcontents = wc.DownloadString(url);
            }

            doc = new XmlDocument();
            doc.LoadXml(xmlcontents);


            // Each Version element overwrites the model, so the last one in the feed wins. If
            // there is none, both fields stay null.
            foreach (XmlElement node in doc.SelectNodes("Updates/Version"))
            {

                // The XPath is relative to the current Version element, so Name and Link must be
                // its direct children.
                updatemodel.LatestVersion = node.SelectSingleNode("Name").InnerText;
                updatemodel.UpdateURL = node.SelectSingleNode("Link").InnerText;

            }
            return updatemodel;
        }

        public static string CheckForByondUpdate(string url)
        {
            string contents;
            using (WebClient wc = new WebClient())
            {
                contents = wc.DownloadString(url);
            }
            var html = new HtmlDocument();
            // Returns an empty collection when the page has no anchors, so ToArray does not fail.
            html.OptionEmptyCollection = true;
            html.LoadHtml(contents);

            var link = html.DocumentNode.SelectNodes("//a").ToArray();
            string package = "";
            // Scanning from the last anchor backwards returns the last link whose text contains
            // "byondexe". If no link matches, the result is the empty string.
            for (int i = link.Length - 1; i >= 0; i--)
            {
                if (link[i].InnerText.Contains("byondexe"))
                {
                    package = link[i].InnerText;
                    break;
                }
            }
            return package;
        }

    }

    /// <summary>
    /// Holds the result of CheckForUpdate. The shown code fills LatestVersion and UpdateURL, but
    /// not UpdateLogs.
    /// </summary>
    class UpdateModel
    {
        public string LatestVersion { get; set; }
        public string UpdateLogs { get; set; }
        public string UpdateURL { get; set; }



    }
}
