/*
 * Wraps the shell's link object so a shortcut can be set up through properties and then written to
 * disk. The constructor creates the COM object at once and keeps the target .lnk path. Each setter
 * passes its value straight to the link, and nothing is written until Save persists the link to
 * that path through IPersistFile.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace RDPManager
{
	/// <summary>
	/// A .lnk shortcut file, written through the Windows shell's ShellLink object. Where there is
	/// no COM (Mono), creating the object throws and the caller reports it.
	/// </summary>
	public class ShellShortcut
	{
		private const int INFOTIPSIZE = 1024;

		/// <summary>
		/// Icon path and index are cached because the shell takes both in one call, and setting
		/// either one resends the pair, so the order in which they are set does not matter.
		/// </summary>
		private IShellLinkW link;
		private string linkPath;
		private string iconPath = "";
		private int iconIndex;

		public ShellShortcut(string LinkPath)
		{
			linkPath = LinkPath;
			link = (IShellLinkW)new ShellLink();
		}

		public string Description
		{
			set
			{
				link.SetDescription(value);
			}
		}
		public string Path
		{
			set
			{
				link.SetPath(value);
			}
		}
		public string IconPath
		{
			set
			{
				iconPath = value;
				link.SetIconLocation(iconPath, iconIndex);
			}
		}
		public int IconIndex
		{
			set
			{
				iconIndex = value;
				link.SetIconLocation(iconPath, iconIndex);
			}
		}
		public string Arguments
		{
			get
			{
				// The value is read into a 1024-character buffer.
				StringBuilder sb = new StringBuilder(INFOTIPSIZE);
				link.GetArguments(sb, sb.Capacity);
				return sb.ToString();
			}
			set
			{
				link.SetArguments(value);
			}
		}

		public void Save()
		{
			((IPersistFile)link).Save(linkPath, true);
		}

		[ComImport]
		[Guid("00021401-0000-0000-C000-000000000046")]
		private class ShellLink
		{}

		/// <summary>
		/// For an IUnknown interface the methods must stay in the shell's own order, because calls
		/// go by slot, and the unused ones are kept only to hold their places.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("000214F9-0000-0000-C000-000000000046")]
		private interface IShellLinkW
		{
			void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cchMaxPath, IntPtr pfd, SLGP_FLAGS fFlags);
			void GetIDList(out IntPtr ppidl);
			void SetIDList(IntPtr pidl);
			void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cchMaxName);
			void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
			void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cchMaxPath);
			void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
			void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cchMaxPath);
			void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
			void GetHotkey(out short pwHotkey);
			void SetHotkey(short wHotkey);
			void GetShowCmd(out int piShowCmd);
			void SetShowCmd(int iShowCmd);
			void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cchIconPath, out int piIcon);
			void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
			void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
			void Resolve(IntPtr hwnd, int fFlags);
			void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
		}
	}
}
