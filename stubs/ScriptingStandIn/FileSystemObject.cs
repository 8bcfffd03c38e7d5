// Stand-in for the Windows Script Runtime's FileSystemObject (COM ProgId "Scripting.FileSystemObject"), for
// GetDriveSerialNumber in the ERP's login form (009_StandardERP, loginfm.cs), which makes it with
// Interaction.CreateObject and calls it late-bound. It has only the members called there: GetDriveName,
// GetDrive, and the drive's IsReady and SerialNumber, read from this machine.
// Under Mono, CreateObject finds a class by its ProgId attribute in the *.dll and *.exe files of the program's
// folder (and of the calling assembly's folder), so this assembly has only to be copied beside the program.

using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace Scripting
{
	[ProgId("Scripting.FileSystemObject")]
	public class FileSystemObject
	{
		// The drive part of a path. Linux has no drive letters; the nearest thing is the mount point that holds the
		// path, which Mono's DriveInfo finds for any path ("/" for most).
		public string GetDriveName(string path)
		{
			return new DriveInfo(Path.GetFullPath(path)).Name;
		}

		public Drive GetDrive(string driveSpec)
		{
			return new Drive(new DriveInfo(driveSpec));
		}
	}

	public class Drive
	{
		readonly DriveInfo info;

		internal Drive(DriveInfo info)
		{
			this.info = info;
		}

		public bool IsReady
		{
			get { return info.IsReady; }
		}

		// The volume serial number, a 32-bit number. Linux keeps none by that name; the nearest real fact is the
		// filesystem id that statfs(2) gives for the mount (f_fsid). For ext4 and most disk filesystems it is
		// folded from the filesystem's UUID, so like a serial number it stays the same until the volume is
		// formatted anew. (/dev/disk/by-uuid would give the UUID itself, but it is missing where udev does not run,
		// as in containers.) Its two 32-bit halves are folded into one.
		public int SerialNumber
		{
			get
			{
				var buffer = new byte[256];
				if (statfs(info.RootDirectory.FullName, buffer) != 0)
					throw new IOException("Disk not ready", new Win32Exception(Marshal.GetLastWin32Error()));
				// struct statfs starts with seven words (type, bsize, blocks, bfree, bavail, files, ffree), then f_fsid
				int at = 7 * IntPtr.Size;
				return BitConverter.ToInt32(buffer, at) ^ BitConverter.ToInt32(buffer, at + 4);
			}
		}

		[DllImport("libc", SetLastError = true)]
		static extern int statfs(string path, byte[] buffer);
	}
}
