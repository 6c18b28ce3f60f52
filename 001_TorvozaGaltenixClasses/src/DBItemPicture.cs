/*
 * Represents one stored picture row in a table whose name, item-key column and image column are
 * set per subclass, and builds all its SQL from those names. New pictures enter through
 * InsertImage or InsertBitmap, which both pass JPEG bytes to _SaveImage; it draws an ID from the
 * table's sequence and inserts the row. Load refreshes time, user, note and position for that ID,
 * while GetBitmap fetches the image bytes once, caches them and decodes them, with GetImage
 * converting the result to a FabPaintLib. The Note and Position setters raise a change flag that
 * Save consumes, and UpdateImage writes edited image data back.
 */
using System;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Class for Bilder som blir assosiert med andre tabeller. 
    /// </summary>
    public class DBItemPicture
    {
        protected Project oProject;

        /// <summary>
        /// Holds the row ID; it stays empty until a non-empty ID is passed to the constructor or
        /// _SaveImage draws one, and GetBytesFromDb returns null while it is empty.
        /// </summary>
        protected __Usual uID;

        protected string cTime;
        protected string cUser;

        protected string cNote;
        protected int nPosition;
        /// <summary>
        /// Table and column names are concatenated straight into the SQL text, so a subclass must
        /// set _cTable and _cItemAtt in its constructor, after this base constructor has reset them
        /// to empty strings.
        /// </summary>
        protected string _cTable;
        protected string _cItemAtt;
        protected string _cImageAtt;

        protected bool lHasChanged;

        /// <summary>
        /// Set once the database has been asked for the image bytes, even when none came back, so
        /// GetBitmap does not query twice for the same object.
        /// </summary>
        private bool lImageDataLoaded;

        private byte[] aImageData;

        protected bool lEditable;
        /// <summary>
        /// Target height passed to ImageResizer in InsertImage, 800 by default.
        /// </summary>
        protected __VOFloat nMaxHeight;

        /// <summary>
        /// Defaults are set first; the given time, user, note and position are kept only when uID
        /// is non-empty, so a picture built with ID 0 ignores them and keeps empty strings and
        /// position 0.
        /// </summary>
        public DBItemPicture(Project oProject, __Usual uID, string cTime, string cUser, string cNote, int nPosition)
        {
            this.cTime = "";
            this.cUser = "";
            this.cNote = "";

            _cTable = "";
            _cItemAtt = "";
            _cImageAtt = "image";

            lHasChanged = false;
            lImageDataLoaded = false;
            this.lEditable = true;

            nMaxHeight = new __VOFloat(800d, 0, 0);

            this.oProject = oProject;
            if (!VulcanRTFuncs.Functions.Empty(uID))
            {
                this.uID = uID;

                this.cUser = cUser;
                this.cTime = cTime;
                this.cNote = cNote;
                this.nPosition = nPosition;
            }
        }

        /// <summary>
        /// Denne brukes når vi skal legge til bilder i prosjektet. Kaller _SaveImage
        /// </summary>
        public virtual bool InsertBitmap(System.Drawing.Bitmap oBitmap, __Usual uItemID)
        {
            bool lOK;
            System.IO.MemoryStream oMS;
            int nBuffSize;
            byte[] aBuffer;

            oMS = new System.IO.MemoryStream();
            // Encodes the bitmap as JPEG, so every picture inserted this way is stored in that
            // format whatever its source.
            oBitmap.Save(oMS, System.Drawing.Imaging.ImageFormat.Jpeg);

            // Saving leaves the stream position at its end; rewinding to 0 lets Read copy the
            // whole buffer from the start.
            oMS.Position = 0;

            nBuffSize = (int)oMS.Length;
            aBuffer = new byte[nBuffSize];
            oMS.Read(aBuffer, 0, nBuffSize);
            oMS.Close();

            lOK = _SaveImage(aBuffer, uItemID);

            return lOK;
        }

        /// <summary>
        /// Legger til et bilde i databasen med SQL. Dette kalles både i InsertImage og InsertBitmap
        /// </summary>
        public virtual bool _SaveImage(byte[] oFile, __Usual uItemID)
        {
            SQLQuery oQuery;

            string cSQL;
            bool lOK;

            // Asks the sequence named after the table for the next ID, for example
            // article_image_id_seq for ArticlePicture; the new row is inserted with this ID
            // explicitly.
            oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { _cTable + "_id_seq" }), false);

            if (!oQuery.Success)
            {
                oQuery.Close();
                lOK = false;
            }
            else
            {
                // uID is assigned before the insert runs, so it keeps the drawn value whether or
                // not the insert succeeds.
                uID = oQuery.FieldGet(1);
                oQuery.Close();

                // Values follow the column order id, item key, image, position, note; the bytes
                // and values are passed as parameters, only the names are concatenated.
                cSQL = "INSERT INTO " + _cTable + " (id," + _cItemAtt + ", " + _cImageAtt + ", position, note) VALUES (?, ?, ?, ?, ?)";

                oQuery = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] { uID, uItemID, new __Usual(oFile), nPosition, cNote }), false);
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    lOK = false;
                }
                else
                {
                    oQuery.Close();
                    lOK = true;
                }
            }

            return lOK;
        }

        /// <summary>
        /// Returns the item's integer ID wrapped as a usual value, the form _SaveImage takes for
        /// the item key.
        /// </summary>
        public virtual __Usual _GetItemId(DBItem oItem)
        {
            __Usual uItemID;

            uItemID = oItem.ID;

            return uItemID;
        }

        /// <summary>
        /// Denne brukes for å laste info fra databasen. 
        /// </summary>
        public virtual bool Load(params __Usual[] args)
        {
            SQLQuery oSec;
            bool lOK;

            // The left join keeps the picture row even when its username has no matching users
            // entry.
            oSec = new SQLQuery(oProject.Connection, "SELECT time, username, last_name ||', '||first_name as full_name, note, position FROM " + _cTable + " LEFT JOIN users USING (username) WHERE id=? ORDER BY position", new __Array(new __Usual[] { uID }), false);

            if (oSec.Success)
            {
                // Time is kept as a formatted string and cUser receives the joined full name
                // rather than the username, so User shows a display name after Load.
                cTime = global::Library.Functions.FormatDateTimeString(oSec.FieldGetDateTimeByName("time"));
                cUser = oSec.FieldGetStringByName("full_name");
                cNote = oSec.FieldGetStringByName("note");
                nPosition = oSec.FieldGetIntByName("position");

                oSec.Close();
                lOK = true;
            }
            else
            {
                oSec.Close();
                lOK = false;
            }

            return lOK;
        }

        /// <summary>
        /// Denne brukes når vi har utført endringer på et åpnet bilde. 
        /// </summary>
        public virtual bool UpdateImage(FabPaintLib oImg)
        {
            string cTemp;
            System.IO.FileStream oFile;
            SQLQuery oQuery;
            bool lOK;
            int nBuffSize;

            // Writes the edited image to a temporary JPEG file and reads it back, because the
            // bytes for the UPDATE come from that file.
            cTemp = global::Library.Functions.TempFile("jpg");

            oImg.SaveAsJPEG(cTemp);

            try
            {
                oFile = System.IO.File.OpenRead(cTemp);
            }
            catch (Exception oException)
            {
                global::Library.Functions.DebugOutput(oException.Message, cTemp);
                lOK = false;
                return lOK;
            }

            nBuffSize = (int)oFile.Length;
            // The read bytes replace the cached aImageData, so a later GetBitmap on an already
            // loaded picture shows the edited image without a new query.
            aImageData = new byte[nBuffSize];

            oFile.Read(aImageData, 0, nBuffSize);

            oQuery = new SQLQuery(oProject.Connection, "UPDATE " + _cTable + " SET " + _cImageAtt + "=? WHERE id=?", new __Array(new __Usual[] { new __Usual(aImageData), uID }), false);
            lOK = oQuery.Success;
            // The file is closed before FErase, since the open read handle would keep Windows from
            // deleting it.
            oFile.Close();

            // A failed erase only shows a message; lOK still reflects the UPDATE alone.
            if (!VulcanRTFuncs.Functions.FErase(cTemp)) // Sletter temporær filen
            {
                new ErrorBox(__Usual._NIL, "Feil ved sletting av temporærfil" + "\r\n" + VulcanRTFuncs.Functions.DosErrString(VulcanRTFuncs.Functions.FError())).Show();
            }

            oQuery.Close();

            return lOK;
        }

        /// <summary>
        /// Denne metoden kalles fra GetBitmap og henter bildedataene fra databasen
        /// </summary>
        protected virtual byte[] GetBytesFromDb()
        {
            SQLQuery oQuery;
            byte[] aRet;

            aRet = null;

            // Returns null when uID is empty, the query fails or no row matches; otherwise the
            // first column is cast to a byte array.
            if (!VulcanRTFuncs.Functions.Empty(uID))
            {
                oQuery = new SQLQuery(oProject.Connection, "SELECT " + _cImageAtt + " FROM " + _cTable + " WHERE id=?", new __Array(new __Usual[] { uID }), false);

                if (oQuery.Success && !oQuery.EOF)
                {
                    aRet = (byte[])__Usual.ToObject(oQuery.FieldGet(1));
                }

                oQuery.Close();
            }

            return aRet;
        }

        /// <summary>
        /// Returns a fresh Bitmap on every call that the caller owns, a drawn placeholder when the
        /// stored bytes cannot be decoded, and null only when no bytes exist.
        /// </summary>
        private System.Drawing.Bitmap GetBitmap()
        {
            System.Drawing.Bitmap oBitmap;
            System.IO.MemoryStream oMS;
            System.Drawing.Bitmap oReturnBitmap;
            string cMsg;

            if (!lImageDataLoaded)
            {
                aImageData = GetBytesFromDb();
                lImageDataLoaded = true;
            }

            if (aImageData == null)
            {
                return null;
            }

            oMS = new System.IO.MemoryStream(aImageData.Length);
            oMS.Write(aImageData, 0, aImageData.Length);
            oMS.Position = 0;
            oBitmap = null;
            oReturnBitmap = null;

            try
            {
                oBitmap = new System.Drawing.Bitmap(oMS); // Jeg vil ikke ha denne låst.
                // A Bitmap built from a stream needs that stream for its whole life; copying it
                // into a second Bitmap detaches the pixels, so the first bitmap and the stream can
                // be released in finally.
                oReturnBitmap = new System.Drawing.Bitmap(oBitmap);
            }
            catch (ArgumentException oException)
            {
                cMsg = oException.Message;
                new ErrorBox(__Usual._NIL, Language.Language.GetLang("LANG_COULD_NOT_OPEN_IMAGE_BECAUSE_OF_INVALID_DATA") + Environment.NewLine + Environment.NewLine + Language.Language.GetLang("LANG_DETAILS") + ": GetBitmap Exception: " + cMsg).Show();
            }
            catch (OutOfMemoryException oException)
            {
                // GDI+ reports unreadable image data as OutOfMemoryException as well, so both
                // failures show the same message and fall through to the placeholder.
                cMsg = oException.Message;
                new ErrorBox(__Usual._NIL, Language.Language.GetLang("LANG_COULD_NOT_OPEN_IMAGE_BECAUSE_OF_INVALID_DATA") + Environment.NewLine + Environment.NewLine + Language.Language.GetLang("LANG_DETAILS") + ": GetBitmap Exception: " + cMsg).Show();
            }
            finally
            {
                if (oBitmap != null)
                {
                    oBitmap.Dispose();
                }
                oMS.Close();
            }

            // When decoding failed, draws a 150 by 100 white image with a black frame and both
            // diagonals, so callers still receive an image.
            if (oReturnBitmap == null)
            {
                oReturnBitmap = new System.Drawing.Bitmap(150, 100);

                System.Drawing.Graphics oGraphics = System.Drawing.Graphics.FromImage(oReturnBitmap);
                System.Drawing.Pen redPen = new System.Drawing.Pen(System.Drawing.Color.Black, 2);
                oGraphics.Clear(System.Drawing.Color.White);
                oGraphics.DrawRectangle(redPen, 0, 0, 150, 100);
                oGraphics.DrawLine(redPen, 0, 0, 150, 100);
                oGraphics.DrawLine(redPen, 0, 100, 150, 0);

                oGraphics.Dispose();
            }

            return oReturnBitmap;
        }

        /// <summary>
        /// Each read runs GetBitmap again, decoding anew and returning a new Bitmap the caller must
        /// dispose.
        /// </summary>
        public virtual System.Drawing.Bitmap Bitmap
        {
            get { return GetBitmap(); }
        }

        /// <summary>
        /// Dette er første metoden som kalles for å få tak i bildet som har blitt lastet inn fra databasen. 
        /// </summary>
        public virtual unsafe FabPaintLib GetImage()
        {
            System.Drawing.Bitmap oBitmap;
            FabPaintLib oFab;
            FabPaintLib oRetFab;
            string cMsg;

            try
            {
                oBitmap = GetBitmap();

                if (oBitmap != null)
                {
                    oFab = new FabPaintLib();
                    // GetHbitmap creates a separate GDI bitmap handle that the garbage collector
                    // does not free; DeleteObject below releases it once FabPaintLib has been
                    // built from it.
                    IntPtr hBitmap = oBitmap.GetHbitmap();
                    if (!oFab.CreateFromHBitmap((void*)hBitmap))
                    {
                        new ErrorBox(__Usual._NIL, "DBItemPicture:GetImage Invalid picture").Show();
                        return null;
                    }
                    VulcanVOWin32APILibrary.Functions.DeleteObject((void*)hBitmap);
                    oBitmap.Dispose();

                    // The returned image is a copy, and the object built from the handle is
                    // destroyed after copying.
                    oRetFab = oFab.Copy(0);
                    oFab.Destroy();

                    return oRetFab;
                }
            }
            catch (System.Runtime.InteropServices.ExternalException oException)
            {
                // GetHbitmap reports GDI+ failures as ExternalException; these show a message and
                // fall through to return null.
                cMsg = oException.Message;
                new ErrorBox(__Usual._NIL, Language.Language.GetLang("LANG_COULD_NOT_OPEN_IMAGE_BECAUSE_OF_INVALID_DATA") + Environment.NewLine + Environment.NewLine + Language.Language.GetLang("LANG_DETAILS") + ": GetImage Exception: " + cMsg).Show();
            }

            return null;
        }

        /// <summary>
        /// Metoden kalles når vi skal sette inn et nytt bilde i prosjektet. 
        /// </summary>
        public virtual bool InsertImage(params __Usual[] args)
        {
            __Usual cFileName = default(__Usual);
            __Usual uItemID = default(__Usual);
            string cPath = "";
            System.IO.FileStream oFile;
            bool lResized;
            bool lOK;
            int nBuffSize;
            byte[] aBuffer;
            ImageResizer oRS;

            // args[0] is the image file name and args[1] the key of the owning item; both stay NIL
            // when not given.
            if (args != null && args.Length > 0)
            {
                cFileName = args[0];
                if (args.Length > 1)
                {
                    uItemID = args[1];
                }
            }

            lResized = false;

            FabPaintLib oImage;
            // Loading the file into FabPaintLib checks that it is a readable image before anything
            // is resized or stored.
            oImage = new FabPaintLib(cFileName, this);
            if (!oImage.IsValid)
            {
                return false;
            }

            oRS = new ImageResizer();
            // Resize reports in lResized whether it wrote a scaled copy; cPath is the file read
            // below, and it is erased afterwards only when lResized is true.
            lResized = oRS.Resize((string)cFileName, (double)nMaxHeight, out cPath);

            try
            {
                oFile = System.IO.File.OpenRead(cPath);
            }
            catch (Exception oException)
            {
                global::Library.Functions.DebugOutput(oException.Message, cPath);
                new ErrorBox(__Usual._NIL, oException.Message).Show();
                lOK = false;
                return lOK;
            }

            // The whole file is read into one buffer whose length comes from the file size.
            nBuffSize = (int)oFile.Length;
            aBuffer = new byte[nBuffSize];
            oFile.Read(aBuffer, 0, nBuffSize);
            //Dette må gjøres for originalt bilde.

            lOK = _SaveImage(aBuffer, uItemID);
            if (!lOK)
            {
                oFile.Close();
                lOK = false;
                return lOK;
            }

            oFile.Close();

            if (lResized)
            {
                if (!VulcanRTFuncs.Functions.FErase(cPath)) // Sletter temporær filen
                {
                    new ErrorBox(__Usual._NIL, "Feil ved sletting av temporærfil" + "\r\n" + VulcanRTFuncs.Functions.DosErrString(VulcanRTFuncs.Functions.FError())).Show();
                }
            }

            // Reloads the metadata of the row just inserted, using the uID that _SaveImage
            // assigned; the result of Load is not checked.
            Load();

            return true; // _SaveImage returerer lOk er vi allerede inne i denne. 
        }

        public virtual string Note
        {
            get { return cNote; }
            set
            {
                if (!global::Library.Functions.StrEquals(value, cNote)) // if this is a new value, set it and trigger the HasChanged
                {
                    cNote = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual int Position
        {
            get { return nPosition; }
            set
            {
                // An unchanged position returns early, so the flag stays clear and Save issues no
                // UPDATE for it.
                if (value == nPosition)
                {
                    return;
                }

                nPosition = value;
                lHasChanged = true;
            }
        }

        /// <summary>
        /// Writes only note and position, and only when a setter flagged a change; with nothing
        /// changed it returns true without touching the database.
        /// </summary>
        public virtual bool Save()
        {
            bool lOK;
            SQLQuery oQuery;

            lOK = true;

            if (lHasChanged)
            {
                oQuery = new SQLQuery(oProject.Connection, "UPDATE " + _cTable + " SET note=?, position=? WHERE id=?", new __Array(new __Usual[] { cNote, nPosition, uID }), true);

                lOK = oQuery.Success;
                oQuery.Close();
                lHasChanged = false;
            }

            return lOK;
        }

        /// <summary>
        /// Removes the row by uID at once, unlike DBRecord's Delete, which only sets a soft-delete
        /// flag.
        /// </summary>
        public virtual bool Delete(params __Usual[] args)
        {
            SQLQuery oQuery;
            bool lOK;

            oQuery = new SQLQuery(oProject.Connection, "DELETE FROM " + _cTable + " WHERE id=? ", new __Array(new __Usual[] { uID }), false);

            lOK = oQuery.Success;
            oQuery.Close();

            return lOK;
        }

        public virtual bool Editable
        {
            get { return lEditable; }
            set { lEditable = value; }
        }

        public virtual string Time
        {
            get
            {
                string returnValue;
                returnValue = cTime;
                return returnValue;
            }
        }

        /// <summary>
        /// Full name from Load, or the user string given to the constructor for a non-empty ID.
        /// </summary>
        public virtual string User
        {
            get
            {
                string returnValue;
                returnValue = cUser;
                return returnValue;
            }
        }
    }
}
