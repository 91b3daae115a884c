/*
 * Describes a document attached to an object, with its URL, type and size.
 */
using System;

namespace SolriTra.Mobile.Framework
{
    public class Document
    {   
        public Document(){}
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid ObjectId { get; set; }
        public string Url { get; set; }
        public string DocumentType { get; set; }
        /// <summary>
        /// Content length is held as an int.
        /// </summary>
        public int ContentLength { get; set; }
    }
}
