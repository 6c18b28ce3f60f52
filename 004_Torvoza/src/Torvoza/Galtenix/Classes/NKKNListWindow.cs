/*
 * A list-selector dialog for NKKN groups read from the nkkn_group table. The user searches by name
 * or code, or shows all rows, and SearchHelp fills the list view either way. Selecting a row shows
 * its description below the list and enables the reference button only when the row has a
 * non-blank reference other than "0". ShowReference looks up the group whose code is that
 * reference and inserts it at the selected row's index. SelectedNKKN hands the chosen row's code,
 * name and description to the caller.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Yeah = Vulcan.__Usual;using Vulcan.VO;using System.Runtime.InteropServices;using Torvoza.Galtenix.Classes;using Torvoza.Galtenix.Language;using Torvoza.Galtenix.Library;using VulcanVOWin32APILibrary;using static global::Library.Functions;using static VulcanRTFuncs.Functions;using static VulcanVOWin32APILibrary.Functions;
namespace Torvoza.Galtenix.Classes
{
    
    /// <summary>
    /// The NKKNListWindow class.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class NKKNListWindow : ListSelectorDialog 
    {

        protected SingleLineEdit oSLE;
        protected FixedText oDesc;
        protected Project oProject;
        protected PushButton oRefButton;

        /// <summary>
        /// The NKKN group dialog (oOwner, oProject): a search field with its search button (the default while the
        /// field has the focus), show all, the code/name/description/reference list, the selected group's description
        /// and a button to the group its reference names.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public NKKNListWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, Language.Language.GetLang("LANG_NKKN") })
        {
            // The project comes from the second argument; SearchHelp and ShowReference both query
            // through its connection.
            oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
            this.Form.ClientSize = new System.Drawing.Size(420, 380);
            oSLE = new SingleLineEdit(new __Usual[] { this, 10, new Point(new __Usual[] { 8, 8 }), new Dimension(new __Usual[] { 140, 24 }) });
            // The HyperLabel names Search, ShowAll and ShowReference on these buttons match the
            // methods below that the buttons invoke.
            PushButton oSearch = new PushButton(new __Usual[] { this, (int)DLG_PB_PLACE.DEFAULT, new Point(new __Usual[] { 152, 8 }), new Dimension(new __Usual[] { 44, 24 }), Language.Language.GetLang("LANG_SEARCH") });
            oSearch.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("Search"), Language.Language.GetLang("LANG_SEARCH") });
            PushButton oAll = new PushButton(new __Usual[] { this, 4, new Point(new __Usual[] { 198, 8 }), new Dimension(new __Usual[] { 44, 24 }), Language.Language.GetLang("LANG_ALL") });
            oAll.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("ShowAll"), Language.Language.GetLang("LANG_ALL") });
            // The column symbols code, name, description and reference are the keys later used
            // with GetText and SetText, and they match the nkkn_group column names read in
            // ShowReference.
            oListView.AddColumn(new ListViewColumn(new __Usual[] { 10, new HyperLabel(new __Usual[] { new __Symbol("code"), Language.Language.GetLang("LANG_CODE") }) }));
            oListView.AddColumn(new ListViewColumn(new __Usual[] { 30, new HyperLabel(new __Usual[] { new __Symbol("name"), Language.Language.GetLang("LANG_NAME") }) }));
            oListView.AddColumn(new ListViewColumn(new __Usual[] { 30, new HyperLabel(new __Usual[] { new __Symbol("description"), Language.Language.GetLang("LANG_DESCRIPTION") }) }));
            oListView.AddColumn(new ListViewColumn(new __Usual[] { 10, new HyperLabel(new __Usual[] { new __Symbol("reference"), Language.Language.GetLang("LANG_REFERENCE") }) }));
            oDesc = new FixedText(new __Usual[] { this, 5, new Point(new __Usual[] { 8, 316 }), new Dimension(new __Usual[] { 300, 56 }), "" });
            oRefButton = new PushButton(new __Usual[] { this, 6, new Point(new __Usual[] { 316, 316 }), new Dimension(new __Usual[] { 96, 24 }), Language.Language.GetLang("LANG_REFERENCE") });
            oRefButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("ShowReference"), Language.Language.GetLang("LANG_REFERENCE") });
            // The reference button starts disabled and is enabled only by ListViewItemChanged, for
            // a row with a usable reference.
            oRefButton.Disable();
        }

       


        // Event methods
        /// <summary>
        /// EditFocusChange event method.
		/// </summary>
        [ClipperCallingConvention(new string[] { "oEFC" })]
        public override __Usual EditFocusChange(params __Usual[] a)
        {
            bool lFocus = true;
            Yeah oEFC = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

            base.EditFocusChange(oEFC);

            // Only gaining focus in the search field resets the default button to the search
            // button; focus leaving it, or focus on other controls, changes nothing here.
            EditFocusChangeEvent oEFCE = (EditFocusChangeEvent)__Usual.ToObject(oEFC);
            if(oEFCE.Control==oSLE && oEFCE.GotFocus==lFocus)
                     DialogWindow_ChangeDefaultPB(this, (uint)DLG_PB_PLACE.DEFAULT);
           

            
            return __Usual._NIL;
        }
        /// <summary>
        /// ListViewItemChanged event method.
		/// </summary>
        [ClipperCallingConvention(new string[] { "oListViewItemEvent" })]
        public override __Usual ListViewItemChanged(params __Usual[] a)
        {
            
            Yeah oListViewItemEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

            String Reference="";
            ListViewItemEvent oLVIE =(ListViewItemEvent)__Usual.ToObject(oListViewItemEvent);

            // The description is taken from the item carried by the event, so it follows whichever
            // row the change refers to.
            oDesc.TextValue = ((ListViewItem)__Usual.ToObject(oLVIE.ListViewItem)).GetText(String2Symbol("description"));

            Reference = AllTrim((string)((ListViewItem)__Usual.ToObject(oLVIE.ListViewItem)).GetText(String2Symbol("reference")));

            // After trimming, a reference of "0" counts as no reference, the same as an empty or
            // blank one.
            if(!Empty(Reference) && Reference !="0")
                oRefButton.Enable();
            else
                oRefButton.Disable();




            
            return __Usual._NIL;
        }
        /// <summary>
        /// Search event method.
		/// 
		/// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Search(params __Usual[] a)
        {
            // An empty search box shows a message instead of running a query, so an empty pattern
            // never lists every row; ShowAll is the way to do that.
            if (Empty(oSLE.TextValue))
                InformationBox("",Language.Language.GetLang("LANG_MUST_HAVE_SEARCH_CONDITION"),this);
            else
                SearchHelp("SELECT * FROM nkkn_group WHERE name ILIKE ? OR code ILIKE ?", new __Array("%" + oSLE.TextValue + "%", "%" + oSLE.TextValue + "%"));
        }

        // Instance Access
        /// <summary>
		/// An instance access method.
		/// 
		/// </summary>
        public virtual __Array SelectedNKKN
        {
            get
            {
                ListViewItem	oLVI;
                
                
                // Returns null when no row is selected; otherwise a three-element array of code,
                // name and description, without the reference.
                if (Empty(oLVI = GetSelectedItem))
                    return null;
                                
                return new __Array(oLVI.GetText(String2Symbol("code")),oLVI.GetText(String2Symbol("name")),oLVI.GetText(String2Symbol("description")));
            }
        
        }
        // Instance Methods
        /// <summary>
		/// Runs the query and fills the list view with the result.
		/// </summary>
        /// <param name="cQuery">The query to run.</param>
        /// <param name="aParams">The query parameters.</param>
        
        public virtual unsafe void SearchHelp(string cQuery, __Array aParams){
            
            // The hourglass pointer and LockWindowUpdate bracket the query and the fill, and both
            // are undone at the end whether or not the query succeeded.
            this.Pointer = (__Usual) new Pointer((uint)PTR_TYPE.HOURGLASS);
            LockWindowUpdate(oListView.Handle());
            
            SQLQuery query = new SQLQuery(oProject.Connection,cQuery,aParams);
            if(query.Success)
            {
                FillListView(query);
                
                // With hits the OK button becomes the default, so Enter confirms a row; with none
                // a message is shown and focus returns to the search field.
                if(query.RowCount>0)
                    DialogWindow_ChangeDefaultPB(this,(uint)DLG_PB_PLACE.OK);
                else
                {   
                    InformationBox("",Language.Language.GetLang("LANG_NO_SEARCH_HITS"),(Window)__Usual.ToObject(this.Owner));
                    oSLE.SetFocus();
                }
            }

            query.Close();

            LockWindowUpdate(null);
            this.Pointer = (__Usual) new Pointer((uint)PTR_TYPE.ARROW);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ShowAll(params __Usual[] a)
        {
            // Null parameters are passed because this query has no placeholders.
            SearchHelp("SELECT * FROM nkkn_group", null);
        }

       

        [ClipperCallingConvention(new string[] { })]
        public virtual void ShowReference(params __Usual[] a)
        {
            ListViewItem oLVI,oLVINew;
            string cCode = "";
            if(!Empty(oLVI = (ListViewItem)__Usual.ToObject(oListView.GetSelectedItem())))
            {
                cCode = (string)oLVI.GetText(String2Symbol("reference"));
                SQLQuery query = new SQLQuery(oProject.Connection,"SELECT * FROM nkkn_group WHERE code = ?", new __Array(cCode));

                // Only the first result row is read; a row is inserted only when the query
                // succeeded and a row matched.
                if(query.Success && query.RowCount>0)
                {
                    oLVINew = new ListViewItem();
                    oLVINew.SetText(FromDBToString(query.FieldGetByName("code")),String2Symbol("code"));
                    oLVINew.SetText(FromDBToString(query.FieldGetByName("name")),String2Symbol("name"));
                    oLVINew.SetText(FromDBToString(query.FieldGetByName("description")),String2Symbol("description"));
                    oLVINew.SetText(FromDBToString(query.FieldGetByName("reference")),String2Symbol("reference"));

                    oLVINew.Selected = true;
                    oLVINew.Focused = true;

                    // The referenced group is inserted at the selected row's index, which pushes
                    // the selected row down by one, and EnsureVisible scrolls to i + 1, that row's
                    // new position. For example, with row 4 selected, the referenced group becomes
                    // row 4 and the old row moves to 5.
                    int i = (int)oLVI.ItemIndex;
                    oListView.InsertItem(oLVINew, i);
                    oListView.EnsureVisible(i + 1, false);

                    oListView.SetFocus();
                }
                else if(query.Success)
                    InformationBox("",Language.Language.GetLang("LANG_NO_SEARCH_HITS"),this);

                
                // The query is closed in both branches; a failed query shows no message.
                query.Close();
                
            }
        }






        

       
 
    }
    
    
}
