/*
 * Builds one WebSocket frame at a time in a memory buffer and writes it to the stream in one call.
 * The frame holds the final-frame flag and opcode, then the payload length, then a masking key
 * when acting as a client, then the payload. WriteText and the two-argument Write send single
 * final frames.
 */
using System;
using System.IO;
using System.Text;

namespace WebSockets.Common
{
	public class WebSocketFrameWriter
	{
		readonly Stream _stream;
		readonly bool _isClient;
		readonly Random _random;

		public WebSocketFrameWriter(Stream stream, bool isClient)
		{
			_stream = stream;
			_isClient = isClient;
			_random = new Random((int)DateTime.Now.Ticks);
		}

		public void Write(WebSocketOpCode opCode, byte[] payload, bool isLastFrame)
		{
			using (var memoryStream = new MemoryStream())
			{
				// Bit 7 is the final-frame flag, so a last text frame gives 128 | 1 = 129.
				byte op = (byte)(((isLastFrame) ? (1 << 7) : 0) | ((int)opCode));
				memoryStream.WriteByte(op);

				var maskBit = (_isClient) ? (byte)(1 << 7) : (byte)0;

				// Lengths up to 125 fit in the second byte. The values 126 and 127 flag a
				// following 2-byte or 8-byte length, so a 300-byte payload writes 126 and then
				// 300.
				if (payload.Length < 126)
				{
					byte length = (byte)(maskBit | payload.Length);
					memoryStream.WriteByte(length);
				}
				else if (payload.Length <= ushort.MaxValue)
				{
					byte length = (byte)(maskBit | 126);
					memoryStream.WriteByte(length);
					BinaryReaderWriter.WriteUShort((ushort)payload.Length, memoryStream, false);
				}
				else
				{
					byte length = (byte)(maskBit | 127);
					memoryStream.WriteByte(length);
					BinaryReaderWriter.WriteULong((ulong)payload.Length, memoryStream, false);
				}

				// Only clients mask, as the WebSocket protocol requires. A fresh 4-byte key is
				// written before the payload, and ToggleMask is applied to the caller's payload
				// array.
				if (_isClient)
				{
					var maskBytes = new byte[4];
					_random.NextBytes(maskBytes);
					memoryStream.Write(maskBytes, 0, maskBytes.Length);
					WebSocketFrameCommon.ToggleMask(maskBytes, payload);
				}

				memoryStream.Write(payload, 0, payload.Length);

				byte[] buffer = memoryStream.ToArray();
				_stream.Write(buffer, 0, buffer.Length);
			}
		}

		public void Write(WebSocketOpCode opCode, byte[] payload)
		{
			Write(opCode, payload, true);
		}

        /// <summary>
        /// Simple "Text" Send function for the websocket
        /// </summary>
        /// <param name="text"></param>
		public void WriteText(string text)
		{
            var data = Encoding.UTF8.GetBytes(text);
			Write(WebSocketOpCode.TextFrame, data);
		}
	}
}
