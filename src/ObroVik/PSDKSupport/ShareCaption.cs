/*
 * Serializable set of share texts: headline, subject, body and URL. The parameterless constructor,
 * which serializers need, sets each field to a literal string equal to its field name.
 */
using System;
using System.Xml.Serialization;

namespace ObroVik.PSDKSupport
{
    [Serializable]
    public class ShareCaption
    {
        public string Headline;
        public string Subject;
        public string Body;
        public string URL;

        public ShareCaption() : this("Headline","Subject","Body","URL")
        {
            
        }
        public ShareCaption(string headline, string subject, string body, string url)
        {
            Headline = headline;
            Subject = subject;
            Body = body;
            URL = url;
        }
    }
}
