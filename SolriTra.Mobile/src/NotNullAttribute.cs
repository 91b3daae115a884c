using System;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Code annotation: the marked value is never null (read by analysers only).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
