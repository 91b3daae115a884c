/*
 * Keeps the current authentication and configuration in app state, backed by copies in the
 * database. GetConfiguration returns the cached configuration unless it is missing or a refresh is
 * forced; otherwise GetConfigurationFromAPI takes the access token from GetAuthentication, calls
 * the service proxy, maps the result, replaces the stored rows and updates app state. The
 * authentication and configuration methods wrap failures in SolriTraFrameworkException, except
 * that SolriTraUnauthorizeException passes through GetConfiguration and GetConfigurationFromAPI
 * unchanged.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Albevo.Mobile.Threading;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
    public class ConfigurationMediator : BaseMediator
    {
        /// <summary>
        /// Guards only the app-state write of a fetched configuration; the database delete and save
        /// steps run outside it.
        /// </summary>
        private AsyncLock locker = new AsyncLock();

        public ConfigurationMediator(AggregateServices AggregateServices)
            : base(AggregateServices)
        {
        }

        public void LoadConfiguration()
        {
            // Passing forceRefresh means the queued load always goes to the service, even when a
            // configuration is already cached.
            this.BackgroundDataLoader.EnqueueBackgroundDataLoad<Configuration>(
                () => GetConfiguration(forceRefresh: true),
                AsyncPriority.Low);
        }

        public async Task SaveAuthentication(Authentication auth)
        {
            try
            {
                // App state is updated before the database, so it already holds the new value if
                // the delete or save that follows fails.
                this.AppState.SetCurrent<Authentication>(auth);
                await this.DbMediator.DeleteAllEntitiesAsync<Authentication>(includeChildren: true);
                await this.DbMediator.SaveEntityAsync<Authentication>(auth);
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }

        public async Task<Authentication> GetAuthentication()
        {
            Authentication result = null;
            try
            {
                result = this.AppState.GetCurrent<Authentication>();
                // A cached object without an access token counts as missing; the database row, or
                // null if there is none, then replaces the cached value.
                if (result == null || result.AccessToken == null)
                {
                    result = (await this.DbMediator.FirstOrDefaultAsync<Authentication>());
                    this.AppState.SetCurrent<Authentication>(result);
                }
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }

            return result;
        }

        public async Task DeleteAuthentication()
        {
            try
            {
                this.AppState.SetCurrent<Authentication>(null);
                await this.DbMediator.DeleteAllEntitiesAsync<Authentication>(includeChildren: true);
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }

        private async Task<Configuration> GetConfigurationFromAPI()
        {
            try
            {
                var authentication = await this.GetAuthentication();
                var token = authentication.AccessToken;
                var config = await this.ServiceProxy.GetConfiguration<Framework.Configuration>(token);
                var appConfig = Mapper.Map<Configuration>(config);

                // Old configuration rows and their children are deleted before the mapped one is
                // saved, so the new row replaces the old ones instead of adding to them.
                await this.DbMediator.DeleteAllEntitiesAsync<Configuration>(includeChildren: true);
                await this.DbMediator.SaveEntityWithChildrenAsync<Configuration>(appConfig);

                using (await this.locker.LockAsync())
                {
					this.AppState.SetCurrent<Configuration>(appConfig);
				}
				
                return appConfig;
            }
            catch (SolriTraUnauthorizeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }
        }

        public async Task<Configuration> GetConfiguration(bool forceRefresh = false)
        {
            Configuration result = null;
            try
            {
                result = this.AppState.GetCurrent<Configuration>();
                // Example: with a configuration cached and forceRefresh false, no service call is
                // made; with forceRefresh true, it is fetched again.
                if (result == null || forceRefresh)
                {
                    result = await this.GetConfigurationFromAPI();
                }
            }
            catch (SolriTraUnauthorizeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, ex);
            }

            return result;
        }

		public async Task<string> GetTimezoneId()
		{
			var configuration = await this
				.GetConfiguration();

			if (configuration.Modules != null
				&& configuration.Modules.GeneralInfo != null)
			{
				// Only the first GeneralInfo entry is consulted; null is returned when the
				// modules, that entry, its values or a non-blank id are missing.
				var info = configuration.Modules.GeneralInfo.FirstOrDefault();

				if (info != null
					&& info.Values != null
					&& !string.IsNullOrWhiteSpace(info.Values.IanaTimezoneId))
				{
					return info.Values.IanaTimezoneId;
				}
			}

			return null;
		}
    }
}
