using System;

namespace RDPManager
{
	/// <summary>
	/// A user name, password and domain for one machine, or for "Default". Serializable, because
	/// Machine and Passwords.bin are written with the BinaryFormatter. The password is kept in the
	/// encoded form that the .rdp file's password line takes.
	/// </summary>
	[Serializable]
	public class Credentials
	{
		private string userName = "";
		private string password = "";
		private string domain = "";

		public Credentials()
		{}

		public string UserName
		{
			get
			{
				return userName;
			}
			set
			{
				userName = value;
			}
		}
		public string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}
		public string Domain
		{
			get
			{
				return domain;
			}
			set
			{
				domain = value;
			}
		}
	}
}
