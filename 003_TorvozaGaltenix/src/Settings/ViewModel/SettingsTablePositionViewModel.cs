/*
 * Moves the selected settings row up or down by one place. Rows and selection are read through
 * delegates on each use, so the owner's current state is always used. A move exchanges the value
 * at positionIndex between the two rows through Row.Edit, swaps the rows in a copied list, hands
 * that list to ListChanged and calls Refresh to update the enabled flags.
 */
using Torvoza.MVVM;
using Torvoza.Galtenix.Settings.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsTablePositionViewModel : ViewModelBase<SettingsTablePositionView>
    {
        /// <summary>
        /// Invoked on every access, never cached.
        /// </summary>
        private readonly Func<ICollection<SettingsRowViewModel>> rowList;
        private readonly Func<SettingsRowViewModel> currentSelection;
        private readonly int positionIndex;

        public SettingsTablePositionViewModel(SettingsTablePositionView view, Func<ICollection<SettingsRowViewModel>> rowList, Func<SettingsRowViewModel> currentSelection, int positionIndex)
            : base(view)
        {
            this.rowList = rowList;
            this.currentSelection = currentSelection;
            this.positionIndex = positionIndex;

            this.View.Up += ViewUp;
            this.View.Down += ViewDown;
        }

        public event Action<ICollection<SettingsRowViewModel>> ListChanged;

        public bool UpEnabled
        {
            // False with no selection or when the selection is already first; the index arithmetic
            // in ViewUp relies on this guard.
            get { return this.currentSelection() != null && this.rowList().First() != this.currentSelection(); }
        }

        public bool DownEnabled
        {
            get { return this.currentSelection() != null && this.rowList().Last() != this.currentSelection(); }
        }

        public void Refresh()
        {
            this.Notify(() => UpEnabled);
            this.Notify(() => DownEnabled);
        }

        void ViewUp()
        {
            var rowlist = this.rowList().ToList();
            var currentSelection =this.currentSelection();
            var higher = rowlist[rowlist.IndexOf(currentSelection) -1];
            // The returned list is not needed here because SwapRows also swaps the entries of
            // rowlist itself.
            this.SwapRows(rowlist, higher, currentSelection);

            this.ListChanged(rowlist);
            this.Refresh();
        }

        void ViewDown()
        {
            var rowlist = this.rowList().ToList();
            var currentSelection = this.currentSelection();
            var lower = rowlist[rowlist.IndexOf(currentSelection) + 1];
            rowlist = this.SwapRows(rowlist, currentSelection, lower);

            this.ListChanged(rowlist);
            this.Refresh();
        }

        /// <summary>
        /// With rows [A, B, C], positionIndex 0, A values [1, x] and B values [2, y], swapping A
        /// and B gives A [2, x], B [1, y] and the list [B, A, C]: the position value stays with the
        /// slot while the row moves.
        /// </summary>
        List<SettingsRowViewModel> SwapRows(IList<SettingsRowViewModel> rows, SettingsRowViewModel higher, SettingsRowViewModel lower)
        {
            var higherIndex = rows.IndexOf(higher);
            var lowerIndex = rows.IndexOf(lower);

            var higherValues = higher.Row.Values.ToList();
            var lowerValues = lower.Row.Values.ToList();

            var swap = higherValues[this.positionIndex];
            higherValues[this.positionIndex] = lowerValues[this.positionIndex];
            lowerValues[this.positionIndex] = swap;

            higher.Row.Edit(higherValues);
            lower.Row.Edit(lowerValues);

            rows[higherIndex] = lower;
            rows[lowerIndex] = higher;
            return rows.ToList();
        }
    }
}
