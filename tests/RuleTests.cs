/*
 * Checks the rules the user jobs rest on, mostly inside the in-process app that the constructor
 * starts on the shared server: playlist line reading, sign-up validation, when cached lists are
 * fetched again, and how DownloadManager queues, cancels and fails downloads. The download tests
 * swap the platform's file service and network for the Downloads fake through WithDownloads, which
 * hands each test an id maker and the list of announced events, and puts the real services back
 * afterwards. The last tests drive screens again, in-process through InProcessApp.Until or on a
 * Phone. Tests that change shared settings or rows undo them so the next test in the collection
 * finds the app as before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Widget;
using Messenger.Controls;
using Messenger.Core;
using Messenger.Core.Data;
using Messenger.Core.Interfaces;
using Messenger.Core.Repositories;
using Messenger.Droid.InterfaceImplementation;
using Messenger.Models;
using Messenger.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace Messenger.Tests
{
    /// <summary>
    /// The rules the jobs rest on: in the app started in this process, or on the device.
    /// </summary>
    [Collection("app")]
    public class RuleTests
    {
        readonly ContentServer _Server;

        public RuleTests(ContentServer server)
        {
            _Server = server;
            // xUnit builds a new instance for every test, so Start runs before each one.
            InProcessApp.Start(server);
        }

        [Fact]
        public void RadioPlaylistLineIsCountedFromOneAcrossLineEndings()
        {
            var playlist = "[playlist]\r\nFile1=http://radio/stream.wav\nTitle1=x";
            Assert.Equal("File1=http://radio/stream.wav", Utils.GetLine(playlist, 2));
            Assert.Equal(string.Empty, Utils.GetLine(playlist, 4));
        }

        [Fact]
        public void SignUpNeedsANameAndAWellFormedAddress()
        {
            // Enabled needs a non-empty name and a well-formed address; each address below breaks
            // the form in a different way, the last by being empty.
            var signup = new SignupPageViewModel { Name = "Ann Lee", Email = "ann@example.org" };
            Assert.True(signup.IsEnabled);
            foreach (var email in new[] { "ann@example", "ann@@example.org", "ann.@example.org", "ann example.org", "" })
            {
                signup.Email = email;
                Assert.False(signup.IsEnabled, email);
            }
            signup.Email = "ann@example.org";
            signup.Name = "";
            Assert.False(signup.IsEnabled);
        }

        [Fact]
        public async Task LanguagesAreFetchedAgainAfterThirtyDaysOrOnRequest()
        {
            var stale = new LanguageModel { Id = "old", Name = "Old" };
            // Each case is age in days, manual request and expected refetch: exactly 30 days keeps
            // the cache, 31 refetches, and a manual request refetches even at age 0.
            foreach (var (age, manual, refreshed) in new[] { (30, false, false), (31, false, true), (0, true, true) })
            {
                // A refetch must drop this row, which the server never lists.
                Connection.Database.InsertOrReplace(stale);
                SettingsManager.LastLanguageListUpdate = DateTime.Today.AddDays(-age);
                var languages = await AudioDataRepository.ListLanguagesAsync(manual);
                Assert.Equal(refreshed, !languages.Any(l => l.Id == "old"));
                Assert.Equal(refreshed, Connection.Database.Find<LanguageModel>("old") == null);
                // A refetch stamps today; otherwise the earlier stamp is left as set.
                Assert.Equal(refreshed ? DateTime.Today : DateTime.Today.AddDays(-age), SettingsManager.LastLanguageListUpdate);
                // Removed each round so the next case starts from the same table.
                Connection.Database.Delete(stale);
            }
        }

        [Fact]
        public async Task MessageListsAreFetchedAgainAfterThirtyDaysAndKeepTheirDownloads()
        {
            // The first fetch fills the spa list so spam2 exists to be marked as downloaded.
            await AudioDataRepository.ListAudioFilesAsync("spa", AudioTypeEnum.Message);
            await AudioDataRepository.SaveAudioLocalData("spam2", "/saved/spam2");
            // The stale row has no local path and must vanish on refetch; downloadedStale has one
            // and must survive it.
            var stale = new AudioFileModel { Id = "spaold", LanguageId = "spa", AudioType = AudioTypeEnum.Message, TrackName = "Old" };
            var downloadedStale = new AudioFileModel { Id = "spagone", LanguageId = "spa", AudioType = AudioTypeEnum.Message, LocalStorageLocation = "/saved/spagone" };
            Connection.Database.InsertOrReplace(downloadedStale);
            foreach (var (age, refreshed) in new[] { (30, false), (31, true) })
            {
                Connection.Database.InsertOrReplace(stale);
                SettingsManager.LastMessageListUpdate = DateTime.Today.AddDays(-age);
                var messages = await AudioDataRepository.ListAudioFilesAsync("spa", AudioTypeEnum.Message);
                Assert.Equal(refreshed, !messages.Any(m => m.Id == "spaold"));
                // In both cases the downloaded row keeps its stored path, including across a
                // refetch.
                Assert.Contains(messages, m => m.Id == "spam2" && m.LocalStorageLocation == "/saved/spam2");
                Connection.Database.Delete(stale);
            }
            // Local messages are the rows with a path, including one the server no longer lists.
            Assert.Equal(new[] { "spagone", "spam2" }, AudioDataRepository.ListLocalMessages("spa").Select(m => m.Id).OrderBy(id => id));
            // Clears the download mark and the extra row so other tests see spam2 as not
            // downloaded.
            var downloaded = Connection.Database.Find<AudioFileModel>("spam2");
            downloaded.LocalStorageLocation = null;
            Connection.Database.Update(downloaded);
            Connection.Database.Delete(downloadedStale);
        }

        /// <summary>
        /// A file service whose downloads the test moves on, and a network the test switches.
        /// </summary>
        class Downloads : Network, IFileService
        {
            /// <summary>
            /// Each started download keeps its id and callbacks so the test can report progress and
            /// completion when it chooses.
            /// </summary>
            public readonly List<(string Id, Func<string, int, bool> Progress, Action<DownloadResult, string, string> Done)> Started = new List<(string, Func<string, int, bool>, Action<DownloadResult, string, string>)>();

            /// <summary>
            /// Records the request instead of downloading; the casts through object need T to be
            /// string.
            /// </summary>
            public void DownloadFileAsync<T>(string url, T id, Func<T, int, bool> progressChanged, Action<DownloadResult, T, string> downloadCompleted)
            {
                // Locked because the test polls this list while DownloadManager may add to it from
                // another thread.
                lock (Started)
                    Started.Add(((string)(object)id, (Func<string, int, bool>)(object)progressChanged, (Action<DownloadResult, string, string>)(object)downloadCompleted));
            }

            public string[] StartedIds
            {
                // Ids are copied under the lock so each poll sees one consistent snapshot.
                get { lock (Started) return Started.Select(s => s.Id).ToArray(); }
            }

            public Task<byte[]> ReadFileAsync(string fileId) { throw new NotSupportedException(); }
            public Task<string> WriteFileAsync(string fileId, byte[] data) { throw new NotSupportedException(); }
            public Task DeleteFileAsync(string path) { throw new NotSupportedException(); }
            public Task<string> DownloadFile(string url) { throw new NotSupportedException(); }
            public ulong GetFreeSpace() { return 0; }
        }

        /// <summary>
        /// Runs the test with the fakes in place of the platform's services, each download id
        /// made new, and what DownloadManager announces collected.
        /// </summary>
        static void WithDownloads(Action<Downloads, Func<string, string>, List<string>> test)
        {
            var downloads = new Downloads();
            var events = new List<string>();
            // Events keep only the part of the id before the dash: completion is written as name,
            // colon, percent and progress as name, at, percent, so a-run at 50 becomes "a at 50".
            EventHandler<DownloadEventArgs> downloaded = (s, e) => { lock (events) events.Add(e.Id.Split('-')[0] + ":" + e.Percent); };
            EventHandler<DownloadEventArgs> progress = (s, e) => { lock (events) events.Add(e.Id.Split('-')[0] + " at " + e.Percent); };
            // A fresh suffix each run keeps ids apart from earlier tests, since
            // DownloadManager.Instance is one shared object.
            var run = Guid.NewGuid().ToString("N");
            string toast;
            // Drains toasts left by earlier tests so Toasts shows only this test's.
            while (Toast.Shown.TryDequeue(out toast)) { }
            // The one fake serves as both the file service and the network.
            DependencyService.RegisterSingleton<IFileService>(downloads);
            DependencyService.RegisterSingleton<INetworkConnection>(downloads);
            DownloadManager.Instance.FileDownloaded += downloaded;
            DownloadManager.Instance.ProgressChanged += progress;
            try
            {
                // The id maker appends the run suffix, so id("a") gives a-run.
                test(downloads, name => name + "-" + run, events);
            }
            finally
            {
                // Unhooks and restores the real services even when an assert fails, so the shared
                // app is left as found.
                DownloadManager.Instance.FileDownloaded -= downloaded;
                DownloadManager.Instance.ProgressChanged -= progress;
                DependencyService.RegisterSingleton<IFileService>(new FileService());
                DependencyService.RegisterSingleton<INetworkConnection>(new NetworkConnection());
            }
        }

        static void Download(params string[] ids)
        {
            foreach (var id in ids)
                DownloadManager.Instance.DownloadFile(new ProgressModel { Id = id, URL = "http://www.messenger-content.example/audio/" + id });
        }

        static void Until(Func<bool> condition, string what)
        {
            // Polls up to 100 times 50 ms, about five seconds, then asserts once more so a failure
            // names what never happened.
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition(), what);
        }

        static string Toasts()
        {
            // Joining every toast so far lets one Contains search them all.
            return string.Join("\n", Toast.Shown);
        }

        [Fact]
        public void DownloadsRunOneAtATimeInTheirOrder()
        {
            WithDownloads((downloads, id, events) =>
            {
                // Only the first download starts; the second waits and still counts as in
                // progress.
                Download(id("a"), id("b"));
                Assert.Equal(new[] { id("a") }, downloads.StartedIds);
                Assert.True(DownloadManager.Instance.IsFileInProgress(id("b")));
                // The progress callback answers false while the download has not been cancelled.
                Assert.False(downloads.Started[0].Progress(id("a"), 50));
                downloads.Started[0].Done(DownloadResult.Success, id("a"), "/saved/a");
                Until(() => downloads.StartedIds.Length == 2, "the queued download starts");
                // One progress event at 50 and two completion events at 100 are announced for a.
                Assert.Equal(new[] { "a at 50", "a:100", "a:100" }, events);
                downloads.Started[1].Done(DownloadResult.Success, id("b"), "/saved/b");
                Until(() => !DownloadManager.Instance.IsFileInProgress(id("b")), "the queue empties");
            });
        }

        [Fact]
        public void CancelStopsTheCurrentDownloadOrDropsAQueuedOne()
        {
            WithDownloads((downloads, id, events) =>
            {
                Download(id("a"), id("b"), id("c"));
                // Cancelling a queued download drops it at once.
                DownloadManager.Instance.CancelDownload(id("c"));
                Assert.False(DownloadManager.Instance.IsFileInProgress(id("c")));
                // Cancelling the running one starts b straight away, and a's next progress call
                // answers true so its transfer stops.
                DownloadManager.Instance.CancelDownload(id("a"));
                Assert.Equal(new[] { id("a"), id("b") }, downloads.StartedIds);
                Assert.True(downloads.Started[0].Progress(id("a"), 10));
                downloads.Started[0].Done(DownloadResult.Cancel, id("a"), null);
                // Reporting the cancel announces a at 0.
                Until(() => events.Contains("a:0"), "the cancelled download is undone");
                downloads.Started[1].Done(DownloadResult.Success, id("b"), "/saved/b");
                Until(() => !DownloadManager.Instance.IsFileInProgress(id("b")), "the queue empties");
                // c was dropped before it ever started.
                Assert.Equal(2, downloads.Started.Count);
            });
        }

        [Fact]
        public void NoFreeSpaceWarnsAndEmptiesTheQueue()
        {
            WithDownloads((downloads, id, events) =>
            {
                Download(id("a"), id("b"));
                // Running out of space fails the current download and every queued one, each
                // announced at 0, and none starts after it.
                downloads.Started[0].Done(DownloadResult.NoFreeSpace, id("a"), null);
                Until(() => Toasts().Contains("There is not enough space available"), "the warning");
                Assert.Equal(new[] { "a:0", "b:0" }, events);
                Assert.False(DownloadManager.Instance.IsFileInProgress(id("b")));
                Assert.Single(downloads.Started);
            });
        }

        [Fact]
        public void AFailedDownloadGoesOnOnlineAndEmptiesTheQueueOffline()
        {
            WithDownloads((downloads, id, events) =>
            {
                Download(id("a"), id("b"));
                // A general failure shows an error and, while online, moves on to b.
                downloads.Started[0].Done(DownloadResult.Exception, id("a"), null);
                Until(() => Toasts().Contains("Message Error Downloading"), "the error");
                Assert.Equal(new[] { id("a"), id("b") }, downloads.StartedIds);

                // Offline, a network error on b empties the queue, so c is announced at 0 without
                // starting.
                downloads.IsConnected = false;
                Download(id("c"));
                downloads.Started[1].Done(DownloadResult.NetworkError, id("b"), null);
                Until(() => Toasts().Contains("Please check your internet connection"), "the network error");
                Assert.Equal(new[] { "a:0", "b:0", "c:0" }, events);
                Assert.False(DownloadManager.Instance.IsFileInProgress(id("c")));
                Assert.Equal(2, downloads.Started.Count);
            });
        }

        [Fact]
        public void OfflineStepsWithNothingToPlayWarnAndLeaveThePlayerIdle()
        {
            // The in-process app reads this switchable network.
            InProcessApp.Network.IsConnected = false;
            try
            {
                // Stepping with nothing to play must warn and must not leave the player busy.
                Assert.DoesNotContain("(busy)", InProcessApp.Until("tap <next>", "No data connection available"));
                var screen = InProcessApp.Until("tap Play", "Pause");
                // ItemOn finds the slider row in the given screen text; 3723 s is 2 s before the
                // end of the 1:02:05 message, which is 3725 s, so playback ends and tries the next
                // one offline.
                Assert.DoesNotContain("(busy)", InProcessApp.Until($"type {Phone.ItemOn(screen, "slider:")} 3723", "No data connection available"));
                InProcessApp.Until("tap Bible", "Matthew");
                Assert.DoesNotContain("(busy)", InProcessApp.Until("tap <next>", "Warning: Please check your internet connection"));
                // Offline, rewind in the Bible raises a No Audio alert; answering no must leave
                // the player idle.
                InProcessApp.Until("tap <rewind>", "Alert: No Audio");
                Assert.DoesNotContain("(busy)", InProcessApp.Screen("answer no"));
            }
            finally
            {
                // Reconnects and returns to Messages so later tests start on the message player.
                InProcessApp.Network.IsConnected = true;
                InProcessApp.Until("tap Messages", "Message");
            }
        }

        [Fact]
        public void TheMiniPlayerStopsWithItsPage()
        {
            MiniPlayerViewModel player = null;
            InProcessApp.OnMainThread(() => App.NavigateTo("MyAudio"));
            InProcessApp.Until("screen", "== MyAudioPage ==");
            // Reaches the MiniPlayer's view model through the current page's StackLayout, on the
            // UI thread.
            InProcessApp.OnMainThread(() => player = (MiniPlayerViewModel)((StackLayout)((ContentPage)App.NavPage.CurrentPage).Content).Children.OfType<MiniPlayer>().Single().BindingContext);
            InProcessApp.Until("back", "== PlayerPage ==");
            var changes = 0;
            // Once its page is gone, 2.5 s with no property change shows its updates have stopped.
            player.PropertyChanged += (s, e) => changes++;
            Thread.Sleep(2500);
            Assert.Equal(0, changes);
        }

        [Fact]
        public void MessagesWrapForwardAndStopAtTheFirstGoingBack()
        {
            using (var phone = new Phone(_Server).Install())
            {
                // previous on the first message stays there.
                phone.Do("tap <previous>", "Message 1");
                phone.Do("tap <next>", "Message 2");
                phone.Do("tap <previous>", "Message 1");
                phone.Do("tap <next>", "Message 2");
                phone.Do("tap <next>", "Message 3");
                // next past the last message wraps to the first.
                phone.Do("tap <next>", "Message 1");
            }
        }

        [Fact]
        public void BookStepsWrapPastTheLastBookAndStopAtTheFirst()
        {
            using (var phone = new Phone(_Server).Install())
            {
                phone.Do("tap Bible", "Matthew 1");
                // previous on the first book stays there.
                phone.Do("tap <previous>", "Matthew 1");
                phone.Do("tap <next>", "Mark 1");
                phone.Do("tap <next>", "Luke 1");
                // rewind from a book's first chapter goes back to the last chapter of the book
                // before, here Mark 2.
                phone.Do("tap <rewind>", "Mark 2");
                phone.Do("tap <next>", "Luke 1");
                // next past the last book, Luke, wraps to Matthew.
                phone.Do("tap <next>", "Matthew 1");
            }
        }

        [Fact]
        public void MessagesAndTheBibleEachResumeWhereTheyStopped()
        {
            var data = Built.NewFolder();
            using (var phone = new Phone(_Server, data).Install())
            {
                phone.Do("tap <next>", "Message 2");
                phone.Seek($"type {phone.Item("slider:")} 30", 30, 30);
                phone.Do("tap Bible", "Matthew 1");
                phone.Do("tap <fastForward>", "Matthew 2");
                phone.Seek($"type {phone.Item("slider:")} 40", 40, 42);
                // Sleeping stores where each mode stopped.
                phone.Do("sleep", "== PlayerPage ==");
            }
            using (var phone = new Phone(_Server, data))
            {
                // The restart reopens the Bible where it stopped, allowing a few seconds for
                // playback.
                phone.WaitFor(screen => screen.Contains("Matthew 2") && Phone.PositionOn(screen) >= 40 && Phone.PositionOn(screen) <= 44, "Matthew 2 at 40 s");
                // Messages keep their own place apart from the Bible's.
                phone.Do("tap Messages", screen => screen.Contains("Message 2") && Phone.PositionOn(screen) >= 30 && Phone.PositionOn(screen) <= 34, "Message 2 at 30 s");
            }
        }
    }
}
