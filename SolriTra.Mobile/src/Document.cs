/*
 * Plain data entity holding a document's URL, name, content length, type text and a linked object
 * Guid, with no logic of its own.
 */
namespace SolriTra.Mobile
{
	using System;
	using Albevo.Mobile.Domain;

	public class Document : BaseEntity
	{
		public Document()
		{
		}

		public string Url
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Typed int, so values above int.MaxValue cannot be stored.
		/// </summary>
		public int ContentLength
		{
			get;
			set;
		}

		public Guid ObjectId
		{
			get;
			set;
		}

		public string DocumentType
		{
			get;
			set;
		}
	}
}
