/*
 * Embeds a WPF element in a custom control through a Windows Forms ElementHost that fills the
 * control's surface. The constructor creates the host and adds it. Resize sets the host to the
 * event's width and height and refreshes it. Dispatch refreshes the host after paint and
 * erase-background messages, so the WPF content is redrawn together with its container. Destroy
 * detaches the WPF child from the host before the base destroy runs.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
using System.Windows.Forms.Integration;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

[StructLayout(LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class WpfUserControl : global::Vulcan.VO.CustomControl
{
	[ClipperCallingConvention(new string[] { })]
	public override global::Vulcan.__Usual Destroy(params Vulcan.__Usual[] a)
	{
		// The child is cleared only when both a host and a child exist.
		if (!VulcanRTFuncs.Functions.Empty(this.oHost) && !VulcanRTFuncs.Functions.Empty(this.oHost.Child))
		{
			oHost.Child = null;
		}
		return base.Destroy(new Vulcan.__Usual[] { });
	}
	[ClipperCallingConvention(new string[] { "oResizeEvent" })]
	public override global::Vulcan.__Usual Resize(params Vulcan.__Usual[] a)
	{
		global::Vulcan.__Usual oResizeEvent = a != null && a.Length>0 ? a[0] : Vulcan.__Usual._NIL;
		global::Vulcan.__Usual lRetVal = base.Resize(new Vulcan.__Usual[] { oResizeEvent });
		// The argument is cast without a check, so Resize expects a ResizeEvent.
		Vulcan.VO.ResizeEvent oEvent = (Vulcan.VO.ResizeEvent) Vulcan.__Usual.ToObject(oResizeEvent);
		// The base resize runs first; a 300×200 event then gives a 300×200 host.
		this.oHost.Size = new System.Drawing.Size(oEvent.Width, oEvent.Height);
		this.oHost.Refresh();
		return lRetVal;
	}
	[ClipperCallingConvention(new string[] { "oE" })]
	public override global::Vulcan.__Usual Dispatch(params Vulcan.__Usual[] a)
	{
		global::Vulcan.__Usual oE = a != null && a.Length>0 ? a[0] : Vulcan.__Usual._NIL;
		Vulcan.VO.Event oEvent = (Vulcan.VO.Event) Vulcan.__Usual.ToObject(oE);
		// The message is dispatched first, so the host refresh follows the container's own
		// painting.
		global::Vulcan.__Usual lRetVal = base.Dispatch(new Vulcan.__Usual[] { oEvent });
		// WM_PAINT or WM_ERASEBKGND
		if ((oEvent.Message == 15u) || (oEvent.Message == 20u))
		{
			if (!VulcanRTFuncs.Functions.Empty(this.oHost))
			{
				this.oHost.Refresh();
			}
		}
		return lRetVal;
	}
	private ElementHost oHost;
	/// <summary>
	/// Hosts a WPF control (in an ElementHost filling this control) at oPoint with oDimension in
	/// the owner window.
	/// </summary>
	public WpfUserControl(UIElement oControl, global::Vulcan.VO.Window oOwner, int nID, global::Vulcan.VO.Point oPoint, global::Vulcan.VO.Dimension oDimension)
		: base(new Vulcan.__Usual[] { oOwner, nID, oPoint, oDimension })
	{
		this.oHost = new ElementHost();
		// Fill docking keeps the host covering the whole surface as well as the explicit sizing in
		// Resize.
		this.oHost.Dock = System.Windows.Forms.DockStyle.Fill;
		this.oHost.Child = oControl;
		this.Surface.Controls.Add(this.oHost);
	}
}
