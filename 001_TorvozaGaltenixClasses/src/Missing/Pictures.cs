using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>Picture rows of a room, stored in room_image and linked through room_id.</summary>
    public class RoomPicture : DBItemPicture
    {
        public RoomPicture(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition)
            : base(oProject, nID, cTime, cUser, cNote, nPosition)
        {
            _cTable = "room_image";
            _cItemAtt = "room_id";
        }
    }
}

namespace Torvoza.Galtenix
{
    /// <summary>
    /// Makes an image no higher than a given height before it is stored: a higher image is scaled
    /// down, keeping its proportions, into a temporary JPEG file.
    /// </summary>
    public class ImageResizer
    {
        /// <summary>
        /// cOutput is the file to store: the temporary scaled copy (and true is returned) or, when
        /// the image is not higher than nMaxHeight or cannot be read, cFileName itself (false).
        /// </summary>
        public virtual bool Resize(string cFileName, double nMaxHeight, out string cOutput)
        {
            cOutput = cFileName;
            Image oImage;
            try
            {
                oImage = Image.FromFile(cFileName);
            }
            catch (Exception)
            {
                return false;
            }
            using (oImage)
            {
                if (nMaxHeight <= 0 || oImage.Height <= nMaxHeight)
                {
                    return false;
                }
                int nHeight = (int)nMaxHeight;
                int nWidth = Math.Max(1, (int)Math.Round(oImage.Width * nMaxHeight / oImage.Height));
                using (Bitmap oScaled = new Bitmap(nWidth, nHeight))
                {
                    using (Graphics oGraphics = Graphics.FromImage(oScaled))
                    {
                        oGraphics.DrawImage(oImage, 0, 0, nWidth, nHeight);
                    }
                    string cTemp = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(cFileName) + "_" + Guid.NewGuid().ToString("N") + ".jpg");
                    oScaled.Save(cTemp, ImageFormat.Jpeg);
                    cOutput = cTemp;
                }
            }
            return true;
        }
    }
}
