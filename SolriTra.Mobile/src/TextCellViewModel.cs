/*
 * List cell model that holds one text string and is tagged as a text cell when constructed.
 */
using Albevo.Mobile.Bindables;

namespace SolriTra.Mobile
{
	public class TextCellViewModel : BaseDynamicListViewCellViewModel
	{
		public TextCellViewModel(ViewModelCommonServices services) : base(services) 
		{
			CellType = CellTypes.Text;
		}
		public string Text {get; set;}

		public void Init(string text)
		{
			Text = text;
		}
	}
}
