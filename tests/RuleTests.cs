using Messenger.Core;
using Xunit;

namespace Messenger.Tests
{
    public class RuleTests
    {
        [Fact]
        public void RadioPlaylistLineIsCountedFromOneAcrossLineEndings()
        {
            var playlist = "[playlist]\r\nFile1=http://radio/stream.wav\nTitle1=x";
            Assert.Equal("File1=http://radio/stream.wav", Utils.GetLine(playlist, 2));
            Assert.Equal(string.Empty, Utils.GetLine(playlist, 4));
        }
    }
}
