/*
 * Page view model that lists the documents attached to the registrant's scheduled topics, all in
 * one group whose key is an empty string. The constructor starts the load at once and wraps the
 * task for binding. The refresh command reloads the schedule at high priority and then replaces
 * DataSource with a fresh load. Selecting a cell runs that cell's own command and then clears the
 * selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Command;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Ioc;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
    public class MyDocumentsPageViewModel : BasePageViewModel
    {
        private readonly ScheduleMediator ScheduleMediator;
        private readonly ProgramMediator ProgramMediator;

        public MyDocumentsPageViewModel(ViewModelCommonServices services, ScheduleMediator scheduleMediator, ProgramMediator programMediator) : base(services)
        {
            ScheduleMediator = scheduleMediator;
            ProgramMediator = programMediator;
            DataSource = new NotifyTaskCompletion<ObservableCollection<Grouping<string, DocumentCellViewModel>>>(GetDocuments());
        }

        DocumentCellViewModel selectedCell;
        public DocumentCellViewModel SelectedCell
        {
            set
            {
                // Only a cell that has a document triggers its command. A null value, such as a
                // cleared selection, just goes to Set.
                if (value != null && value.Document != null)
                {
                    // selectedCell is reset to null after every set, so moved is true for any
                    // non-null value, and tapping the same row again opens its document again.
                    var moved = value != selectedCell;
                    if (moved)
                    {
                        value.ItemSelectedCommand.Execute(null);
                    }
                }
                Set(() => SelectedCell, ref selectedCell, value);
                // This reset skips notification. Bindings saw the chosen cell, but the field no
                // longer holds it.
                selectedCell = null;    
            }
            get
            {
                return selectedCell;
            }
        }

        NotifyTaskCompletion<ObservableCollection<Grouping<string, DocumentCellViewModel>>> dataSource;
        public NotifyTaskCompletion<ObservableCollection<Grouping<string, DocumentCellViewModel>>> DataSource
        {
            get { return dataSource; }
            set { Set(() => DataSource, ref dataSource, value); }
        }

        /// <summary>
        /// Fetches the schedule without forcing a reload. For each topic it loads the documents and
        /// wraps each one in a cell. All the cells go into one group. If any step throws, the error
        /// is reported and null is returned, so the bound result is null rather than an empty list.
        /// </summary>
        async Task<ObservableCollection<Grouping<string, DocumentCellViewModel>>> GetDocuments()
        {
            try
            {
                var sessions = await ScheduleMediator.GetAndSaveRegistrantSchedule(false);

                var documents = new Grouping<string, DocumentCellViewModel>(string.Empty);
                foreach (var item in sessions.Topics)
                {
                    var topic = await ProgramMediator.GetTopic(item.Id);
                    var docs = await ProgramMediator.GetAndSaveDocumentsForTopic(item.Id);
                    foreach (var doc in docs)
                    {
                        var docCell = ViewModelBinder.GetViewModel<DocumentCellViewModel>();
                        docCell.Init(doc);
                        documents.Add(docCell);
                    }
                }
                return new ObservableCollection<Grouping<string, DocumentCellViewModel>> { documents };
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return null;
        }

        RelayCommand refreshListData;

        public RelayCommand RefreshListData
        {
            get
            {
                return refreshListData ??
                (refreshListData = new RelayCommand(async () => await RefreshDocuments()));
            }
        }

        async Task RefreshDocuments()
        {
            try
            {
                await ScheduleMediator.LoadData(() => ScheduleMediator.GetAndSaveRegistrantSchedule(false), AsyncPriority.High);

                // A new task replaces DataSource only after the schedule reload finishes, and the
                // replacement notifies bindings.
                DataSource = new NotifyTaskCompletion<ObservableCollection<Grouping<string, DocumentCellViewModel>>>(GetDocuments());
            }
            catch (Exception e)
            {
                HandleException(e, true);
            }
        }
    }
}
