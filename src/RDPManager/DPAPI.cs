using System;
using System.Security.Cryptography;

namespace RDPManager
{
	/// <summary>
	/// Protects data with the data protection API, for the current user or for the machine.
	/// </summary>
	public class DPAPI
	{
		public enum KeyType
		{
			UserKey = 1,
			MachineKey
		}

		/// <summary>
		/// Returns the protected bytes of plainText. The description is not stored.
		/// </summary>
		public static byte[] Encrypt(KeyType keyType, byte[] plainText, byte[] entropy, string description)
		{
			DataProtectionScope scope = DataProtectionScope.CurrentUser;
			if (keyType == KeyType.MachineKey)
			{
				scope = DataProtectionScope.LocalMachine;
			}

			return ProtectedData.Protect(plainText, entropy, scope);
		}
	}
}
