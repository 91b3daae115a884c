using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SolriTra.Mobile {
    public class EvaluationTypeConverter : IValueConverter {

        //Converts the evaluation type from the model (session or speaker) to 
        //more descriptive text for the UI. Future additions to the model will have to 
        //modify this as well.
       public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // value must be a boxed EvaluationType; any other type throws an invalid cast.
            switch ((EvaluationType)value) {
                case EvaluationType.Session :
                    return "Evaluate Session";
                case EvaluationType.Speaker :
                    return "Evaluate Speaker";
                // Values added to EvaluationType later fall through to the generic label.
                default :
                    return "Evaluate";
            }
        }

        /// <summary>
        /// One-way binding only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
