using Vulcan;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Library;
using Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class ImportArticle : Article
    {
        // Denne versjonen av Article skal bare en gang for alle for å lese 
        // inn artiklene. Det må settes en artikkelfunksjonsnivå   
        public ImportArticle(int nId, Project oProject, int nLevelId)
            : base(nId, oProject, (SQLQuery)null, false)
        {
            // Denne kan brukes for å lese inn data for en bestemt budgetgruppe. 
            nArticleFuncLevelID = nLevelId;
            lNew = true;
        }

        public override bool Save()
        {
            bool lOK;
            SQLQuery oQuery;
            string cSQL;

            // Only a new record is written, and it is written once. After the first Save, later
            // calls return true without touching the database.
            if (lNew)
            {
                __Array aValues;
                __Array aNulls;

                // The order here must match the column list in the INSERT below. aNulls is read
                // position by position alongside it, so the first four values never go as NULL,
                // and the text and flag fields may.
                aValues = new __Array(new __Usual[] { nID, nArticleFuncLevelID, lToBeDrawn, nPrice, cName, cPriceComment, cPriceReference, cResponsibility, cBudgetGroup, lBIP, cNote, _BimID });
                aNulls = new __Array(new __Usual[] { false, false, false, false, true, true, true, true, true, true, true, true });

                cSQL = "INSERT INTO article(article_id, level_id, to_be_drawn, price, name, price_comment, price_reference, responsibility, budget_group, bip, spesification_note, bim_id) VALUES(?,?,?,?,?,?,?,?,?,?,?,?)";

                oQuery = new SQLQuery(oProject.Connection, cSQL, aValues, aNulls);

                lOK = oQuery.Success;
                oQuery.Close();

                // Cleared even when the insert failed, so a second Save will not retry it.
                lNew = false;
            }
            else
            {
                // Hvis den ikke lengre er ny og endret må vi legge dette til manuelt elsewhere
                lOK = true;
            }

            return lOK;
        }
    }
}
