namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Exhibitor category field.
	/// </summary>
	public class CategoryField
	{
		/// <summary>
		/// Transfer shape. Its stored counterpart is ExhibitorCategoryField, which adds a parent
		/// link.
		/// </summary>
		public CategoryField ()
		{
			
		}
		public string Name {
			get;
			set;
		}
		public string SystemId {
			get;
			set;
		}
	}
}
