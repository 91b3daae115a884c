/*
 * Merges a source list into an existing destination list, in two versions: one keyed by Guid and
 * one with a generic key. A null source gives null, and a null destination starts a new list. For
 * each source element, a destination item that equals it is updated in place; otherwise a new item
 * is mapped and appended. When the new item is a child entity and ChildEntityMapping has a current
 * parent, the item also gets that parent's Id as ParentId. Destination items that match no source
 * element are kept.
 */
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
        public List<TDest> Convert(List<TSource> sourceValue, List<TDest> destinationValue, ResolutionContext context)
        {
            if (sourceValue == null)
            {
                return null;
            }

            var destination = destinationValue ?? new List<TDest>();

            foreach (var srcValue in sourceValue)
            {
                // i.Equals(srcValue) resolves to IEquatable<TSource>.Equals, so matching follows
                // the destination type's own rule, not the Id comparison in BaseEntity. Items
                // appended earlier in this loop are searched too, so if source [A, B, A2] has A2
                // equal to A, A2 is mapped onto the item made from A.
                var destValue = destination.FirstOrDefault(i => i.Equals(srcValue));

                if (destValue != null)
                {
                    Mapper.Map(srcValue, destValue);
                    continue;
                }

                var mapped = Mapper.Map<TDest>(srcValue);

                // ParentId is set only when both conditions hold; otherwise the mapped item keeps
                // whatever ParentId the mapping gave it.
                if (mapped is IChildEntityBase<Guid> && ChildEntityMapping.CurrentParent<BaseEntity>() != null)
                {
                    ((IChildEntityBase<Guid>)mapped).ParentId = ChildEntityMapping.CurrentParent<BaseEntity>().Id;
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
        public List<TDest> Convert(List<TSource> sourceValue, List<TDest> destinationValue, ResolutionContext context)
        {
            if (sourceValue == null)
            {
                return null;
            }

            var destination = destinationValue ?? new List<TDest>();

            foreach (var srcValue in sourceValue)
            {
                var destValue = destination.FirstOrDefault(i => i.Equals(srcValue));

                if (destValue != null)
                {
                    Mapper.Map(srcValue, destValue);
                    continue;
                }

                var mapped = Mapper.Map<TDest>(srcValue);

                // Same matching and parent linking as above, with the key type TKey in place of
                // Guid.
                if (mapped is IChildEntityBase<TKey> && ChildEntityMapping.CurrentParent<BaseEntity<TKey>>() != null)
                {
                    ((IChildEntityBase<TKey>)mapped).ParentId = ChildEntityMapping.CurrentParent<BaseEntity<TKey>>().Id;
                }

                destination.Add(mapped);

            }

            return destination;
        }
    }
}
