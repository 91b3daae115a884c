/*
 * Base for mediators: it keeps the shared AggregateServices holder and gives subclasses each of
 * its services through protected read-only properties. Each property reads through the holder on
 * every access and does not copy the service at construction.
 */
using System.Threading.Tasks;
using AutoMapper;
using Albevo.Mobile.Core;
using Albevo.Mobile.Proxies;
using Albevo.Mobile.Threading;
using Albevo.Mobile.Utility;
using ModernHttpClient;
using Newtonsoft.Json;
using Task = System.Threading.Tasks.Task;

namespace SolriTra.Mobile
{
    public class BaseMediator
    {
        /// <summary>
        /// This field is not readonly, so a subclass that reassigns it changes what every property
        /// below returns.
        /// </summary>
        protected AggregateServices AggregateServices;

        /// <summary>
        /// The holder is stored as passed; a null holder fails only later, when a property is read.
        /// </summary>
        public BaseMediator(AggregateServices AggregateServices)
        {
            this.AggregateServices = AggregateServices;
        }

        protected ILogUtility Log
        {
            get { return this.AggregateServices.Log; }
        }

        protected IReportUtility Report
        {
            get { return this.AggregateServices.Report; }
        }

        protected AppStateProxy AppState
        {
            get { return this.AggregateServices.AppState; }
        }

        protected DatabaseMediator DbMediator
        {
            get { return this.AggregateServices.DbMediator; }
        }

        protected Framework.ServiceProxy ServiceProxy
        {
            get { return this.AggregateServices.ServiceProxy; }
        }

        protected Framework.ApiDataLoader BackgroundDataLoader
        {
            get
            {
                return this.AggregateServices.BackgroundDataLoader;
            }
        }
    }
}
