/*
 * Scrapes a game's web page for live server entries and turns each one into a ServerModel.
 * GrabServers loads GameURL with HtmlAgilityPack and pairs each status block with a join link by
 * position. It then parses each server's name and player count out of the status text.
 * GrabServersFromSelenium opens a Chrome browser at HubURL.
 */
using HtmlAgilityPack;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using System;
using System.Collections.Generic;
using System.Linq;

namespace byond2exe
{
    static class ServerManager
    {
        public static string GameURL { get; set; } = "http://www.byond.com/games/Caltetro/game";
        public static string HubURL { get; set; } = "https://webhub.example";

        public static List<ServerModel> GrabServers()
        {
            List<ServerModel> servers = new List<ServerModel>();

            Console.WriteLine("Servers\n======================");
            HtmlWeb web = new HtmlWeb();
            var doc = web.Load(GameURL);
            // With this option set, SelectNodes returns an empty collection rather than null when
            // nothing matches, so ToArray succeeds and the loop runs zero times.
            doc.OptionEmptyCollection = true;
            char[] charSeparators = new char[] { '[', ']' };
            var node = doc.DocumentNode.SelectNodes("//div[@class='live_game_status']").ToArray();
            var link = doc.DocumentNode.SelectNodes("//a[@class='join_link']").ToArray();

            // Status divs and join links are matched by index, so link needs at least as many
            // entries as node.
            for (int i = 0; i <= node.Length-1; i++)
            {
                string status = node[i].InnerText;
                // The count is fenced with markers, e.g. "Logged in: 5 players" becomes "©5©",
                // which splits into "", "5" and "". The plural is replaced before the singular so
                // no stray "s" remains.
                string marked = status.Replace("Logged in: ", "©");
                marked = marked.Replace(" players", "©");
                marked = marked.Replace(" player", "©");
                var parts = marked.Split('©');

                if (parts[1] == "" || parts[1].Contains("."))
                {
                    parts[1] = "0";
                }
                // The name is the text between the first '[' and ']', e.g. "[Main] ..." gives
                // "Main".
                var name = status.Split(charSeparators);


                // A missing href falls back to "hi". The type is always "PVP".
                servers.Add(new ServerModel() { ServerLink = link[i].GetAttributeValue("href", "hi"), ServerName = name[1], ServerPlayers = parts[1], ServerType = "PVP" });
            }
            return servers;

        }

        public static void GrabServersFromSelenium()
        {
            IWebDriver driver = new ChromeDriver();
            driver.Navigate().GoToUrl(HubURL);
        }
    }

    class ServerModel
    {
        public string ServerName { get; set; }
        public string ServerLink { get; set; }

        public string ServerPlayers { get; set; }

        public string ServerType { get; set; }

    }

}
