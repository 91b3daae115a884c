/*
 * Shows the answers of a single-choice question as one table cell per answer, rebuilt each time
 * the binding context changes. A tap on a cell, or an answer's Selected turning true, both pass
 * that answer to the view model's SetAnswerStates. Old cells and answers lose their handlers
 * before the section is cleared, so answers from a replaced view model no longer call into this
 * view.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    #region Class: EvaluationFormSingleChoicePage

    public partial class EvaluationFormSingleChoicePage : ContentView
    {
        #region Constructors

        public EvaluationFormSingleChoicePage()
        {
            InitializeComponent();
        }

        #endregion

        #region Overridden Methods

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other binding context gives null here, and the section is then only emptied.
            var vm = BindingContext as EvaluationSingleChoicePageViewModel;

            // The rows of an earlier view model go, with their handlers.
            foreach (var cell in AnswerTableSection.OfType<SingleChoiceAnswerCell>())
            {
                cell.Tapped -= AnswerModel_Tapped;
                ((INotifyPropertyChanged)cell.BindingContext).PropertyChanged -= Answer_PropertyChanged;
            }
            AnswerTableSection.Clear();

            if (vm != null)
            {
                foreach (var answer in vm.Answers)
                {
                    SingleChoiceAnswerCell singleChoiceAnswerCell = new SingleChoiceAnswerCell();
                    singleChoiceAnswerCell.Tapped += AnswerModel_Tapped;
                    // This handler is on the answer view model, not the cell, so selection changes
                    // made outside a tap also reach it.
                    answer.PropertyChanged += Answer_PropertyChanged;
                    singleChoiceAnswerCell.BindingContext = answer;
                    AnswerTableSection.Add(singleChoiceAnswerCell);
                }
            }
        }

        #endregion

        #region Event Handlers

        void Answer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var vm = BindingContext as EvaluationSingleChoicePageViewModel;

            var answerVm = sender as SolriTra.Mobile.SingleChoiceAnswerViewModel;

            // Only an answer becoming selected counts; a change to false, or to any other
            // property, does nothing.
            if (answerVm != null && answerVm.Selected && e.PropertyName.Equals("Selected", StringComparison.CurrentCultureIgnoreCase))
            {
                vm.SetAnswerStates(answerVm);
            }
        }

        /// <summary>
        /// A tap passes the cell's answer to the view model, but only when the cell, its answer and
        /// the view model are all present.
        /// </summary>
        void AnswerModel_Tapped(object sender, EventArgs e)
        {
            var vm = BindingContext as EvaluationSingleChoicePageViewModel;

            var singleChoiceAnswerCell = sender as SingleChoiceAnswerCell;
            if (singleChoiceAnswerCell != null)
            {
                var answerVm = singleChoiceAnswerCell.BindingContext as SingleChoiceAnswerViewModel;
                if (answerVm != null && vm != null)
                {
                    vm.SetAnswerStates(answerVm);
                }
            }
        }

        #endregion
    }

    #endregion
}
