/*
 * Classes mirroring a nested webhook JSON payload: the root holds entries, each entry holds
 * changes, and each change holds a value with metadata, contacts and messages. Members keep the
 * payload's lowercase names so Json.NET binds them by name without attributes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace FenleRex.WelneLix.Models.WebHooks
{
    public class WhatsAppWebHookDataModel
    {
        /// <summary>
        /// object is a C# keyword, so the property is named object_name and mapped back to the
        /// "object" key.
        /// </summary>
        [JsonProperty("object")]
        public string object_name { get; set; }

        /// <summary>
        /// Any list missing from the payload stays null, so code walking entry, changes, contacts
        /// or messages needs null checks at each level.
        /// </summary>
        public List<Entry> entry { get; set; }
    }

    public class Change
    {
        public Value value { get; set; }

        public string field { get; set; }
    }

    public class Contact
    {
        public Profile profile { get; set; }

        public string wa_id { get; set; }
    }

    public class Entry
    {
        public string id { get; set; }

        public List<Change> changes { get; set; }
    }

    public class Message
    {
        public string from { get; set; }

        public string id { get; set; }

        public string timestamp { get; set; }

        /// <summary>
        /// Stays null whenever the incoming message carries no text object.
        /// </summary>
        public Text text { get; set; }

        public string type { get; set; }
    }

    public class Metadata
    {
        public string display_phone_number { get; set; }

        public string phone_number_id { get; set; }
    }

    public class Profile
    {
        public string name { get; set; }
    }

    public class Text
    {
        public string body { get; set; }
    }

    public class Value
    {
        public string messaging_product { get; set; }

        public Metadata metadata { get; set; }

        public List<Contact> contacts { get; set; }

        public List<Message> messages { get; set; }
    }
}
