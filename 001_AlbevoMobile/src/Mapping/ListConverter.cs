using System;
using System.Collections.Generic;
using System.Linq;

using AutoMapper;

using Albevo.Mobile.Domain;

namespace Albevo.Mobile.Mapping
{
    public class ListConverter<TSource, TDest> : ITypeConverter<List<TSource>, List<TDest>>
        where TSource : BaseEntity, IEquatable<TDest>
        where TDest : BaseEntity, IEquatable<TSource>
    {
        public List<TDest> Convert(ResolutionContext context)
        {
            // A null source list maps to null, not to an empty list.
            if (context.SourceValue == null)
            {
                return null;
            }

            // Reusing the existing destination list updates matching children in place instead of
            // replacing the list.
            var destination = (List<TDest>)context.DestinationValue ?? new List<TDest>();

            var source = (List<TSource>)context.SourceValue;
            foreach (var srcValue in source)
            {
                // Matching relies on the IEquatable implementations between the source and
                // destination types.
                var destValue = destination.FirstOrDefault(i => i.Equals(srcValue));

                if (destValue != null)
                {
                    // Existing children are updated in place; destination children absent from the
                    // source are kept, not removed.
                    Mapper.Map(srcValue, destValue);
                    continue;
                }

                var mapped = Mapper.Map<TDest>(srcValue);

                // A newly mapped child is linked to the parent being mapped, when that parent is a
                // Guid-keyed entity.
                if (mapped is IChildEntityBase<Guid> && context.Parent.DestinationValue is BaseEntity)
                {
                    ((IChildEntityBase<Guid>)mapped).ParentId = ((BaseEntity)context.Parent.DestinationValue).Id;
                }

                destination.Add(mapped);

            }

            return destination;
        }
    }

    public class ListConverter<TSource, TDest, TKey> : ITypeConverter<List<TSource>, List<TDest>>
        where TSource : BaseEntity<TKey>, IEquatable<TDest>
        where TDest : BaseEntity<TKey>, IEquatable<TSource>
    {
        public List<TDest> Convert(ResolutionContext context)
        {
            if (context.SourceValue == null)
            {
                return null;
            }

            var destination = (List<TDest>)context.DestinationValue ?? new List<TDest>();

            var source = (List<TSource>)context.SourceValue;
            foreach (var srcValue in source)
            {
                // A source item is matched to an existing destination child through its IEquatable
                // implementation.
                var destValue = destination.FirstOrDefault(i => i.Equals(srcValue));

                if (destValue != null)
                {
                    // Existing children are mapped in place; children missing from the source stay
                    // in the list.
                    Mapper.Map(srcValue, destValue);
                    continue;
                }

                var mapped = Mapper.Map<TDest>(srcValue);

                // New children receive the parent's id only when the parent destination has the
                // same key type.
                if (mapped is IChildEntityBase<TKey> && context.Parent.DestinationValue is BaseEntity<TKey>)
                {
                    ((IChildEntityBase<TKey>)mapped).ParentId = ((BaseEntity<TKey>)context.Parent.DestinationValue).Id;
                }

                destination.Add(mapped);

            }

            return destination;
        }
    }
}
