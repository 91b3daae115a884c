/*
 * Abstract base for the bindable state of one row in a schedule list: title, time, location,
 * colours, icon flags and image sources, plus the tap commands. Subclasses fill these properties
 * and can override either command. Some properties route writes through the base class's Set
 * helper and others are plain auto-properties that call nothing when assigned.
 */
using System;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public abstract class ScheduleItemViewModel : BaseViewModel
	{
	    /// <summary>
	    /// Backing fields for the properties below that write through Set; each is touched only by
	    /// its own property.
	    /// </summary>
	    private string subTitle;
	    private string location;
	    private bool hasLocation;
	    private Color timeColor;
	    private bool trackIcon;
	    private bool recomendedIcon;
	    private string manditoryIconSrc;
	    private string pollIconSrc;
	    private string recomendedIconSrc;
	    private Color trackColor;
	    private string buttonIconSource;
	    /// <summary>
	    /// Starts with the highlight colour rather than the type's default, so a row shows that
	    /// colour until IconColor is assigned.
	    /// </summary>
	    private Color iconColor = Colors.HighlightApplicationColor;
	    private bool isWorking;

	    protected ScheduleItemViewModel (ViewModelCommonServices services)
			: base (services)
		{

		}
        
	    /// <summary>
	    /// Plain auto-property: assigning it calls no Set, unlike SubTitle or Location.
	    /// </summary>
	    public string Title { get; set; }

	    public string SubTitle
	    {
	        get { return subTitle; }
	        set { Set(() => SubTitle, ref subTitle, value); }
	    }

	    public string Location
	    {
	        get { return location; }
	        set { Set(() => Location, ref location, value); }
	    }

	    public bool HasLocation
	    {
	        get { return hasLocation; }
	        set { Set(() => HasLocation, ref hasLocation, value); }
	    }

	    /// <summary>
	    /// Plain auto-property; subclasses assign it once while filling the row.
	    /// </summary>
	    public string Time { get; set; }

	    public Color TimeColor
	    {
	        get { return timeColor; }
	        set { Set(() => TimeColor, ref timeColor, value); }
	    }

	    /// <summary>
	    /// These three flags and their matching Src strings below are plain auto-properties with no
	    /// Set call, while TrackIcon, RecomendedIcon and their sources use Set.
	    /// </summary>
	    public bool ManditoryIcon { get; set; }

	    public bool PollIcon { get; set;  }

	    public bool EvaluationIcon { get; set; }

	    public bool TrackIcon
	    {
	        get { return trackIcon; }
	        set { Set(() => TrackIcon, ref trackIcon, value); }
	    }

	    public bool RecomendedIcon
	    {
	        get { return recomendedIcon; }
	        set { Set(() => RecomendedIcon, ref recomendedIcon, value); }
	    }

	    public string ManditoryIconSrc
	    {
	        get { return manditoryIconSrc; }
	        set { Set(() => ManditoryIconSrc, ref manditoryIconSrc, value); }
	    }

	    public string PollIconSrc
	    {
	        get { return pollIconSrc; }
	        set { Set(() => PollIconSrc, ref pollIconSrc, value); }
	    }

	    public string EvaluationIconSrc { get; set; }

	    public string TrackIconSrc { get; set;  }

	    public string RecomendedIconSrc
	    {
	        get { return recomendedIconSrc; }
	        set { Set(() => RecomendedIconSrc, ref recomendedIconSrc, value); }
	    }

	    public Color TrackColor
	    {
	        get { return trackColor; }
	        set { Set(() => TrackColor, ref trackColor, value); }
	    }

	    /// <summary>
	    /// Plain auto-properties; a subclass may assign them in its constructor.
	    /// </summary>
	    public bool IsFull { get; set; }

	    public bool HasIcon { get; set; }

	    public DateTime DateOfSession { get; set; }

		public string ButtonIconSource {
			get { return buttonIconSource; }
			set { Set (() => ButtonIconSource, ref buttonIconSource, value); }
		}

		public bool IsWorking {
			get { return isWorking; }
			set { Set (() => IsWorking, ref isWorking, value); }
		}

	    public Color IconColor
	    {
	        get { return iconColor; }
	        set { Set(() => IconColor,ref iconColor, value); }
	    }

		/// <summary>
		/// Virtual auto-property with no Set call, so a subclass can override it to build the
		/// command on first read and to route assignment through Set.
		/// </summary>
		public virtual AsyncRelayCommand ButtonTapCommand {
			get;
			set;
		}
        
        /// <summary>
        /// Virtual so a subclass can supply its own command; the base holds whatever is assigned
        /// and is null until then.
        /// </summary>
        public virtual RelayCommand NativeButtonTapCommand
        {
            get;
            set;
        }

	}
}
