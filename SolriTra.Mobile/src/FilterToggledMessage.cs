/*
 * Message pairing a boolean Value with a FilterCellViewModel reference.
 */
namespace SolriTra.Mobile
{
	public class FilterToggledMessage
	{
		public bool Value { get; set; }
	    public FilterCellViewModel FilterCellViewModel { get; set; }
	}
}
