/*
 * Tests form-flow bookkeeping, validation data built from a form detail, and the choice of an
 * environment config. A flow context keeps nested flows, and each flow has an ordered list of form
 * details. Element is a minimal form element that exposes one detail, so the tests can ask whether
 * that detail is the first or the last step.
 */
using System;
using System.Collections.Generic;
using Albevo.Mobile.Salesforce;
using Albevo.Mobile.UI.Forms;
using Xunit;

namespace SolriTra.Tests.Core
{
    public enum TestFlow { None, Signup, Payment }

    public class FormsTests
    {
        class Element : IFormFlowFormElement { public FormDetail Detail { get; set; } }

        [Fact]
        public void FormFlowNestsMergesAndPops()
        {
            FormDetail a = new FormDetail(), b = new FormDetail(), c = new FormDetail();
            var flow = new FormFlowContext<TestFlow>();
            // Pushing details onto an empty context starts Signup at the root, so Current is the
            // context itself.
            flow.Push(TestFlow.Signup, new List<FormDetail> { a, b, c });
            Assert.Same(flow, flow.Current);
            // Pushing the top flow again with known details moves them to the end.
            flow.Push(TestFlow.Signup, new List<FormDetail> { a });
            Assert.Equal(new[] { b, c, a }, flow.FormDetails);
            // First and last are judged by position in the reordered list: b now comes first and a
            // comes last.
            Assert.True(flow.IsFirstFormStep(new Element { Detail = b }));
            Assert.True(flow.IsLastFormStep(null, new Element { Detail = a }));

            // Pushing without details opens a nested Payment flow whose parent is the root.
            // IsInFlow on the root then sees both flows.
            var child = flow.Push(TestFlow.Payment);
            Assert.Same(flow, child.ParentFlow);
            Assert.True(flow.IsInFlow(TestFlow.Signup) && flow.IsInFlow(TestFlow.Payment));
            // Pop returns the innermost flow and removes it. PopAll then clears the context back
            // to None.
            Assert.Same(child, flow.Pop());
            Assert.False(flow.IsInFlow(TestFlow.Payment));
            flow.PopAll();
            Assert.Equal(TestFlow.None, flow.Flow);
        }

        [Fact]
        public void ValidationDataTakesTheDetailsValidator()
        {
            Func<Albevo.Mobile.Domain.BaseEntity, object> dynamicArg = e => 1;
            var detail = new FormDetail { ValidatorArg = 8, Unit = "chars", DynamicValidatorArg = dynamicArg };
            // The detail's argument, unit and dynamic argument are carried over, and the text
            // becomes Obj. Type stays None because the detail sets no validator type.
            var data = new ValidationData(detail, "text");
            Assert.Equal((FormValidatorType.None, (object)8, "chars", "text"), (data.Type, data.ValidatorArg, data.Unit, data.Obj));
            Assert.Same(dynamicArg, data.DynamicValidatorArg);
        }

        [Fact]
        public void SalesforceEnvironmentPicksItsConfig()
        {
            // Asking for Sandbox gives the entry whose host is "sandbox", which is the second in
            // the list.
            var config = new SalesforceAppConfig { Configs = new List<EnvironmentConfig> { new EnvironmentConfig { Host = "prod" }, new EnvironmentConfig { Host = "sandbox" } } };
            Assert.Equal("sandbox", config.FromEnvironment(SalesforceEnvironments.Sandbox).Host);
        }
    }
}
