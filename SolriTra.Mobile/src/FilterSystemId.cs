/*
 * Holds the names of the four filter systems (schedule, attendee, exhibitor and general info) as
 * shared static strings.
 */
using Albevo.Mobile.Core;
using Albevo.Mobile.Domain.State;
using GalaSoft.MvvmLight.Ioc;

namespace SolriTra.Mobile
{
    public static class FilterSystemId
    {
        public static string Schedule = "Schedule Builder";
        public static string Attendee = "Attendee Directory";
        public static string Exhibitor = "Exhibitor Catalog";
        public static string GeneralInfo = "General Info";
    }
}
