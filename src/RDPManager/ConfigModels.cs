using System;
using System.Collections.Generic;

namespace RdpManager
{
    /// <summary>
    /// A saved connection; every string starts non-null so callers can use it without null checks.
    /// </summary>
    public class ConnectionInfo
    {
        public ConnectionInfo()
        {
            Id = Guid.NewGuid().ToString();
            Name = String.Empty;
            Computer = String.Empty;
            Username = String.Empty;
            EncryptedPassword = String.Empty;
            GroupId = String.Empty;
            // 3389 is the standard RDP port, used until the user sets another.
            Port = 3389;
            Notes = String.Empty;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Computer { get; set; }
        public string Username { get; set; }
        public string EncryptedPassword { get; set; }
        public string GroupId { get; set; }
        public Int32 Port { get; set; }
        public string Notes { get; set; }
        public Int32 SortOrder { get; set; }
        public Int32 Mark { get; set; }

        /// <summary>
        /// Copies every field but gives the copy its own Id, so original and copy never share one
        /// identity.
        /// </summary>
        public ConnectionInfo Clone()
        {
            ConnectionInfo copy = (ConnectionInfo)this.MemberwiseClone();
            copy.Id = Guid.NewGuid().ToString();
            return copy;
        }
    }

    public class GroupInfo
    {
        public GroupInfo()
        {
            Id = Guid.NewGuid().ToString();
            Name = String.Empty;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public Int32 SortOrder { get; set; }
    }

    public class DataFileModel
    {
        /// <summary>
        /// Both lists start empty rather than null, so a new model can be filled or iterated at
        /// once.
        /// </summary>
        public DataFileModel()
        {
            Groups = new List<GroupInfo>();
            Connections = new List<ConnectionInfo>();
        }

        public List<GroupInfo> Groups { get; set; }
        public List<ConnectionInfo> Connections { get; set; }
    }
}
