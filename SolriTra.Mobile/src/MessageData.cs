/*
 * Pairs a Message with the SendToRegistrant recorded as its author; the constructor sets both.
 */
namespace SolriTra.Mobile
{
    public class MessageData
    {
        public MessageData(Message message, SendToRegistrant author)
        {
            this.Message = message;
            this.Author = author;
        }

        public Message Message { get; set; }

        public SendToRegistrant Author { get; set; }
    }
}
