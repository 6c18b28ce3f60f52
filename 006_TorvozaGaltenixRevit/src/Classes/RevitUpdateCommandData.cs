/*
 * Gives updater callbacks the same document-access interface as commands, reading the document
 * from the updater data on every access.
 */
using System;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitUpdateCommandData : IRevitCommandData
    {
        private readonly UpdaterData updaterData;

        public RevitUpdateCommandData(UpdaterData updaterData)
        {
            this.updaterData = updaterData;
        }

        public Document Document {
            get
            {
                var document = updaterData.GetDocument();

                if (document == null)
                {
                    // A null document is turned into an exception here rather than passed on as
                    // null.
                    throw new ApplicationException("The current document is NULL. The issue will be reported.");
                }

                return document;
            }
        }
    }
}
