// Stand-in for Unity's WWW and WWWForm: a form posted at once through UnityEngine.Networking.
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }
    }

    public class WWW
    {
        public WWW(string url, WWWForm form)
        {
            string failure;
            // Finishes inside the constructor; Unity's WWW downloads over later frames.
            text = ServerLink.Post(url, form.fields, out failure);
            error = failure;
        }

        public string text { get; }
        public string error { get; }
    }
}
