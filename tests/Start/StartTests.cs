/*
 * Checks what a fresh start leaves behind: the welcome page shown by the host, the local database
 * file, and the services registered in the default SimpleIoc container. Each listed service type
 * must resolve to an instance.
 */
using System;
using System.IO;
using Albevo.Mobile.Core;
using Albevo.Mobile.Proxies;
using Albevo.Mobile.Utility;
using GalaSoft.MvvmLight.Ioc;
using SolriTra.Host;
using SolriTra.Mobile;
using SolriTra.Mobile.Droid;
using SolriTra.Mobile.Framework;
using SolriTra.Mobile.Views;
using SolriTra.Tests.Jobs;
using Xunit;

namespace SolriTra.Tests.Start
{
    /// <summary>The start command's path: the host launches MainActivity on a fresh install and runs the main loop, against the server stand-in.</summary>
    [Collection(ServerFixture.Collection)]
    public class StartTests
    {
        public StartTests(ServerFixture server) => AppHarness.StartApp(server);

        [Fact]
        public void MainActivityCreatesTheDatabaseRegistersServicesAndShowsTheWelcomePage()
        {
            Assert.Contains(AndroidHost.ShownPages, p => p is WelcomePage);
            Assert.True(File.Exists(DatabaseAccessHelper.GetLocalFilePath("SolriTra.db")));
            // Each type resolves from the default container; a missing registration fails that
            // type's assertion.
            foreach (var service in new[] { typeof(DatabaseMediator), typeof(DatabaseProxy), typeof(ConfigurationMediator), typeof(ILogUtility), typeof(IReportUtility), typeof(IDateTimeHelper), typeof(IPicture) })
                Assert.NotNull(SimpleIoc.Default.GetInstance(service));
        }
    }
}
