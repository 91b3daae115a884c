/*
 * Bundles the logging, reporting, app state, database, service proxy and background loader objects
 * into one holder, so a mediator can receive all of them through a single constructor argument.
 */
using Albevo.Mobile.Core;
using Albevo.Mobile.Proxies;
using Albevo.Mobile.Utility;

namespace SolriTra.Mobile
{
    public class AggregateServices
    {
        public readonly ILogUtility Log;
        public readonly IReportUtility Report;
        public readonly AppStateProxy AppState;
        public readonly DatabaseMediator DbMediator;
        public readonly Framework.ServiceProxy ServiceProxy;
        public readonly Framework.ApiDataLoader BackgroundDataLoader;

        /// <summary>
        /// Stores each argument as given, with no null checks; the readonly fields cannot be
        /// reassigned after construction.
        /// </summary>
        public AggregateServices(AppStateProxy state, DatabaseMediator dbMediator, Framework.ServiceProxy proxy, ILogUtility log, IReportUtility report, Framework.ApiDataLoader dataLoader)
        {
            this.AppState = state;
            this.DbMediator = dbMediator;
            this.ServiceProxy = proxy;
            this.Log = log;
            this.Report = report;
            this.BackgroundDataLoader = dataLoader;
        }
    }
}
