/*
 * An abstract dialog base for windows that host WPF content. Subclasses report unsaved changes
 * through HasChanged and decide about closing in QueryClose. Resize locks redrawing of the owner
 * window while the base resize runs, then unlocks it. Assigning UserControl sets the control's
 * OwnerAlignment to 10 and shows it.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
using System.Windows.Forms.Integration;
using System.Windows;
using System.Windows.Controls;

[StructLayout(LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public abstract class WpfContainerDialog : global::Vulcan.VO.DialogWindow
{
	public abstract bool HasChanged { get; }
	[ClipperCallingConvention(new string[] { "oE" })]
	public abstract override global::Vulcan.__Usual QueryClose(params Vulcan.__Usual[] p0);
	[ClipperCallingConvention(new string[] { "oResizeEvent" })]
	public override global::Vulcan.__Usual Resize(params Vulcan.__Usual[] a)
	{
		global::Vulcan.__Usual oResizeEvent = a != null && a.Length>0 ? a[0] : Vulcan.__Usual._NIL;
		unsafe
		{
			// Only one window can be locked at a time; the later LockWindowUpdate(null) releases
			// the lock.
			void* hWnd = ((void*) VulcanRTFuncs.Functions.__InternalSend(this.Owner, "Handle", new Vulcan.__Usual[] { }));
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(hWnd);
			global::Vulcan.__Usual RetVal = base.Resize(new Vulcan.__Usual[] { oResizeEvent });
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
			return RetVal;
		}
	}
	/// <summary>
	/// This property is write-only: the control is not stored, only aligned and shown.
	/// </summary>
	public WpfUserControl UserControl
	{
		set
		{
			value.OwnerAlignment = 10;
			value.Show();
		}
	}
	[ClipperCallingConvention(new string[] { "oOwner" })]
	public WpfContainerDialog(params Vulcan.__Usual[] a) : base(new Vulcan.__Usual[] { a != null && a.Length > 0 ? a[0] : Vulcan.__Usual._NIL })
	{
	}
}
