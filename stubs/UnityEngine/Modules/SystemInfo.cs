// Stand-in for Unity's SystemInfo: describes this machine; the unique identifier is stable per machine (a hash of
// its machine id).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static string uniqueId;

		public static string deviceUniqueIdentifier
		{
			get
			{
				if (uniqueId != null) return uniqueId;
				string id = null;
				foreach (var file in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
					if (id == null && File.Exists(file)) id = File.ReadAllText(file).Trim();
				if (string.IsNullOrEmpty(id)) id = Environment.MachineName;
				var hash = SHA1.HashData(Encoding.UTF8.GetBytes(id));
				return uniqueId = Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string deviceModel
		{
			get
			{
				const string product = "/sys/class/dmi/id/product_name";
				var model = File.Exists(product) ? File.ReadAllText(product).Trim() : "";
				return model.Length > 0 ? model : "PC";
			}
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
		}
	}
}
