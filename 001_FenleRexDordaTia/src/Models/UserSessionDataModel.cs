/*
 * Two session holders: one pairs a user id with a group id, the other pairs a user object from the
 * BelvaVia security models with a dictionary of named session values.
 */
using System.Collections.Generic;
using FenleRex.BelvaVia.Models.NewSecurity;

namespace FenleRex.DordaTia.Models
{
    public class UserFormGroupMapping
    {
        public int USERID { get; set; }
        public int GROUP_ID { get; set; }
    }


    public class UserSessionDataModel
    {
        public BelvaVia.Models.NewSecurity.User UserObj { get; set; }
        public Dictionary<string, object> SessionValues { get; set; }
    }
}
