/*
 * Names the paged result of Company items and adds no members.
 */
namespace SolriTra.Mobile.Framework
{
    public class Companies : PagedResult<Company>
    {
        public Companies()
        {
        }
    }
}
