using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Albevo.Mobile.Collections;

namespace Albevo.Mobile.UI.Forms
{
    /// <summary>
    /// A context wrapping a form "event" implemented as a stack/tree.
    /// This allows multiple disparate form flows to happend simultaneously and
    /// at various nested levels.
    /// </summary>
    public class FormFlowContext<T> : IFormFlowContext<T> where T : struct, IComparable
    {
        /// <summary>
        /// Every instance starts as its own Current, including children built through the private
        /// constructors. Only the root's Current is moved by Push and Pop.
        /// </summary>
        public FormFlowContext() 
        {
            Current = this;
        }

        private FormFlowContext(T flow, List<FormDetail> formDetails) : this()
        {
            Flow = flow;
            FormDetails = formDetails;
        }

        private FormFlowContext(T flow, List<FormDetail> formDetails, FormFlowContext<T> parent, Func<Task> stepSaveAction) : this(flow, formDetails)
        {
            ParentFlow = parent;
            // Linking both ways lets the stack be walked up through ParentFlow and down through
            // ChildFlow.
            parent.ChildFlow = this;
            this.StepSaveAction = stepSaveAction;
        }

        public T Flow { get; private set; }

        public List<FormDetail> FormDetails { get; private set; }
        
        public FormFlowContext<T> ParentFlow { get; private set; }

        public FormFlowContext<T> ChildFlow { get; private set; }

        public FormFlowContext<T> Current { get; private set; }

        private Func<Task> StepSaveAction;

        /// <summary>
        /// Pushs a new flow onto the stack
        /// </summary>
        public FormFlowContext<T> Push(T newFlow, List<FormDetail> formDetails = null, Func<Task> stepSaveAction = null)
        {
            // Pushing the flow that is already on top does not nest; it merges the form details
            // into the top instead.
            if (!Current.Flow.Equals(newFlow))
            {
                // default(T) marks an empty root, so the first push fills the root rather than
                // adding a child.
                if (Current == this && Flow.Equals(default(T)))
                {
                    Flow = newFlow;
                    FormDetails = formDetails;
                    StepSaveAction = stepSaveAction;
                }
                else
                    Current = new FormFlowContext<T>(newFlow, formDetails, Current, stepSaveAction);
            }
            else if (formDetails != null)
            {
                if (Current.FormDetails != null)
                {
                    // When every new detail is already present, the new details are moved to the
                    // end in the given order, e.g. [A,B,C] merged with [A] gives [B,C,A]. Except
                    // and Union also drop duplicates.
                    if (formDetails.IsSubsetOf(Current.FormDetails))
                        Current.FormDetails = Current.FormDetails.Except(formDetails).Union(formDetails).ToList();
                    else
                    {
                        Current.FormDetails = Current.FormDetails.Plus(formDetails);
                    }
                }
                else
                    Current.FormDetails = formDetails;

                // The action is replaced whenever either side has one, so pushing with null clears
                // an existing action.
                if (stepSaveAction != null || Current.StepSaveAction != null)
                    Current.StepSaveAction = stepSaveAction;
            }
            
            return Current;
        }

        /// <summary>
        /// Pops a new flow off of the stack
        /// 
        /// returns the popped flow
        /// </summary>
        public FormFlowContext<T> Pop()
        {
            if (Current != null)
            {
                var top = Current;
                // The root is never unlinked. It is reset in place and returned with Flow already
                // at default(T).
                if (Current.ParentFlow != null)
                {
                    Current = Current.ParentFlow;
                    Current.ChildFlow = null;
                }
                else
                    destroy(Current);
                return top;
            }
            return null;
        }

        private static void destroy(FormFlowContext<T> context)
        {
            context.ChildFlow = null;
            context.Flow = default(T);
            context.FormDetails = null;
            context.StepSaveAction = null;
        }

        /// <summary>
        /// Destroys the current context
        /// </summary>
        public void PopAll()
        {
            if (Current != null)
            {
                // destroy clears ChildFlow but leaves ParentFlow, so reading ParentFlow after
                // destroy still climbs the stack.
                while (Current != null && Current.ParentFlow != null)
                {
                    destroy(Current);
                    Current = Current.ParentFlow;
                }

                // The root is reset, not removed, and Current is left on it.
                destroy(Current);
            }
        }

        /// <summary>
        /// Determines if the specified flow is an ancestor to this form in a multi-form flow
        /// </summary>
        /// <returns><c>true</c>, if in flow was ised, <c>false</c> otherwise.</returns>
        /// <param name="flow">Flow.</param>
        public bool IsInFlow(T flow)
        {
            // Walks from the top toward the root, so the top flow and all its ancestors match.
            var currentFlow = Current;
            while (currentFlow != null)
            {
                if (currentFlow.Flow.Equals(flow))
                    return true;
                currentFlow = currentFlow.ParentFlow;
            }
            
            return false;
        }

        /// <summary>
        /// Processes the next step in a form flow.
        /// This can consummate a save/update action, push a new form view onto the stack, etc.
        /// Currently, this does the prior, meaning a save is processed on the current form.
        /// This has been extracted as a function that is set/maintained by the flow context for
        /// easier configuration.
        /// </summary>
        /// <returns>The step.</returns>
        public async Task ProcessStep()
        {
            // Runs this instance's action, not Current's; does nothing when none is set.
            if (StepSaveAction != null)
                await StepSaveAction();
        }

        public bool IsPartOfFlow(IFormFlowFormElement element)
        {
            if (FormDetails != null)
            {
                return FormDetails.Any(fd => fd == element.Detail);
            }
            
            return false;
        }

        public bool IsFirstFormStep(IFormFlowFormElement element)
        {
            if (FormDetails != null)
            {
                // First throws InvalidOperationException on an empty but non-null list.
                var detail = FormDetails.First();
                return detail == element.Detail;
            }
                
            return false;
        }

        public bool IsLastFormStep(List<IFormFlowFormElement> elements, IFormFlowFormElement element)
        {
            if (FormDetails != null)
            {
                // Last throws on an empty list. The elements list is used only when FormDetails is
                // null.
                var detail = FormDetails.Last();
                return detail == element.Detail;
            }

            if (elements != null)
            {
                var last = elements.Last();
                return last == element;
            }

            return false;
        }
    }
}
