/*
 * Shows room measurement records in a list view and lets the user edit a record's value in place
 * through the item label. A double click opens a label editor on editable records.
 * ListViewItemEdit fills the edit box with the stored value when editing starts, and writes the
 * parsed text back when editing ends. Close raises a flag before the base close runs, so edit
 * events that arrive while the window shuts down are ignored.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

namespace ixlaVik
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RoomMeasurementList : DBRecordListWindow
    {
        /// <summary>
        /// Win32 message that replaces a window's text; here it is sent to the label edit box.
        /// </summary>
        private const uint WM_SETTEXT = 0x000C;

        /// <summary>
        /// Set by Close before the base close runs, and checked first in ListViewItemEdit.
        /// </summary>
        protected bool lClosing;

        public override __Usual Close(params __Usual[] a)
        {
            __Usual e = __Usual._NIL;
            if (a != null && a.Length > 0)
            {
                e = a[0];
            }

            lClosing = true;
            __Usual c = base.Close(e);
            return c;
        }

        /// <summary>
        /// Empty override: delete requests that reach this list window have no effect.
        /// </summary>
        public override void Delete(params __Usual[] a)
        {
        }

        public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
        {
            __Usual e = __Usual._NIL;
            if (a != null && a.Length > 0)
            {
                e = a[0];
            }

            Roommeasurement roomMeasurement;
            roomMeasurement = (Roommeasurement)GetSelectedDBRecord();
            // Only editable records get a label editor; double clicks on any other row do nothing.
            if (roomMeasurement != null && roomMeasurement.Editable)
            {
                oListView.EditItemLabel(GetSelectedItem().ItemIndex);
            }
            __Usual c = __Usual._NIL;
            return c;
        }

        public override unsafe __Usual ListViewItemEdit(params __Usual[] a)
        {
            __Usual e = __Usual._NIL;
            if (a != null && a.Length > 0)
            {
                e = a[0];
            }

            if (lClosing)
            {
                __Usual c = __Usual._NIL;
                return c;
            }

            ListViewEditEvent eventObject;
            eventObject = (ListViewEditEvent)__Usual.ToObject(e);
            ListViewItem listViewItem;
            listViewItem = (ListViewItem)__Usual.ToObject(eventObject.ListViewItem);
            Roommeasurement roomMeasurement;
            roomMeasurement = (Roommeasurement)__Usual.ToObject(listViewItem.GetValue(new __Symbol("NAME")));
            if (eventObject.EditBeginning)
            {
                void* hwnd;
                hwnd = oListView.Handle();
                void* hwndListView;
                hwndListView = Win32.ListView_GetEditControl(hwnd);
                __Psz cString;
                // The label would otherwise show the item's displayed text, so the edit box is
                // filled with the raw value. SendMessage is synchronous, so the buffer can be
                // freed as soon as it returns.
                cString = RT.StringAlloc(RT.AsString(roomMeasurement.Value));
                Win32.SendMessage(hwndListView, WM_SETTEXT, 0u, (int)cString);
                RT.MemFree((void*)cString);
            }
            else
            {
                // Val returns 0 for text it cannot read, so zero is accepted only when the text is
                // exactly "0". For example, "abc" gives 0 and is rejected, while "12.5" is stored
                // as 12.5.
                __VOFloat x = (__VOFloat)RT.Val(eventObject.EditText);
                if ((x != new __VOFloat(0d, 0, 0) || eventObject.EditText == "0") &&
                    roomMeasurement.Editable)
                {
                    roomMeasurement.Value = (__VOFloat)RT.Val(eventObject.EditText);
                    // Marks the owning window as changed, so its close and save logic sees unsaved
                    // edits.
                    RT.IVarPut(__Usual.ToObject(this.Owner), "HASCHANGED", true);
                }
                // Runs whether or not the value was accepted, so the row is redrawn from the
                // record's current value.
                this._UpdateItem(roomMeasurement, new __Symbol("UPDATE"));
            }
            __Usual result = __Usual._NIL;
            return result;
        }
    }
}
