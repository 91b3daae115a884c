/*
 * Presents one attendee as a list cell with a round photo and a detail-disclosure action that
 * opens message composition addressed to that attendee. Init stores the attendee and passes name,
 * company and photo path to the base cell setup. The disclosure command reads the stored Attendee
 * only when it runs, so Init must come first.
 */
using Albevo.Mobile.Domain;
using Albevo.Mobile.Utility;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class AttendeeCellViewModel : DetailDisclosureCellViewModel
    {
        #region Properties

        public Attendee Attendee { get; set; }

        #endregion

        #region Commands

        private RelayCommand composeMessageCommand;

        public override RelayCommand DetailDisclosureTappedCommand
        {
            get
            {
                return composeMessageCommand ?? (composeMessageCommand = new RelayCommand(() =>
                {
                    // The recipient label falls back to UserName when Name is null, empty or
                    // whitespace; e.g. Name "  " with UserName "user1" addresses the message to
                    // "user1", keyed by Attendee.Key.
                    NavigationService.NavigateTo("MessageComposePage", new MessageData(null, SendToRegistrant.Create(string.IsNullOrWhiteSpace(Attendee.Name) ? Attendee.UserName : Attendee.Name, Attendee.Key)));
                }));
            }
        }

        #endregion

        public AttendeeCellViewModel(ViewModelCommonServices services)
            : base(services)
        {
            CellType = CellTypes.IconCircleImage;
            DefaultResource = "silhouette.png";
            RemoteImage = false;
        }

        public virtual void Init(Attendee attendee)
        {
            Attendee = attendee;
            Init(attendee.Name, attendee.CompanyName, attendee.PhotoLocalPath, DetailDisclosureTypes.People);
        }
    }
}
