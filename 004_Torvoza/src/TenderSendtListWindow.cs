/*
 * Shows the suppliers a tender was sent to, or that have an offer for it, and keeps the
 * tender_sendt_to table in step with the list. Load stores the tender and fills the list from a
 * single query. Add lets the user pick suppliers, inserts a row for each and locks the tender.
 * EditSendt sets the sendt value by update or insert, and Delete removes sent rows. Properties
 * opens a supplier dialog, and double click and the menu commands route to Properties or Add.
 * Every action takes its connection from oProject, and all except Properties and GetImageIndex
 * also use oTender, which Load sets.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class TenderSendtListWindow : ListWindow
{
    protected Project oProject;

    /// <summary>
    /// The tender currently listed. Load replaces it even when the new value is empty.
    /// </summary>
    protected Tender oTender;

    [ClipperCallingConvention(new string[] { })]
    public override void Add(params __Usual[] a)
    {
        SelectSupplierDialog selectSupplierDialog = new SelectSupplierDialog(new __Usual[]
        {
            this,
            new __Usual(this.oProject)
        });
        // The check boxes are driven by the query's "checked" column.
        selectSupplierDialog.CheckBoxes = true;
        selectSupplierDialog.CheckBoxValueField = "checked";
        cSQLConnection connection = this.oProject.Connection;
        // Offers only suppliers that have no tender_sendt_to row for this tender yet. Suppliers
        // mapped to the tender's parent group come pre-checked: the first bind is the parent's ID,
        // the second the tender's. Rows are ordered by the mapping's supplier id, then by name.
        string cQuery = "SELECT s.supplier_id, s.name, CASE WHEN m.supplier_id IS NOT NULL THEN TRUE ELSE FALSE END as checked FROM supplier s LEFT JOIN supplier_tendergroup_map m ON(s.supplier_id=m.supplier_id AND m.tender_group_id=?) WHERE NOT EXISTS (SELECT * FROM tender_sendt_to t WHERE s.supplier_id=t.supplier_id AND tender_id=?) ORDER BY m.supplier_id, name;";
        __Usual[] aBinds = new __Usual[]
        {
            ((DBRecord)this.oTender.Parent).ID,
            this.oTender.ID
        };
        SQLQuery oQuery = new SQLQuery(connection, cQuery, new __Array(aBinds), false);
        // If the query fails, the dialog opens with an empty list. The query is closed in both
        // cases.
        if (oQuery.Success)
        {
            ((SearchableListSelectorDialog)selectSupplierDialog).FillListView(oQuery);
        }
        oQuery.Close();
        selectSupplierDialog.Show(new __Usual[]
        {
            3
        });
        // On cancel nothing is inserted and the list is not reloaded.
        if (selectSupplierDialog.Result != 1)
        {
            return;
        }
        __Array selectedValues = ((SearchableListSelectorDialog)selectSupplierDialog).GetSelectedValues(new __Symbol("SUPPLIER_ID"));
        int count = checked((int)global::VulcanRTFuncs.Functions.ALen(selectedValues));
        for (int i = 1; i <= count; i++)
        {
            // Selected ids arrive as strings and Val converts them, so "42" is inserted as 42. An
            // id that converts to 0 is skipped.
            int supplierId = (int) global::VulcanRTFuncs.Functions.Val((string)selectedValues.__GetElement(i - 1));
            if (supplierId != 0)
            {
                cSQLConnection connection2 = this.oProject.Connection;
                string cQuery2 = "INSERT INTO tender_sendt_to (supplier_id, tender_id) VALUES (?,?)";
                __Usual[] aBinds2 = new __Usual[]
                {
                    supplierId,
                    this.oTender.ID
                };
                oQuery = new SQLQuery(connection2, cQuery2, new __Array(aBinds2), false);
                oQuery.Close();
                // Locked is set once at least one supplier has been inserted. If no selected id is
                // nonzero, the flag is left as it was. TenderOIRWin refuses edits while it is set.
                this.oTender.Locked = true;
            }
        }
        // Reloading rebuilds the list from the database, so the newly inserted suppliers appear.
        this.Load(this.oTender, true);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void EditSendt(params __Usual[] a)
    {
        // Same rights check as TenderOIRWin.DoOpen, with a silent return.
        if (this.oProject.User.TenderRights != 1)
        {
            return;
        }
        ListViewItem selectedItem = this.GetSelectedItem(new __Usual[0]);
        if (global::VulcanRTFuncs.Functions.Empty(selectedItem))
        {
            return;
        }
        // One-field dialog titled with the supplier's name. The field is LANG_SENDT with type "P",
        // prefilled with the row's current SENDT value.
        DynamicGUIDialog dynamicGUIDialog = new DynamicGUIDialog(new __Usual[]
        {
            this,
            1,
            selectedItem.GetText(new __Symbol("NAME")),
            new __Array(new __Usual[]
            {
                Language.GetLang("LANG_SENDT")
            }),
            new __Array(new __Usual[]
            {
                "P"
            }),
            new __Array(new __Usual[]
            {
                selectedItem.GetValue(new __Symbol("SENDT"))
            }),
            true,
            (__Array)null,
            (__Array)null
        });
        dynamicGUIDialog.Show(new __Usual[0]);
        if (dynamicGUIDialog.Result == 1)
        {
            __Array values = dynamicGUIDialog.Values;
            cSQLConnection connection = this.oProject.Connection;
            string cQuery = "SELECT count(*) FROM tender_sendt_to WHERE tender_id=? AND supplier_id=?";
            __Usual[] aBinds = new __Usual[]
            {
                this.oTender.ID,
                selectedItem.GetValue(new __Symbol("SUPPLIER_ID"))
            };
            // The count decides between update and insert. An offer-only row has no
            // tender_sendt_to row yet, so a new one is inserted.
            SQLQuery sQLQuery = new SQLQuery(connection, cQuery, new __Array(aBinds));
            if (sQLQuery.FieldGet(1) > 0)
            {
                sQLQuery.Close();
                sQLQuery = new SQLQuery(this.oProject.Connection, "UPDATE tender_sendt_to SET sendt=? WHERE tender_id=? AND supplier_id=?", new __Array(new __Usual[]
                {
                    values.__GetElement(0),
                    this.oTender.ID,
                    selectedItem.GetValue(new __Symbol("SUPPLIER_ID"))
                }));
            }
            else
            {
                sQLQuery.Close();
                sQLQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO tender_sendt_to (supplier_id, tender_id, sendt) VALUES (?,?,?)", new __Array(new __Usual[]
                {
                    selectedItem.GetValue(new __Symbol("SUPPLIER_ID")),
                    this.oTender.ID,
                    values.__GetElement(0)
                }));
            }
            sQLQuery.Close();
            // The row's text and value are set to the string form of the new value and its
            // attributes redrawn, without reloading the list.
            selectedItem.SetText(new __Usual[]
            {
                global::VulcanRTFuncs.Functions.AsString(values.__GetElement(0)),
                new __Symbol("SENDT")
            });
            selectedItem.SetValue(new __Usual[]
            {
                global::VulcanRTFuncs.Functions.AsString(values.__GetElement(0)),
                new __Symbol("SENDT")
            });
            this.oListView.SetItemAttributes(new __Usual[]
            {
                selectedItem
            });
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void AddMenuCommand(params __Usual[] a)
    {
        this.Add(new __Usual[0]);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual Delete(params __Usual[] a)
    {
        ListViewItem selectedItem = this.GetSelectedItem(new __Usual[0]);
        if (global::VulcanRTFuncs.Functions.Empty(selectedItem))
        {
            // Returns true when no row is selected.
            return true;
        }
        // An empty RSENDT marks a row that comes only from the offer side of Load's join. Such
        // rows are not deleted here: a message is shown and false is returned.
        if (global::VulcanRTFuncs.Functions.Empty(selectedItem.GetValue(new __Symbol("RSENDT"))))
        {
            Library.Functions.InformationBox("", Language.GetLang("LANG_DELETE_OFFER_IN_TREE"), this);
            return false;
        }
        cSQLConnection connection = this.oProject.Connection;
        string cQuery = "DELETE FROM tender_sendt_to WHERE tender_id=? AND supplier_id=?";
        __Usual[] aBinds = new __Usual[]
        {
            this.oTender.ID,
            selectedItem.GetValue(new __Symbol("SUPPLIER_ID"))
        };
        // Deletes only the sent row. The list item is then removed by its index, without
        // reloading.
        SQLQuery sQLQuery = new SQLQuery(connection, cQuery, new __Array(aBinds));
        sQLQuery.Close();
        this.oListView.DeleteItem(new __Usual[]
        {
            selectedItem.ItemIndex
        });
        return true;
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
    {
        this.Properties(new __Usual[0]);
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Properties(params __Usual[] a)
    {
        ListViewItem selectedItem = this.GetSelectedItem(new __Usual[0]);
        if (global::VulcanRTFuncs.Functions.Empty(selectedItem))
        {
            return;
        }
        // The supplier is built from the project and the numeric id of the selected row, then
        // loaded into the dialog before it is shown.
        Supplier supplier = new Supplier(new __Usual[]
        {
            new __Usual(this.oProject),
            global::VulcanRTFuncs.Functions.Val((string)selectedItem.GetValue(new __Symbol("SUPPLIER_ID")))
        });
        SimpleSupplierDialog simpleSupplierDialog = new SimpleSupplierDialog(new __Usual[]
        {
            this,
            new __Usual(this.oProject),
            new __Usual(supplier),
            true
        });
        simpleSupplierDialog.Load(supplier, true);
        simpleSupplierDialog.Show(new __Usual[0]);
    }

    /// <summary>
    /// Returns 2 when Load's "approved" column is true, meaning both the offer and the supplier
    /// were approved, and 1 otherwise.
    /// </summary>
    public virtual int GetImageIndex(SQLQuery oQuery)
    {
        if (Library.Functions.FromDBToLogic(oQuery.FieldGetByName("approved")))
        {
            return 2;
        }
        return 1;
    }

    public virtual bool Load(Tender oTender, bool lForeceReload)
    {
        bool result = false;
        this.oTender = oTender;
        // For an empty tender the list is left untouched and false is returned. The lForeceReload
        // argument is not read.
        if (!global::VulcanRTFuncs.Functions.Empty(oTender))
        {
            // The full join returns a supplier that was sent the tender, made an offer for it, or
            // both. The supplier is matched through whichever side has an id, and rsendt is null
            // for offer-only rows. Both binds are the tender ID.
            SQLQuery sQLQuery = new SQLQuery(this.oProject.Connection, "SELECT t.supplier_id as rsendt, s.supplier_id, s.email, s.name, s.address, s.address2, t.sendt, (o.offer_approved AND o.supplier_approved) as approved, o.recived FROM tender_sendt_to t FULL JOIN offer o ON (t.tender_id=o.tender_id AND t.supplier_id=o.supplier_id) JOIN supplier s ON (o.supplier_id=s.supplier_id or t.supplier_id=s.supplier_id) WHERE o.tender_id=? or t.tender_id=?", new __Array(new __Usual[]
            {
                oTender.ID,
                oTender.ID
            }), false);
            // Returns true only when the query succeeded and the list was filled.
            if (sQLQuery.Success)
            {
                this.FillListView(new __Usual[]
                {
                    new __Usual(sQLQuery)
                });
                result = true;
            }
            sQLQuery.Close();
        }
        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void PropertiesMenuCommand(params __Usual[] a)
    {
        this.Properties(new __Usual[0]);
    }
}
