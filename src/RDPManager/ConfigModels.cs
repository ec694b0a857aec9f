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
            Host = String.Empty;
            Username = String.Empty;
            CipherPwd = String.Empty;
            GroupId = String.Empty;
            // 3389 is the standard RDP port, used until the user sets another.
            Port = 3389;
            Desc = String.Empty;
            Group = String.Empty;
            Password = String.Empty;
            Domain = String.Empty;
            MAC = String.Empty;
            ConnectionType = "RDP";
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Host { get; set; }
        public string Username { get; set; }
        public string CipherPwd { get; set; }
        public string GroupId { get; set; }
        public Int32 Port { get; set; }
        public string Desc { get; set; }
        public Int32 SortOrder { get; set; }
        public Int32 Mark { get; set; }

        /// <summary>The group's name, which the list is filtered on.</summary>
        public string Group { get; set; }
        /// <summary>Plain text, held in memory until saving moves it into CipherPwd.</summary>
        public string Password { get; set; }
        public string Domain { get; set; }
        public string MAC { get; set; }
        /// <summary>"RDP" or "SSH".</summary>
        public string ConnectionType { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }

        /// <summary>The mark shown before the name: a screen for RDP, a penguin for SSH.</summary>
        public string TypeIcon
        {
            get { return ConnectionType == "SSH" ? "🐧" : "🖥️"; }
        }

        public string HostPort
        {
            get { return Host + ":" + Port; }
        }

        public bool HasPassword
        {
            get { return !String.IsNullOrEmpty(Password) || !String.IsNullOrEmpty(CipherPwd); }
        }

        /// <summary>
        /// A plain-text password left in memory wins; otherwise the stored cipher is decrypted. An
        /// empty cipher gives an empty string. A method, so that saving never writes it out.
        /// </summary>
        public string GetPlainPassword()
        {
            return !String.IsNullOrEmpty(Password) ? Password : CryptoHelper.Decrypt(CipherPwd);
        }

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
