/*
 * Holds a named app's per-environment connection settings and exposes a static Current instance
 * that anyone can set. Both lookups index Configs directly.
 */
using System;
using System.Collections.Generic;

namespace Albevo.Mobile.Salesforce
{
    /// <summary>
    /// Permits a salesforce app to be configured with sandboxes that developers use.
    /// </summary>
    public class SalesforceAppConfig
    {
        public SalesforceAppConfig()
        {
            
        }

        public static SalesforceAppConfig Current { get; set; }

        public string Name { get; set; }

        public List<EnvironmentConfig> Configs { get; set; }

        public EnvironmentConfig FromIndex(int index)
        {
            return Configs[index];
        }

        public EnvironmentConfig FromEnvironment(SalesforceEnvironments environment)
        {
            // The enum's numeric value is used as the list index, so Configs must be ordered to
            // match the enum values. For example, a value of 1 reads Configs[1], and a value past
            // the end throws.
            return Configs[(int)environment];
        }
    }

    public class EnvironmentConfig
    {
        public EnvironmentConfig()
        {
            
        }

        public SalesforceEnvironments Environment { get; set; }
        public string Host { get; set; }
        public string ClientKey { get; set; }
        public string Redirect { get; set; }
    }
}
