/*
 * Reads a client's handshake request from standard input into a fresh WebSocketBase, as a server
 * would. It then prints the partner details that the handshake parse filled in. Last, it writes a
 * server-side "welcome" text frame into memory and prints that frame's bytes.
 */
using System;
using System.IO;
using WebSockets.Common;

namespace Handshake
{
    /// <summary>
    /// What a server does with a new connection: read the client's handshake request, then answer with a text frame
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            var connection = new WebSocketBase();
            WebsocketHandshakeHelper.ServerReadHandshakeInfo(connection, Console.OpenStandardInput());

            Console.WriteLine("Network: {0}", connection.Network);
            Console.WriteLine("Client type: {0}", connection.mySimonClientTyp);
            Console.WriteLine("Subscriptions: {0}", string.Join(", ", connection.Subscriptions));
            Console.WriteLine("Allowed networks: {0}", string.Join(", ", connection._partnerallowedsourcenetworks));
            Console.WriteLine("Key exchange: {0}, seed {1}", connection._partnerkeyexchangeenabled, connection._partnerKeySeed);

            using (var stream = new MemoryStream())
            {
                // A server frame is unmasked, so per the writer tests this gives 81-07 followed by
                // the seven UTF-8 bytes of "welcome"; BitConverter.ToString prints each byte as
                // two hex digits joined by dashes.
                new WebSocketFrameWriter(stream, false).WriteText("welcome");
                Console.WriteLine("Text frame: {0}", BitConverter.ToString(stream.ToArray()));
            }
        }
    }
}
