/*
 * Carries a registrant along with a validity flag and a message.
 */
namespace SolriTra.Mobile.Framework
{
    public class RegistrantResult
    {   
        public RegistrantResult(){}
        public Registrant Registrant { get; set; }
        public bool IsValid { get; set; }
        public string Message { get; set; }
    }
}
