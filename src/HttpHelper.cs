using System.IO;
using System.Text;
using WebSockets.Exceptions;

namespace WebSockets.Common
{
	public class HttpHelper
	{
        /// <summary>
        /// Read the http stream until it ends with a double Newline
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
		public static string ReadHttpHeader(Stream stream)
		{
			var maxBytes = 16384;
			var buffer = new byte[maxBytes];

            var position = 0;
            var bytesRead = 0;
			do
			{
                
				// Caps the header at 16384 bytes; needing one more byte throws instead of
				// truncating.
				if (position >= maxBytes)
                {
					throw new EntityTooLargeException("Http header message too large to fit in buffer (16KB)");
                }

				// Reads one byte at a time, so nothing after the blank line is taken from the
				// stream.
				bytesRead = stream.Read(buffer, position, 1);
				position += bytesRead;

				var header = Encoding.UTF8.GetString(buffer, 0, position);
				if (header.EndsWith("\r\n\r\n") || header.EndsWith("\n\n"))
					return header;
			}
			while (bytesRead > 0);

			// The stream ended before a blank line, so even a partial header yields an empty
			// string.
			return string.Empty;
		}

        /// <summary>
        /// Send a http header as string through the stream.
        /// </summary>
        /// <param name="response"></param>
        /// <param name="stream"></param>
		public static void WriteHttpHeader(string response, Stream stream)
		{
            // Trimming first ensures exactly one blank line ends the header.
            response = response.Trim() + "\r\n\r\n";
			var responseBytes = Encoding.UTF8.GetBytes(response);
			stream.Write(responseBytes, 0, responseBytes.Length);
		}
	}
}
