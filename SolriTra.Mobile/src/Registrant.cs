using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    /// <summary>
    /// A registrant as it appears on messages and threads; Key is the registrant key ("D" format).
    /// </summary>
    public class Registrant : BaseEntity
    {
        public Registrant()
        {
        }

        public string Key { get; set; }
        public string Name { get; set; }
        public string Photo { get; set; }
    }
}
