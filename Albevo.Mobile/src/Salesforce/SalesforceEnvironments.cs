namespace Albevo.Mobile.Salesforce
{
    /// <summary>
    /// Order matches SalesforceAppConfig.Configs.
    /// </summary>
    public enum SalesforceEnvironments
    {
        Production,
        Sandbox
    }
}
