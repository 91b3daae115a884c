/*
 * Names the paged result of Attendee items and adds no members.
 */
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile.Framework
{
    public class AttendeeRoot : PagedResult<Attendee>
    {
        public AttendeeRoot()
        {
        }
    }
}
