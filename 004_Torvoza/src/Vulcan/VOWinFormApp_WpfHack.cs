/*
 * Filters key-down messages (message 256, WM_KEYDOWN) before the VO application dispatches them,
 * so that hosted Windows Forms controls, including WPF ElementHost, get a chance to handle keys.
 * It finds the owning control by walking up the parent chain, lets the control preprocess the
 * message, and then decides from the key whether VO dispatch goes on; a true result lets VO
 * dispatch the message. All other messages return true.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan.Windows.Forms;
using VulcanRTFuncs;
using VulcanVOGUIClasses;
using VulcanVOWin32APILibrary;
using VulcanVOSystemClasses;
using System.Runtime.InteropServices;

namespace Vulcan
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class VOWinFormApp_WpfHack : VOWinFormApp
	{

		[ClipperCallingConvention(new string[] {"hWnd", "uMsg", "wParam", "lParam"})]
		public override unsafe __Usual BeforeDispatch(params __Usual[] args)
		{
			__Usual hWnd;
			__Usual uMsg;
			__Usual wParam;
			__Usual lParam;
			__Usual uRet;
			hWnd = args != null && args.Length > 0 ? args[0] : default(__Usual);
			uMsg = args != null && args.Length > 1 ? args[1] : default(__Usual);
			wParam = args != null && args.Length > 2 ? args[2] : default(__Usual);
			lParam = args != null && args.Length > 3 ? args[3] : default(__Usual);
			if (uMsg == (__Usual) 256u)
			{
				// Convert the Vulcan params to a System.Windows.Forms.Message
				System.Windows.Forms.Message oMsg = new System.Windows.Forms.Message();
				oMsg.HWnd = (IntPtr) hWnd;
				oMsg.Msg = (int) uMsg;
				// Both parameters are narrowed through int before becoming IntPtr.
				oMsg.WParam = (IntPtr) (int) wParam;
				oMsg.LParam = (IntPtr) (int) lParam;

				System.Windows.Forms.Control oCtrl = null;
				do
				{
					// Checks the current window and then moves to its parent, stopping at the
					// first window that has a Windows Forms control, or when the parent is zero.
					oCtrl = System.Windows.Forms.Control.FromHandle((IntPtr) hWnd);
					hWnd = (__Usual) (IntPtr) VulcanVOWin32APILibrary.Functions.GetParent((void*) hWnd);
				} while (oCtrl == null && hWnd != (__Usual) IntPtr.Zero);

				// The test is on the advanced handle, so a control found on a window with no
				// parent is handled the same way as no control found.
				if (hWnd == (__Usual) IntPtr.Zero)
				{
					uRet = (__Usual)true;
				}
				else if (!oCtrl.PreProcessMessage(ref oMsg))
				{
					uRet = (__Usual)true;
				}
				else
				{
					// Key 9 is Tab: dispatch goes on only if Ctrl (virtual key 17) is down, which
					// GetAsyncKeyState shows as a negative value.
					if (wParam == (__Usual) 9u)
					{
						if (VulcanVOWin32APILibrary.Functions.GetAsyncKeyState(17) < 0)
						{
							uRet = (__Usual)true;
						}
						else
						{
							uRet = (__Usual)false;
						}
					}
					else if (wParam == (__Usual) 32 && oCtrl.GetType() == typeof(System.Windows.Forms.Integration.ElementHost))
					{
						uRet = (__Usual)false;
					}
					else
					{
						uRet = (__Usual)true;
					}
				}
			}
			else
			{
				uRet = (__Usual)true;
			}
			return uRet;
		}
	}
}
