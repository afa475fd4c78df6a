using System.Collections.Generic;

namespace WebSockets.Common
{
    /// <summary>
    /// What a connection knows of its partner, filled from the handshake header by WebsocketHandshakeHelper
    /// </summary>
    public class WebSocketBase
    {
        public string WebSocketServiceID { get; set; }
        public string Network { get; set; }
        public bool IsHost;
        public enumSimonTyp mySimonClientTyp { get; set; }
        public List<string> Subscriptions { get; } = new List<string>();

        public List<string> _partnerallowedsourcenetworks = new List<string>();
        public bool _partnerSplitMessageViable;
        public double _partnerWebsocketVersion;
        public bool _partnerpunchthroughenabled;
        public int _partnerKeySeed;
        public bool _partnerkeyexchangeenabled;

        public CryptSingleton CryptClient { get; set; }
    }
}
