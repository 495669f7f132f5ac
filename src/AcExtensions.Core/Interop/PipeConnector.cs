/*
 * Exchanges one request and one reply with a server on a local named pipe, using PipeCommandString
 * to read and write each string.
 */
using System.IO.Pipes;
using System.Security.Principal;

namespace Interop
{
    internal static class PipeConnector
    {
        private const int TIMEOUT = 10000;

        public static string SendAndReceive(string _pipe, string _sendstring, string _identifier)
        {
            string output = "";

            NamedPipeClientStream pc = new NamedPipeClientStream(".", _pipe, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
            pc.Connect(TIMEOUT);

            PipeCommandString pcs = new PipeCommandString(pc);
            string _id = pcs.ReadString();
            // The server speaks first with its identifier. If that does not match, nothing is sent
            // and the empty string set above is returned.
            if (_id == _identifier)
            {
                pcs.WriteString(_sendstring);
                output = pcs.ReadString();
            }
            return output;
        }
    }
}
