// Stand-in for the network under UnityEngine.Networking: it carries a WWW post to the game's server stand-in,
// the only host there is; any other host cannot be resolved.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Networking
{
    static class ServerLink
    {
        internal static string Post(string url, Dictionary<string, string> fields, out string error)
        {
            Uri uri = new Uri(url);
            if (uri.Host != GameServer.host)
            {
                error = "Could not resolve host: " + uri.Host;
                return "";
            }
            string answer = GameServer.Answer(Path.GetFileNameWithoutExtension(uri.AbsolutePath), fields);
            error = answer == null ? "404 Not Found" : null;
            return answer ?? "";
        }
    }
}
