/*
 * Checks the bytes WebSocketFrameWriter produces. Server frames are unmasked and use the short,
 * 16-bit or 64-bit big-endian length form depending on payload size. Client frames set the mask
 * bit and carry a four-byte mask before the XOR-masked payload.
 */
using System.IO;
using System.Linq;
using System.Text;
using WebSockets.Common;
using Xunit;

namespace WebSockets.Common.Tests
{
    public class WebSocketFrameWriterTests
    {
        /// <summary>
        /// Writes a binary frame and returns the whole frame, header included.
        /// </summary>
        private static byte[] Frame(bool isClient, byte[] payload)
        {
            var stream = new MemoryStream();
            new WebSocketFrameWriter(stream, isClient).Write(WebSocketOpCode.BinaryFrame, payload);
            return stream.ToArray();
        }

        [Fact]
        public void Server_WriteText_GivesUnmaskedTextFrame()
        {
            var stream = new MemoryStream();

            new WebSocketFrameWriter(stream, false).WriteText("hi");

            // 0x81 is the final-fragment bit plus text opcode 1. 0x02 is the length with the mask
            // bit clear, because a server wrote it.
            Assert.Equal(new byte[] { 0x81, 0x02, (byte)'h', (byte)'i' }, stream.ToArray());
        }

        [Fact]
        public void Server_LongPayloads_CarryBigEndianExtendedLength()
        {
            var medium = Frame(false, new byte[200]);
            // 200 exceeds 125, so the length byte is 126, followed by two big-endian bytes, 0x00C8
            // = 200. 0x82 marks a final binary frame.
            Assert.Equal(new byte[] { 0x82, 126, 0x00, 0xC8 }, medium.Take(4));
            Assert.Equal(4 + 200, medium.Length);

            var large = Frame(false, new byte[70000]);
            // 70000 exceeds 65535, so the length byte is 127, followed by eight big-endian bytes:
            // 0x011170 = 65536 + 4464 = 70000.
            Assert.Equal(new byte[] { 0x82, 127, 0, 0, 0, 0, 0, 0x01, 0x11, 0x70 }, large.Take(10));
            Assert.Equal(10 + 70000, large.Length);
        }

        [Fact]
        public void Client_MasksPayload()
        {
            var stream = new MemoryStream();

            new WebSocketFrameWriter(stream, true).WriteText("hello");

            var frame = stream.ToArray();
            Assert.Equal(0x81, frame[0]);
            // 0x80 is the mask bit, and the low seven bits hold the length 5.
            Assert.Equal(0x80 | 5, frame[1]);
            var mask = frame.Skip(2).Take(4).ToArray();
            var payload = frame.Skip(6).ToArray();
            for (int i = 0; i < payload.Length; i++)
            {
                // XOR with the same four-byte mask, cycling by i % 4, undoes the masking.
                payload[i] ^= mask[i % 4];
            }
            Assert.Equal("hello", Encoding.UTF8.GetString(payload));
        }
    }
}
