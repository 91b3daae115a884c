/*
 * Pairs a name with a registrant key; Create is a static shortcut for the constructor and takes
 * the same argument order.
 */
using System;

namespace SolriTra.Mobile
{
   public class SendToRegistrant
    {
        public SendToRegistrant(string name, Guid key)
        {
            this.Name = name;
            this.RegistrantKey = key;
        }

        public Guid RegistrantKey { get; set; }

        public string Name { get; set; }

        public static SendToRegistrant Create(string name, Guid key)
        {
            return new SendToRegistrant(name, key);
        }
    }
}
