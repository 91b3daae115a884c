using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    /// <summary>
    /// The result of a sign-in; sent as a message by the authenticator and kept as one stored row.
    /// </summary>
    public class Authentication : BaseEntity
    {
        public Authentication()
        {
        }

        public bool IsAuthenticated { get; set; }
        public string AccessToken { get; set; }
        public string Message { get; set; }
    }
}
