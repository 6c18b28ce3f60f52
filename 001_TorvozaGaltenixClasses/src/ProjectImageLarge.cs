/*
 * Points the picture item at the image_large column of the project table for the given project ID,
 * with a maximum height of 250.
 */
namespace Torvoza.Galtenix.Classes
{
    using Vulcan.VO;
    using Vulcan;

    public class ProjectImageLarge : DBItemPicture
    {
        public ProjectImageLarge(Project oProject, string cID) : base(oProject, cID, "", "", "", 0)
        {
            _cImageAtt = "image_large";
            _cTable = "project";
            nMaxHeight = 250;
        }
        public override bool Load(params __Usual[] args)
        {
            return true;
        }
    }

}
