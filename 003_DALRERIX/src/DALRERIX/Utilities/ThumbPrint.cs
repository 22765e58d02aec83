using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace DALRERIX.Utilities
{
	/// <summary>
	/// This PC's fingerprint: a SHA-256 of the machine name and the system's machine id, or of the
	/// hardware addresses of its network adapters where no machine id exists. It stays the same
	/// between runs.
	/// </summary>
	public class ThumbPrint
	{
		static readonly string[] MachineIdFiles		={ "/etc/machine-id", "/var/lib/dbus/machine-id" };

		public byte[] FingerPrintByteArray()
		{
			var source		=new StringBuilder(Environment.MachineName.ToUpperInvariant()).Append('|');
			var idFile		=MachineIdFiles.FirstOrDefault(File.Exists);
			if(idFile != null)
				source.Append(File.ReadAllText(idFile).Trim());
			else
				source.Append(string.Join(",", NetworkInterface.GetAllNetworkInterfaces()
					.Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
					.Select(n => n.GetPhysicalAddress().ToString())
					.Where(a => a.Length > 0 && a.Trim('0').Length > 0)
					.OrderBy(a => a, StringComparer.Ordinal)));
			using(var sha = SHA256.Create())
				return sha.ComputeHash(Encoding.UTF8.GetBytes(source.ToString()));
		}
	}
}
