/*
 * Tests AutoMapper mapping of an owner DTO into an entity whose child lists must point back at
 * their owner. MapProfile parses the string id into a Guid and maps each tag Guid and note string
 * to a child entity. The tag list goes through ChildListConverter, and notes are built with
 * CreateChildEntity. LinkChildEntities is added to the configuration next to the profile. The test
 * checks that each child gets the owner and its id, that an empty list stays empty, and that a
 * child mapped on its own is not linked.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using Albevo.Mobile.Domain;
using Albevo.Mobile.Mapping;
using SQLite.Net.Attributes;
using Xunit;

namespace SolriTra.Tests.Core
{
    public class MapOwnerDto { public string Id { get; set; } public List<Guid> Tags { get; set; } public List<string> Notes { get; set; } }

    public class MapOwner : BaseEntity
    {
        /// <summary>
        /// Ignore keeps the child lists and the Parent reference out of the SQLite columns, so only
        /// ParentId and plain values are stored.
        /// </summary>
        [Ignore] public List<MapTag> Tags { get; set; }
        [Ignore] public List<MapNote> Notes { get; set; }
    }

    public class MapTag : BaseEntity, IChildEntity<MapOwner>
    {
        public Guid ParentId { get; set; }
        [Ignore] public MapOwner Parent { get; set; }
        public Guid TagId { get; set; }
    }

    public class MapNote : BaseEntity, IChildEntity<MapOwner>
    {
        public Guid ParentId { get; set; }
        [Ignore] public MapOwner Parent { get; set; }
        public string Text { get; set; }
    }

    public class MapProfile : Profile
    {
        public MapProfile()
        {
            // Id arrives as a string and must parse as a Guid; a malformed string makes Guid.Parse
            // throw during the map.
            CreateMap<MapOwnerDto, MapOwner>().ForMember(p => p.Id, opt => opt.MapFrom(s => Guid.Parse(s.Id)));
            CreateMap<Guid, MapTag>().ForMember(t => t.TagId, opt => opt.MapFrom(g => g));
            // The whole tag list is converted at once by ChildListConverter, which is given the
            // source, child and owner types.
            CreateMap<List<Guid>, List<MapTag>>().ConvertUsing<ChildListConverter<Guid, MapTag, MapOwner>>();
            // Notes are built through the resolution context instead of with new. A note mapped on
            // its own keeps an empty ParentId.
            CreateMap<string, MapNote>().ConstructUsing((s, ctx) => ctx.CreateChildEntity<MapNote, MapOwner>())
                .ForMember(n => n.Text, opt => opt.MapFrom(s => s));
        }
    }

    public class MappingTests
    {
        [Fact]
        public void ChildrenAreTiedToTheOwnerBeingMapped()
        {
            // LinkChildEntities is called on the configuration after the profile has been added.
            var mapper = new MapperConfiguration(cfg => { cfg.AddProfile<MapProfile>(); cfg.LinkChildEntities(); }).CreateMapper();
            var tags = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() };
            var dto = new MapOwnerDto { Id = Guid.NewGuid().ToString(), Tags = tags, Notes = new List<string> { "a" } };

            var owner = mapper.Map<MapOwner>(dto);

            // The order is kept: the TagIds come back in the same order as the DTO's Guids.
            Assert.Equal(tags, owner.Tags.ConvertAll(t => t.TagId));
            Assert.All(owner.Tags, t => Assert.Same(owner, t.Parent));
            // Each child's ParentId is the owner's Id parsed from the DTO string, and Parent is
            // that same owner instance.
            Assert.All(owner.Tags, t => Assert.Equal(owner.Id, t.ParentId));
            var note = Assert.Single(owner.Notes);
            Assert.Equal(("a", owner.Id), (note.Text, note.ParentId));
            // The tag list here is empty and Notes is left null. Only Tags is checked, and it maps
            // to an empty list rather than null.
            Assert.Empty(mapper.Map<MapOwner>(new MapOwnerDto { Id = dto.Id, Tags = new List<Guid>() }).Tags);
            // Outside an owner's map a child is built unlinked.
            Assert.Equal(Guid.Empty, mapper.Map<MapNote>("b").ParentId);
        }
    }
}
