/*
 * Describes the module configuration as plain nested objects with no storage attributes.
 * ModuleContainer holds lists of named module entries, and each entry wraps a Values object of
 * flags, format strings and nested lists. Inside this namespace the simple names bind to these
 * classes, not to the SolriTra.Mobile entities of the same names, so the two trees are separate
 * types. Entries carry no ParentId, so only their nesting shows which object owns which.
 */
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    /// <summary>
    /// Each list holds the entries of one module kind. The constructor assigns none, so any list
    /// the caller does not set stays null.
    /// </summary>
    public class ModuleContainer
    {
        public ModuleContainer()
        {
        }

        public List<ScheduleBuilderItem> Schedulebuilder { get; set; }
        public List<SessionEvalFormItem> SessionEvalForm { get; set; }
        public List<AttendeeDirectoryItem> AttendeeDirectoryList { get; set; }
        public List<ExhibitorCatalogItem> ExhibitorCatalog { get; set; }
        public List<GeneralInfo> GeneralInfo { get; set; }
        public List<MyCalendar> MyCalendar { get; set; }
        public List<UIConfig> UIConfig { get; set; }
    }

    /// <summary>
    /// Values starts null until set, as in the other Name-plus-Values entries. The stored
    /// counterpart is SessionEvalFormItem with SessionEvalFormItemValue.
    /// </summary>
    public class SessionEvalFormItem
    {
        public SessionEvalFormItem()
        {
        }

        public string Name { get; set; }

        public SessionValue Values { get; set; }
    }

    public class ScheduleBuilderItem
    {
        public ScheduleBuilderItem()
        {
        }

        public string Name { get; set; }

        public ScheduleValue Values { get; set; }
    }

    /// <summary>
    /// Mirrored field for field by the stored ScheduleBuilderItemValue, except for
    /// SessionDetailFields and the element types of the two category lists.
    /// </summary>
    public class ScheduleValue
    {
        public ScheduleValue()
        {
        }

        public bool EnableKeywordSearch { get; set; }
        public bool EnableTimeslotFilter { get; set; }
        public bool EnableRoomFilter { get; set; }
        public bool EnableSpeakerFilter { get; set; }
        public bool EnableSessionScheduling { get; set; }
        public string TimeslotFilterFormat { get; set; }
        public string RoomFilterFormat { get; set; }
        public string SpeakerFilterFormat { get; set; }
        public string SessionTimeFormat { get; set; }
        public string SessionRoomFormat { get; set; }
        public string SessionSpeakerFormat { get; set; }

        public List<CategoryField> CategoryFields { get; set; }
        /// <summary>
        /// CategoryFilter here is the Framework class below, not the stored entity of that name.
        /// </summary>
        public List<CategoryFilter> CategoryFilters { get; set; }

        public List<string> SessionDetailFields { get; set; }
        public string GlobalId { get; set; }
    }

    /// <summary>
    /// The stored SessionEvalFormItemValue keeps the content strings, GlobalId and
    /// SessionTypeMappings, while stored Question rows point to that value through their own
    /// ParentId.
    /// </summary>
    public class SessionValue
    {
        public SessionValue()
        {
        }

        public string ContentHeader { get; set; }
        public string ContentFooter { get; set; }
        public string ContentConfirmation { get; set; }
        public List<Question> Questions { get; set; }
        public string GlobalId { get; set; }
        public List<SessionTypeMapping> SessionTypeMappings { get; set; }
    }

    /// <summary>
    /// Has the same three fields as the SolriTra.Mobile CategoryFilter but does not derive from
    /// BaseEntity.
    /// </summary>
    public class CategoryFilter
    {
        public CategoryFilter()
        {
        }

        public string Name { get; set; }
        public string SystemId { get; set; }
        public int Order { get; set; }
    }

    /// <summary>
    /// Matches the stored Question field for field, without its ParentId and Parent link.
    /// </summary>
    public class Question
    {
        public Question()
        {
        }

        public string SystemId { get; set; }
        public string Text { get; set; }
        public int Order { get; set; }
        public bool Required { get; set; }
        public int Type { get; set; }
        public int AnswerRangeMin { get; set; }
        public int AnswerRangeMax { get; set; }
        public int AnswerRangeIncrement { get; set; }
    }

    public class AttendeeDirectoryItem
    {
        public AttendeeDirectoryItem()
        {
        }

        public string Name { get; set; }

        public AttendeeDirectoryItemValue Values { get; set; }
    }

    public class AttendeeDirectoryItemValue
    {
        public AttendeeDirectoryItemValue()
        {
        }

        public List<CategoryFilter> CategoryFilters { get; set; }
        public string GlobalId { get; set; }
    }

    public class ExhibitorCatalogItem
    {
        public ExhibitorCatalogItem()
        {
        }

        public string Name { get; set; }
        public ExhibitorCatalogItemValue Values { get; set; }
    }

    /// <summary>
    /// Holds a keyword-search flag plus nested lists for expo maps, category fields, category
    /// filters and detail field names, each null until set.
    /// </summary>
    public class ExhibitorCatalogItemValue
    {
        public ExhibitorCatalogItemValue()
        {
        }

        public bool EnableKeywordSearch { get; set; }
        public string GlobalId { get; set; }
        public string LogoBaseUrl { get; set; }

        public List<ExpoMapItem> ExpoMaps { get; set; }
        public List<CategoryField> CategoryFields { get; set; }
        public List<CategoryFilter> CategoryFilters { get; set; }
        public List<string> ExhibitorDetailFields { get; set; }
    }

    public class GeneralInfo
    {
        public GeneralInfo()
        {
        }

        public string Name { get; set; }

        public GeneralInfoValue Values { get; set; }
    }

    /// <summary>
    /// EvalComputeOption is a string, not an enum, so the type puts no limit on its values.
    /// </summary>
    public class GeneralInfoValue
    {
        public GeneralInfoValue()
        {
        }

        public string EvalComputeOption { get; set; }
        public string Phone { get; set; }
        public string Location { get; set; }

        public string ImageUrl { get; set; }

        public string ContactUs { get; set; }

        public string PrivacyUrl { get; set; }

        /// <summary>
        /// Holds a Windows id such as "Eastern Standard Time", while IanaTimezoneId holds the IANA
        /// form such as "America/New_York". Nothing here keeps the two in step.
        /// </summary>
        public string WindowsTimezoneId { get; set; }

        public string IanaTimezoneId { get; set; }

        public string ProgramDisplayName { get; set; }

        public string GlobalId { get; set; }

        public List<VenueItem> Venues { get; set; }
    }

    /// <summary>
    /// FirstDay and LastDay are strings, not dates, so no parsing or range check happens here. Each
    /// Include flag has a detail object of matching name below.
    /// </summary>
    public class MyCalendar
    {
        public MyCalendar()
        {
        }

        public string FirstDay { get; set; }
        public string LastDay { get; set; }
        public bool IncludeSessions { get; set; }
        public bool IncludeMeetings { get; set; }
        public bool IncludeAgenda { get; set; }
        public AgendaItemDetail AgendaItemDetails { get; set; }
        public SessionItemDetail SessionItemDetails { get; set; }
        public MeetingItemDetail MeetingItemDetails { get; set; }
        public string GlobalId { get; set; }
    }

    /// <summary>
    /// Each detail class is a set of Show switches for one calendar item kind, all false until set.
    /// </summary>
    public class AgendaItemDetail
    {
        public AgendaItemDetail()
        {
        }

        public bool ShowName { get; set; }
        public bool ShowDayTime { get; set; }
        public bool ShowLocation { get; set; }
    }

    public class SessionItemDetail
    {
        public SessionItemDetail()
        {
        }

        public bool ShowCode { get; set; }
        public bool ShowTitle { get; set; }
        public bool ShowSpeakers { get; set; }
        public bool ShowDayTime { get; set; }
        public bool ShowLocation { get; set; }
    }

    public class MeetingItemDetail
    {
        public MeetingItemDetail()
        {
        }

        public bool ShowName { get; set; }
        public bool ShowAttendees { get; set; }
        public bool ShowDayTime { get; set; }
        public bool ShowLocation { get; set; }
    }

    /// <summary>
    /// The colour values in UIConfigValue are plain strings with no format check in this code.
    /// </summary>
    public class UIConfig
    {
        public UIConfig()
        {
        }

        public string Name { get; set; }

        public UIConfigValue Values { get; set; }
    }

    public class UIConfigValue
    {
        public UIConfigValue()
        {
        }

        public string ColorPrimary { get; set; }
        public string ColorPrimaryText { get; set; }
        public string ColorAccent { get; set; }
        public string ColorHighlight { get; set; }
        public string GlobalId { get; set; }
    }
}
