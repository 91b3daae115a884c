/*
 * Registers AutoMapper maps that turn service-side models into the app's Mobile models for the
 * program schedule, topics, speakers, evaluations, surveys, configuration modules, companies,
 * attendees and message threads. Where a map asks for it, a string Id becomes a Guid through
 * Guid.Parse. Nested types are built with ctx.CreateChildEntity, whose second type argument names
 * the parent one level up, and lists of Guids become link entities through ChildListConverter.
 * AfterMap hooks run on the filled destination: some set Parent back-references, and others fetch
 * a timezone id from the ConfigurationMediator in SimpleIoc and shift date fields into it. That
 * mediator therefore has to be registered before any of those maps run.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using Albevo.Mobile.Mapping;
using Albevo.Mobile.Domain;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;

namespace SolriTra.Mobile.Framework
{
    /// <summary>
    /// All maps are declared in the constructor, so they are only in effect once this profile has
    /// been added to an AutoMapper configuration.
    /// </summary>
    public class ServiceModelToAppModelProfile : Profile
    {
        /// <summary>
        /// The name comes from the runtime type, so a subclass would report its own class name
        /// instead of this one.
        /// </summary>
        public override string ProfileName
        {
            get { return GetType().Name; }
        }

        public ServiceModelToAppModelProfile()
        {
            // Guid.Parse throws ArgumentNullException on a null Id and FormatException on a string
            // that is not a Guid, and either one aborts the whole map.
            CreateMap<Program, Mobile.Program>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => Guid.Parse(sb.Id)));

            CreateMap<ProgramDay, Mobile.ProgramDay>();

            // Category Id is copied without parsing, and ParentId needs an explicit member map
            // because the destination names it ParentCategoryId.
            CreateMap<Category, Mobile.Category>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => sb.Id))
                .ForMember(p => p.ParentCategoryId, opt => opt.MapFrom(sb => sb.ParentId));

            // Start and Finish are moved into the event timezone only after the members are
            // copied, because AfterMap runs on the filled destination; the map waits for the
            // timezone, so what it returns is already converted.
            CreateMap<Timeslot, Mobile.Timeslot>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => Guid.Parse(sb.Id)))
                .AfterMap(
                (source, destination) => InjectTimezone(source, destination).GetAwaiter().GetResult()
            );

            // Room ids go through the same Guid.Parse as Program, so a malformed room id fails the
            // map in the same way.
            CreateMap<Room, Mobile.Room>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => Guid.Parse(sb.Id)));

            // Agenda gets both the Guid parse and the Start/Finish timezone shift. The
            // InjectTimezone overload is picked at compile time from the lambda's source and
            // destination types.
            CreateMap<Agenda, Mobile.Agenda>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => Guid.Parse(sb.Id)))
                .AfterMap(
                (source, destination) => InjectTimezone(source, destination).GetAwaiter().GetResult()
            );

            // A Meeting becomes a RegistrantMeeting created as a child of RegistrantSchedule. The
            // service's Name is written to Title, because the member names differ and convention
            // would not pair them.
            CreateMap<Meeting, RegistrantMeeting>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<RegistrantMeeting, Mobile.RegistrantSchedule>())
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => Guid.Parse(sb.Id)))
                .ForMember(p => p.Title, opt => opt.MapFrom(sb => sb.Name))
                .AfterMap(
                (source, destination) => InjectTimezone(source, destination).GetAwaiter().GetResult()
            );

            // These maps rely on convention only, so members are copied by matching names and
            // nothing is converted.
            CreateMap<ItemInfo, Mobile.ItemInfo>();
            CreateMap<RegistrantSchedule, Mobile.RegistrantSchedule>();

            CreateMap<Document, Mobile.Document>();
            CreateMap<VenueSection, Mobile.VenueSection>();
            // Speaker ids are parsed into Guids, while the topic and category lists below are
            // built from raw Guid lists.
            CreateMap<Speaker, Mobile.Speaker>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => Guid.Parse(sb.Id)));

            // The single-Guid map writes the Guid itself into SpeakerTopicId. The list map beside
            // it hands the whole List<Guid> to ChildListConverter, typed with Mobile.Speaker as
            // its third argument.
            CreateMap<Guid, SpeakerTopic>()
                .ForMember(dest => dest.SpeakerTopicId, opt => opt.MapFrom(sb => sb));
            CreateMap<List<Guid>, List<SpeakerTopic>>()
                .ConvertUsing<ChildListConverter<Guid, SpeakerTopic, Mobile.Speaker>>();

            CreateMap<Guid, SpeakerCategory>()
                .ForMember(dest => dest.SpeakerCategoryId, opt => opt.MapFrom(sb => sb));
            CreateMap<List<Guid>, List<SpeakerCategory>>()
                .ConvertUsing<ChildListConverter<Guid, SpeakerCategory, Mobile.Speaker>>();

            // ItemInfo has several destinations: Mobile.ItemInfo, SpeakerItemInfo, TopicItemInfo
            // and CompanyInfoItem. The destination type requested at the call decides which map
            // runs and which parent type is named.
            CreateMap<ItemInfo, SpeakerItemInfo>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<SpeakerItemInfo, Mobile.Speaker>());

            CreateMap<Guid, TopicCategory>()
                .ForMember(dest => dest.CategoryId, opt => opt.MapFrom(sb => sb));
            CreateMap<List<Guid>, List<TopicCategory>>()
                .ConvertUsing<ChildListConverter<Guid, TopicCategory, Mobile.Topic>>();

            CreateMap<Guid, TopicSpeaker>()
                .ForMember(dest => dest.SpeakerId, opt => opt.MapFrom(sb => sb));
            CreateMap<List<Guid>, List<TopicSpeaker>>()
                .ConvertUsing<ChildListConverter<Guid, TopicSpeaker, Mobile.Topic>>();

            CreateMap<Document, TopicDocument>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<TopicDocument, Mobile.Topic>());

            // Topic gets the Guid parse and the Start/Finish shift through the Topic/Mobile.Topic
            // overload of InjectTimezone.
            CreateMap<Topic, Mobile.Topic>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => Guid.Parse(sb.Id)))
                .AfterMap(
                (source, destination) => InjectTimezone(source, destination).GetAwaiter().GetResult()
            );

            //Additional conversion.
            CreateMap<Topic, RegistrantScheduleTopic>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<RegistrantScheduleTopic, Mobile.RegistrantSchedule>())
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => Guid.Parse(sb.Id)))
                .AfterMap(
                (source, destination) => InjectTimezone(source, destination).GetAwaiter().GetResult()
            );
            // This map copies an already-mapped app topic into a schedule topic. It has no
            // AfterMap, so Start and Finish are copied as they stand and are not shifted a second
            // time.
            CreateMap<Mobile.Topic, RegistrantScheduleTopic>();

            // Sessions and topic item infos are created as children of Mobile.Topic.
            CreateMap<Session, Mobile.Session>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.Session, Mobile.Topic>());
            CreateMap<ItemInfo, TopicItemInfo>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<TopicItemInfo, Mobile.Topic>());

            // Copying members does not set the Parent back-references, so this hook walks every
            // question and each of its answers to set them. If Questions or a question's Answers
            // is null, the foreach throws NullReferenceException.
            CreateMap<Evaluation, Mobile.Evaluation>()
                .AfterMap((source, destination) =>
                {
                    foreach (var question in destination.Questions)
                    {
                        question.Parent = destination;

                        foreach (var answer in question.Answers)
                        {
                            answer.Parent = question;
                        }
                    }
                });

            // Completed and pending survey containers come from the same SurveyResponseList type.
            // In both, each survey's Parent is pointed at the container after the copy.
            CreateMap<SurveyResponseList, CompletedSurveys>()
                .AfterMap((source, destination) =>
                {
                    foreach (var survey in destination.Surveys)
                    {
                        survey.Parent = destination;
                    }
                });
            CreateMap<SurveyResponseList, PendingSurveys>()
                .AfterMap((source, destination) =>
                {
                    foreach (var survey in destination.Surveys)
                    {
                        survey.Parent = destination;
                    }
                });

            // CompletedDate is shifted here inline, using the same mediator lookup as
            // InjectTimezone. The pending map below has no such step, so its dates are left as
            // sent.
            CreateMap<SurveyObject, CompletedSurveyObject>()
                .AfterMap((source, destination) =>
                {
                    var timezoneHandler = SimpleIoc.Default.GetInstance<ConfigurationMediator>();
                    // The async lookup is waited on synchronously, because AfterMap only accepts a
                    // synchronous action.
                    var timezoneId = timezoneHandler.GetTimezoneId().GetAwaiter().GetResult();
                    if (timezoneId != null)
                        destination.CompletedDate = destination.CompletedDate.ConvertToTimeZone(timezoneId);
                });
            CreateMap<SurveyObject, PendingSurveyObject>();

            // The answer's Id is moved to EvaluationAnswerId, because the destination has no
            // member with a matching name.
            CreateMap<EvaluationAnswer, Mobile.EvaluationAnswer>()
                .ForMember(dest => dest.EvaluationAnswerId, opt => opt.MapFrom(sb => sb.Id));

            CreateMap<Guid, EvaluationCategory>()
                .ForMember(dest => dest.CategoryId, opt => opt.MapFrom(sb => sb));
            CreateMap<List<Guid>, List<EvaluationCategory>>()
                .ConvertUsing<ChildListConverter<Guid, EvaluationCategory, Mobile.Evaluation>>();

            // The cast keeps the underlying integer, so both enums need the same numbers for the
            // same meaning. A value with no named member still casts without error.
            CreateMap<EvaluationQuestion, Mobile.EvaluationQuestion>()
                .ForMember(dest => dest.QuestionType, opt => opt.MapFrom((src) => (Mobile.EvaluationQuestionType)src.QuestionType))
                .ForMember(dest => dest.QuestionId, opt => opt.MapFrom(src => src.Id));

            // After the copy, every UIConfig has its Name and colour values overwritten with the
            // fixed strings below, and ColorPrimaryText is emptied. Whatever the service sent for
            // these fields is discarded, and a null Modules or UIConfig throws
            // NullReferenceException.
            CreateMap<Configuration, Mobile.Configuration>()
            .AfterMap((source, destination) =>
            {
                foreach (var uiConfig in destination.Modules.UIConfig)
                {
                    uiConfig.Name = "UIConfig";
                    uiConfig.Values.ColorPrimary = "#009cde";
                    uiConfig.Values.ColorHighlight = "#e57200";
                    uiConfig.Values.ColorAccent = "#e57200";
                    uiConfig.Values.ColorPrimaryText = string.Empty;
                }
            });

            //Configuration of modules
            CreateMap<Floorplan, Mobile.Floorplan>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.Floorplan, Mobile.VenueItem>());
            // From here the maps build the configuration tree. Configuration holds
            // ModuleContainer, which holds the module items, which hold their values, which hold
            // filters and fields; each ConstructUsing names the parent one level up.
            CreateMap<ModuleContainer, Mobile.ModuleContainer>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.ModuleContainer, Mobile.Configuration>());
            CreateMap<UIConfig, Mobile.UIConfig>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.UIConfig, Mobile.ModuleContainer>());
            CreateMap<UIConfigValue, Mobile.UIConfigValue>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.UIConfigValue, Mobile.UIConfig>());
            CreateMap<SessionEvalFormItem, Mobile.SessionEvalFormItem>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.SessionEvalFormItem, Mobile.ModuleContainer>());
            CreateMap<GeneralInfo, Mobile.GeneralInfo>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.GeneralInfo, Mobile.ModuleContainer>());
            CreateMap<ScheduleBuilderItem, Mobile.ScheduleBuilderItem>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.ScheduleBuilderItem, Mobile.ModuleContainer>());
            CreateMap<AttendeeDirectoryItem, Mobile.AttendeeDirectoryItem>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.AttendeeDirectoryItem, Mobile.ModuleContainer>());
            CreateMap<ExhibitorCatalogItem, Mobile.ExhibitorCatalogItem>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.ExhibitorCatalogItem, Mobile.ModuleContainer>());
            // GeneralInfoValue maps to GeneralInfoValues under GeneralInfo. VenueItem hangs below
            // it, and Floorplan hangs below VenueItem.
            CreateMap<GeneralInfoValue, GeneralInfoValues>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<GeneralInfoValues, Mobile.GeneralInfo>());
            CreateMap<VenueItem, Mobile.VenueItem>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.VenueItem, GeneralInfoValues>());
            // Session type mappings are children of the session evaluation form value, which is
            // itself a child of SessionEvalFormItem.
            CreateMap<SessionTypeMapping, Mobile.SessionTypeMapping>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.SessionTypeMapping, SessionEvalFormItemValue>());
            CreateMap<SessionValue, SessionEvalFormItemValue>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<SessionEvalFormItemValue, Mobile.SessionEvalFormItem>());
            CreateMap<ScheduleValue, ScheduleBuilderItemValue>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<ScheduleBuilderItemValue, Mobile.ScheduleBuilderItem>());
            CreateMap<ExhibitorCatalogItemValue, Mobile.ExhibitorCatalogItemValue>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.ExhibitorCatalogItemValue, Mobile.ExhibitorCatalogItem>());
            CreateMap<AttendeeDirectoryItemValue, Mobile.AttendeeDirectoryItemValue>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.AttendeeDirectoryItemValue, Mobile.AttendeeDirectoryItem>());
            // CategoryFilter has three destinations with different parents: schedule builder,
            // attendee directory and exhibitor catalog. The caller picks one by requesting that
            // destination type.
            CreateMap<CategoryFilter, ScheduleBuilderCategoryFilter>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<ScheduleBuilderCategoryFilter, ScheduleBuilderItemValue>());
            CreateMap<CategoryFilter, AttendeeCategoryFilter>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<AttendeeCategoryFilter, Mobile.AttendeeDirectoryItemValue>());
            CreateMap<CategoryFilter, ExhibitorCatalogCategoryFilter>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<ExhibitorCatalogCategoryFilter, Mobile.ExhibitorCatalogItemValue>());
            // CategoryField maps to an exhibitor field or a schedule field in the same way,
            // decided by the destination type.
            CreateMap<CategoryField, ExhibitorCategoryField>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<ExhibitorCategoryField, Mobile.ExhibitorCatalogItemValue>());
            CreateMap<ExpoMapItem, Mobile.ExpoMapItem>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<Mobile.ExpoMapItem, Mobile.ExhibitorCatalogItemValue>());
            CreateMap<CategoryField, ScheduleCategoryField>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<ScheduleCategoryField, ScheduleBuilderItemValue>());
            
            // Company Id is copied as it is, with no Guid.Parse.
            CreateMap<Company, Mobile.Company>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => sb.Id));

            // A company category Guid is written into CategoryId, and the list is built by
            // ChildListConverter with Mobile.Company as the parent type.
            CreateMap<Guid, CompanyCategory>()
                .ForMember(dest => dest.CategoryId, opt => opt.MapFrom(sb => sb));
            CreateMap<List<Guid>, List<CompanyCategory>>()
                .ConvertUsing<ChildListConverter<Guid, CompanyCategory, Mobile.Company>>();

            CreateMap<ItemInfo, CompanyInfoItem>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<CompanyInfoItem, Mobile.Company>());

            // Id comes from the attendee's Key. PhotoLocalPath is null when Photo is null or
            // empty; otherwise it is Name with every space removed, so "A B C" gives "ABC". If a
            // photo is set but Name is null, the Replace call throws.
            CreateMap<Attendee, Mobile.Attendee>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => sb.Key))
                .ForMember(dest => dest.PhotoLocalPath, opt => opt.MapFrom(sb => (string.IsNullOrEmpty(sb.Photo)) ? null : sb.Name.Replace(" ", string.Empty)));

            // Attendee category Guids follow the same link-entity pattern, with Mobile.Attendee as
            // the parent type.
            CreateMap<Guid, AttendeeCategory>()
                .ForMember(dest => dest.CategoryId, opt => opt.MapFrom(sb => sb));
            CreateMap<List<Guid>, List<AttendeeCategory>>()
                .ConvertUsing<ChildListConverter<Guid, AttendeeCategory, Mobile.Attendee>>();

            // Thread Id is copied unparsed, and only Created is moved into the event timezone.
            CreateMap<Thread, Mobile.Thread>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => sb.Id))
                .AfterMap(
                (source, destination) => InjectTimezone(source, destination).GetAwaiter().GetResult()
            );

            CreateMap<Message, Mobile.Message>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => sb.Id))
                .AfterMap(
                (source, destination) => InjectTimezone(source, destination).GetAwaiter().GetResult()
            );

            // A Message can become a standalone Mobile.Message or a ThreadMessage under
            // Mobile.Thread. Both shift Created, each through its own overload.
            CreateMap<Message, ThreadMessage>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<ThreadMessage, Mobile.Thread>())
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => sb.Id))
                .AfterMap(
                (source, destination) => InjectTimezone(source, destination).GetAwaiter().GetResult()
            );
            // Registrant maps to a message author or a thread author, according to the destination
            // type requested.
            CreateMap<Registrant, MessageAuthor>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<MessageAuthor, Mobile.Message>());
            CreateMap<Registrant, ThreadAuthor>()
                .ConstructUsing((src, ctx) => ctx.CreateChildEntity<ThreadAuthor, Mobile.Thread>());

            // HtmlContent Id is copied without parsing.
            CreateMap<HtmlContent, Mobile.HtmlContent>()
                .ForMember(p => p.Id, opt => opt.MapFrom(sb => sb.Id));
        }

        /// <summary>
        /// Each call resolves the mediator from SimpleIoc again and awaits the timezone id. When
        /// that id is null, Start and Finish keep the values copied from the service.
        /// </summary>
        async Task InjectTimezone(Timeslot source, Mobile.Timeslot destination)
        {
            var configMediatr = SimpleIoc.Default.GetInstance<ConfigurationMediator>();
            var timezoneId = await configMediatr.GetTimezoneId();
            if (timezoneId != null)
            {
                destination.Start = destination.Start.ConvertToTimeZone(timezoneId);
                destination.Finish = destination.Finish.ConvertToTimeZone(timezoneId);
            }
        }

        /// <summary>
        /// Agenda overload: it has the same lookup and null rule, and shifts Start and Finish on
        /// the mapped agenda.
        /// </summary>
        async Task InjectTimezone(Agenda source, Mobile.Agenda destination)
        {
            var configMediatr = SimpleIoc.Default.GetInstance<ConfigurationMediator>();
            var timezoneId = await configMediatr.GetTimezoneId();
            if (timezoneId != null)
            {
                destination.Start = destination.Start.ConvertToTimeZone(timezoneId);
                destination.Finish = destination.Finish.ConvertToTimeZone(timezoneId);
            }
        }

        /// <summary>
        /// Meeting overload: it shifts the RegistrantMeeting's Start and Finish once the
        /// Name-to-Title copy has been done.
        /// </summary>
        async Task InjectTimezone(Meeting source, RegistrantMeeting destination)
        {
            var configMediatr = SimpleIoc.Default.GetInstance<ConfigurationMediator>();
            var timezoneId = await configMediatr.GetTimezoneId();
            if (timezoneId != null)
            {
                destination.Start = destination.Start.ConvertToTimeZone(timezoneId);
                destination.Finish = destination.Finish.ConvertToTimeZone(timezoneId);
            }
        }

        /// <summary>
        /// Topic overload: it is reached from the Topic to Mobile.Topic map. The Mobile.Topic to
        /// RegistrantScheduleTopic map does not call it.
        /// </summary>
        async Task InjectTimezone(Topic source, Mobile.Topic destination)
        {
            var configMediatr = SimpleIoc.Default.GetInstance<ConfigurationMediator>();
            var timezoneId = await configMediatr.GetTimezoneId();
            if (timezoneId != null)
            {
                destination.Start = destination.Start.ConvertToTimeZone(timezoneId);
                destination.Finish = destination.Finish.ConvertToTimeZone(timezoneId);
            }
        }

        /// <summary>
        /// Schedule-topic overload: it shifts Start and Finish when a service Topic is mapped
        /// straight into a RegistrantScheduleTopic.
        /// </summary>
        async Task InjectTimezone(Topic source, RegistrantScheduleTopic destination)
        {
            var configMediatr = SimpleIoc.Default.GetInstance<ConfigurationMediator>();
            var timezoneId = await configMediatr.GetTimezoneId();
            if (timezoneId != null)
            {
                destination.Start = destination.Start.ConvertToTimeZone(timezoneId);
                destination.Finish = destination.Finish.ConvertToTimeZone(timezoneId);
            }
        }

        /// <summary>
        /// Thread overload: threads carry only a Created time, so that is the only field shifted.
        /// </summary>
        async Task InjectTimezone(Thread source, Mobile.Thread destination)
        {
            var configMediatr = SimpleIoc.Default.GetInstance<ConfigurationMediator>();
            var timezoneId = await configMediatr.GetTimezoneId();
            if (timezoneId != null)
            {
                destination.Created = destination.Created.ConvertToTimeZone(timezoneId);
            }
        }

        /// <summary>
        /// Message overload: it shifts Created on a standalone Mobile.Message.
        /// </summary>
        async Task InjectTimezone(Message source, Mobile.Message destination)
        {
            var configMediatr = SimpleIoc.Default.GetInstance<ConfigurationMediator>();
            var timezoneId = await configMediatr.GetTimezoneId();
            if (timezoneId != null)
            {
                destination.Created = destination.Created.ConvertToTimeZone(timezoneId);
            }
        }

        /// <summary>
        /// ThreadMessage overload: it shifts Created on a message built as a child of a thread, so
        /// the parent type does not change the conversion.
        /// </summary>
        async Task InjectTimezone(Message source, ThreadMessage destination)
        {
            var configMediatr = SimpleIoc.Default.GetInstance<ConfigurationMediator>();
            var timezoneId = await configMediatr.GetTimezoneId();
            if (timezoneId != null)
            {
                destination.Created = destination.Created.ConvertToTimeZone(timezoneId);
            }
        }
    }
}
