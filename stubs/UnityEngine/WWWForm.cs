// Stand-in for the Unity engine: form data for a WWW post, url-encoded.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        /// <summary>
        /// Sends the bytes as a base64 text field and drops fileName and mimeType; Unity's WWWForm
        /// sends binary data as a multipart file part.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents)
        {
            AddField(fieldName, Convert.ToBase64String(contents));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            AddBinaryData(fieldName, contents);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            AddBinaryData(fieldName, contents);
        }

        public byte[] data
        {
            get
            {
                StringBuilder body = new StringBuilder();
                foreach (KeyValuePair<string, string> entry in fields)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    body.Append(Uri.EscapeDataString(entry.Key)).Append('=').Append(Uri.EscapeDataString(entry.Value ?? ""));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }
    }
}
