/*
 * Holds the endpoint details gathered while a client and a host are connected through a router,
 * and moves that record through four numbered steps. The constructor stores the client's internal
 * and external addresses and sets step 1. SetStep2 adds the client ID, SetStep3 adds the host's ID
 * and addresses, and SetStep4 only advances the step. Each step also records which way the record
 * is travelling. The static Serialize and Deserialize turn any type, this one included, into XML
 * text and back, and GetFormatedInfo renders the record for reading.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Serialization;

namespace WebSockets.Common.Punchthrough
{
    /// <summary>
    /// Public setters and the parameterless constructor are what XmlSerializer needs to rebuild
    /// this object in Deserialize.
    /// </summary>
    [Serializable]
    public class clsPunchThroughHelper
    {
        public string GetFormatedInfo()
        {
            // Builds five lines: the ID with its step, then a local and a remote line for the
            // client and for the host. Unset ports print as 0 and unset strings print as nothing.
            return string.Format("Punchtrough:{0}{1} || {2}{3}",
                                   punchthroughGUID, Environment.NewLine, CurrentStep, Environment.NewLine) +
                     string.Format("Client: {0} locl:[{1}:{2}]{3}",
                                   ClientID, ClientInternalIP, ClientInternalPort, Environment.NewLine) +
                     string.Format("                   remt:[{0}:{1}]{2}",
                                   ClientExternalIP, ClientExternalPort, Environment.NewLine) +
                     string.Format("Host: {0} locl:[{1}:{2}]{3}",
                                   HostID, HostInternalIP, HostInternalPort, Environment.NewLine) +
                     string.Format("                 remt:[{0}:{1}]{2}",
                                   HostExternalIP, HostExternalPort, Environment.NewLine);
        }

        public string Network { get; set; }
        public string punchthroughGUID { get; set; }
        public string ClientID { get; set; }

        public string HostID { get; set; }
        public string HostExternalIP { get; set; }
        public int HostExternalPort { get; set; }
        public string HostInternalIP { get; set; }
        public int HostInternalPort { get; set; }

        public string ClientExternalIP { get; set; }
        public int ClientExternalPort { get; set; }
        public string ClientInternalIP { get; set; }
        public int ClientInternalPort { get; set; }

        public int CurrentStep { get; set; }
        public enumPunchthroughInformationDirection CurrentInformationDirection { get; set; }


        /// <summary>
        /// Used by XmlSerializer. It leaves every value at its default, so CurrentStep is 0 and the
        /// direction is unknown.
        /// </summary>
        public clsPunchThroughHelper()
        {
            
        }
        public clsPunchThroughHelper(string _network, IPEndPoint _internalClientEndpoint, IPEndPoint _externalClientEndpoint)
        {
            // Joins two 36-character GUID strings, giving a 72-character ID.
            punchthroughGUID = Guid.NewGuid().ToString() + Guid.NewGuid().ToString();
            CurrentStep = 1;
            CurrentInformationDirection = enumPunchthroughInformationDirection.clientToRouter;
            Network = _network;

            ClientInternalIP = _internalClientEndpoint.Address.MapToIPv4().ToString();
            ClientInternalPort = _internalClientEndpoint.Port;
            ClientExternalIP = _externalClientEndpoint.Address.MapToIPv4().ToString();
            ClientExternalPort = _externalClientEndpoint.Port;
        }
        public void SetStep2(string _clientID)
        {
            CurrentStep = 2;
            CurrentInformationDirection = enumPunchthroughInformationDirection.routerToHost;

            ClientID = _clientID;
        }
        /// <summary>
        /// Step 3 records the host's side, converting its addresses the same way the constructor
        /// converts the client's.
        /// </summary>
        public void SetStep3(string _hostID, IPEndPoint _internalHostEndpoint, IPEndPoint _externalHostEndpoint)
        {
            CurrentStep = 3;
            CurrentInformationDirection = enumPunchthroughInformationDirection.hostToRouter;

            HostID = _hostID;

            HostInternalIP = _internalHostEndpoint.Address.MapToIPv4().ToString();
            HostInternalPort = _internalHostEndpoint.Port;
            HostExternalIP = _externalHostEndpoint.Address.MapToIPv4().ToString();
            HostExternalPort = _externalHostEndpoint.Port;
        }
        public void SetStep4()
        {
            CurrentStep = 4;
            CurrentInformationDirection = enumPunchthroughInformationDirection.routerToClients;
        }




        /// <summary>
        /// Any exception, for example from a type XmlSerializer cannot handle, yields null instead
        /// of propagating, so callers must check the result.
        /// </summary>
        public static string Serialize<T>(T input)
        {
            try
            {
                var serializer = new XmlSerializer(typeof (T));

                var stringWriter = new StringWriter();
                using (var writer = XmlWriter.Create(stringWriter))
                {
                    serializer.Serialize(writer, input);
                    return stringWriter.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike Serialize, this does not catch failures. Malformed XML or text for another type
        /// throws, and the reader settings reject a DTD in the input.
        /// </summary>
        public static T Deserialize<T>(string input) where T : class
        {
            var serializer = new XmlSerializer(typeof (T));

            using (var reader = new StringReader(input))
            using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
            {
                return (T) serializer.Deserialize(xmlReader);
            }
        }
    }

    /// <summary>
    /// The step methods use clientToRouter, routerToHost, hostToRouter and routerToClients, in that
    /// order.
    /// </summary>
    public enum enumPunchthroughInformationDirection
    {
        unknown = 0,
        clientToRouter,
        routerToClient,

        hostToRouter,
        routerToHost,

        routerToClients
    }
}
