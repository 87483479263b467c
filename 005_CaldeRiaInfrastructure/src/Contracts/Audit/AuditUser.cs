/*
 * Identifies who performed an audited action and through which source, optionally with a rule ID.
 * The public constructors require an ID, a username and a source; the parameterless one is
 * protected and so is reachable only from derived types.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Audit
{
    [DataContract]
    [ProtoContract]
    public class AuditUser
    {
        private int id;
        private string username;
        private AuditSource source;
        private int ruleId;

        protected AuditUser()
        {
        }

        public AuditUser(int id, string username, AuditSource source)
        {
            Id = id;
            Username = username;
            Source = source;
        }

        /// <summary>
        /// Same as the three-argument constructor plus RuleId; that constructor leaves RuleId at 0.
        /// </summary>
        public AuditUser(int id, string username, AuditSource source, int ruleId)
        {
            Id = id;
            Username = username;
            Source = source;
            RuleId = ruleId;
        }

        [DataMember]
        [ProtoMember(1)]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        [DataMember]
        [ProtoMember(2)]
        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        [DataMember]
        [ProtoMember(3)]
        public AuditSource Source
        {
            get { return source; }
            set { source = value; }
        }

        [DataMember]
        [ProtoMember(4)]
        public int RuleId
        {
            get { return ruleId; }
            set { ruleId = value; }
        }
    }
}
