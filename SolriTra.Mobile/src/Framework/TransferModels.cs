/*
 * Plain data shapes for the web API's replies and request bodies. ServiceProxy maps them into the
 * app's stored entities, as in ReturnList<Framework.Message, Message>. Several of these types
 * share names with entities in SolriTra.Mobile, such as Company and Attendee. Inside this
 * namespace those names refer to the shapes here. They hold no behaviour.
 */
using System;
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    /// <summary>
    /// Reply of the POST endpoints and some GETs; Id carries a created value such as the .ics URL.
    /// </summary>
    public class PostRequestResponse
    {
        /// <summary>
        /// MessagingMediator checks this flag alone to decide whether a post worked. Message and Id
        /// are not read there.
        /// </summary>
        public bool Success { get; set; }
        public string Message { get; set; }
        public string Id { get; set; }
    }

    /// <summary>
    /// One page of a paged listing; mediators read Results by name.
    /// </summary>
    public class PagedResult<T>
    {
        /// <summary>
        /// These three values describe where this page sits in the whole listing, and Results holds
        /// only this page's items.
        /// </summary>
        public int Total { get; set; }
        public int Pagesize { get; set; }
        public int Page { get; set; }
        public List<T> Results { get; set; }
    }

    /// <summary>
    /// Unlike the stored Company, categories come as plain ids and info as ItemInfo values rather
    /// than child rows.
    /// </summary>
    public class Company
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Logo { get; set; }
        public string Booth { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string State { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Url { get; set; }
        public List<Guid> CategoryIds { get; set; }
        public List<ItemInfo> Info { get; set; }
    }

    /// <summary>
    /// Key is a Guid here. The stored Attendee adds PhotoLocalPath and Image, which this shape does
    /// not carry.
    /// </summary>
    public class Attendee
    {
        public Guid Key { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string CompanyName { get; set; }
        public string JobTitle { get; set; }
        public string Bio { get; set; }
        public string Photo { get; set; }
        public string ImageURL { get; set; }
        public List<Guid> CategoryIds { get; set; }
    }

    public class Registrant
    {
        /// <summary>
        /// A registrant's key is text here, while Attendee.Key is a Guid.
        /// </summary>
        public string Key { get; set; }
        public string Name { get; set; }
        public string Photo { get; set; }
        public bool DirectoryOptIn { get; set; }
    }

    public class ProgramDay
    {
        public DateTime Date { get; set; }
        public int DateIndex { get; set; }
    }

    public class Category
    {
        public Guid Id { get; set; }
        /// <summary>
        /// ParentId is nullable, so a category may have no parent.
        /// </summary>
        public Guid? ParentId { get; set; }
        public string Name { get; set; }
        public string ShortDesc { get; set; }
        public string Description { get; set; }
        public bool Publish { get; set; }
    }

    public class Timeslot
    {
        /// <summary>
        /// Timeslot ids are strings, while Company and Category use Guid ids.
        /// </summary>
        public string Id { get; set; }
        public DateTime Start { get; set; }
        public DateTime Finish { get; set; }
        public string FormattedTimeslot { get; set; }
        public bool Publish { get; set; }
    }

    public class Agenda
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime Start { get; set; }
        public DateTime Finish { get; set; }
        public string Room { get; set; }
        public string FormattedTimeslot { get; set; }
    }

    public class Speaker
    {
        public string Id { get; set; }
        /// <summary>
        /// RegistrantKey is separate from Id and ties the speaker to a registrant.
        /// </summary>
        public string RegistrantKey { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string JobTitle { get; set; }
        public string CompanyName { get; set; }
        public string Photo { get; set; }
        public string Bio { get; set; }
        public List<ItemInfo> Info { get; set; }
        public List<Guid> CategoryIds { get; set; }
        public List<Guid> TopicIds { get; set; }
    }

    public class Evaluation
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// This is a raw int, while UserProgramItem.ObjectType uses the EvaluationType enum.
        /// </summary>
        public int EvaluationType { get; set; }
        public List<Guid> CategoryIds { get; set; }
        public List<EvaluationQuestion> Questions { get; set; }
        public string SessionTypeName { get; set; }
    }

    public class EvaluationAnswer
    {
        public Guid Id { get; set; }
        public int Num { get; set; }
        public string Text { get; set; }
        public string Label { get; set; }
    }

    public class Configuration
    {
        public string RegistrantKey { get; set; }
        public string Code { get; set; }
        public string ApiKey { get; set; }
        public string Email { get; set; }
        public string First { get; set; }
        public string Last { get; set; }
        public ModuleContainer Modules { get; set; }
    }

    public class Thread
    {
        public Guid Id { get; set; }
        public string Subject { get; set; }
        public string ObjectID { get; set; }
        public string ObjectType { get; set; }
        public string Body { get; set; }
        public int NumPosts { get; set; }
        public string LastMessageId { get; set; }
        public bool IsArchived { get; set; }
        /// <summary>
        /// LastPostDate is nullable, while Created always has a value.
        /// </summary>
        public DateTime? LastPostDate { get; set; }
        public Registrant LastAuthor { get; set; }
        public DateTime Created { get; set; }
        public Registrant Author { get; set; }
        public List<Message> Replies { get; set; }
    }

    /// <summary>
    /// Reply of the user-program endpoints: one row per survey (Id) and evaluated object.
    /// </summary>
    public class UserProgram
    {
        public List<UserProgramItem> Data { get; set; }
    }

    public class UserProgramItem
    {
        public Guid Id { get; set; }
        public Guid ObjectId { get; set; }
        public string ObjectTitle { get; set; }
        /// <summary>
        /// This is the enum directly, not an int like Evaluation.EvaluationType.
        /// </summary>
        public EvaluationType ObjectType { get; set; }
        public UserProgramObject ObjectData { get; set; }
    }

    public class UserProgramObject
    {
        public UserProgramTopic Topic { get; set; }
    }

    public class UserProgramTopic
    {
        /// <summary>
        /// Mobile.Speaker is named in full, because a plain "Speaker" here would resolve to
        /// Framework.Speaker.
        /// </summary>
        public List<Mobile.Speaker> Speakers { get; set; }
    }
}
