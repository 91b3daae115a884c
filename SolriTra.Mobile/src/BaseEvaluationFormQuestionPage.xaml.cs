/*
 * Builds this page's content from its template selector each time the binding context changes,
 * using the question view model to pick the template. It then takes the inner content of the
 * created view as its own. A single-choice view gets this page's binding context first, so it
 * builds its answer rows before its content is moved here.
 */
using Xamarin.Forms;


namespace SolriTra.Mobile
{
    public partial class BaseEvaluationFormQuestionPage : ContentPage
    {
        #region Template Selector

        /// <summary>
        /// The default is null, which keeps the content from XAML; set the selector before the
        /// binding context changes, as it is read only then.
        /// </summary>
        public static readonly BindableProperty TemplateSelectorProperty = BindableProperty.Create<BaseEvaluationFormQuestionPage, IDataTemplateSelector>(p => p.TemplateSelector, default(IDataTemplateSelector));

        public IDataTemplateSelector TemplateSelector
        {
            get { return (IDataTemplateSelector)GetValue(TemplateSelectorProperty); }
            set { SetValue(TemplateSelectorProperty, value); }
        }

        #endregion





        public BaseEvaluationFormQuestionPage()
        {
            InitializeComponent();
        }


        protected override void OnBindingContextChanged() 
        {
            base.OnBindingContextChanged();
            var vm = (BaseEvaluationQuestionViewModel)BindingContext;

            if (this.TemplateSelector != null)
            {
                // Null is passed as the container. CreateContent must return a ContentView, or
                // this cast throws.
                var content = (ContentView)this.TemplateSelector.SelectTemplate(null, vm).CreateContent();

                var page = content as EvaluationFormSingleChoicePage;

                if (page != null)
                {
                    page.BindingContext = this.BindingContext;
                }

                this.Content = content.Content;
            }
        }


        protected override void OnAppearing()
        { 
            base.OnAppearing();
        }
		
    }
}
