/*
 * Tests WebsocketHandshakeHelper on both sides of the handshake. The server side parses a request
 * header into a WebSocketBase: host flag, subscriptions, allowed networks and key-exchange
 * details, plus the defaults when those lines are missing. The client side parses an answer passed
 * as a string. Key exchange is switched on and a CryptClient created only when the relevant header
 * is present.
 */
using System.IO;
using System.Text;
using WebSockets.Common;
using Xunit;

namespace WebSockets.Common.Tests
{
    public class WebsocketHandshakeHelperTests
    {
        /// <summary>
        /// Each header line ends in CRLF, so the extra "\r\n" supplies the blank line that ends the
        /// header.
        /// </summary>
        private static WebSocketBase ServerRead(string headerLines)
        {
            var connection = new WebSocketBase();
            var stream = new MemoryStream(Encoding.UTF8.GetBytes("GET / HTTP/1.1\r\n" + headerLines + "\r\n"));
            WebsocketHandshakeHelper.ServerReadHandshakeInfo(connection, stream);
            return connection;
        }

        [Fact]
        public void ServerRead_FillsConnectionFromRequest()
        {
            // Subscriptions are split on commas and allowed networks on pipes. "IsHost: true" maps
            // to enumSimonTyp.Host.
            var connection = ServerRead("Network: lab\r\nIsHost: true\r\nSubscriptions: a,b\r\n" +
                                        "SiMonAllowedCrossNetworks: n1|n2\r\nKeyExchangeViable: true\r\n");

            Assert.Equal("lab", connection.Network);
            Assert.Equal(enumSimonTyp.Host, connection.mySimonClientTyp);
            Assert.Equal(new[] { "a", "b" }, connection.Subscriptions);
            Assert.Equal(new[] { "n1", "n2" }, connection._partnerallowedsourcenetworks);
            // The server picks the seed itself, so only its range can be checked.
            Assert.InRange(connection._partnerKeySeed, 1, int.MaxValue - 1);
            Assert.True(connection._partnerkeyexchangeenabled);
            Assert.NotNull(connection.CryptClient);
        }

        [Fact]
        public void ServerRead_Branches()
        {
            // With no optional lines, the defaults are Viewer, a single "*" allowed network, key
            // exchange off, seed 0 and no CryptClient.
            var plain = ServerRead("Network: lab\r\n");
            Assert.Equal(enumSimonTyp.Viewer, plain.mySimonClientTyp);
            Assert.Equal(new[] { "*" }, plain._partnerallowedsourcenetworks);
            Assert.False(plain._partnerkeyexchangeenabled);
            Assert.Equal(0, plain._partnerKeySeed);
            Assert.Null(plain.CryptClient);

            // The value "^" must produce an empty allowed-network list instead of the "*" default.
            var none = ServerRead("Network: lab\r\nSiMonAllowedCrossNetworks: ^\r\n");
            Assert.Empty(none._partnerallowedsourcenetworks);
        }

        [Fact]
        public void ClientRead_FillsConnectionFromAnswer()
        {
            var connection = new WebSocketBase();
            var answer = "HTTP/1.1 101 Switching Protocols\r\nWebSocketServiceID: svc\r\nSplitMessageViable: true\r\n" +
                         "SiMonProtocolVersion: 2\r\nSiMonPunchthroughEnabled: true\r\nKeyInformation: 1234\r\n\r\n";

            // Stream.Null yields no bytes, so every value asserted below must come from the answer
            // string.
            WebsocketHandshakeHelper.ClientReadHandshakeInfo(connection, Stream.Null, answer);

            Assert.Equal("svc", connection.WebSocketServiceID);
            Assert.True(connection._partnerSplitMessageViable);
            // The version text "2" is parsed into the double 2.0.
            Assert.Equal(2.0, connection._partnerWebsocketVersion);
            Assert.True(connection._partnerpunchthroughenabled);
            // The seed comes straight from KeyInformation: 1234 becomes the key seed, and it also
            // switches key exchange on.
            Assert.Equal(1234, connection._partnerKeySeed);
            Assert.True(connection._partnerkeyexchangeenabled);
            Assert.NotNull(connection.CryptClient);
        }

        [Fact]
        public void ClientRead_WithoutKeyInformation_LeavesKeyExchangeOff()
        {
            var connection = new WebSocketBase();

            // An answer without KeyInformation must leave key exchange off and CryptClient null.
            WebsocketHandshakeHelper.ClientReadHandshakeInfo(connection, Stream.Null, "HTTP/1.1 101 Switching Protocols\r\nWebSocketServiceID: svc\r\n\r\n");

            Assert.False(connection._partnerkeyexchangeenabled);
            Assert.Null(connection.CryptClient);
        }
    }
}
