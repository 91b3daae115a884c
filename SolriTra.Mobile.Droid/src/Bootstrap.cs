/*
 * Sets up analytics and fills the MvvmLight SimpleIoc default container with the mobile services
 * the app resolves later. Each registration is guarded by IsRegistered, so calling Run again keeps
 * the existing registrations, while AnalyticsUtility.Init runs on every call.
 */
using Albevo.Mobile.Core;
using Albevo.Mobile.Utility;
using Albevo.Mobile.Utility.Droid;
using Albevo.Mobile.Droid;

using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Ioc;

namespace SolriTra.Mobile.Droid
{
    public static class Bootstrap
    {
        public static void Run()
        {
            AnalyticsUtility.Init("UA-XXXXXXXX-X");

            if (!SimpleIoc.Default.IsRegistered<DatabaseMediator>())
            {
                SimpleIoc.Default.Register<DatabaseMediator>();
            }

            if (!SimpleIoc.Default.IsRegistered<Albevo.Mobile.Proxies.DatabaseProxy>())
            {
                SimpleIoc.Default.Register<Albevo.Mobile.Proxies.DatabaseProxy>();
            }

            if (!SimpleIoc.Default.IsRegistered<ConfigurationMediator>())
            {
                SimpleIoc.Default.Register<ConfigurationMediator>();
            }

            if (!SimpleIoc.Default.IsRegistered<ILogUtility>())
            {
                // Registered with a factory, so SimpleIoc builds the LogUtility through this
                // lambda instead of picking a constructor itself.
                SimpleIoc.Default.Register<ILogUtility>(() => new LogUtility());
            }

            if (!SimpleIoc.Default.IsRegistered<IReportUtility>())
            {
                // Reports go to AnalyticsUtility, the same type initialised at the start of Run.
                SimpleIoc.Default.Register<IReportUtility, AnalyticsUtility>();
            }

            if (!SimpleIoc.Default.IsRegistered<IDateTimeHelper>())
            {
                SimpleIoc.Default.Register<IDateTimeHelper, DateTimeHelper>();
            }

            if (!SimpleIoc.Default.IsRegistered<IPicture>())
            {
                SimpleIoc.Default.Register<IPicture, Picture>();
            }
        }
    }
}
