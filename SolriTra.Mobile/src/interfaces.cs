/*
 * Contracts that keep the shared view models and views apart from platform code. They cover
 * navigation by page key, dialogs, mail, native calendar and notification hooks, push
 * registration, screen logging and image URLs. Template-selection and binding-lifecycle hooks
 * serve list cells. The list view-model interfaces pair an AsyncRelayCommand<T> for taps with an
 * ItemsSource wrapped in NotifyTaskCompletion, the same wrapper AsyncRelayCommand exposes as
 * Execution.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTra.Mobile
{
	public interface IDataTemplateSelector
	{
		DataTemplate SelectTemplate(object view, object dataItem);
	}

	public interface IDataTemplateWrapper
	{
		bool IsDefault { get; set; }
		DataTemplate WrappedTemplate { get; set; }
		Type Type { get; }
	}

	public interface IDataWrapper
	{
		object Data { get; }
	}

	public interface IFastCellCache
	{
		void FlushAllCaches();
	}

	public interface INavigationService
	{
		string CurrentPageKey { get; }
		string CurrentRootPageKey { get; }
		void GoBack();
		/// <summary>
		/// The page stack is exposed read-only, so callers can inspect it but must go through
		/// NavigateTo and GoBack to change it.
		/// </summary>
		System.Collections.Generic.IReadOnlyList<Page> NavigationStack { get; }
		Task NavigateTo(string pageKey);
		Task NavigateTo(string pageKey, object parameter);
	}
	public enum MessageTokens
	{
		UserAuthenticated,
	}

	/// <summary>
	/// Lets code await a command run, while ICommand.Execute stays available for bindings; both
	/// AsyncRelayCommand classes implement it.
	/// </summary>
	public interface IAsyncCommand : ICommand
	{
		Task ExecuteAsync(object parameter);
	}

	public interface ISendMailService
	{
		void ComposeMail(string[] recipients, string subject, string messagebody = null, Action<bool> completed = null);
	}

	public interface INativeServices
	{
		void OpenOneNote();

		void AddMyCalendarToNativeCalendar (System.Collections.Generic.List<Agenda> agenda);

		void ExportCalendarFromURL(string url);

		bool LaunchUriAsync(Uri uri);

		bool TogglePushNotifications(bool enable);

		bool CheckSystemVersion(int major, int minor);
	}

	public interface ISolriTraGcmService
	{
		void UnregisterFromPushNotifications();
		void RegisterForPushNotifications();
	}


	public static class MessageTypes
	{
		public const string Message = "Message";
		public const string Announcment = "Announcement";
	}

	public interface INotifyBeforeBind
	{
		void OnBeforeBind();
	}

	public interface INotifyAfterBind
	{
		void OnAfterBind();
	}

	public interface IReporter
	{
		void LogScreen(string s);
	}

	public enum PageTypes
	{
		EvaluationFormSingleChoicePage,
		EvaluationFormLongTextPage
	}

	/// <summary>
	/// Extends the MvvmLight IDialogService with an action sheet that returns a string and a
	/// two-button message that returns a bool.
	/// </summary>
	public interface IExtendedDialogService : IDialogService
	{
		Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons);
		Task ShowAlert(string title, string message, string cancel);
		Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText);
	}

	public interface IFastImageProvider
	{
		void SetImageUrl(string imageUrl);
	}

	public enum ContactCellType
	{
		Url,
		FloorUrl,
		Phone,
		Email,
		Address
	}

	public interface IListViewModel<T>
	{
		/// <summary>
		/// Typed as AsyncRelayCommand&lt;T&gt;, so an item tapped in ExtendedListView is cast to T
		/// when the command runs.
		/// </summary>
		AsyncRelayCommand<T> ItemTappedCommand { get; }

		NotifyTaskCompletion<ObservableCollection<T>> ItemsSource { get; set; }
	}

	public interface IListViewGroupingViewModel<U, T>
	{
		AsyncRelayCommand<T> ItemTappedCommand { get; }

		/// <summary>
		/// Same shape as IListViewModel, but with the items held in Grouping&lt;U, T&gt; entries
		/// for grouped lists.
		/// </summary>
		NotifyTaskCompletion<ObservableCollection<Grouping<U, T>>> ItemsSource { get; set; }
	}

	public class MessageSentNotification
	{
		public bool Sent { get; set; }
	}
}
