/*
 * Parses a WebSocket handshake header and copies the peer's settings onto a WebSocketBase object.
 * The client-side method reads the server's answer, including a key seed. The server-side method
 * reads the client's request and fills network, role, subscriptions and allowed source networks.
 * When the client offers key exchange, the server-side method picks a random seed itself and
 * builds the crypt client from it. Both methods use a header already read or read one from the
 * stream. Both pull each field with GetValue, so a missing field parses as false, 0 or empty.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace WebSockets.Common
{
    public class WebsocketHandshakeHelper
    {
        public static void ClientReadHandshakeInfo(WebSocketBase myWebsocketObj, Stream stream, string optionalHeader = "")
        {
            var header = optionalHeader;
            // A blank optional header means the header has not been read yet, so it is read from
            // the stream here.
            if (string.IsNullOrWhiteSpace(header))
            {
                header = HttpHelper.ReadHttpHeader(stream);
            }

            //-- Websockets Commands
            //[Send] -> [Receive]
            var acceptKey = GetValue(header, "Sec-WebSocket-Accept: (.*)");

            myWebsocketObj.WebSocketServiceID = GetValue(header, "WebSocketServiceID: (.*)");

            bool.TryParse(GetValue(header, "SplitMessageViable: (.*)"), out myWebsocketObj._partnerSplitMessageViable);
            double.TryParse(GetValue(header, "SiMonProtocolVersion: (.*)"), out myWebsocketObj._partnerWebsocketVersion);
            bool.TryParse(GetValue(header, "SiMonPunchthroughEnabled: (.*)"), out myWebsocketObj._partnerpunchthroughenabled);


            //-- key exchange
            int.TryParse(GetValue(header, "KeyInformation: (.*)"), out myWebsocketObj._partnerKeySeed);
            // A seed of 0 means no key exchange, and a missing or unparsable field also gives 0.
            // The server-side method never picks 0.
            if (myWebsocketObj._partnerKeySeed != 0)
            {
                myWebsocketObj._partnerkeyexchangeenabled = true;
                myWebsocketObj.CryptClient = CryptSingleton.getNewParameteredInstance(myWebsocketObj._partnerKeySeed);
            }
                
        }

        public static void ServerReadHandshakeInfo(WebSocketBase myWebsocketObj, Stream stream, string optionalHeader = "")
        {
            var header = optionalHeader;
            if (string.IsNullOrWhiteSpace(header))
            {
                header = HttpHelper.ReadHttpHeader(stream);
            }

            //-- Websockets Commands
            //[Receive] -> [Send]
            
            //-- This Websockets SecKey
            var secKey = GetValue(header, "Sec-WebSocket-Key: (.*)");


            //-- SiMon Clustering
            myWebsocketObj.Network = GetValue(header, "Network: (.*)");

            bool.TryParse(GetValue(header, "IsHost: (.*)"), out myWebsocketObj.IsHost);
            if (myWebsocketObj.IsHost)
            {
                myWebsocketObj.mySimonClientTyp = enumSimonTyp.Host;
            }
            else
            {
                myWebsocketObj.mySimonClientTyp = enumSimonTyp.Viewer;
            }

            var subs = GetValue(header, "Subscriptions: (.*)");
            // With StringSplitOptions.None, a missing field still adds one empty string, and
            // "a,,b" adds a, an empty string and b.
            myWebsocketObj.Subscriptions.AddRange(subs.Split(new string[] { "," }, StringSplitOptions.None));

            bool.TryParse(GetValue(header, "SplitMessageViable: (.*)"), out myWebsocketObj._partnerSplitMessageViable);
            double.TryParse(GetValue(header, "SiMonProtocolVersion: (.*)"), out myWebsocketObj._partnerWebsocketVersion);
            bool.TryParse(GetValue(header, "SiMonPunchthroughEnabled: (.*)"), out myWebsocketObj._partnerpunchthroughenabled);


            //-- network filtering
            var crossnetworks = GetValue(header, "SiMonAllowedCrossNetworks: (.*)");

            const string crossnetworkWildcard = "*";
            const string crossnetworkNone = "^";
            // An empty value means any network (*), and ^ means none, so the list stays empty. Any
            // other value is split on |, so "A||B" gives A and B.
            if (string.IsNullOrEmpty(crossnetworks))
            {
                myWebsocketObj._partnerallowedsourcenetworks.Add(crossnetworkWildcard);
            }
            else if (!(crossnetworks == crossnetworkNone))
            {
                //-- Split networks
                myWebsocketObj._partnerallowedsourcenetworks.AddRange(crossnetworks.Split(new []{"|"}, StringSplitOptions.RemoveEmptyEntries));
            }


            //-- key exchange
            bool.TryParse(GetValue(header, "KeyExchangeViable: (.*)"), out myWebsocketObj._partnerkeyexchangeenabled);
            if (myWebsocketObj._partnerkeyexchangeenabled)
            {
                using (var rand = RandomNumberGenerator.Create())
                {
                    var seedBytes = new byte[4];
                    int seed;
                    do
                    {
                        rand.GetBytes(seedBytes);
                        // Clearing the sign bit keeps the seed between 0 and int.MaxValue. The
                        // loop then redraws 0, which the client reads as no key exchange, and also
                        // redraws int.MaxValue.
                        seed = BitConverter.ToInt32(seedBytes, 0) & int.MaxValue;
                    }
                    while (seed == 0 || seed == int.MaxValue);
                    myWebsocketObj._partnerKeySeed = seed;
                }
                myWebsocketObj.CryptClient = CryptSingleton.getNewParameteredInstance(myWebsocketObj._partnerKeySeed);
            }
                
        }


        private static string GetValue(string header, string regexPattern)
        {
            var regex = new Regex(regexPattern);
            // Dot does not match \n, so the group stops at the line break, and Trim drops the \r.
            // An absent field gives an empty string, because a failed match's group value is
            // empty. Only the first match is used.
            return regex.Match(header).Groups[1].Value.Trim();
        }
    }
}
