/*
 * Tests ApiDataLoader apart from the app's own instance. Each test builds a fresh loader over the
 * app's database mediator and logger, enqueues loads whose tasks it completes by hand, and checks
 * that EnsureDataLoaded waiters are released and that failed background tasks are reported once.
 * Empty probe types keep each test's loads and messages apart from the app's. The last test maps
 * server times through AutoMapper while the configuration is cleared.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Albevo.Mobile.Core;
using Albevo.Mobile.Domain.State;
using Albevo.Mobile.Utility;
using Android.OS;
using GalaSoft.MvvmLight.Messaging;
using SolriTra.Mobile;
using SolriTra.Mobile.Framework;
using Xunit;
using static SolriTra.Tests.Jobs.AppHarness;

namespace SolriTra.Tests.Jobs
{
    /// <summary>The background loads every job rests on (ApiDataLoader over the app's database) and the mapping of what they fetch.</summary>
    [Collection(ServerFixture.Collection)]
    public class BackgroundLoadTests
    {
        public BackgroundLoadTests(ServerFixture server) => StartApp(server);

        class Probe16 { }
        class Probe30 { }

        /// <summary>
        /// A fresh loader per test keeps queues and waiters from carrying over between tests, and
        /// leaves the app's registered loader untouched.
        /// </summary>
        static ApiDataLoader Loader() => new ApiDataLoader(Get<DatabaseMediator>(), Get<ILogUtility>());

        [Fact]
        public void AWaiterWhoseLoadEndedWhileItReadTheStatisticsIsNotLeftWaiting()
        {
            var loader = Loader();
            var data = new TaskCompletionSource<Probe16>();
            // The load is enqueued from the thread pool, as the app's loaders do. Wait makes sure
            // it is queued before anyone asks for the data.
            Task.Run(() => loader.EnqueueBackgroundDataLoad(() => data.Task)).Wait();
            Task waiting = null;
            Looper.MainLooper.Run(() => waiting = loader.EnsureDataLoaded<Probe16>()); // it reads the statistics, and goes on when the main loop runs again
            var loaded = new ManualResetEventSlim();
            // The wait succeeds only if the loader sends the message with the type's name as its
            // token.
            Messenger.Default.Register<DataLoadMessage<Probe16>>(loaded, nameof(Probe16), m => loaded.Set());
            data.SetResult(new Probe16());
            Assert.True(loaded.Wait(10000), "the load ended");
            // The main loop runs only after the load has ended, so the waiter has to notice a
            // completion that happened while it was paused.
            Assert.True(Until(() => waiting.IsCompleted, 5), "the waiter is still waiting");
        }

        [Fact]
        public void AWaiterThatCameBetweenTwoFailedLoadsIsReleasedByTheNextLoad()
        {
            var loader = Loader();
            var (first, second, next) = (new TaskCompletionSource<Probe30>(), new TaskCompletionSource<Probe30>(), new TaskCompletionSource<Probe30>());
            Task.Run(() => { loader.EnqueueBackgroundDataLoad(() => first.Task); loader.EnqueueBackgroundDataLoad(() => second.Task); }).Wait(); // two loads of one type at once
            // The first failure leaves no statistics, so the waiter has nothing to go on.
            first.SetException(new HttpRequestException("offline"));
            Task waiting = null;
            Run(() => waiting = loader.EnsureDataLoaded<Probe30>());
            // The condition never holds, so this simply runs the main loop for one second and lets
            // the waiter settle into waiting.
            Until(() => false, 1); // no statistics: it waits for the next load
            second.SetException(new HttpRequestException("offline"));
            Task.Run(() => loader.EnqueueBackgroundDataLoad(() => next.Task)).Wait();
            // Only this third load succeeds, and it alone must release the waiter.
            next.SetResult(new Probe30());
            Assert.True(Until(() => waiting.IsCompleted, 5), "the waiter is still waiting");
        }

        [Fact]
        public void AFailedBackgroundTaskFailsOneQueueCheckAndIsThenPurged()
        {
            var loader = Loader();
            loader.EnqueueBackgroundTask(() => Task.FromException(new HttpRequestException("offline")));
            // The first check rethrows the task's failure; the second yields 0, which shows the
            // failed task was removed.
            Assert.Throws<HttpRequestException>(() => loader.CheckAndClearBackgroundQueue().GetAwaiter().GetResult());
            Assert.Equal(0, loader.CheckAndClearBackgroundQueue().GetAwaiter().GetResult());
        }

        [Fact]
        public void ServerTimesAreMappedInTheEventTimezoneWhileTheConfigurationIsStillBeingRead()
        {
            SignedIn("alex");
            var slot = new SolriTra.Mobile.Framework.Timeslot { Id = Guid.NewGuid().ToString(), Start = new DateTime(2015, 3, 3, 14, 0, 0, DateTimeKind.Utc), Finish = new DateTime(2015, 3, 3, 15, 0, 0, DateTimeKind.Utc) };
            var survey = new SurveyObject { CompletedDate = slot.Finish };
            var state = Get<IModelState<SolriTra.Mobile.Configuration>>();
            var configuration = state.Current;
            state.Current = null; // as after a start, before the configuration is read again
            try
            {
                // As the loaders map, off the UI thread: what Map returns is already in Boston time.
                var (mappedSlot, mappedSurvey) = Task.Run(() => (AutoMapper.Mapper.Map<SolriTra.Mobile.Timeslot>(slot), AutoMapper.Mapper.Map<CompletedSurveyObject>(survey))).Result;
                // The example maps 14:00 and 15:00 UTC to 9:00 and 10:00, five hours earlier.
                Assert.Equal((new DateTime(2015, 3, 3, 9, 0, 0), new DateTime(2015, 3, 3, 10, 0, 0), new DateTime(2015, 3, 3, 10, 0, 0)),
                    (mappedSlot.Start, mappedSlot.Finish, mappedSurvey.CompletedDate));
            }
            finally { state.Current ??= configuration; }
        }
    }
}
