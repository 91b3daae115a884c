using System.Collections.Generic;

using AutoMapper;

using Albevo.Mobile.Domain;

using SQLite.Net.Attributes;

namespace Albevo.Mobile.Mapping
{
    /// <summary>
    /// Maps each source element with its own map into a new child linked to the TParent being
    /// mapped. A null source gives null, an empty one an empty list.
    /// </summary>
    public class ChildListConverter<TSource, TDest, TParent> : ITypeConverter<List<TSource>, List<TDest>>
        where TDest : BaseEntity, IChildEntity<TParent>
        where TParent : BaseEntity
    {
        public List<TDest> Convert(List<TSource> source, List<TDest> destination, ResolutionContext context)
        {
            if (source == null)
                return null;
            var children = new List<TDest>();
            foreach (var src in source)
                children.Add(ChildEntityMapping.LinkToParent<TDest, TParent>(context.Mapper.Map<TDest>(src)));
            return children;
        }
    }
}
