/*
 * Turns one Message into the text, icon and flags of a message-list row. Until Init runs, every
 * property keeps its default value. Init reads only the passed message and the shared logo URL.
 */
using System;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public class MessagesListCellViewModel : BaseDynamicListViewCellViewModel
	{
		#region Constructors

		public MessagesListCellViewModel(ViewModelCommonServices services)
			: base(services)
		{
		}

		#endregion

		#region Properties

		public Message Message { get; set;}

		public String Title { get; set;}

		public String Subtitle { get; set; }

		public String Icon { get; set; }

		public bool SubtitleEnabled { get; set; }

		public Color IconBackgroundColor { get; set; }

		public bool CircleImage { get; set; }

		public String PostTime{ get; set;}

		#endregion

		#region Methods

		/// <summary>
		/// Fills a message list row. Any type other than "Announcement" requires an author.
		/// </summary>
		public void Init( Message message)
		{
			Message = message;
			// Announcements show the literal type name as the title. Every other type shows the
			// author's name.
			Title = ( message.MessageType == "Announcement") ? message.MessageType : message.Author.Name;
			Subtitle = message.Subject;
			// Announcements use the app logo. Other messages use the author's photo, or the
			// "silhouette" image when the photo is empty or only whitespace.
			Icon = (message.MessageType == "Announcement")?
				ContentStrings.MainLogoURL : ( string.IsNullOrWhiteSpace( Message.Author.Photo ) ? "silhouette" :Message.Author.Photo);
			// A message created today shows only its short time ("t"); any other day shows only
			// its short date ("d"). Both use the current culture.
			if (message.Created.Date == DateTime.Today)
			{
				PostTime = message.Created.ToString("t");
			} 
			else
			{
				PostTime = message.Created.ToString("d");
			}
			// Hides the subtitle line when the subject is null or blank.
			SubtitleEnabled = !string.IsNullOrWhiteSpace(Subtitle);
			IconBackgroundColor = new Color();
			// Only the exact type "Message" sets CircleImage; announcements and any other type do
			// not.
			CircleImage = (message.MessageType == "Message");

		}

		#endregion
	}
}
