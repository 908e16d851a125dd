using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Messenger.Core;
using Messenger.Models;
using Xunit;

namespace Messenger.Tests
{
    /// <summary>
    /// RealApiClient against the content service stand-in, reached through the proxy setting.
    /// </summary>
    [Collection("app")]
    public class ContentServiceTests
    {
        readonly ContentServer _Server;
        readonly RealApiClient _Client = new RealApiClient("http://www.messenger-content.example/api/");

        public ContentServiceTests(ContentServer server)
        {
            _Server = server;
            InProcessApp.Start(server);
        }

        [Fact]
        public async Task LanguagesComeFromTheService()
        {
            var languages = await _Client.ListLanguagesAsync();
            Assert.Equal(new[] { "eng:English", "spa:Español" }, languages.Select(l => l.Id + ":" + l.Name));
        }

        [Fact]
        public async Task BibleChaptersGetCompositeIdsAndBookNumbersThatGrowWithEachBook()
        {
            var chapters = await _Client.ListAudioFilesAsync("eng", AudioTypeEnum.Bible);
            Assert.Equal("eng-ENGN1DA-Matt-1", chapters[0].Id);
            Assert.All(chapters, c => Assert.Equal(AudioTypeEnum.Bible, c.AudioType));
            Assert.Equal(new[] { 0, 0, 0, 1, 1, 2, 2 }, chapters.Select(c => c.BookNumber));
        }

        [Fact]
        public async Task MessagesAreNamedInListOrder()
        {
            var messages = await _Client.ListAudioFilesAsync("spa", AudioTypeEnum.Message);
            Assert.Equal(new[] { "spam1:Message 1", "spam2:Message 2" }, messages.Select(m => m.Id + ":" + m.TrackName));
            Assert.All(messages, m => Assert.Equal(AudioTypeEnum.Message, m.AudioType));
        }

        [Fact]
        public void RegistrationReachesTheServiceForOneWordNamesToo()
        {
            _Client.RegisterUser("Ann Marie Lee", "ann@example.org");
            _Client.RegisterUser("Cher", "cher@example.org");
            // RegisterUser can return before the service records the registration, so the test
            // polls the server's list every 100 ms.
            for (var i = 0; i < 50 && !_Server.Registrations.Contains("cher@example.org") || !_Server.Registrations.Contains("ann@example.org"); i++)
                Thread.Sleep(100);
            Assert.Contains("Ann\tLee\tann@example.org", _Server.Registrations);
            Assert.Contains("\tCher\tcher@example.org", _Server.Registrations);
        }
    }
}
