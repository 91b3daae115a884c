/*
 * Groups category ids under a parent id.
 */
namespace SolriTra.Mobile.Framework
{
    public class RegistrantCategory
    {   
        public RegistrantCategory(){}
        public string ParentID { get; set; }
        public string[] CategoryIds { get; set; }
    }
}
