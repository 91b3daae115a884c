/*
 * SQLite entity model for a discussion thread. A Thread owns two one-to-one ThreadAuthor children,
 * its author and its last author, and a one-to-many list of ThreadMessage replies, all with
 * cascading operations. Each child stores the thread's key in a ParentId foreign key, so
 * SQLiteNetExtensions can match children to their Thread.
 */
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace SolriTra.Mobile
{
    public class Thread : BaseEntity
    {
        public Thread()
        {
        }

        public string Subject { get; set; }

        public string ObjectID { get; set; }

        public string ObjectType { get; set; }

        public string Body { get; set; }

        public int NumPosts { get; set; }

        public string LastMessageId { get; set; }

        public bool IsArchived { get; set; }

        /// <summary>
        /// Nullable, so null means no last post date is recorded.
        /// </summary>
        public DateTime? LastPostDate { get; set; }


        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public ThreadAuthor LastAuthor { get; set; }

        public DateTime Created { get; set; }

        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public ThreadAuthor Author { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<ThreadMessage> Replies { get; set; }
    }

    public class ThreadMessage : Message, IChildEntity<Thread>
    {
        public ThreadMessage()
        {
        }

        [ForeignKey(typeof(Thread))]
        public Guid ParentId { get; set; }
        
        /// <summary>
        /// Cascades from the reply side too, so operations on a reply that include its children
        /// also reach the parent Thread.
        /// </summary>
        [ManyToOne(CascadeOperations = CascadeOperation.All)]
        public Thread Parent { get; set; }
    }

    public class ThreadAuthor : Registrant, IChildEntity<Thread>
    {
        public ThreadAuthor()
        {
        }

        [ForeignKey(typeof(Thread)),]
        public Guid ParentId { get; set; }

        [OneToOne]
        public Thread Parent { get; set; }
    }
}
