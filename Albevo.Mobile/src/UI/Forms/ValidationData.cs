/*
 * Bundles what a form validator needs: its type and the value to check. Optionally it also carries
 * a unit, a fixed argument, a function that computes an argument from an entity, and that entity.
 * The constructors chain, and each one sets its own extra fields after the shorter constructor has
 * run.
 */
using System;
using Albevo.Mobile.Domain;

namespace Albevo.Mobile.UI.Forms
{
	public class ValidationData
	{
		public FormValidatorType Type;
        public object Obj;
        public string Unit;
        public object ValidatorArg;
        public Func<BaseEntity,object> DynamicValidatorArg;
        public BaseEntity FormReflectionRoot;

        public ValidationData(FormValidatorType validatorType, object obj)
		{
			Type = validatorType;
            Obj = obj;
        }

        public ValidationData(FormValidatorType validatorType, object obj, object arg) : this(validatorType, obj)
        {
            ValidatorArg = arg;
        }

        public ValidationData(FormValidatorType validatorType, object obj, Func<BaseEntity, object> dynamicValidatorArg, BaseEntity formReflectionRoot) : this(validatorType, obj)
        {
            DynamicValidatorArg = dynamicValidatorArg;
            FormReflectionRoot = formReflectionRoot;
        }

        /// <summary>
        /// The validator type, fixed argument, unit and dynamic argument all come from the
        /// FormDetail, so detail must not be null.
        /// </summary>
        public ValidationData(FormDetail detail, object obj) : this(detail.ValidatorType, obj, detail.ValidatorArg)
        {
	        Unit = detail.Unit;
	        DynamicValidatorArg = detail.DynamicValidatorArg;
        }

        public ValidationData(FormDetail detail, object obj, BaseEntity formReflectionRoot) : this(detail, obj)
        {
            FormReflectionRoot = formReflectionRoot;
        }
    }
}
