using System;
using Albevo.Mobile.Domain;

namespace Albevo.Mobile.UI.Forms
{
    public enum FormValidatorType
    {
        None
    }

    /// <summary>
    /// One step of a form flow with its validator settings; flows compare details by reference.
    /// </summary>
    public class FormDetail
    {
        public FormValidatorType ValidatorType { get; set; }
        public object ValidatorArg { get; set; }
        public string Unit { get; set; }
        public Func<BaseEntity, object> DynamicValidatorArg { get; set; }
    }

    public interface IFormFlowFormElement
    {
        FormDetail Detail { get; }
    }

    public interface IFormFlowContext<T> where T : struct, IComparable
    {
    }
}
