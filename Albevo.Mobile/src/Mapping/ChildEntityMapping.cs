using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoMapper;
using AutoMapper.Configuration;
using Albevo.Mobile.Domain;

namespace Albevo.Mobile.Mapping
{
    /// <summary>
    /// Tracks the entities being mapped on this thread (AutoMapper 8 gives a converter no parent),
    /// so children built inside a parent's map are linked to it.
    /// </summary>
    public static class ChildEntityMapping
    {
        class Frame
        {
            public object Entity;
            public List<IChildEntityBase<Guid>> Children = new List<IChildEntityBase<Guid>>();
        }

        [ThreadStatic] static List<Frame> frames;

        static List<Frame> Frames { get { return frames ?? (frames = new List<Frame>()); } }

        /// <summary>
        /// Call last inside Mapper.Initialize, after the profiles are added. Each entity map then
        /// records its destination while its members map, and when it ends writes its Id into
        /// ParentId of the children linked to it (the Id may map after the children). It also drops
        /// the constrained generic source extension methods that AutoMapper 8 fails to instantiate
        /// on .NET 7 and later.
        /// </summary>
        public static void LinkChildEntities(this IMapperConfigurationExpression cfg)
        {
            var extensionMethodsField = typeof(Profile).GetField("_sourceExtensionMethods", BindingFlags.NonPublic | BindingFlags.Instance);
            var profiles = ((MapperConfigurationExpression)cfg).Profiles.Cast<Profile>().Concat(new[] { (Profile)cfg });
            foreach (var profile in profiles)
                ((List<MethodInfo>)extensionMethodsField.GetValue(profile)).RemoveAll(m => m.IsGenericMethodDefinition
                    && m.GetGenericArguments().Any(a => a.GetGenericParameterConstraints().Length > 0));

            cfg.ForAllMaps((map, expression) =>
            {
                // The untyped hooks cannot take a value-type source.
                if (!typeof(IEntity).IsAssignableFrom(map.DestinationType) || map.SourceType.GetTypeInfo().IsValueType)
                    return;
                expression.BeforeMap((src, dest) => Frames.Add(new Frame { Entity = dest }));
                expression.AfterMap((src, dest) =>
                {
                    var i = Frames.FindLastIndex(f => f.Entity == dest);
                    if (i < 0)
                        return;
                    if (dest is BaseEntity parent)
                        Frames[i].Children.ForEach(c => c.ParentId = parent.Id);
                    Frames.RemoveRange(i, Frames.Count - i);
                });
            });
        }

        /// <summary>
        /// The innermost entity of type T being mapped on this thread, or null.
        /// </summary>
        public static T CurrentParent<T>() where T : class
        {
            return Frames.Select(f => f.Entity).LastOrDefault(e => e is T) as T;
        }

        /// <summary>
        /// Links child to the innermost TParent being mapped; outside any such map it stays
        /// unlinked.
        /// </summary>
        public static TChild LinkToParent<TChild, TParent>(TChild child)
            where TChild : IChildEntity<TParent>
            where TParent : BaseEntity
        {
            var frame = Frames.LastOrDefault(f => f.Entity is TParent);
            if (frame != null)
            {
                child.Parent = (TParent)frame.Entity;
                child.ParentId = child.Parent.Id;
                frame.Children.Add(child);
            }
            return child;
        }

        /// <summary>
        /// For ConstructUsing((src, ctx) => ctx.CreateChildEntity&lt;C, P&gt;()): a new child
        /// linked to the P being mapped.
        /// </summary>
        public static TChild CreateChildEntity<TChild, TParent>(this ResolutionContext context)
            where TChild : BaseEntity, IChildEntity<TParent>, new()
            where TParent : BaseEntity
        {
            return LinkToParent<TChild, TParent>(new TChild());
        }
    }
}
