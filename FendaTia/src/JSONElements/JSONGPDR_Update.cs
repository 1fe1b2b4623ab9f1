using System.Collections.Generic;

namespace FendaTia.JSONElements
{
    /// <summary>
    /// The user's answers to the privacy statements, sent to the cloud.
    /// </summary>
    public class JSONGPDR_Update
    {
        public string origin { get; set; }
        public List<StmApplied> stm_list { get; set; }
    }

    public class StmApplied
    {
        /// <summary>
        /// "1" accepted, "-1" refused.
        /// </summary>
        public string is_applyed { get; set; }
        /// <summary>
        /// "1" for a statement that must be accepted.
        /// </summary>
        public string Mandatory { get; set; }
    }
}
