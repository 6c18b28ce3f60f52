/*
 * Provides the list window for TDB records, on top of the dynamic-column list window. Copying
 * checks the user's rights and that all selected records share one class, then saves and adds each
 * copy. Selection changes are passed to the owner window by method name, and oLastChangedItem
 * keeps the same record from being reported twice in a row. Changing the user view type builds a
 * new cache filter, and that filter rebuilds the dynamic columns.
 */
using System.Timers;
using System.Reflection;
using Torvoza.Galtenix.Classes;
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Vulcan.VO;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class
    AbstractTdbListWindow : DynDbRecordListWindow
{

    /// <summary>
    /// View window from the first constructor argument, or null if that argument is not a
    /// TdbViewWindow; _Copy checks it for emptiness before adding copied systems to it.
    /// </summary>
    protected TdbViewWindow oTdbViewWindow = null;

    protected bool lUserViewFilterOn = false;

    /// <summary>
    /// Last record passed to the owner through LISTSELECTIONCHANGED; it is reset to null after a
    /// multiple-selection notification so the next single selection is always reported.
    /// </summary>
    protected DBRecord oLastChangedItem = null;

    /// <summary>(oOwner, oProject): a list of the TIDA window (the owner) with the dynamic columns of the TIDA window cache.</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public AbstractTdbListWindow(params __Usual[] a) : base(a)
    {
        // The "as" cast leaves the field null rather than throwing when the first argument is
        // missing or is some other type.
        oTdbViewWindow = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as TdbViewWindow : null;
        // Hands the project's TIDA window cache to the base class, which needs it before
        // SetDynamicFieldCacheFilter can build any dynamic columns.
        this.WindowCache = this.oProject.TidaWindowCache;
    }

    /// <summary>
    /// Makes nTimes saved copies of every record in aRecords and adds each one to the list; an
    /// empty array does nothing and shows no message.
    /// </summary>
    public virtual void _Copy(__Array aRecords, int nTimes)
    {
        if (VulcanRTFuncs.Functions.Empty((__Usual)aRecords))
        {

        }
        else
        {
            // With TdbRights above 2 the method returns without copying and without telling the
            // user.
            if (this.oProject.User.TdbRights <= 2)
            {
                var lnLen = VulcanRTFuncs.Functions.ALen(aRecords);
                if (lnLen > 1)
                {
                    // Each record is compared only with the one before it, so finishing the loop
                    // means all share one class; for [A, A, B] index 3 compares A with B, shows
                    // the message and returns before any copy is made.
                    for (var liIndex = 2; liIndex <= lnLen; liIndex += 1)
                    {
                        if (VulcanRTFuncs.Functions.ClassName(__Usual.ToObject(aRecords.__GetElement(liIndex - 2))) !=
                            VulcanRTFuncs.Functions.ClassName(__Usual.ToObject(aRecords.__GetElement(liIndex - 1)))) // When not equal
                        {
                            Library.Functions.InformationBox(
                                Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"),
                                Torvoza.Galtenix.Language.Language.GetLang("LANG_CAN_ONLY_COPY_SAME_TYPE_OF_OBJECTS"), this);
                            return;
                        }
                    }
                }

                this.Pointer = new Vulcan.VO.Pointer(5);
                // Records form the outer loop and repetitions the inner one: 2 records with nTimes
                // 3 give 6 copies, three of the first and then three of the second.
                for (var liIndex2 = 1; liIndex2 <= lnLen; liIndex2 += 1) // Several copies
                {
                    var loRecord = ((DBRecord)__Usual.ToObject(aRecords.__GetElement(liIndex2 - 1)));
                    for (var liIndex3 = 1; liIndex3 <= nTimes; liIndex3 = checked(unchecked((int)liIndex3) + 1))
                    {
                        DBRecord loCopy = null;
                        loCopy = (DBRecord)loRecord.Copy();

                        // A copy that comes back empty or fails to save is dropped and never
                        // reaches the list.
                        if (!VulcanRTFuncs.Functions.Empty(new __Usual(loCopy)) &&
                            loCopy.Save())
                        {
                            this.Add(loCopy);

                            // Copied systems are also added as level items to the view window,
                            // when there is one.
                            if (VulcanRTFuncs.Functions.IsInstanceOf(loCopy, "TDBSYSTEM") &&
                                !VulcanRTFuncs.Functions.Empty(new __Usual(this.oTdbViewWindow)))
                            {
                                this.oTdbViewWindow.AddLevelItem((TdbLevelItem)loCopy);
                            } // if loCopy:IsInstanceOf( "TDBSYSTEM")
                        } // if loCopy:Save()
                    } // For liIndex3
                } // For liIndex2


                this.Pointer = new Vulcan.VO.Pointer(6);
            }
        }



    } // _Copy


    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
    })]
    public virtual void
        Clear(params __Usual[] a)
    {
        // Empties the items array; RefreshListView then rebuilds the field data manager and
        // redraws an empty list.
        this.aItems = new __Array(new __Usual[] {
            });

        this.RefreshListView();

        return;
    } // Clear




    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
    })]
    public virtual void
        Copy(params __Usual[] a)
    {
        // Makes one copy of each selected record, with the same rights and same-class checks as
        // _Copy.
        this._Copy(this.GetSelectedDBRecords(), 1);

        return;
    } // Copy






    /// <summary>
    /// Returns 2 for a standard component, 1 for any other component and 3 for every other record
    /// type.
    /// </summary>
    public override int
        GetImageIndex(DBRecord oItem)
    {

        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBCOMPONENT"))
        {
            var loComp = (TdbComponent)oItem;
            if (loComp.IsStandard)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return 3;
        }



    } // GetImageIndex





    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
    })]
    public override __Usual
        ListViewSelectionChanged(params __Usual[] a)
    {
        // Override this in each window
        if (this.oListView.SelectedCount > 1)
        {
            // If the owner has no LISTSELECTIONCHANGEDMULTIPLE method, a multiple selection falls
            // through to the single-record path below.
            if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "LISTSELECTIONCHANGEDMULTIPLE"))
            {
                this.Pointer = new Vulcan.VO.Pointer(5);
                VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("LISTSELECTIONCHANGEDMULTIPLE"),
                    (__Usual)this.GetSelectedDBRecords());


                this.oListView.SetFocus();
                this.oLastChangedItem = null;
                this.Pointer = new Vulcan.VO.Pointer(6);

                return Vulcan.__Usual._NIL;
            }
        } // if self.oListView:SelectedCount>1

        var loRecord = this.GetSelectedDBRecord();

        // Reselecting the record that was already reported sends nothing; when both are null this
        // also stops repeated empty notifications.
        if (object.ReferenceEquals(this.oLastChangedItem, loRecord))
        {
            return Vulcan.__Usual._NIL;
        }

        // Notifies for a new non-empty record, or for an empty list; an empty list therefore sends
        // an empty record once after a real record had been reported, which lets the owner clear
        // its display.
        if ((!VulcanRTFuncs.Functions.Empty(new __Usual(loRecord)) &&
            !object.ReferenceEquals(loRecord, this.oLastChangedItem)) ||
            this.oListView.ItemCount == 0)
        // Changed to allow clearing of selection
        {
            this.oLastChangedItem = loRecord;
            if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "LISTSELECTIONCHANGED"))
            {
                this.Pointer = new Vulcan.VO.Pointer(5);
                VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("LISTSELECTIONCHANGED"), new __Usual(loRecord));
                this.Pointer = new Vulcan.VO.Pointer(6);
            }
        }
        return Vulcan.__Usual._NIL;
    } // ListViewSelectionChanged





    public virtual void
        UserViewTypeChanged(string cToType)

    {
        // A new filter is created on every call; an empty cToType switches lUserViewFilterOn off,
        // but the filter is still applied and the columns are rebuilt.
        DynamicCacheFilter oFilter = new TdbUserViewCacheFilter(this.oProject);

        oFilter.SetViewType(cToType);

        if (!VulcanRTFuncs.Functions.Empty((__Usual)cToType))
        {
            lUserViewFilterOn = true;
        }
        else
        {
            lUserViewFilterOn = false;
        }
        // Remember that the window must be rebuilt in the usual manner before the listview is re-created
        this.SetDynamicFieldCacheFilter(oFilter);

        return;
    } // UserViewTypeChanged

} /* End of Class Definition */
