/*
 * Lists the standard-room templates of one equipment list type (template type "E") and gates
 * editing by the current user's rights. The constructor computes a permission flag, builds the
 * context menu from it, installs the image list and then fills the list. MenuInit later switches
 * menu items from that flag and the current selection, while Delete and CopyEquipmentTemplate
 * check EquipmentRights directly. _BuildQuery fills the caller's parameter array in the same order
 * as its placeholders.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;
using System.Windows.Controls;


public class EquipmentTemplateSelectorWindow : TemplateSelectorWindow
{
    private EquipmentListType oEquipmentListType;
    private bool lHasLimitedPermission;

    public EquipmentTemplateSelectorWindow(TemplateWindow oOwner, Project oProject, EquipmentListType oEquipmentListType)
        : base(oOwner, oProject)
    {
        this.lHasLimitedPermission = false;

        // Determine permission type
        if (oEquipmentListType.Responsibilities.Count == 0)
        {
            // Without responsibilities the rights level alone decides: 1 or 2 sets the flag, 3 or
            // more leaves it false.
            this.lHasLimitedPermission = this.oProject.User.EquipmentRights <= 2;
        }
        else
        {
            // Otherwise the first responsibility passing HasResponsibilityPermission at level 2
            // sets the flag and stops the loop; no match leaves it false.
            foreach (string cResponsibility in oEquipmentListType.Responsibilities)
            {
                if (this.oProject.User.HasResponsibilityPermission(cResponsibility, 2))
                {
                    this.lHasLimitedPermission = true;
                    break;
                }
            }
        }

        // Must be set before RefreshListView runs, since _BuildQuery and AddMenuCommand read its
        // Id.
        this.oEquipmentListType = oEquipmentListType;

        this.Menu = new EquipmentTemplateContextMenu(this.oProject, 2, this.lHasLimitedPermission);
        this.ListView.ContextMenu = (Vulcan.VO.ContextMenu)__Usual.ToObject(this.Menu);
        this.ToolBar = Functions.IVarGet(this.Menu, "Toolbar");
        this.cQuery = "SELECT * FROM standard_room WHERE template_type='E' AND equipment_list_type_id = ? ORDER BY room_func_no";
        this.PopulateImageList();
        this.RefreshListView();
    }

    public override void AddMenuCommand()
    {
        // The new record is only added to the list when Save returns true, so a failed save leaves
        // the list unchanged.
        StandardRoom oItem = new StandardRoom(0, this.oProject);
        oItem.TemplateType = this.TemplateType;
        oItem.EquipmentListTypeId = this.oEquipmentListType.Id;
        if (oItem.Save())
        {
            base.Add(oItem);
        }
    }

    [ClipperCallingConvention()]
    public override void Delete(params __Usual[] args)
    {
        // Any rights level other than 1 makes this a silent no-op.
        if (this.oProject.User.EquipmentRights == 1)
        {
            base.Delete();
        }
    }

    public virtual void CopyEquipmentTemplate()
    {
        if (!Functions.Empty(this.oSelectedStandardRoom) && this.oProject.User.EquipmentRights == 1)
            this.CopyTemplate(this.oSelectedStandardRoom.ID, this.oSelectedStandardRoom.Name);
    }

    public override string TemplateType
    {
        get
        {
            // Never empty, so _BuildQuery always takes its parameterised template_type branch for
            // this window.
            return "E";
        }
    }

    public override int GetImageIndex(DBRecord oItem)
    {
        if (Functions.IsInstanceOf(oItem, "STANDARDROOM"))
        {
            StandardRoom oStandardRoom = (StandardRoom)oItem;
            // Non-StandardRoom records and rooms without a note both fall through to 99.
            if (!Functions.Empty(oStandardRoom.Note))
            {
                return 2;
            }
        }
        return 99;
    }

    [ClipperCallingConvention("oME")]
    public override __Usual MenuInit(params __Usual[] args)
    {
        __Usual oME = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oME = args[0];
        }
        _Menu oMenu;
        oMenu = (_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oME), "Menu"));
        if (!Functions.Empty(this.GetSelectedItem()))
        {
            // With a selection, four items follow the permission flag while 1126 and 1090 are
            // always enabled.
            if (lHasLimitedPermission)
            {
                oMenu.EnableItem(1137);
                oMenu.EnableItem(1138);
                oMenu.EnableItem(1383);
                oMenu.EnableItem(1163);

            }
            else
            {
                oMenu.DisableItem(1137);
                oMenu.DisableItem(1138);
                oMenu.DisableItem(1383);
                oMenu.DisableItem(1163);
            }
            oMenu.EnableItem(1126);
            oMenu.EnableItem(1090);
        }
        else
        {
            // With nothing selected only 1137 stays enabled.
            oMenu.EnableItem(1137);
            oMenu.DisableItem(1138);
            oMenu.DisableItem(1383);
            oMenu.DisableItem(1163);
            oMenu.DisableItem(1126);
            oMenu.DisableItem(1090);
        }
        return __Usual._NIL;
    }

    [ClipperCallingConvention()]
    public virtual void PopulateImageList(params __Usual[] args)
    {
        Vulcan.VO.ImageList oImgList = new Vulcan.VO.ImageList(1, new Vulcan.VO.Dimension(16, 16), __Usual._NIL, 33);
        oImgList.Add(new Vulcan.VO.Icon(5));
        oImgList.Add(new Vulcan.VO.Icon(new Resource_IDT_NOTE()));
        oImgList.CreateOverlayImage(10, 1);
        this.ListView.SmallImageList = oImgList;
    }

    public override string _BuildQuery(LevelItem oLevel, __Array aOnlyRooms, SearchViewWindowResult oAdvancedSearchRes, __Array aParams)
    {
        String cQuery;
        QueryPartsResult oQueryParts;
        String cRooms;
        String cSearch;
        // Parameters are appended in placeholder order: FROM part, LEFT FROM part, template type
        // and list type id, three search patterns, then room IDs; reordering these blocks would
        // bind values to the wrong placeholders.
        oQueryParts = this._BuildQueryParts(oAdvancedSearchRes);
        cRooms = "";
        cSearch = "";
        cQuery = "SELECT * " + (Functions.Empty(oQueryParts) ? "" : oQueryParts.SelectPart) + " FROM standard_room r ";
        if (!Functions.Empty(oQueryParts))
        {
            cQuery = cQuery + oQueryParts.FromPart;
            Library.Functions.AAppend(aParams, oQueryParts.FromParams);
        }
        if (!Functions.Empty(oQueryParts))
        {
            cQuery = cQuery + oQueryParts.LeftFromPart;
            Library.Functions.AAppend(aParams, oQueryParts.LeftFromParams);
        }
        if (Functions.Empty(this.TemplateType))
        {
            cQuery = cQuery + " WHERE r.template_type IS NULL ";
        }
        else
        {
            cQuery = cQuery + " WHERE r.template_type = ? AND r.equipment_list_type_id = ? ";
            Functions.AAdd(aParams, this.TemplateType);
            Functions.AAdd(aParams, this.oEquipmentListType.Id);
        }
        if (!Functions.Empty(this.cSearchClause))
        {
            // Asterisks become SQL wildcards and the term is wrapped in percent signs, so "ab*c"
            // is matched as "%ab%c%" in all three columns.
            cSearch = Functions.StrTran(this.cSearchClause, "*", "%");
            cQuery = cQuery + "AND (r.room_func_no ILIKE ? OR r.name ILIKE ? OR r.room_note ILIKE ?)";
            Functions.AAdd(aParams, "%" + cSearch + "%");
            Functions.AAdd(aParams, "%" + cSearch + "%");
            Functions.AAdd(aParams, "%" + cSearch + "%");
        }
        if (!Functions.Empty(aOnlyRooms))
        {
            // A non-empty array means ALen minus one cannot wrap; three rooms give " AND (r.id=?
            // OR r.id=? OR r.id=?)".
            cRooms = " AND (r.id=? " + Functions.Replicate(" OR r.id=?", Functions.ALen(aOnlyRooms) - 1u) + ")";
            cQuery = cQuery + cRooms;
            Functions.AEval(aOnlyRooms, new AddRoomIdBlock(aParams));
        }
        cQuery = cQuery + " ORDER BY r.room_func_no";
        return cQuery;
    }

    /// <summary>
    /// Appends the ID instance variable of each element it is evaluated with to the parameter array
    /// captured at construction.
    /// </summary>
    private sealed class AddRoomIdBlock : Codeblock
    {
        private __Array aParams;

        internal AddRoomIdBlock(__Array aParams) : base(1)
        {
            this.aParams = aParams;
        }

        public override __Usual Eval(params __Usual[] args)
        {
            __Usual oRoom = Codeblock._BlockArg(args, 0);
            return Functions.AAdd(this.aParams, Functions.IVarGet(__Usual.ToObject(oRoom), "ID"));
        }
    }
}
