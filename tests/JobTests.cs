/*
 * Checks the scraping and update lookups against local pages from PageServer, and checks a hub
 * launch in Chrome. ServerManager's URLs are static, so each test repoints them at its own page
 * before calling.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace byond2exe.Tests
{
    public class JobTests
    {
        [Fact]
        public void GrabServersReadsEachLiveServer()
        {
            // Plural, singular and blank player counts; the blank one must read as 0, and every
            // server must read as PVP.
            using (var page = new PageServer(
                "<div class='live_game_status'>[A] Logged in: 12 players</div><a class='join_link' href='join/a'>Join</a>" +
                "<div class='live_game_status'>[B] Logged in: 1 player</div><a class='join_link' href='join/b'>Join</a>" +
                "<div class='live_game_status'>[C] Logged in: </div><a class='join_link' href='join/c'>Join</a>"))
            {
                ServerManager.GameURL = page.URL;
                var servers = ServerManager.GrabServers();
                Assert.Equal(new[] { "A", "B", "C" }, servers.Select(s => s.ServerName));
                Assert.Equal(new[] { "12", "1", "0" }, servers.Select(s => s.ServerPlayers));
                Assert.Equal(new[] { "join/a", "join/b", "join/c" }, servers.Select(s => s.ServerLink));
                Assert.All(servers, s => Assert.Equal("PVP", s.ServerType));
            }
            // A page with no status blocks yields an empty list.
            using (var page = new PageServer("<p>No live games</p>"))
            {
                ServerManager.GameURL = page.URL;
                Assert.Empty(ServerManager.GrabServers());
            }
        }

        [Fact]
        public void CheckForUpdateReadsTheLastVersionOfTheGivenFeed()
        {
            // Of two Version entries, the later one in the feed must be reported.
            using (var page = new PageServer("<Updates><Version><Name>2.0.1</Name><Link>old.zip</Link></Version>" +
                "<Version><Name>2.0.3</Name><Link>new.zip</Link></Version></Updates>"))
            {
                var update = new UpdateController().CheckForUpdate(page.URL);
                Assert.Equal("2.0.3", update.LatestVersion);
                Assert.Equal("new.zip", update.UpdateURL);
            }
        }

        /// <summary>
        /// Only names ending in _byondexe.zip count, and the last such link wins; with none, an
        /// empty string is expected.
        /// </summary>
        [Theory]
        [InlineData("<a>513.1500_byondexe.zip</a><a>514.1580_byondexe.zip</a><a>514.1580_byond.zip</a>", "514.1580_byondexe.zip")]
        [InlineData("<a>514.1580_byond.zip</a><a>514.1580_byond_setup.exe</a>", "")]
        [InlineData("<p>No builds</p>", "")]
        public void CheckForByondUpdateFindsTheLastExecutablePackage(string listing, string expected)
        {
            using (var page = new PageServer(listing))
            {
                Assert.Equal(expected, UpdateController.CheckForByondUpdate(page.URL));
            }
        }

        [Fact]
        public async Task GrabServersFromSeleniumOpensTheHubInChrome()
        {
            using (var page = new PageServer("<p>hub</p>"))
            {
                ServerManager.HubURL = page.URL;
                try
                {
                    ServerManager.GrabServersFromSelenium();
                    // The first request's User-Agent shows that Chrome reached the hub; the
                    // 30-second cap makes a missing browser fail instead of hang.
                    Assert.Contains("Chrome", await page.UserAgent.Task.WaitAsync(TimeSpan.FromSeconds(30)));
                }
                finally
                {
                    // Only chromedriver processes whose parent is this test run get killed, with
                    // the parent read from field 4 of /proc/<pid>/stat, so this cleanup needs
                    // Linux.
                    foreach (var driver in Process.GetProcessesByName("chromedriver"))
                    {
                        if (File.ReadAllText($"/proc/{driver.Id}/stat").Split(' ')[3] == Environment.ProcessId.ToString())
                        {
                            // Killing the tree also ends the Chrome processes the driver started.
                            driver.Kill(true);
                        }
                    }
                }
            }
        }
    }
}
