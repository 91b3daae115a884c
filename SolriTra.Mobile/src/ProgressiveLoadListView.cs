/*
 * List view that asks for more data when its last row scrolls into view. For each appearing item
 * it checks LoadMoreCommand, finds the last row (the last row of the last group when grouping is
 * on, after unwrapping data wrappers), and runs the command once after a 500 ms delay.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections;
using Albevo.Mobile.Collections;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
	public class ProgressiveLoadListView : ExtendedListView
	{
		public static readonly BindableProperty LoadMoreCommandProperty = 
			BindableProperty.Create<ProgressiveLoadListView, ICommand>(bp => bp.LoadMoreCommand, null, BindingMode.TwoWay);

		public ICommand LoadMoreCommand { 
			get { return (ICommand) GetValue (LoadMoreCommandProperty); } 
			set { SetValue (LoadMoreCommandProperty, value); }
		}

		public ProgressiveLoadListView ()
		{
			ItemAppearing += ProgressiveLoadListView_ItemAppearing;
		}

		void ProgressiveLoadListView_ItemAppearing (object sender, ItemVisibilityEventArgs e)
		{
			try 
			{
				// CanExecute gates the load, so a command that reports busy while a page loads
				// keeps repeated appear events from starting overlapping requests.
				if(LoadMoreCommand == null || !LoadMoreCommand.CanExecute(null)) 
					return;

				var list = ItemsSource as IList;

				if(list != null) 
				{
					if(IsGroupingEnabled)
						list = list[list.Count-1] as IList;

					var item = e.Item;

					if(item is IDataWrapper)
						item = ((IDataWrapper)item).Data;

					if(list != null && item.Equals(list[list.Count-1]) && LoadMoreCommand != null) 
					{
						Device.StartTimer(TimeSpan.FromMilliseconds(500), () => 
							{
								LoadMoreCommand.Execute(null);
								// Returning false stops the timer after a single run.
								return false;
							});
					}
				}
			}
			catch(Exception) 
			{

			}
		}
	}
}
