/*
 * Presents a speaker as a round-photo list cell that opens the attendee detail page when selected.
 * Init marks the image as remote only when Photo is non-empty, passes name, company and the
 * trimmed photo value to the base setup, and stores the speaker that serves as the fallback
 * navigation argument.
 */
using System;
using Albevo.Mobile.Utility;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class SpeakerCellViewModel : IconCellViewModel
    {
        #region Properties

        public Speaker Speaker { get; set; }

        #endregion

        #region Commands

        private RelayCommand<Object> itemSelectedCommand;
        public override RelayCommand<object> ItemSelectedCommand
        {
            get
            {
                return itemSelectedCommand ?? (itemSelectedCommand = new RelayCommand<object>((attendee) =>
                {
                    // The command parameter, else this cell's speaker, is the detail page's argument.
                    NavigationService.NavigateTo("AttendeeDetailPage", attendee ?? Speaker);
                }));
            }
        }

        #endregion

        public SpeakerCellViewModel(ViewModelCommonServices services)
            : base(services)
        {
            CellType = CellTypes.IconCircleImage;
            DefaultResource = "silhouette.png";
        }

        public void Init(Speaker speaker)
        {
            RemoteImage = !String.IsNullOrEmpty(speaker.Photo);
            // A null Photo becomes an empty string before Trim, so Trim is never called on null.
            Init(speaker.Name, speaker.CompanyName, (speaker.Photo ?? string.Empty).Trim());
            Speaker = speaker;
        }
    }
}
