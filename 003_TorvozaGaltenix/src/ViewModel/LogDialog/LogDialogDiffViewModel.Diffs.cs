using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ViewModel.LogDialog
{
    public partial class LogDialogDiffViewModel
    {
        /// <summary>
        /// Character diff of the old and new value (null counts as empty), by the diff-match-patch
        /// library. Diffs of more than TOO_SHORT_THRESHOLD parts are cleaned up to whole words, so
        /// a changed word shows as one deleted and one inserted part instead of scattered letters.
        /// </summary>
        protected virtual IEnumerable<Diff> GetDiffs()
        {
            var dmp = new DiffMatchPatch.diff_match_patch();
            var diffs = dmp.diff_main(oldValue ?? string.Empty, newValue ?? string.Empty);
            if (diffs.Count > TOO_SHORT_THRESHOLD)
            {
                dmp.diff_cleanupSemantic(diffs);
            }
            return diffs.Select(x => new Diff(ToOperation(x.operation), x.text)).ToList();
        }

        private static Operation ToOperation(DiffMatchPatch.Operation operation)
        {
            switch (operation)
            {
                case DiffMatchPatch.Operation.DELETE:
                    return Operation.DELETE;
                case DiffMatchPatch.Operation.INSERT:
                    return Operation.INSERT;
                default:
                    return Operation.EQUAL;
            }
        }
    }
}
