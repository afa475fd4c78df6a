/*
 * Tests clsPunchThroughHelper after it has been filled through all four steps. The helper must be
 * built in order: the constructor takes the network and the client's endpoints, SetStep2 adds the
 * client id, SetStep3 adds the host id and endpoints, and SetStep4 takes nothing. One test checks
 * the ids and endpoints in GetFormatedInfo. The other checks that a Serialize and Deserialize
 * round trip keeps every field.
 */
using System.Net;
using WebSockets.Common.Punchthrough;
using Xunit;

namespace WebSockets.Common.Tests
{
    public class PunchThroughHelperTests
    {
        /// <summary>
        /// The first endpoint passed to the constructor and to SetStep3 becomes the internal
        /// address, the second the external one, as the round-trip asserts show.
        /// </summary>
        private static clsPunchThroughHelper AllFourSteps()
        {
            var helper = new clsPunchThroughHelper("lab",
                new IPEndPoint(IPAddress.Parse("192.0.2.2"), 5001), new IPEndPoint(IPAddress.Parse("198.51.100.7"), 6001));
            helper.SetStep2("client-1");
            helper.SetStep3("host-1",
                new IPEndPoint(IPAddress.Parse("192.0.2.3"), 5002), new IPEndPoint(IPAddress.Parse("203.0.113.9"), 6002));
            helper.SetStep4();
            return helper;
        }

        [Fact]
        public void Steps_ShowIdsAndEndpointsInFormatedInfo()
        {
            var info = AllFourSteps().GetFormatedInfo();

            // Internal endpoints appear as "locl:[ip:port]" after the id, and external ones as
            // "remt:[ip:port]".
            Assert.Contains("Client: client-1 locl:[192.0.2.2:5001]", info);
            Assert.Contains("remt:[198.51.100.7:6001]", info);
            Assert.Contains("Host: host-1 locl:[192.0.2.3:5002]", info);
            Assert.Contains("remt:[203.0.113.9:6002]", info);
        }

        [Fact]
        public void SerializeThenDeserialize_GivesBackEveryField()
        {
            var helper = AllFourSteps();

            var copy = clsPunchThroughHelper.Deserialize<clsPunchThroughHelper>(clsPunchThroughHelper.Serialize(helper));

            Assert.Equal(helper.Network, copy.Network);
            // The GUID is never set by the test, so whatever value the helper created must survive
            // the round trip.
            Assert.Equal(helper.punchthroughGUID, copy.punchthroughGUID);
            Assert.Equal("client-1", copy.ClientID);
            Assert.Equal("host-1", copy.HostID);
            Assert.Equal("192.0.2.2", copy.ClientInternalIP);
            Assert.Equal(5001, copy.ClientInternalPort);
            Assert.Equal("198.51.100.7", copy.ClientExternalIP);
            Assert.Equal(6001, copy.ClientExternalPort);
            Assert.Equal("192.0.2.3", copy.HostInternalIP);
            Assert.Equal(5002, copy.HostInternalPort);
            Assert.Equal("203.0.113.9", copy.HostExternalIP);
            Assert.Equal(6002, copy.HostExternalPort);
            // After SetStep4 the step count is 4 and the direction is routerToClients, and both
            // must be restored.
            Assert.Equal(4, copy.CurrentStep);
            Assert.Equal(enumPunchthroughInformationDirection.routerToClients, copy.CurrentInformationDirection);
        }
    }
}
