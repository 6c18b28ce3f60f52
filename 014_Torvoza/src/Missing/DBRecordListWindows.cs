using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

// The client's lists of DBRecords (lowest users 014 and 004): the columns are DBRecordListColumns
// (001) read from each record, the rows are DBRecordListItemDescs.

namespace Torvoza.Galtenix.Classes
{
    /// <summary>A row of a DBRecord list: its first-column text and the record.</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DBRecordListItemDesc : ListItemDesc
    {
        [ClipperCallingConvention(new string[] { "cText", "oRecord" })]
        public DBRecordListItemDesc(params __Usual[] a) : base(a)
        {
        }

        public DBRecordListItemDesc(string cText, DBRecord oRecord) : base(cText, oRecord)
        {
        }

        public DBRecordListItemDesc(ListItemDesc oLID) : base(oLID)
        {
        }

        public virtual DBRecord DBRecord
        {
            get { return oItem as DBRecord; }
        }

        /// <summary>The row's record.</summary>
        public new virtual DBRecord Item
        {
            get { return oItem as DBRecord; }
            set { oItem = value; }
        }
    }

    /// <summary>
    /// Options of a DBRecord list window (SetProperties): the registry key its column layout is
    /// saved under, which buttons it draws, whether Delete is allowed and with which rights, and
    /// the action of the default button.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DBRecordListWindowProperties
    {
        public string cUniqueSavedListColumnsKey = "";
        public bool lDrawRemoveButton;
        public bool lDrawSubAddDynamicFieldButton;
        public bool lEnableDelete = true;
        public bool lShowViewMenu;
        public int nPermissionGroup;
        public int nWritePermission;
        public __Symbol sDefaultAction;
    }

    /// <summary>
    /// A list of DBRecords with columns: AddSimpleColumn (a variable of the record),
    /// AddAccessColumn (a variable of an object the record holds), AddMethodColumn (a method of the
    /// record with a parameter) or AddColumn; BuildListView makes the list view's columns of the
    /// included ones (a window lists its records with RefreshListView). Double click / Properties open the selected record
    /// (DoOpen → Properties), Delete deletes the selected records.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract partial class DBRecordListWindowCommon : ListWindowCommon
    {
        public const int VARTYPE_SIMPLE = 0;
        public const int VARTYPE_ACCESS = 1;
        public const int VARTYPE_METHOD = 2;
        protected const uint BUTTONYESNO = 4;
        protected const uint BOXICONQUESTIONMARK = 32;
        protected const int BOXREPLYYES = 6;

        protected __Array aColumns = new __Array();
        protected DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();

        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        protected DBRecordListWindowCommon(params __Usual[] a) : base(a)
        {
            // The lists' default context menu (a window that makes its own replaces it): add (1296,
            // AddMenuCommand, as the TIDA maintenance lists' MenuInit enables it) and properties
            // (1202, OrderOIRWin's IDM_DEFAULT_MENU_PROPERTIES); each only where the window has its command (the
            // bases' AddMenuCommand does nothing, their Properties nothing where neither it nor DoOpen is the window's).
            Func<string, bool> own = cMethod => System.Linq.Enumerable.Any(GetType().GetMethods(), m => m.Name == cMethod && m.DeclaringType.IsSubclassOf(typeof(DBRecordListWindowCommon)));
            var aIds = new System.Collections.Generic.List<__Usual>();
            if (own("AddMenuCommand"))
                aIds.Add(1296);
            if (own("PropertiesMenuCommand") || own("Properties") || own("DoOpen"))
                aIds.Add(1202);
            oListView.ContextMenu = new global::ContextMenu(new __Array(aIds.ToArray()), oProject, 888, 0);
        }

        public virtual Project Project
        {
            get { return oProject; }
        }

        public virtual void SetProperties(DBRecordListWindowProperties oProperties)
        {
            this.oProperties = oProperties ?? new DBRecordListWindowProperties();
        }

        public virtual __Array Columns
        {
            get { return aColumns; }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ClearColumns(params __Usual[] a)
        {
            aColumns = new __Array();
        }

        public virtual void AddColumn(DBRecordListColumn oColumn)
        {
            Functions.AAdd(aColumns, oColumn);
        }

        public virtual void AddSimpleColumn(string cName, __Symbol symVar, int nWidth, __Usual cType, int nIncludeOption)
        {
            AddColumn(new DBRecordListColumn(cName, symVar, VARTYPE_SIMPLE, __Usual._NIL, __Usual._NIL, nWidth, Functions.AsString(cType), nIncludeOption, 0));
        }

        /// <summary>A simple text ("C") column that is included (option 1).</summary>
        public virtual void AddSimpleColumnCON(string cName, __Symbol symVar, int nWidth)
        {
            AddSimpleColumn(cName, symVar, nWidth, "C", 1);
        }

        public virtual void AddAccessColumn(string cName, __Symbol symObject, __Symbol symVar, int nWidth, __Usual cType, int nIncludeOption)
        {
            AddColumn(new DBRecordListColumn(cName, symObject, VARTYPE_ACCESS, symVar, __Usual._NIL, nWidth, Functions.AsString(cType), nIncludeOption, 0));
        }

        public virtual void AddMethodColumn(string cName, __Symbol symMethod, __Usual uParam, int nWidth, __Usual cType, int nIncludeOption)
        {
            AddColumn(new DBRecordListColumn(cName, symMethod, VARTYPE_METHOD, __Usual._NIL, uParam, nWidth, Functions.AsString(cType), nIncludeOption, 0));
        }

        /// <summary>The list view's columns: the included ones, in the order they were added.</summary>
        [ClipperCallingConvention(new string[] { })]
        public override void BuildListView(params __Usual[] a)
        {
            if (aListViewColumFields != null)
                _ColumnsFromListViewColumSpecs();
            if (Functions.ALen(aColumns) == 0)
            {
                base.BuildListView(a);
                return;
            }
            oListView.DeleteAllColumns();
            foreach (__Usual uColumn in aColumns)
            {
                DBRecordListColumn oColumn = (DBRecordListColumn)__Usual.ToObject(uColumn);
                if (oColumn.IsIncluded)
                {
                    oListView.AddColumn(new ListViewColumn(new __Usual[] { oColumn.Width, new HyperLabel(new __Usual[] { oColumn.NameSym, oColumn.Name }) }));
                }
            }
        }

        /// <summary>The value a column shows for a record (NIL when the record cannot give it).</summary>
        public virtual __Usual GetColumnValue(DBRecord oRecord, DBRecordListColumn oColumn)
        {
            string cVar = Functions.AsString(oColumn.Var);
            switch (oColumn.VarType)
            {
                case VARTYPE_SIMPLE:
                    return Functions.IsAccess(oRecord, cVar) ? Functions.IVarGet(oRecord, cVar) : __Usual._NIL;
                case VARTYPE_ACCESS:
                    if (!Functions.IsAccess(oRecord, cVar))
                        return __Usual._NIL;
                    __Usual uObject = Functions.IVarGet(oRecord, cVar);
                    string cExtra = Functions.AsString(oColumn.VarExtra);
                    return Functions.Empty(uObject) || !Functions.IsAccess(__Usual.ToObject(uObject), cExtra) ? __Usual._NIL : Functions.IVarGet(__Usual.ToObject(uObject), cExtra);
                case VARTYPE_METHOD:
                    return Functions.IsMethod(oRecord, cVar) ? Functions.Send(new __Usual(oRecord), new __Symbol(cVar), oColumn.uParam) : __Usual._NIL;
                default:
                    return __Usual._NIL;
            }
        }

        /// <summary>The record's image in the list; 0 = none.</summary>
        public virtual int GetImageIndex(DBRecord oItem)
        {
            return 0;
        }

        /// <summary>The row of the record a[0]: its text is cDefaultName a[1] (else the record's name).</summary>
        [ClipperCallingConvention(new string[] { "oRecord", "cDefaultName" })]
        public override __Usual GetListItemDesc(params __Usual[] a)
        {
            object oItem = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) : null;
            DBRecord oRecord = oItem as DBRecord;
            return new __Usual(new DBRecordListItemDesc(a.Length > 1 && !a[1].IsNil ? Functions.AsString(a[1]) : oRecord == null ? Functions.AsString(a[0]) : oRecord.Name, oRecord));
        }

        /// <summary>The record whose values the row's columns show: the row's record.</summary>
        protected virtual DBRecord _ColumnRecord(ListViewItem oLVI)
        {
            return _ItemOf(oLVI) as DBRecord;
        }

        protected override void _FillRow(ListViewItem oLVI, ListItemDesc oLID)
        {
            DBRecord oRecord = _ItemOf(oLVI) as DBRecord;
            if (Functions.ALen(aColumns) == 0 || oRecord == null)
            {
                base._FillRow(oLVI, oLID);
                return;
            }
            foreach (__Usual uColumn in aColumns)
            {
                DBRecordListColumn oColumn = (DBRecordListColumn)__Usual.ToObject(uColumn);
                if (!oColumn.IsIncluded)
                    continue;
                __Usual uValue = GetColumnValue(_ColumnRecord(oLVI), oColumn);
                oLVI.SetValue(uValue, oColumn.NameSym);
                oLVI.SetText(oColumn.FormatTextValue(uValue), oColumn.NameSym);
            }
            int nImage = GetImageIndex(oRecord);
            if (nImage > 0)
                oLVI.ImageIndex = nImage;
            _SetRowObject(oLVI, oRecord);
            oLVI.SetValue(new __Usual(oLID), new __Symbol("ITEM"));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual DBRecord GetSelectedDBRecord(params __Usual[] a)
        {
            return _ItemOf(GetSelectedItem()) as DBRecord;
        }

        /// <summary>The records of all selected rows, in list order.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual __Array GetSelectedDBRecords(params __Usual[] a)
        {
            __Array aSelected = new __Array();
            for (int i = 1; i <= oListView.ItemCount; i++)
            {
                ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
                if (oLVI != null && oLVI.Selected && _ItemOf(oLVI) is DBRecord)
                    Functions.AAdd(aSelected, _ItemOf(oLVI));
            }
            return aSelected;
        }

        /// <summary>The records of the checked rows (lists with check boxes).</summary>
        public virtual __Array ItemsChecked
        {
            get
            {
                __Array aChecked = new __Array();
                for (int i = 1; i <= oListView.ItemCount; i++)
                {
                    ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
                    if (oLVI != null && oLVI.Checked)
                        Functions.AAdd(aChecked, _ItemOf(oLVI));
                }
                return aChecked;
            }
        }

        /// <summary>
        /// Tells the list that oItem changed: #UPDATE writes its row again, #ADD lists it, #DELETE
        /// or #REMOVE takes it out.
        /// </summary>
        public virtual void _UpdateItem(DBRecord oItem, __Symbol sAction)
        {
            string cAction = sAction.ToString().ToUpperInvariant();
            if (cAction == "ADD")
            {
                Add(new __Usual(oItem));
            }
            else if (cAction == "DELETE" || cAction == "REMOVE")
            {
                // Its row goes without listing Items again: a list that lists again from the database (the room
                // list's RefreshListView) would list a record deleted only in memory again.
                uint nPos = Functions.AScan(aItems, oItem);
                if (nPos > 0)
                {
                    Functions.ADel(aItems, nPos);
                    Functions.ASize(aItems, Functions.ALen(aItems) - 1);
                }
                for (int i = oListView.ItemCount; i >= 1; i--)
                    if (ReferenceEquals(_ItemOf(__Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem), oItem))
                        oListView.DeleteItem(i);
            }
            else
            {
                for (int i = 1; i <= oListView.ItemCount; i++)
                {
                    ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
                    if (oLVI != null && ReferenceEquals(_ItemOf(oLVI), oItem))
                    {
                        ListItemDesc oLID = _GetListItemDesc(oItem);
                        if (oLID != null)
                        {
                            _FillRow(oLVI, oLID);
                            oListView.SetItemAttributes(oLVI);
                        }
                    }
                }
            }
        }

        /// <summary>Edits the record in its dialog; returns it after OK, null after cancel. The plain list has no dialog.</summary>
        public virtual DBRecord Properties(DBRecord oItem)
        {
            return null;
        }

        public virtual void DoOpen(DBRecord oItem)
        {
            if (oItem != null && !Functions.Empty(Properties(oItem)))
            {
                _UpdateItem(oItem, new __Symbol("UPDATE"));
            }
        }

        /// <summary>Lists oDBRecord and selects it.</summary>
        public virtual void Add(DBRecord oDBRecord)
        {
            base.Add(new __Usual(oDBRecord));
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void AddMenuCommand(params __Usual[] a)
        {
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void PropertiesMenuCommand(params __Usual[] a)
        {
            DoOpen(GetSelectedDBRecord());
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
        {
            DBRecord oRecord = GetSelectedDBRecord();
            if (oRecord != null)
                DoOpen(oRecord);
            return __Usual._NIL;
        }

        /// <summary>
        /// Deletes the selected records after the user agrees (when the properties allow
        /// deleting): each is marked deleted and saved, and a deleted one leaves the list.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Delete(params __Usual[] a)
        {
            __Array aSelected = GetSelectedDBRecords();
            if (!oProperties.lEnableDelete || Functions.ALen(aSelected) == 0)
                return;
            TextBox oTextBox = new TextBox(new __Usual[] { this, Language.Language.GetLang("LANG_DELETE"), Language.Language.GetLang("LANG_DELETE_SELECTED_ITEMS") });
            oTextBox.TYPE = BUTTONYESNO + BOXICONQUESTIONMARK;
            if ((int)oTextBox.Show() != BOXREPLYYES)
                return;
            foreach (__Usual uRecord in aSelected)
            {
                DBRecord oRecord = (DBRecord)__Usual.ToObject(uRecord);
                oRecord.Delete();
                if (oRecord.Save())
                    Remove(new __Usual(oRecord));
                else
                    oRecord.Undelete();
            }
        }

        /// <summary>Adds the columns of the array (DBRecordListColumns) after the present ones.</summary>
        public virtual void AddColumns(__Array aNewColumns)
        {
            foreach (__Usual uColumn in aNewColumns)
                AddColumn((DBRecordListColumn)__Usual.ToObject(uColumn));
        }

        /// <summary>The record of a row; null for none.</summary>
        public virtual DBRecord GetDBRecord(ListViewItem oLVI)
        {
            return _ItemOf(oLVI) as DBRecord;
        }

        /// <summary>Selects the row of oRecord alone and shows it; false when it is not listed.</summary>
        public virtual bool SelectDbRecord(DBRecord oRecord)
        {
            bool lFound = false;
            for (int i = 1; i <= oListView.ItemCount; i++)
            {
                ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
                if (oLVI == null)
                    continue;
                bool lThis = !lFound && ReferenceEquals(_ItemOf(oLVI), oRecord);
                oLVI.Selected = lThis;
                if (lThis)
                {
                    oListView.EnsureVisible(i);
                    lFound = true;
                }
            }
            return lFound;
        }

        /// <summary>
        /// Whether a write operation the properties allow (lEnabled, e.g. lEnableDelete) may run: the
        /// user needs the properties' write permission in their permission group (none set: allowed).
        /// </summary>
        public virtual bool _CanUserDoWriteOperation(bool lEnabled)
        {
            if (!lEnabled)
                return false;
            if (oProperties.nPermissionGroup <= 0 || oProject == null || oProject.User == null)
                return true;
            return oProject.User.HasPermission(oProperties.nPermissionGroup, oProperties.nWritePermission);
        }
    }
}

/// <summary>A list window of DBRecords (the plain kind most list windows derive from).</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DBRecordListWindow : Torvoza.Galtenix.Classes.DBRecordListWindowCommon
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public DBRecordListWindow(params __Usual[] a) : base(a)
    {
    }
}

/// <summary>
/// A list window of DBRecords whose columns are dynamic fields too (the Tdb and room name lists):
/// AddAfter puts a record after a given row.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DBRecordListWindow2 : Torvoza.Galtenix.Classes.DBRecordListWindowCommon
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public DBRecordListWindow2(params __Usual[] a) : base(a)
    {
    }

    /// <summary>Puts oDBRecord into Items after position nPos (from 1; 0 = first) and lists again.</summary>
    public virtual void AddAfter(Torvoza.Galtenix.Classes.DBRecord oDBRecord, uint nPos)
    {
        Functions.ASize(aItems, Functions.ALen(aItems) + 1);
        Functions.AIns(aItems, nPos + 1);
        aItems[(int)nPos] = new __Usual(oDBRecord);
        RefreshListView();
    }
}
