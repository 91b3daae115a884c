
/*
 * Fills a search-result cell from an Attendee by passing its name, company name and photo to the
 * base Init with the People disclosure type. The image is marked remote only when Photo is
 * non-empty.
 */
namespace SolriTra.Mobile
{
    public class AttendeeSearchCellViewModel : AttendeeCellViewModel
    {
        public AttendeeSearchCellViewModel(ViewModelCommonServices services) : base(services)
        {
        }

        public override void Init(Attendee attendee)
        {
            Attendee = attendee;

			RemoteImage = !string.IsNullOrEmpty(attendee.Photo);

            Init(attendee.Name, attendee.CompanyName, attendee.Photo,DetailDisclosureTypes.People);
        }
    }
}
