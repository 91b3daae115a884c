/*
 * A section header cell whose binding context is a group of cell view models. When
 * TemplateSelector is set and the group has items, it takes the View from a new
 * ListSectionHeaderView. It then sets its Height to whatever the selector gives for the first
 * item.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public class SessionDetailsListSectionHeaderView : ViewCell
	{
		public static readonly BindableProperty TemplateSelectorProperty = BindableProperty.Create<SessionDetailsListSectionHeaderView, IDataTemplateSelector>(p => p.TemplateSelector, default(IDataTemplateSelector));
		public SessionDetailsListSectionHeaderView ()
		{
		}
		public IDataTemplateSelector TemplateSelector
		{
			get { return (IDataTemplateSelector)GetValue(TemplateSelectorProperty); }
			set { SetValue(TemplateSelectorProperty, value); }
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			if (BindingContext != null) {
                // This cast throws if the binding context is any type other than this collection.
                var viewModels = (ObservableCollection<BaseDynamicListViewCellViewModel>)BindingContext;
				if (TemplateSelector != null && viewModels.Count>0) 
				{
					View = new ListSectionHeaderView ().View;
                    // The selector must be a SessionDetailsListSectionHeaderTemplateSelector, or
                    // this cast throws.
                    Height=((SessionDetailsListSectionHeaderTemplateSelector)TemplateSelector).GetHeightForView(viewModels[0]);
				}
			}
		}
	}
}
