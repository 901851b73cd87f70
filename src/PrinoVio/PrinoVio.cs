/*
 * Holds the host name from which ValidateNetwork builds its request URLs and the delegate type for
 * a message arriving on a PortCommConnection. It also opens internal members to two named
 * assemblies.
 */
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using IntegratedMarketing.GenericMessage;
using fastJSON;
using PrinoVio.Enumeration;
using PrinoVio.Service;
using PrinoVio.Util;

[assembly: InternalsVisibleTo("PrinoVio.Tests")]
[assembly: InternalsVisibleTo("StandInServer")]

namespace PrinoVio
{
    internal static class PublicConst
    {
        public const string Domain = "validate.vendor.example";
    }
}

namespace PrinoVio.Util
{
    internal delegate void MessageReceivedEventHandler(PortCommConnection sender, MessageBase message);
}
