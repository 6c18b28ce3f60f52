/*
 * Wraps one SettingsRow for display: its values, a bool per value, and a background brush coloured
 * by the row state. Refresh raises change notices so bindings reread values and colour after the
 * row changes in place.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Torvoza.Galtenix.Settings.Model;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsRowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The state indexer throws for any state that is not one of these four keys.
        /// </summary>
        private IDictionary<SettingsRowState, Color> colorMap = new Dictionary<SettingsRowState, Color>
                                                                    {
                                                                        {SettingsRowState.Default, Colors.Black},
                                                                        {SettingsRowState.Edited, Colors.DarkGoldenrod},
                                                                        {SettingsRowState.New, Colors.Green},
                                                                        {SettingsRowState.Deleted, Colors.DarkRed}
                                                                    };

        public SettingsRowViewModel(SettingsRow row)
        {
            Row = row;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public SettingsRow Row { get; private set; }

        public IEnumerable<string> Values
        {
            get { return Row.Values; }
        }

        public IEnumerable<bool> ValuesToBool
        {
            // Only a case-insensitive "true" maps to true, so "True" gives true and "1" gives
            // false.
            get { return Row.Values.Select(x => x.ToLower() == "true").ToArray(); }
        }

        public object StateBackground
        {
            get
            {
                // A new brush is created on each read from the row's current state.
                return new SolidColorBrush(colorMap[Row.State]);
            }
        }

        public void Refresh()
        {
            OnPropertyChanged("Values");
            OnPropertyChanged("StateBackground");
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
