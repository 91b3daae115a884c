namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Schedule change message.
	/// </summary>
	public class ScheduleChangeMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.Framework.ScheduleChangeMessage"/> class.
		/// </summary>
		public ScheduleChangeMessage ()
		{
		}
		/// <summary>
		/// Gets or sets the type of the schedule change.
		/// </summary>
		/// <value>The type of the schedule change.</value>
		public ScheduleChangeType ScheduleChangeType {
			// Add is 0, so a new message that never sets this property defaults to Add.
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the topic.
		/// </summary>
		/// <value>The topic.</value>
		public SolriTra.Mobile.Topic Topic {
			get;
			set;
		}
	}
}
