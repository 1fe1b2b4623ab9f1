using Newtonsoft.Json;

namespace FendaTia.JSONElements
{
    /// <summary>
    /// A user sharing an apartment. The ToBe... members hold the edits of the users grid until they
    /// are saved.
    /// </summary>
    public class JSONUser : JSONElement
    {
        public string userId { get; set; }
        public string email { get; set; }
        public int enabled { get; set; }
        public string relation_name { get; set; }
        public string relation_type { get; set; }
        public int sharing_permissions { get; set; }
        public string surname { get; set; }
        public string name { get; set; }
        /// <summary>
        /// True for the apartment's master user.
        /// </summary>
        public bool Owner { get; set; }

        [JsonIgnore]
        public bool ToBeOwner { get; set; }
        [JsonIgnore]
        public int ToBeEnabled { get; set; }
        [JsonIgnore]
        public bool TobeDeleted { get; set; }

        public void resetUserStatus()
        {
            this.ToBeEnabled = this.enabled;
            this.ToBeOwner = this.Owner;
            this.TobeDeleted = false;
        }

        /// <summary>
        /// Master user first, then by email.
        /// </summary>
        public static int UserSorter(JSONUser a, JSONUser b)
        {
            if (a.Owner != b.Owner)
                return a.Owner ? -1 : 1;
            return string.CompareOrdinal(a.email, b.email);
        }
    }

    /// <summary>
    /// The profile of the logged-in user.
    /// </summary>
    public class JSONAdministrator : JSONElement
    {
        public string email { get; set; }
        public string name { get; set; }
        public string surname { get; set; }
        public string language { get; set; }
    }
}
