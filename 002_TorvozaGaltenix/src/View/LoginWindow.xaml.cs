/*
 * Code-behind for the login window. It loads a logo bitmap from the assembly's embedded resources
 * into the image control and hides TbPublish. While Caps Lock is on during password entry, a
 * tooltip warns the user. Text and password boxes select all their content when they get keyboard
 * focus.
 */
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Torvoza.Galtenix.Language;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml.
    /// </summary>
    public partial class LoginWindow
    {
        public LoginWindow()
        {    
            this.InitializeComponent();

            // Loads the "galtenix_pos" bitmap from the Images resource set in this assembly; a
            // missing name makes the cast operate on null and the conversion fails.
            var imgSource = ((System.Drawing.Bitmap)new ResourceManager("Torvoza.Galtenix.Resources.Images", System.Reflection.Assembly.GetExecutingAssembly()).GetObject("galtenix_pos")).ToImageSource();
            image.Source = imgSource;
            TbPublish.Visibility = System.Windows.Visibility.Hidden;
        }

        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Toggled reflects the lock state, not whether the key is held down. Because this runs
            // on each key press, the warning follows Caps Lock changes made while typing.
            if ((Keyboard.GetKeyStates(Key.CapsLock) & KeyStates.Toggled) > 0)
            {
                // The tooltip is built on the first warning and reused; later presses only open or
                // close it.
                if (passwordTB.ToolTip == null)
                {
                    var toolTip = new ToolTip
                    {
                        Content = global::Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING_CAPSLOCK"),
                        Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom,
                        PlacementTarget = passwordTB,
                        Background = Brushes.LightYellow
                    };
                    passwordTB.ToolTip = toolTip;
                }
                ((ToolTip)passwordTB.ToolTip).IsOpen = true;
            }
            else
            {
                // If Caps Lock was never on, no tooltip exists yet and there is nothing to hide.
                if (passwordTB.ToolTip != null)
                {
                    ((ToolTip)passwordTB.ToolTip).IsOpen = false;
                }
            }
        }



        private void TB_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox)
                ((System.Windows.Controls.TextBox)sender).SelectAll();
            else if (sender is System.Windows.Controls.PasswordBox)
                ((System.Windows.Controls.PasswordBox)sender).SelectAll();
        }
    }
}
