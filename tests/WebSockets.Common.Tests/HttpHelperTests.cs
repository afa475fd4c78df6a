/*
 * Tests HttpHelper against in-memory streams. Reading returns the header up to and including its
 * blank line and leaves any following frame bytes unread. An oversized stream throws, and a stream
 * that ends before the blank line gives an empty string. Writing trims the header and closes it
 * with two CRLFs.
 */
using System.IO;
using System.Text;
using WebSockets.Common;
using WebSockets.Exceptions;
using Xunit;

namespace WebSockets.Common.Tests
{
    public class HttpHelperTests
    {
        [Fact]
        public void ReadHttpHeader_ReturnsHeaderUpToBlankLine()
        {
            var request = "GET / HTTP/1.1\r\nHost: example\r\n\r\n";
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(request));

            Assert.Equal(request, HttpHelper.ReadHttpHeader(stream));

            var frame = new byte[] { 0x81, 0x02, 0x68, 0x69 };
            var withFrame = new MemoryStream();
            withFrame.Write(Encoding.UTF8.GetBytes(request));
            withFrame.Write(frame);
            withFrame.Position = 0;

            Assert.Equal(request, HttpHelper.ReadHttpHeader(withFrame));
            // ReadBytes(8) asks for more than the four frame bytes left and returns only those
            // four, so equality shows the read stopped exactly at the header's end.
            Assert.Equal(frame, new BinaryReader(withFrame).ReadBytes(8));
        }

        [Fact]
        public void ReadHttpHeader_TooLargeThrows_EndedStreamGivesEmpty()
        {
            // The 17000 bytes hold no line break at all, so the header cannot end before the size
            // limit is passed.
            var tooLarge = new MemoryStream(Encoding.UTF8.GetBytes(new string('a', 17000)));
            Assert.Throws<EntityTooLargeException>(() => HttpHelper.ReadHttpHeader(tooLarge));

            // This header ends after a single CRLF, with no blank line to close it.
            var unfinished = new MemoryStream(Encoding.UTF8.GetBytes("GET / HTTP/1.1\r\nHost: example\r\n"));
            Assert.Equal(string.Empty, HttpHelper.ReadHttpHeader(unfinished));
        }

        [Fact]
        public void WriteHttpHeader_WritesTrimmedHeaderClosedByTwoCrLfs()
        {
            var stream = new MemoryStream();

            // The leading spaces and the trailing " \n" must both be trimmed before "\r\n\r\n" is
            // appended.
            HttpHelper.WriteHttpHeader("  HTTP/1.1 101 Switching Protocols \n", stream);

            var expected = "HTTP/1.1 101 Switching Protocols\r\n\r\n";
            Assert.Equal(expected, Encoding.UTF8.GetString(stream.ToArray()));
        }
    }
}
