/*
 * Moves the registrant's messages between the web API and the local database. Fetching pulls the
 * personal messages and the announcements, replaces the stored inbox, and then broadcasts
 * InboxUpdatedMessage with the unread count. The read methods work from the stored rows, newest
 * first. Marking a thread read updates the server first, then the local rows, and broadcasts
 * again. Any exception raised inside the try blocks is rethrown as SolriTraFrameworkException with
 * a generic message and the original exception as its inner exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Albevo.Mobile.Domain.State;
using GalaSoft.MvvmLight.Messaging;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
    /// <summary>
    /// The registrant's messages and announcements: fetched into the local inbox, read back from
    /// it, threads, read marks and sending. Inbox changes are announced with InboxUpdatedMessage.
    /// </summary>
    public class MessagingMediator : SolriTraBaseMediator
    {
        /// <summary>
        /// The same text serves as the query's type value and as the MessageType that marks
        /// announcements locally.
        /// </summary>
        const string Announcement = "Announcement";

        public MessagingMediator(AggregateServices aggregateServices, IModelState<Configuration> configuration)
            : base(aggregateServices, configuration)
        {
        }

        /// <summary>
        /// Each read builds a new dictionary, so callers can add keys without changing later
        /// queries.
        /// </summary>
        Dictionary<string, string> RegistrantQuery
        {
            get { return new Dictionary<string, string> { { "registrantkey", Configuration.Current.RegistrantKey } }; }
        }

        /// <summary>
        /// Replaces the stored inbox with the registrant's messages and the announcements.
        /// </summary>
        public async Task FetchMessagesAndAnnouncementsFromAPI()
        {
            try
            {
                var messages = await ServiceProxy.ReturnList<Framework.Message, Message>(Constants.MessagesEndpoint, RegistrantQuery, BaseHeaders).ConfigureAwait(false);
                // Because byType is a fresh copy, adding "type" does not affect the first request.
                var byType = RegistrantQuery;
                byType.Add("type", Announcement);
                messages.AddRange(await ServiceProxy.ReturnList<Framework.Message, Message>(Constants.MessagesByTypeEndpoint, byType, BaseHeaders).ConfigureAwait(false));

                // The delete runs only after both downloads succeed, so a failed download leaves
                // the stored inbox as it was.
                await DbMediator.DeleteAllEntitiesAsync<Message>(true).ConfigureAwait(false);
                await DbMediator.SaveEntitiesWithChildrenAsync(messages).ConfigureAwait(false);

                Messenger.Default.Send(new InboxUpdatedMessage(true, await GetUnreadMessagesCount().ConfigureAwait(false)));
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }

        /// <summary>
        /// The stored messages with their authors, newest first.
        /// </summary>
        public async Task<List<Message>> GetMessageInbox()
        {
            try
            {
                var messages = await DbMediator.GetAllWithChildrenAsync<Message>().ConfigureAwait(false);
                // Sorting by Created newest first is what the announcement and display methods
                // below rely on.
                return messages.OrderByDescending(m => m.Created).ToList();
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }

        public async Task<Message> GetLatestAnnouncement()
        {
            // Returns the newest stored announcement, or null when there is none. Errors come
            // wrapped from GetMessageInbox.
            return (await GetMessageInbox()).FirstOrDefault(m => m.MessageType == Announcement);
        }

        public async Task<List<Message>> GetLatestMessagesForDisplay(int count)
        {
            // A count of 0 or less gives an empty list, and a count above the stored total gives
            // all messages.
            return (await GetMessageInbox()).Take(count).ToList();
        }

        public async Task<int> GetUnreadMessagesCount()
        {
            try
            {
                // Counts only local rows, so the number reflects the last fetch and any reads
                // marked since then.
                return (await DbMediator.QueryEntitiesAsync<Message>(m => !m.IsRead).ConfigureAwait(false)).Count;
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }

        /// <summary>
        /// Downloads a thread with its replies and authors; it replaces the stored thread.
        /// </summary>
        public async Task<Thread> GetThread(Guid threadId)
        {
            try
            {
                var query = RegistrantQuery;
                // Adds the thread id to its own copy of the registrant query.
                query.Add("threadid", threadId.ToString());
                return await ServiceProxy.Get<Framework.Thread, Thread>(Constants.ThreadEndpoint, query, BaseHeaders).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }

        /// <summary>
        /// Marks the thread's messages read on the server, then in the stored inbox.
        /// </summary>
        public async Task MarkMessagesAsRead(Guid threadId)
        {
            try
            {
                var result = await ServiceProxy.PostJsonAsync<PostRequestResponse>(Constants.MarkReadEndpoint, threadId.ToString(), RegistrantQuery, BaseHeaders).ConfigureAwait(false);
                // When the server reports failure, nothing changes locally, nothing is broadcast
                // and no exception is raised.
                if (result.Success)
                {
                    // Every stored message in the thread is marked read, not only the unread ones.
                    var read = await DbMediator.QueryEntitiesAsync<Message>(m => m.ThreadId == threadId).ConfigureAwait(false);
                    read.ForEach(m => m.IsRead = true);
                    await DbMediator.SaveEntitiesAsync(read).ConfigureAwait(false);
                    Messenger.Default.Send(new InboxUpdatedMessage(true, await GetUnreadMessagesCount().ConfigureAwait(false)));
                }
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }

        /// <summary>
        /// Sends a message to a registrant; parentMessageId names the message answered, null for a new one.
        /// </summary>
        public async Task<bool> SendMessage(string toRegistrantKey, string subject, string body, string parentMessageId)
        {
            try
            {
                // The anonymous object is posted as the body, and the registrant key goes in the
                // query as the sender.
                var result = await ServiceProxy.PostJsonAsync<PostRequestResponse>(Constants.SendMessageEndpoint,
                    new { ToRegistrantKey = toRegistrantKey, Subject = subject, Body = body, ParentMessageId = parentMessageId },
                    RegistrantQuery, BaseHeaders).ConfigureAwait(false);
                // The server's Success flag is returned. A failure that the server reports does
                // not throw.
                return result.Success;
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }
    }
}
