/*
 * Document specialised as a child of a Topic: ParentId holds the topic's key and Parent the topic
 * itself, declared many-to-one with cascade on delete.
 */
namespace SolriTra.Mobile
{
	using Albevo.Mobile.Domain;
	using System;
	using SQLiteNetExtensions.Attributes;

	public class TopicDocument : Document, IChildEntity<Topic>
	{
		public TopicDocument()
		{
		}
		[ForeignKey(typeof(Topic))]
		public Guid ParentId
		{
			get;
			set;
		}

		[ManyToOne(null, true, null, OnDeleteAction.Cascade)]
		public Topic Parent
		{
			get;
			set;
		}
	}
}
