/*
 * Bundles a registrant with a key and lists of info entries and categories.
 */
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    public class RegistrantData
    {  
        /// <summary>
        /// Both lists start empty instead of null, so callers can add to them right after
        /// construction.
        /// </summary>
        public List<RegistrantInfo> Info = new List<RegistrantInfo>();  
        public List<RegistrantCategory> Categories = new List<RegistrantCategory>();
        
        public RegistrantData(){}
        public string Key { get; set; }
        public Registrant Registrant { get; set; }
    }
}
