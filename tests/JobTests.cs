/*
 * Drives whole user jobs end to end: each test builds a Phone over the shared ContentServer, sends
 * text commands such as tap, type, pick, answer, back and sleep through Do, and waits for a marker
 * in the rendered screen text before the next step. Most tests call Install first, so the app
 * opens on the player rather than the intro. Tests that pass a data folder reuse it in a second
 * Phone to check what survives a restart. The class shares the "app" collection with RuleTests, so
 * xUnit runs them one at a time against the same server and in-process app.
 */
using System.IO;
using System.Threading;
using Xunit;

namespace Messenger.Tests
{
    /// <summary>
    /// One test a job, on the device stand-in through MainActivity, with the content service
    /// stand-in, driven by taps on the shown page.
    /// </summary>
    [Collection("app")]
    public class JobTests
    {
        /// <summary>
        /// Shared across the collection; tests read its Registrations to see what the app sent.
        /// </summary>
        readonly ContentServer _Server;

        public JobTests(ContentServer server)
        {
            _Server = server;
        }

        [Fact]
        public void FreshInstallOpensTheIntro()
        {
            // A Phone with neither Install nor a prepared folder starts as a fresh install, so the
            // intro and its skip option must show.
            using (var phone = new Phone(_Server))
                Assert.Contains("Continue without signing up", phone.WaitFor("== IntroPage =="));
        }

        [Fact]
        public void SignUpWarnsOfBadFieldsAndRegisters()
        {
            using (var phone = new Phone(_Server))
            {
                phone.WaitFor("== IntroPage ==");
                // The button reads disabled until both fields pass their checks.
                phone.Do("tap Sign up", "Sign up (disabled)");
                // Item gives the index of the row showing the placeholder, which the type command
                // then targets.
                int name = phone.Item("(First and last name)"), email = phone.Item("(E-mail)");
                // Typing nothing leaves the name empty and must raise the required-field toast.
                phone.Do($"type {name}", "Toast: Required field");
                phone.Do($"type {name} Ann Marie Lee", "entry: Ann Marie Lee");
                // An address with no dot after the at sign is rejected and keeps sign up disabled.
                Assert.Contains("Sign up (disabled)", phone.Do($"type {email} ann@example", "Toast: Invalid e-mail"));
                phone.Do($"type {email} ann@example.org", "entry: ann@example.org");
                Assert.DoesNotContain("(disabled)", phone.Screen);
                phone.Do("tap Sign up", "== LanguagePage ==");
                // The registration reaches the server asynchronously, so this polls up to 50 times
                // 100 ms, about five seconds, before asserting.
                for (var i = 0; i < 50 && !_Server.Registrations.Contains("ann@example.org"); i++)
                    Thread.Sleep(100);
                // The three-word name arrives as its first and last words only, tab-separated,
                // with the middle word dropped.
                Assert.Contains("Ann\tLee\tann@example.org", _Server.Registrations);
            }
        }

        [Fact]
        public void LanguageChoiceCompletesTheFirstRunAndThePlayerLoadsIt()
        {
            using (var phone = new Phone(_Server).Install())
            {
                // After Install the player opens on the first message, whose length reads 1:02:05.
                Assert.Contains("1:02:05", phone.WaitFor("Message 1"));
                phone.Do("tap <language>", "row: Español");
                // Picking another language reloads the player, whose first item shows 20:00.
                phone.Do("pick Español", "20:00");
            }
            // A new empty data folder must start at the intro again, showing that the finished
            // first run was kept in the earlier folder.
            using (var phone = new Phone(_Server, Directory.CreateTempSubdirectory().FullName))
                phone.WaitFor("== IntroPage ==");
        }

        [Fact]
        public void PlayerPlaysSkipsSeeksAndGoesOnWhenAMessageEnds()
        {
            using (var phone = new Phone(_Server).Install())
            {
                // Play turns the button to Pause while the same message and its length stay shown.
                Assert.Contains("1:02:05", phone.Do("tap Play", "Pause"));
                // Seek runs the command and returns the position once it falls in the given range;
                // the 10 s of slack covers playback moving on meanwhile.
                var position = phone.Seek("tap <forward20>", 20, 30);
                // fastForward jumps 600 s, so from a position of 25 the accepted range is 625 to
                // 635.
                position = phone.Seek("tap <fastForward>", position + 600, position + 610);
                position = phone.Seek("tap <rewind>", position - 600, position - 590);
                phone.Seek("tap <back20>", position - 20, position - 10);
                // Typing into the slider seeks directly; 3000 s shows as 50:00, which the 50:0
                // prefix allows for up to 50:09.
                phone.Seek($"type {phone.Item("slider:")} 3000", 3000, 3010);
                Assert.Contains("50:0", phone.Screen);
                phone.Do("tap Pause", "Play");
                // next while paused moves to the following message, whose length 01:30 appears.
                phone.Do("tap <next>", "01:30");
                phone.Do("tap Play", "Pause");
                // Seeking to 88 s of a 90 s message lets it end, and the player must go on to
                // Message 3 still playing.
                phone.Do($"type {phone.Item("slider:")} 88", "Message 3");
                Assert.Contains("Pause", phone.Screen);
            }
        }

        [Fact]
        public void BibleStepsChaptersAndBooksAndPlaysTheChosenChapter()
        {
            using (var phone = new Phone(_Server).Install())
            {
                // Bible mode opens on the first chapter of the first book; fastForward and rewind
                // step chapters, next and previous step books.
                phone.Do("tap Bible", "Matthew 1");
                phone.Do("tap <fastForward>", "Matthew 2");
                phone.Do("tap <rewind>", "Matthew 1");
                phone.Do("tap <next>", "Mark 1");
                phone.Do("tap <previous>", "Matthew 1");
                // nextList opens the book list.
                phone.Do("tap <nextList>", "row: Luke");
                phone.Do("pick Luke", "== ChapterSelectionPage ==");
                // Choosing chapter 2 starts it playing at once.
                Assert.Contains("Pause", phone.Do("tap 2", "Luke 2"));
            }
        }

        [Fact]
        public void RadioReadsThePlaylistAndPlaysTheStream()
        {
            using (var phone = new Phone(_Server).Install())
            {
                // The stream may already be playing when the page shows, so that screen is used if
                // it has Pause, else the test waits for Pause.
                var screen = phone.Do("tap Radio", "Radio\n");
                screen = screen.Contains("Pause") ? screen : phone.WaitFor("Pause");
                // A live stream has no position, so no slider may be shown.
                Assert.DoesNotContain("slider", screen);
            }
        }

        [Fact]
        public void FlashlightTogglesAndSleepTurnsItOffAndStoresTheAudio()
        {
            // The folder outlives the first Phone so the second can read what it stored.
            var data = Built.NewFolder();
            using (var phone = new Phone(_Server, data).Install())
            {
                phone.Do("tap <flashlight>", "[flashlight] on");
                // Equal bounds of 20 and 20 demand the exact position, so the audio cannot be
                // running here.
                phone.Seek("tap <forward20>", 20, 20);
                // Sleeping must switch the flashlight off.
                phone.Do("sleep", "[flashlight] off");
            }
            using (var phone = new Phone(_Server, data))
                phone.WaitFor(screen => screen.Contains("Message 1") && Phone.PositionOn(screen) == 20, "Message 1 at 20 s");
        }

        [Fact]
        public void DownloadsQueueCancelDeleteAndPlay()
        {
            using (var phone = new Phone(_Server).Install())
            {
                // Each list row is followed by its download icon, so Item plus one targets that
                // icon.
                phone.Do("tap <nextList>", "row: Message 3 <download>");
                // The first download starts at once and shows a percentage.
                phone.Do($"tap {phone.Item("Message 1") + 1}", "%");
                // The second download waits in the queue and its row turns to cancel; the
                // predicate form takes a description used when the wait fails.
                phone.Do($"tap {phone.Item("Message 3") + 1}", Phone.Row("Message 3", "<cancel>"), "Message 3 queued");
                // Both rows show cancel while one runs and one waits.
                Assert.True(Phone.Row("Message 1", "<cancel>")(phone.Screen));
                // Cancelling Message 1 restores its download icon, while Message 3 goes on to
                // finish.
                phone.Do($"tap {phone.Item("Message 1") + 1}", "Message 1 <download>");
                phone.WaitFor("Message 3 <downloaded>");
                // The player's current message, Message 1, is not stored, so its download icon
                // still shows.
                Assert.Contains("<download>", phone.Do("tap <Ret>", "== PlayerPage =="));

                phone.Do("tap <next>", "Message 2");
                // The download button on the player opens MyAudioPage, where Message 2 appears
                // with a delete icon once stored.
                phone.Do("tap <download>", "== MyAudioPage ==");
                phone.WaitFor("Message 2 <delete>");
                // Picking the stored row plays it on the player, which then has no download icon.
                phone.Do("pick Message 2 <delete>", "== PlayerPage ==");
                Assert.DoesNotContain("<download>", phone.WaitFor("Pause"));

                phone.Do("tap <menu>", "row: <headphonesPad> My Audio");
                phone.Do("pick My Audio", "Message 3 <delete>");
                // Deleting from My Audio asks first; answering yes confirms.
                phone.Do($"tap {phone.Item("Message 3") + 1}", "Alert: Delete message");
                phone.Do("answer yes", "== MyAudioPage ==");
                // The player goes on showing no download icon after Message 3 is deleted.
                Assert.DoesNotContain("<download>", phone.Do("tap <Ret>", "== PlayerPage =="));
                phone.Do("tap <menu>", "row: <headphonesPad> My Audio");
                phone.Do("pick My Audio", "Message 2 <delete>");
                phone.Do($"tap {phone.Item("Message 2") + 1}", "Alert: Delete message");
                // Deleting the message being played removes its row and its stored file from the
                // data folder's Documents.
                Assert.False(Phone.Row("Message 2", "<delete>")(phone.Do("answer yes", "== MyAudioPage ==")));
                Assert.False(File.Exists(Path.Combine(phone.Data, "Documents", "engm2.wav")));
            }
        }

        [Fact]
        public void SideMenuOpensMyAudioInstructionsTheAppPageAndSignUp()
        {
            using (var phone = new Phone(_Server).Install())
            {
                // Each entry is a menu label and a page name joined by a colon.
                foreach (var page in new[] { "My Audio:MyAudioPage", "Instructions:InstructionPage", "QUALEFEN Application:QUALEFENAppPage", "Sign up:SignupPage" })
                {
                    // The menu is taken as open once its Sign up row shows.
                    phone.Do("tap <menu>", "row: <signPad> Sign up");
                    phone.Do("pick " + page.Split(':')[0], "== " + page.Split(':')[1] + " ==");
                    // back must return to the player each round, so every round starts from the
                    // same page.
                    phone.Do("back", "== PlayerPage ==");
                }
            }
        }

        [Fact]
        public void InstructionsCarouselFollowsItsDotsAndGoesBack()
        {
            using (var phone = new Phone(_Server).Install())
            {
                phone.Do("tap <menu>", "row: <manualPad> Instructions");
                // The first dot is filled on opening; tapping dot 3 moves the carousel to that
                // slide.
                Assert.Contains("[1] ●", phone.Do("pick Instructions", "Play or pause"));
                Assert.Contains("[3] ●", phone.Do("tap 3", "Open the menu"));
                phone.Do("tap <Ret>", "== PlayerPage ==");
            }
        }

        [Fact]
        public void PagesOpenByNameAndClearCacheEmptiesTheCache()
        {
            // Runs inside the in-process app rather than on a Phone so it can call App and the
            // database directly; OnMainThread runs each call on the UI thread.
            InProcessApp.Start(_Server);
            InProcessApp.OnMainThread(() => App.NavigateTo("Flashlight"));
            Assert.Contains("== FlashlightPage ==", InProcessApp.Screen("screen"));
            InProcessApp.OnMainThread(() => App.NavigateTo("QUALEFENApp"));
            Assert.Contains("== QUALEFENAppPage ==", InProcessApp.Screen("screen"));
            // back walks the navigation stack, returning from the app page to the flashlight page.
            Assert.Contains("== FlashlightPage ==", InProcessApp.Screen("back"));
            InProcessApp.Screen("back");

            Assert.NotEmpty(Core.Data.Connection.Database.Table<Models.LanguageModel>().ToList());
            // ClearCache must empty the cached languages and reset the first-run flag.
            InProcessApp.OnMainThread(() => App.NavigateTo("ClearCache"));
            Assert.Empty(Core.Data.Connection.Database.Table<Models.LanguageModel>().ToList());
            Assert.False(Core.SettingsManager.CompletedFirstRun);
            // Puts first run and language back so later tests in the shared app find it installed
            // with eng.
            InProcessApp.OnMainThread(() => Core.SettingsManager.CompletedFirstRun = true);
            InProcessApp.OnMainThread(() => Core.SettingsManager.LanguageId = "eng");
        }

        [Fact]
        public void AnUnreachableServiceReachesTheUserAsAToast()
        {
            using (var deadServer = new ContentServer())
            {
                // The server is disposed before the app starts, so every request the app makes to
                // it fails.
                deadServer.Dispose();
                using (var phone = new Phone(deadServer))
                {
                    phone.WaitFor("== IntroPage ==");
                    phone.Do("tap Continue without signing up", "== LanguagePage ==");
                    // The failed language fetch must reach the user as an error toast.
                    phone.Do("tap Select a language", "Toast: Application Error: We had an issue trying to get the Languages Available");
                }
            }
        }
    }
}
