/*
 * Message entities stored in SQLite through SQLite.Net and SQLiteNetExtensions. A Message indexes
 * its thread and parent message ids for lookups and owns a one-to-one MessageAuthor. Because of
 * the cascade, operations on a message with its children also reach that author.
 */
using Albevo.Mobile.Domain;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;
using System;

namespace SolriTra.Mobile
{
    public class Message : BaseEntity
    {
        public Message()
        {
        }

        [Indexed]
        public Guid ThreadId { get; set; }

        [Indexed]
        public Guid ParentMessageId { get; set; }

        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public MessageAuthor Author { get; set; }

        public DateTime Created { get; set; }        

        public string Subject { get; set; }

        public string Body { get; set; }

        public int Level { get; set; }

        public bool IsRead { get; set; }

        public string MessageType { get; set; }
    }

    public class MessageAuthor : Registrant, IChildEntity<Message>
    {
        public MessageAuthor()
        {
        }

        /// <summary>
        /// Points the author row back at its message; the one-to-one Author link on Message is
        /// resolved through this key.
        /// </summary>
        [ForeignKey(typeof(Message))]
        public Guid ParentId { get; set; }

        [OneToOne]
        public Message Parent { get; set; }
    }
}
