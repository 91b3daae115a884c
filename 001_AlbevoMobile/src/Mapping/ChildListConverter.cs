using System.Collections.Generic;

using AutoMapper;

using Albevo.Mobile.Domain;

using SQLite.Net.Attributes;

namespace Albevo.Mobile.Mapping
{
    /// <summary>
    /// Declares the converter interface without implementing Convert.
    /// </summary>
    public class ChildListConverter<TSource, TDest, TParent> : ITypeConverter<List<TSource>, List<TDest>>
        where TDest : BaseEntity, IChildEntity<TParent>
        where TParent : BaseEntity
    {
    }
}
