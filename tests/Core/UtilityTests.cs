/*
 * Tests shared utilities through small subclasses that record what they receive. Log records
 * console lines and remote exception reports, and Report records the analytics calls that reach
 * it. The tests cover level filtering and message formatting in the log base, a custom dimension
 * sent ahead of its event, combined expression predicates, a lock with one holder at a time, a
 * task wrapper that keeps or resets its result on failure, and HTML breaks turned into newlines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using Albevo.Mobile.Core;
using Albevo.Mobile.Text;
using Albevo.Mobile.Threading;
using Albevo.Mobile.Utility;
using Xunit;

namespace SolriTra.Tests.Core
{
    public class UtilityTests
    {
        class Log : LogUtilityBase
        {
            public readonly List<string> Console = new List<string>(), Remote = new List<string>();
            public Log(LogLevel level) : base(level) { ConsoleLogLevel = level; }
            protected override void ConsoleLog(string message) => Console.Add(message);
            /// <summary>
            /// Both console overloads write to the same list, so the test sees output whichever
            /// form the base class calls.
            /// </summary>
            protected override void ConsoleLog(string format, params object[] args) => Console.Add(string.Format(format, args));
            protected override void LogRemoteException(Exception ex) => Remote.Add(ex.Message);
            /// <summary>
            /// The message and the exception text are joined by a bar, so the test can check both
            /// the prefixed message and the exception.
            /// </summary>
            protected override void LogRemoteException(Exception ex, string message) => Remote.Add(message + "|" + ex.Message);
        }

        class Report : ReportUtilityBase
        {
            public readonly List<string> Hits = new List<string>();
            protected override void LogReport(string msg, params object[] args) => Hits.Add(msg);
            protected override void LogScreenView(string screenName) => Hits.Add("screen " + screenName);
            protected override void LogView(string viewName) { }
            protected override void LogEvent(string category, string action, string label = null, int value = 0) => Hits.Add("event " + category);
            protected override void LogSocial(string network, string action, string target = null) { }
            protected override void SetCustomDimension(uint index, string value) => Hits.Add("dim " + index + "=" + value);
        }

        [Fact]
        public void LogFiltersByLevelAndSendsExceptionsOn()
        {
            var log = new Log(LogLevel.Info);
            // Debug is below Info and writes nothing, which is why only two console lines follow.
            log.Debug("hidden");
            // A message with no arguments is written as it is: the braces survive, whereas
            // string.Format on this text would throw FormatException.
            log.Info("{not a format}");
            // The console gets the prefixed, formatted message with the exception on the following
            // line. The remote report gets the same prefixed text together with the exception
            // message.
            log.Error(new InvalidOperationException("boom"), "Error deleting {0}", "x");
            Assert.Equal("[Info] {not a format}", log.Console[0]);
            Assert.StartsWith("[Error] Error deleting x" + Environment.NewLine, log.Console[1]);
            Assert.Equal(2, log.Console.Count);
            Assert.Equal(new[] { "[Error] Error deleting x|boom" }, log.Remote);
        }

        [Fact]
        public void ReportSetsDimensionFirstAndEchoes()
        {
            var report = new Report();
            report.Event("Nav", "Open", customDimension: true, customDimensionIndex: 2, customDimensionValue: "v");
            // The dimension is set before the event is sent, and then the base echoes a report
            // line; the empty label and value slots print as blank fields.
            Assert.Equal(new[] { "dim 2=v", "event Nav", "[Report] Category: Nav,  Action: Open,  : ,  : " }, report.Hits);
            // With the console level at Error, the screen view still reaches the tracker and no
            // report echo follows it.
            report.ConsoleLogLevel = LogLevel.Error;
            report.ScreenView("Home");
            Assert.Equal("screen Home", report.Hits.Last());
        }

        [Fact]
        public void PredicatesCombine()
        {
            // Or starts from False and And starts from True, so the seed does not change the
            // result: either keeps n < 2 or n > 8, and both keeps 2 < n < 5.
            var either = PredicateBuilder.False<int>().Or(n => n < 2).Or(n => n > 8).Compile();
            var both = PredicateBuilder.True<int>().And(n => n > 2).And(n => n < 5).Compile();
            Assert.Equal(new[] { 1, 9 }, new[] { 1, 3, 9 }.Where(either));
            Assert.Equal(new[] { 3 }, new[] { 1, 3, 9 }.Where(both));
        }

        [Fact]
        public async Task AsyncLockLetsOneHolderIn()
        {
            var gate = new AsyncLock();
            // The first caller gets in at once, and the second caller's task stays pending until
            // the first releaser is disposed.
            var first = await gate.LockAsync();
            var second = gate.LockAsync();
            Assert.False(second.IsCompleted);
            // Disposing the first releaser completes the waiting task, and disposing the second
            // leaves the lock free.
            first.Dispose();
            (await second).Dispose();
        }

        [Fact]
        public async Task NotifyTaskCompletionKeepsOrResetsResult()
        {
            var changed = new List<string>();
            var source = new TaskCompletionSource<int>();
            // The wrapper starts from a finished task with result 1. The -1 is the value Result
            // falls back to, as the last check shows.
            var loader = new NotifyTaskCompletion<int>(Task.FromResult(1), -1);
            loader.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // Keeping the existing result leaves Result at 1 while the new task runs, and
            // IsCompleted is false because the pending source task is the one being watched.
            loader.Start(source.Task, keepExistingResult: true);
            Assert.Equal((1, false), (loader.Result, loader.IsCompleted));
            source.SetException(new Exception("x"));
            // TaskCompletion finishes even though the task faulted, so awaiting it does not throw.
            await loader.TaskCompletion;
            Assert.Equal(1, loader.Result);
            Assert.Contains("Result", changed);
            // Without keepExistingResult, a failed task resets Result to the -1 fallback.
            loader.Start(Task.FromException<int>(new Exception("y")));
            await loader.TaskCompletion;
            Assert.Equal((-1, false), (loader.Result, loader.IsSuccessfullyCompleted));
        }

        [Fact]
        public void HtmlTextKeepsItsLineBreaksAndTheSpacesBetweenWords()
        {
            // A plain newline becomes a space, <br/> becomes a newline, and " <br> " becomes a
            // newline with the spaces on both sides dropped.
            Assert.Equal("Solar energy\nfor homes\nand grids", "Solar\nenergy<br/>for homes <br> and grids".ReplaceHtml());
        }
    }
}
