/*
 * Base for search tabs that share one search box through the default messenger. Each tab registers
 * for text and search messages, copies incoming text into its own SearchText, and runs its own
 * PerformSearch when any tab broadcasts a search.
 */
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
    public abstract class BaseSearchTabViewModel : BasePageViewModel
    {
        bool _noResults;

        protected BaseSearchTabViewModel(ViewModelCommonServices services) : base(services)
        {
            Messenger.Default.Register<SearchTextMessage>(this, this.SearchTextMessage);
            Messenger.Default.Register<PerformSearchMessage>(this, this.PerformSearchMessage);
        }

        public abstract string SearchText { get; set; }

        public bool NoResults
        {
            get { return _noResults; }
            set
            {
                Set(() => NoResults, ref _noResults, value);
            }
        }

        public string NoResultsFoundLabel
        { 
            get
            {
                return "No results found.";
            }
        }

        public void PerformSearchMessage(PerformSearchMessage message)
        {
            this.PerformSearch();
        }

        public void SearchTextMessage(SearchTextMessage message)
        {
            // Text is copied only when it differs from the current value, so a tab that receives
            // text it already holds does not assign it again and send it back out. An empty
            // current value takes only non-empty text, while a non-empty value takes anything
            // different, including null or empty.
            if (string.IsNullOrEmpty(SearchText) && !string.IsNullOrEmpty(message.Text))
            {
                SearchText = message.Text;
            }
            else if (!string.IsNullOrEmpty(SearchText) && !SearchText.Equals(message.Text))
            {
                SearchText = message.Text;
            }
        }

        RelayCommand performSearchCommand;
        public RelayCommand PerformSearchCommand
        {
            get
            {
                return performSearchCommand ?? (performSearchCommand = new RelayCommand(() =>
                {
                    // Sending a message instead of calling PerformSearch directly makes every
                    // registered tab search, this one included.
                    Messenger.Default.Send(new PerformSearchMessage());
                }));
            }
        }

        public abstract void PerformSearch();

    }
}
