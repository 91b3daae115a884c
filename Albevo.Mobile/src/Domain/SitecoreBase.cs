/*
 * Entity base adding a name, an overridable parent Guid and a sort position.
 */
using System;

using SQLite.Net.Attributes;

namespace Albevo.Mobile.Domain
{
	public class SitecoreBase : BaseEntity
	{
		public SitecoreBase () { }

		public string Name { get; set; }

		public virtual Guid ParentId { get; set; }

		public int SortOrder { get; set; }
	}
}
