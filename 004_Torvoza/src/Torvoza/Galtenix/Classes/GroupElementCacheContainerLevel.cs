/*
 * Tree node for one group element. It holds the element's note, an image flag and the room level
 * node it belongs to, and it passes note creation, image lists and new image objects through to
 * that room level. The getter creates the note on first read, and Save writes it only if it exists
 * and has changed. The tree icon depends on the note text, and the state icon depends on
 * HasImages.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Functions = VulcanRTFuncs.Functions;


namespace Torvoza.Galtenix.Classes
{
    public class GroupElementCacheContainerLevel : GUICacheContainerLevel
    {
        protected FunctionProgramElementNote oNote;
        /// <summary>
        /// Must be set before Note, Images or NewImageObject is read, because those getters use it
        /// without a check.
        /// </summary>
        protected AbstractRoomLevel oRoomLevelItem;
        protected bool lHasImages;

        public GroupElementCacheContainerLevel(GroupElementCache oGroupElementCache, Project oProject) : base(oGroupElementCache, oProject)
        {
        }

        public virtual AbstractRoomLevel RoomLevelItem
        {
            get { return this.oRoomLevelItem; }
            set { this.oRoomLevelItem = value; }
        }

        public virtual GroupElementCache GroupElementCache
        {
            get
            {
                // The constructor stores a GroupElementCache in oGUICache, so this cast matches.
                GroupElementCache oGEC = (GroupElementCache)oGUICache;
                return oGEC;
            }
            
        }

        public virtual bool HasImages
        {
            get 
            {
                // Set from outside; Images is never consulted here.
                bool lReturn = this.lHasImages;
                return lReturn;
            }
            set
            {
                this.lHasImages = value;
            }
        }

        public virtual FunctionProgramElementNote Note
        {

            set
            {
                oNote = value;
            }


            get
            {
                // The first read creates the note through the room level node and keeps it.
                // Assigning null makes the next read create a new one.
                if (Functions.Empty(oNote))
                    oNote = oRoomLevelItem.NewFunctionProgramElementNote(GroupElementCache);

                return oNote;
            }
        }

        public override DBItemPicture NewImageObject
        {
            get
            {
                // The room level's new image object is cast to the type that carries a group
                // element and is tagged with this node's element.
                DBItemPictureWithGUICacheElement oPicture = (DBItemPictureWithGUICacheElement)oRoomLevelItem.NewImageObject;
                oPicture.GroupElementCache = this.GroupElementCache;
                return oPicture;

            }
        }

        public override __Array Images
        {
            get
            {
                __Array aImages = oRoomLevelItem.GetImagesForGroupElement(this.GroupElementCache);
                return aImages;
            }
            
        }

        public override bool Save()
        {
            // Starts as true: with no note created, or an unchanged one, there is nothing to write
            // and Save succeeds.
            bool lSuccess = true;

            if (!Functions.Empty(oNote))
            {
                if (oNote.HasChanged)
                    lSuccess = oNote.Save();
            }

            return lSuccess;
        }

        public override int StateImageIndex
        {
            get
            {
                int nImage;

                if (this.lHasImages)
                    nImage = 1;
                else
                    nImage = 0;

                return nImage;
            }
        }

        public override int TreeImageIndex
        {

            get
            {
                int nImage;

                // Reads the field, not Note, so drawing the tree never creates a note. The index
                // is 4 only when an existing note has text, otherwise 3.
                if (!Functions.Empty(this.oNote))
                {
                    if (!Functions.Empty(this.oNote.Note))
                        nImage = 4;
                    else
                        nImage = 3;
                }
                else
                    nImage = 3;
                return nImage;
            }
        }

    }
}
