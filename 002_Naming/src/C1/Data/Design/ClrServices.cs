/*
 * Finds the newest installed .NET Framework runtime by reading the policy key under
 * HKEY_LOCAL_MACHINE, where subkeys starting with 'v' or 'V' are parsed as version numbers and the
 * value names of the highest one are parsed as release numbers. The result joins that version and
 * its highest release, such as "1.1.4322". The static count is shared state: NewestRuntimeVersion
 * resets and refills it, and InstalledRuntimesCount runs that getter first and then returns it.
 */
using System.Globalization;
using System.Runtime.Remoting;
using Microsoft.Win32;

namespace C1.Data.Design
	{
	public class ClrServices
	{
		/// <summary>
		/// Number of policy subkeys that parsed as a version on the last NewestRuntimeVersion call.
		/// </summary>
		static int count=0;
		#region Public methods, properties, class members
		public static string NewestRuntimeVersion
		{
			get
			{
				count=0;
				RegistryKey netframework=Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework\policy", false);
				string[] major_versions=netframework.GetSubKeyNames();
				double max_major_version=1;
				string max_minor_version="1.0";
				// Returned when no subkey beats the starting version 1. With subkeys v1.0 and v1.1
				// and a value 4322 under v1.1, v1.0 fails the strict greater-than test, so the
				// result is "1.1.4322".
				string ret="1.0.3705";
				for (int i=0;i<major_versions.Length; i++)
				{
					string minor_str=major_versions[i];
					if (major_versions[i][0]=='v' || major_versions[i][0]=='V')
					{
						minor_str=major_versions[i].Substring(1);
						try
						{
							double minor_v=double.Parse(minor_str,CultureInfo.InvariantCulture);
							// Counted before the comparison, so every parseable version counts,
							// not only newer ones.
							count++;
							if (minor_v>max_major_version)
							{
								max_major_version=minor_v;
								max_minor_version=minor_str;

								// find max release number
								int max_release_num=0;
								RegistryKey rel_ver=netframework.OpenSubKey(major_versions[i], false);
								string[] releases=rel_ver.GetValueNames();
								for (int j=0; j<releases.Length; j++)
								{
									try
									{
										int rel_v=int.Parse(releases[j],CultureInfo.InvariantCulture);
										if (rel_v>max_release_num)
										{
											max_release_num=rel_v;
											ret=max_minor_version+"."+releases[j];
										}
									}
									catch{}
								}
								rel_ver.Close();
							}
						}
						catch{}
					}
				}
				netframework.Close();
				return ret;
			}
		}

		public static int InstalledRuntimesCount
		{
			get
			{
				// Called only for its side effect of refreshing count.
				string s=NewestRuntimeVersion;
				return count;
			}
		}
		#endregion
	}
}
