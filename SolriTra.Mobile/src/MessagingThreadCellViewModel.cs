/*
 * Prepares one message bubble in a thread. Init sets the text, alignment and colours from whether
 * the message is a reply from another user, and also builds the time-and-date label.
 */
using System;
using SolriTra.Mobile.Framework;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public class MessagingThreadCellViewModel : BaseDynamicListViewCellViewModel
	{
		#region Constructors

		public MessagingThreadCellViewModel(ViewModelCommonServices services)
			: base(services)
		{
		}

		#endregion

		#region Properties

		public DateTime PostDate { get; set;}
		public String PostDateAndTime { get; set; }
		public String MessageType { get; set;}
		public String Text { get; set;}
		public LayoutOptions HorizontalOptions { get; set; }
		public Color BackgroundColor{ get; set; }
		public Color TextColor{ get; set; }
		public Color DateColor{ get; set; }

		#endregion
		#region Methods

		public void Init(string messageType, String text, DateTime postDate,bool reply)
		{
			PostDate = postDate;
			// HTML tags are removed from the body before display.
			Text = StringHelper.StripHTMLTags(text);
			MessageType = messageType;
			// Replies from others line up at the end of the row; the user's own messages and
			// announcements line up at the start.
			HorizontalOptions = (reply) ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand;
			
			// Change the colors based on if the message if a reply
			BackgroundColor = (reply) ?Color.White : Colors.PrimaryApplicationColor;
			TextColor = ( reply) ? Color.Black : Color.White;
			// The date uses the text colour at 70 percent opacity.
			DateColor = (reply) ? Color.Black.MultiplyAlpha (.7) : Color.White.MultiplyAlpha (.7);
			// Shows the short time, a bar, then the short date, both in the current culture.
			PostDateAndTime = string.Format("{0} | {1}", postDate.ToString("t"), postDate.ToString("d"));

		}

		#endregion
	}
}
