/*
 * Holds a signed-in user's email, access token and first and last names.
 */
using Albevo.Mobile.Domain;
using SQLite.Net.Attributes;

namespace SolriTra.Mobile.Framework
{
    public class Authentication
    {   
        /// <summary>
        /// Parameterless constructor leaves every field null.
        /// </summary>
        public Authentication(){}

        public string Email { get; set; }
        public string Access_token { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }

    }
}
