/*
 * Configures global HTTP settings for Flurl, registers model states, proxies, services and
 * mediators in the SimpleIoc default container, and then rebuilds the static AutoMapper
 * configuration. Anything that resolves these types from SimpleIoc.Default needs Run to have
 * registered them first. Most registrations are wrapped in an IsRegistered check, so calling Run
 * again leaves those existing registrations in place. The mapping step runs last and replaces
 * whatever mapping configuration was set before.
 */
using System;
using Albevo.Mobile.Domain;
using Albevo.Mobile.Domain.State;
using Albevo.Mobile.Proxies;
using Albevo.Mobile.Core;
using GalaSoft.MvvmLight.Ioc;
using AutoMapper;
using Albevo.Mobile.Mapping;
using Flurl.Http.Configuration;
using Flurl.Http;
using ModernHttpClient;

namespace SolriTra.Mobile.Framework
{
    public static class Bootstrap
    {
        /// <summary>
        /// Call to register the services and mediators used to wire everything together.
        /// </summary>   
        public static void Run()
        {
            // These settings apply to every Flurl request in the process: a call still unanswered
            // after 60 seconds fails with a timeout, and HTTP clients are built by
            // ModernHttpClientFactory.
            FlurlHttp.Configure(c =>
            {
                c.Timeout = TimeSpan.FromSeconds(60);
                c.HttpClientFactory = new ModernHttpClientFactory();
            });

            //domain
            if(!SimpleIoc.Default.IsRegistered<IModelState<SolriTra.Mobile.Configuration>>())
                SimpleIoc.Default.Register<IModelState<SolriTra.Mobile.Configuration>>(() => { return new ModelState<SolriTra.Mobile.Configuration>(); });
            // Each model state is registered through a factory lambda, so SimpleIoc creates it
            // only when it is first resolved and returns that same instance afterwards, giving all
            // consumers one shared state per model type.
            if(!SimpleIoc.Default.IsRegistered<IModelState<SolriTra.Mobile.RegistrantSchedule>>())
                SimpleIoc.Default.Register<IModelState<SolriTra.Mobile.RegistrantSchedule>>(() => { return new ModelState<SolriTra.Mobile.RegistrantSchedule>(); });
            if(!SimpleIoc.Default.IsRegistered<IModelState<SolriTra.Mobile.Authentication>>())
                SimpleIoc.Default.Register<IModelState<SolriTra.Mobile.Authentication>>(() => { return new ModelState<SolriTra.Mobile.Authentication>(); });
            if(!SimpleIoc.Default.IsRegistered<IModelState<SolriTra.Mobile.Program>>())
                SimpleIoc.Default.Register<IModelState<SolriTra.Mobile.Program>>(() => { return new ModelState<SolriTra.Mobile.Program>(); });

            //messaging
            if (!SimpleIoc.Default.IsRegistered<DatabaseMediator>())
                SimpleIoc.Default.Register<DatabaseMediator>();
            if (!SimpleIoc.Default.IsRegistered<DatabaseProxy>())
                SimpleIoc.Default.Register<DatabaseProxy>(); 

            //proxies
            if (!SimpleIoc.Default.IsRegistered<AppStateProxy>())
                SimpleIoc.Default.Register<AppStateProxy>();  

            //services
            if(!SimpleIoc.Default.IsRegistered<AggregateServices>())
                SimpleIoc.Default.Register<AggregateServices>();  
            if(!SimpleIoc.Default.IsRegistered<ServiceProxy>())
                SimpleIoc.Default.Register<ServiceProxy>();
            if(!SimpleIoc.Default.IsRegistered<AppStateProxy>())
                SimpleIoc.Default.Register<AppStateProxy>();

            //mediators
            if(!SimpleIoc.Default.IsRegistered<ConfigurationMediator>())
                SimpleIoc.Default.Register<ConfigurationMediator>();
            if(!SimpleIoc.Default.IsRegistered<ProgramMediator>())
                SimpleIoc.Default.Register<ProgramMediator>();
            if(!SimpleIoc.Default.IsRegistered<ScheduleMediator>())
                SimpleIoc.Default.Register<ScheduleMediator>();
            if(!SimpleIoc.Default.IsRegistered<EvaluationsMediator>())
                SimpleIoc.Default.Register<EvaluationsMediator>();
            if(!SimpleIoc.Default.IsRegistered<SponsorExhibitorsMediator>())
                SimpleIoc.Default.Register<SponsorExhibitorsMediator>();
            if(!SimpleIoc.Default.IsRegistered<AttendeeMediator>())
                SimpleIoc.Default.Register<AttendeeMediator>();
            if (!SimpleIoc.Default.IsRegistered<FilterMediator>())
                SimpleIoc.Default.Register<FilterMediator>();
            if(!SimpleIoc.Default.IsRegistered<MessagingMediator>())
                SimpleIoc.Default.Register<MessagingMediator>();
            if(!SimpleIoc.Default.IsRegistered<CachedDictionary>())
                SimpleIoc.Default.Register<CachedDictionary>();

            SimpleIoc.Default.Register<ApiDataLoader>();

            // Reset clears the mapping configuration left by any earlier call, so Initialize
            // builds a fresh setup instead of running on top of the old static one.
            Mapper.Reset();
            Mapper.Initialize(cfg =>
            {
                cfg.AddProfile<ServiceModelToAppModelProfile>();
                cfg.LinkChildEntities();
            });
        }
    }
}
