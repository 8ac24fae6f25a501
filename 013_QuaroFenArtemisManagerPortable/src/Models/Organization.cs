/*
 * Organization record pairing a numeric id and name with a list of AuthorizedAccountInfo entries
 * exposed as keys.
 */
using System.Collections.Generic;


using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class Organization
    {
       
        public int organizationId { get; set; }

       
        public string organizationName { get; set; }

        
        public List<AuthorizedAccountInfo> keys { get; set; }
    }

}
