/*
 * Edits a room level's name and number in a dialog. The values are copied into the view model and
 * edited there, and they are written to the level and saved only when OK runs. The title joins the
 * localized new or edit word with the lower-cased structure name. OK stays disabled until both
 * fields hold text.
 */
using System;
using System.Linq;
using System.Text;
using Torvoza.MVVM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    class RoomLevelDialogViewModel : ViewModelBase
    {
        private RoomLevel _level;
        private string _name;
        private string _number;

        public RoomLevelDialogViewModel(RoomLevel level, bool newRoomLevel, string structureName)
        {
            _level = level;
            OKCommand = new DelegateCommand(OK, OKCanExecute);

            _name = _level.Name;
            _number = _level.Number;

            StringBuilder builder = new StringBuilder();

            if (newRoomLevel)
            {
                builder.Append(Language.Language.GetLang("LANG_NEW"));
            }
            else
            {
                builder.Append(Language.Language.GetLang("LANG_EDIT"));
            }

            builder.Append(" ");

            builder.Append(structureName.ToLower());

            Title = builder.ToString();
        }

        public DelegateCommand OKCommand { get; private set; }

        public string Name
        {
            get  { return _name;  }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
                // Re-evaluates OK on every edit, so the button follows whether both fields are
                // filled.
                OKCommand.RaiseCanExecuteChanged();
            }
        }

        public string Number
        {
            get  { return _number;  }
            set
            {
                _number = value;
                OnPropertyChanged("Number");
                OKCommand.RaiseCanExecuteChanged();
            }
        }

        public string Title { get; private set; }

        /// <summary>
        /// The level's fields are updated before Save. If Save returns false, the level keeps the
        /// new values and the dialog stays open.
        /// </summary>
        private void OK(object param)
        {
            _level.Name = Name;
            _level.Number = Number;
            if (_level.Save())
            {
                Close();
            }
        }

        private bool OKCanExecute(object param)
        {
            return
                (!string.IsNullOrEmpty(Number) &&
                !string.IsNullOrEmpty(Name));
        }
    }
}
