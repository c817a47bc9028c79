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
            List<ServerModel> ret1 = new List<ServerModel>();

            Console.WriteLine("Servers\n======================");
            HtmlWeb web = new HtmlWeb();
            var doc = web.Load(GameURL);
            doc.OptionEmptyCollection = true;
            char[] charSeparators = new char[] { '[', ']' };
            var node = doc.DocumentNode.SelectNodes("//div[@class='live_game_status']").ToList().ToArray();
            var link = doc.DocumentNode.SelectNodes("//a[@class='join_link']").ToList().ToArray();

            for (int i = 0; i <= node.Length-1; i++)
            {
                string test = node[i].InnerText;
                string test2 = test.Replace("Logged in: ", "©");
                test2 = test2.Replace(" players", "©");
                test2 = test2.Replace(" player", "©");
                var temp = test2.Split('©');

                if (temp[1] == "" || temp[1].Contains("."))
                {
                    temp[1] = "0";
                }
                var name = test.Split(charSeparators);
                var name1 = name[1];


                ret1.Add(new ServerModel() { ServerLink = link[i].GetAttributeValue("href", "hi"), ServerName = name1, ServerPlayers = temp[1], ServerType = "PVP" });
            }
            return ret1;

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
