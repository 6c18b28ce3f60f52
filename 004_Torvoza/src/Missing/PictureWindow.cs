/*
 * Shows an item's pictures as a WinForms tab page. DrawControls builds a heading, a scrolling
 * panel of 120 by 120 thumbnails and an Add/Delete button bar on the page's form. LoadFromItem
 * reads the item's Images into aImages and rebuilds the thumbnails. Clicking a thumbnail sets
 * nSelected, the 1-based index into aImages that DeleteImage uses. Add and Delete work through the
 * picture objects and reload the item on success. Heading text, button orientation and read-only
 * state may be set before drawing and are applied once the controls exist.
 */
using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A panel with the pictures of an item (DBItem.Images, DBItemPicture): a heading, the pictures
/// side by side and Add/Delete buttons (vertical or in a row, DrawButtonsVertically). AddImage
/// stores a picture file as a new picture of the item (NewImageObject), DeleteImage deletes the
/// selected one; read-only hides the buttons. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class PictureWindow : TabDialogPage
{
    protected Project oProject;
    protected DBItem oItem;
    protected __Array aImages = new __Array();
    /// <summary>
    /// Read only by DrawControls, so it must be set before the page is drawn.
    /// </summary>
    protected bool lDrawButtonsVertically = true;
    protected string cHeadingText = "";
    /// <summary>
    /// Remembered so SetReadOnly calls made before DrawControls still take effect.
    /// </summary>
    protected bool lReadOnly;
    protected System.Windows.Forms.Label oHeading;
    protected System.Windows.Forms.FlowLayoutPanel oPictures;
    protected System.Windows.Forms.FlowLayoutPanel oButtons;
    /// <summary>
    /// The 1-based position in aImages of the highlighted picture; 0 means none.
    /// </summary>
    protected int nSelected;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public PictureWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        // Only the owner goes to the base page. The project is kept when the second argument is a
        // Project, otherwise it is null.
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
    }

    public virtual bool DrawButtonsVertically
    {
        get { return lDrawButtonsVertically; }
        set { lDrawButtonsVertically = value; }
    }

    public virtual string HeadingText
    {
        get { return cHeadingText; }
        set
        {
            cHeadingText = value ?? "";
            // Before DrawControls the label does not exist yet, so the stored text is used when it
            // is made.
            if (oHeading != null)
                oHeading.Text = cHeadingText;
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override void DrawControls(params __Usual[] a)
    {
        System.Windows.Forms.Form oForm = this.Form;
        // Vertical buttons stack top-down on the right edge; otherwise they run left to right
        // along the bottom.
        oButtons = new System.Windows.Forms.FlowLayoutPanel { Dock = lDrawButtonsVertically ? System.Windows.Forms.DockStyle.Right : System.Windows.Forms.DockStyle.Bottom, FlowDirection = lDrawButtonsVertically ? System.Windows.Forms.FlowDirection.TopDown : System.Windows.Forms.FlowDirection.LeftToRight, AutoSize = true };
        var oAdd = new System.Windows.Forms.Button { Text = Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD"), Width = 80 };
        oAdd.Click += (s, e) => AddImage();
        var oDelete = new System.Windows.Forms.Button { Text = Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), Width = 80 };
        oDelete.Click += (s, e) => DeleteImage();
        oButtons.Controls.Add(oAdd);
        oButtons.Controls.Add(oDelete);
        oPictures = new System.Windows.Forms.FlowLayoutPanel { Dock = System.Windows.Forms.DockStyle.Fill, AutoScroll = true };
        oHeading = new System.Windows.Forms.Label { Dock = System.Windows.Forms.DockStyle.Top, Text = cHeadingText, Height = 20, Font = new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont, System.Drawing.FontStyle.Bold) };
        // In WinForms the control added last is docked first. The heading takes the top, the
        // buttons take their edge, and the picture panel, added first, fills what is left.
        oForm.Controls.Add(oPictures);
        oForm.Controls.Add(oButtons);
        oForm.Controls.Add(oHeading);
        lControlsDrawn = true;
        // Applies a read-only state set before drawing to the new button bar.
        SetReadOnly(lReadOnly);
    }

    public virtual void SetReadOnly(bool lReadOnly)
    {
        this.lReadOnly = lReadOnly;
        if (oButtons != null)
            oButtons.Visible = !lReadOnly;
    }

    public override bool LoadFromItem(GroupElementCacheContainerLevel oLevel)
    {
        // The level is passed on as the item, without reload.
        return LoadFromItem(oLevel, false);
    }

    /// <summary>Shows the pictures of oItem (read again from the item; lForceReload kept for the callers).</summary>
    public virtual bool LoadFromItem(DBItem oItem, bool lForceReload)
    {
        this.oItem = oItem;
        // A null item, or one without pictures, gives an empty array, so the later ALen and
        // foreach need no null check.
        aImages = oItem == null ? null : oItem.Images;
        if (aImages == null)
            aImages = new __Array();
        // The selection resets on every load because old indices may not match the new list.
        nSelected = 0;
        _ShowImages();
        return true;
    }

    protected virtual void _ShowImages()
    {
        // This does nothing before DrawControls has made the panel.
        if (oPictures == null)
            return;
        // The controls are copied to a list first, because disposing a control removes it from its
        // parent's collection and would change the collection mid-loop.
        foreach (System.Windows.Forms.Control oControl in new System.Collections.Generic.List<System.Windows.Forms.Control>(System.Linq.Enumerable.Cast<System.Windows.Forms.Control>(oPictures.Controls)))
            oControl.Dispose();
        int n = 0;
        foreach (__Usual u in aImages)
        {
            // Each thumbnail captures its own 1-based index; the third picture sets nSelected to
            // 3.
            int nIndex = ++n;
            DBItemPicture oImage = (DBItemPicture)__Usual.ToObject(u);
            var oBox = new System.Windows.Forms.PictureBox { Width = 120, Height = 120, SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
            // A picture whose bitmap cannot be read still gets an empty box, so thumbnail
            // positions stay in line with aImages.
            try { oBox.Image = oImage.Bitmap; } catch (Exception) { }
            new System.Windows.Forms.ToolTip().SetToolTip(oBox, oImage.Note);
            // A click clears the highlight on every thumbnail before highlighting this one, so
            // only one shows as selected.
            oBox.Click += (s, e) => { nSelected = nIndex; foreach (System.Windows.Forms.Control c in oPictures.Controls) c.BackColor = System.Drawing.SystemColors.Control; oBox.BackColor = System.Drawing.SystemColors.Highlight; };
            oPictures.Controls.Add(oBox);
        }
    }

    /// <summary>The owner's tree is told of the changed pictures (the kinds that show trees do it).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void _UpdateImageStatusInTree(params __Usual[] args)
    {
    }

    /// <summary>The item a new picture is stored under (a group element's pictures belong to its room level).</summary>
    protected virtual DBItem _ImageOwnerItem()
    {
        // For a group element level the picture is stored under its RoomLevelItem; any other item
        // stores it under itself.
        GroupElementCacheContainerLevel oLevel = oItem as GroupElementCacheContainerLevel;
        return oLevel != null ? (DBItem)oLevel.RoomLevelItem : oItem;
    }

    /// <summary>Asks for a picture file and stores it as a new picture of the item.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void AddImage(params __Usual[] args)
    {
        // Nothing happens without an item or while read only.
        if (oItem == null || lReadOnly)
            return;
        using (var oDialog = new System.Windows.Forms.OpenFileDialog { Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff|*.*|*.*" })
        {
            if (oDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            DBItemPicture oImage = oItem.NewImageObject;
            // The new picture goes after the existing ones, so with three pictures its Position is
            // 4.
            oImage.Position = (int)Functions.ALen(aImages) + 1;
            // The file is stored under the id of the owner item. The item is reloaded to show it
            // only when InsertImage reports success.
            if (oImage.InsertImage(oDialog.FileName, oImage._GetItemId(_ImageOwnerItem())))
                LoadFromItem(oItem, true);
        }
    }

    /// <summary>Deletes the selected picture (after asking).</summary>
    public virtual void DeleteImage()
    {
        // nSelected must point inside aImages. With nothing clicked it is 0 and the call returns.
        if (oItem == null || lReadOnly || nSelected < 1 || nSelected > Functions.ALen(aImages))
            return;
        // The VO message box asks the question, and only the answer 6 goes on to delete.
        int nAnswer = (int)new TextBox(new __Usual[] { new __Usual(this), Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE") + "?", 4 + 32 }).Show();
        if (nAnswer != 6)
            return;
        // nSelected is 1-based, so the array element is nSelected - 1.
        DBItemPicture oImage = (DBItemPicture)__Usual.ToObject(aImages[nSelected - 1]);
        // A successful delete reloads the item, which rebuilds the thumbnails and clears the
        // selection.
        if (oImage.Delete())
            LoadFromItem(oItem, true);
    }
}
