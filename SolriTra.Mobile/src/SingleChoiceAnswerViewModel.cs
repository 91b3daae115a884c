/*
 * One selectable answer in a single-choice question: its identity and text, plus the indicator
 * image, colour and selected flag the UI binds to. SetAnswerState updates those three together.
 * Both the tap command here and the parent question's SetAnswerStates call it.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class SingleChoiceAnswerViewModel : BaseViewModel
    {
        private Guid evaluationAnswerId;
        private int num;
        private string text;
        private string label;
        private bool selected;
        /// <summary>
        /// Until SetAnswerState first runs, the row shows add.png and light grey; neither state
        /// sets that image again.
        /// </summary>
        private string selectedIndicator = "add.png";
        private Color buttonColor = Colors.LightGrey;
        private RelayCommand buttonTapCommand;
        public SingleChoiceAnswerViewModel()
        {

        }

        public Guid EvaluationAnswerId
        {
            get { return evaluationAnswerId; }
            set
            {
                // These four setters store the value without raising a change notification.
                evaluationAnswerId = value;
            }
        }

        public int Num
        {
            get { return num; }
            set
            {
                num = value;
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
            }
        }

        public string Label
        {
            get { return label; }
            set
            {
                label = value;
            }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                Set(() => Selected, ref selected, value);
            }
        }

        public string SelectedIndicator
        {
            get { return selectedIndicator; }
            set
            {
                Set(() => SelectedIndicator, ref selectedIndicator, value);
            }
        }

        public Color ButtonColor
        {
            get { return buttonColor; }
            set
            {
                Set(() => ButtonColor, ref buttonColor, value);
            }
        }

        public RelayCommand ButtonCommand { get; set; }

        public void SetAnswerState(bool selected)
        {
            // Selected shows check.png and the highlight colour; unselected shows
            // eval_radio_unselected.png and light grey.
            SelectedIndicator = selected ? "check.png" : "eval_radio_unselected.png";
            Selected = selected;
            ButtonColor = selected ? Colors.HighlightApplicationColor : Colors.LightGrey;
        }

        public RelayCommand ButtonTapCommand
        {
            get => buttonTapCommand ?? (buttonTapCommand = new RelayCommand(() =>
                   {
                       // Toggles only this answer; clearing the other answers is done by the
                       // question's SetAnswerStates.
                       SetAnswerState(!selected);
                   }));
            set
            {
                Set(() => ButtonTapCommand, ref buttonTapCommand, value);
            }

        }
    }
}
