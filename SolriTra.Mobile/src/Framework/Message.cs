/*
 * Describes one message: its identifiers, author registrant, creation time, subject, body, level,
 * read flag and type. Each value is a plain settable property with no checks.
 */
using System;

namespace SolriTra.Mobile.Framework
{
    public class Message
    {
        public Message()
        {
            
        }
        public Guid Id { get; set; }
        public Guid ThreadId { get; set; }
        public Registrant Author { get; set; }
        public DateTime Created { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int Level { get; set; }
        public bool IsRead { get; set; }
        public string MessageType { get; set; }

    }
}
