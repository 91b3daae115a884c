/*
 * Models a tappable contact row, such as an email, phone, web link, floor plan or address, and
 * turns its text into the URI to open. Init passes title and icon to the base cell and keeps the
 * extra link and the ContactCellType that CellUri switches on. CellUri is recomputed on each read,
 * so Init must run first.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using SolriTra.Mobile.Framework;
using Albevo.Mobile.Utility;
using System.Text.RegularExpressions;

namespace SolriTra.Mobile
{
    public class ContactCellViewModel : IconCellViewModel
    {
        public string FloorPlanLink { get; set; }

        private ContactCellType _cellType;

        public Uri CellUri
        {
            get
            {
				switch (_cellType)
				{
					case ContactCellType.Email:
                        // The prefix is added unless "mailto" already appears anywhere in the
                        // title.
                        return new Uri(Title.Contains("mailto") ? Title : "mailto:" + Title);
					case ContactCellType.Phone:
						string phone = Regex.Replace(Title, "[^0-9]", string.Empty);
                        return new Uri(string.Format("tel://{0}", phone));
                    //Floor plan must have http or open as the url, as android will open in browser
                    case ContactCellType.FloorUrl:
                        return string.IsNullOrWhiteSpace(FloorPlanLink) ? null : new Uri(FloorPlanLink.Contains("http") ? FloorPlanLink : "http://" + FloorPlanLink);
                    //Must have http or it will open in app...
					case ContactCellType.Url:
                        // This is a substring test, so any title containing "http" anywhere is
                        // used unchanged.
                        return new Uri(Title.Contains("http") ? Title : "http://" + Title);
					case ContactCellType.Address:
						//URL: http://maps.apple.com/?q=loc
						if (Device.OS == TargetPlatform.iOS)
        					return new Uri("http://maps.apple.com/?q=" + Title.Replace(" ", "+") + "+" + FloorPlanLink.Replace(" ", "+"));
						//ANDROID: geo:lat,long?q=query
						else if (Device.OS == TargetPlatform.Android)
							return new Uri("geo:0,0?q=" + Title + " " + FloorPlanLink);
						else
							throw new SolriTraFrameworkException("Could not open selected item");
					// Unmatched types raise SolriTraFrameworkException, the type whose message
					// BaseViewModel.HandleException shows as is.
					default:
						throw new SolriTraFrameworkException("Could not open selected item");
                }
            }
        }

        #region Constructors
        public ContactCellViewModel(ViewModelCommonServices services) : base(services)
        {
            IconBackgroundColor = Colors.DefaultLinkButton;
        }

        public void Init(string title, string link, string icon, ContactCellType cellType)
        {
            Init(title, null, icon);
            FloorPlanLink = link;
            _cellType = cellType;
        }

        #endregion
    }
}
