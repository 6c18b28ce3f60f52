// Stand-in for TaskDialogInterop (WPF task dialog library; no registry serves it): the members the
// TIDA import and the client's ArchiCAD add-on question call. A plain dialog with the main
// instruction, the content, one button per custom or common button and an optional verification
// check box; the result tells which button was pressed and whether the box was ticked.
using System.Drawing;
using System.Windows.Forms;

namespace TaskDialogInterop
{
    public enum VistaTaskDialogIcon
    {
        None,
        Warning,
        Error,
        Information,
        Shield
    }

    /// <summary>The standard buttons a task dialog may show besides its custom buttons.</summary>
    [System.Flags]
    public enum TaskDialogCommonButtons
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Close = 16,
        YesNo = Yes | No
    }

    public class TaskDialogOptions
    {
        public string Title { get; set; }

        public string MainInstruction { get; set; }

        public string Content { get; set; }

        public string[] CustomButtons { get; set; }

        public VistaTaskDialogIcon MainIcon { get; set; }

        public TaskDialogCommonButtons CommonButtons { get; set; }

        /// <summary>Details shown below the content.</summary>
        public string ExpandedInfo { get; set; }

        /// <summary>Index of the button that has the focus (custom buttons first, then the common ones).</summary>
        public int? DefaultButtonIndex { get; set; }

        /// <summary>Text of a check box below the buttons ("remember my choice"); none when empty.</summary>
        public string VerificationText { get; set; }

        /// <summary>Handle of the window the dialog belongs to (none: it has no owner).</summary>
        public System.IntPtr OwnerHandle { get; set; }

        /// <summary>Command links, one under the other below the content (their result is CommandButtonResult).</summary>
        public string[] CommandButtons { get; set; }
    }

    /// <summary>Which kind of button closed the dialog.</summary>
    public enum TaskDialogSimpleResult
    {
        None,
        Ok,
        Yes,
        No,
        Cancel,
        Close,
        Custom
    }

    public class TaskDialogResult
    {
        /// <summary>Index of the custom button pressed; null when the dialog was closed otherwise.</summary>
        public int? CustomButtonResult { get; internal set; }

        /// <summary>Index of the command link pressed; null when the dialog was closed otherwise.</summary>
        public int? CommandButtonResult { get; internal set; }

        /// <summary>The button that closed the dialog; None when it was closed otherwise.</summary>
        public TaskDialogSimpleResult Result { get; internal set; }

        /// <summary>State of the verification check box; null when the dialog had none.</summary>
        public bool? VerificationChecked { get; internal set; }
    }

    public static class TaskDialog
    {
        public static TaskDialogResult Show(TaskDialogOptions options)
        {
            TaskDialogResult result = new TaskDialogResult();
            using (Form form = new Form())
            {
                form.Text = options.Title ?? string.Empty;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12) };
                Label instruction = new Label { Text = options.MainInstruction ?? string.Empty, AutoSize = true, MaximumSize = new Size(420, 0) };
                instruction.Font = new Font(instruction.Font, FontStyle.Bold);
                panel.Controls.Add(instruction);
                if (!string.IsNullOrEmpty(options.Content))
                {
                    panel.Controls.Add(new Label { Text = options.Content, AutoSize = true, MaximumSize = new Size(420, 0) });
                }

                if (!string.IsNullOrEmpty(options.ExpandedInfo))
                {
                    panel.Controls.Add(new Label { Text = options.ExpandedInfo, AutoSize = true, MaximumSize = new Size(420, 0) });
                }

                string[] commandButtons = options.CommandButtons ?? new string[0];
                for (int i = 0; i < commandButtons.Length; i++)
                {
                    int index = i;
                    Button command = new Button { Text = commandButtons[i], AutoSize = true, TextAlign = ContentAlignment.MiddleLeft };
                    command.Click += (s, e) => { result.CommandButtonResult = index; result.Result = TaskDialogSimpleResult.Custom; form.Close(); };
                    panel.Controls.Add(command);
                }

                FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
                string[] customButtons = options.CustomButtons ?? new string[0];
                for (int i = 0; i < customButtons.Length; i++)
                {
                    int index = i;
                    Button button = new Button { Text = customButtons[i], AutoSize = true };
                    button.Click += (s, e) => { result.CustomButtonResult = index; result.Result = TaskDialogSimpleResult.Custom; form.Close(); };
                    buttons.Controls.Add(button);
                }
                foreach (TaskDialogCommonButtons common in new[] { TaskDialogCommonButtons.Ok, TaskDialogCommonButtons.Yes, TaskDialogCommonButtons.No,
                    TaskDialogCommonButtons.Cancel, TaskDialogCommonButtons.Close })
                {
                    if ((options.CommonButtons & common) != 0)
                    {
                        Button button = new Button { Text = common.ToString(), AutoSize = true };
                        TaskDialogSimpleResult simple = (TaskDialogSimpleResult)System.Enum.Parse(typeof(TaskDialogSimpleResult), common.ToString());
                        button.Click += (s, e) => { result.Result = simple; form.Close(); };
                        buttons.Controls.Add(button);
                    }
                }
                if (options.DefaultButtonIndex.HasValue && options.DefaultButtonIndex.Value < buttons.Controls.Count)
                {
                    form.AcceptButton = (Button)buttons.Controls[options.DefaultButtonIndex.Value];
                }
                panel.Controls.Add(buttons);
                CheckBox verification = null;
                if (!string.IsNullOrEmpty(options.VerificationText))
                {
                    verification = new CheckBox { Text = options.VerificationText, AutoSize = true };
                    panel.Controls.Add(verification);
                }
                form.Controls.Add(panel);
                if (options.OwnerHandle != System.IntPtr.Zero)
                    form.ShowDialog(new NativeWindowOwner(options.OwnerHandle));
                else
                    form.ShowDialog();
                if (verification != null)
                {
                    result.VerificationChecked = verification.Checked;
                }
            }
            return result;
        }
    }

    /// <summary>A window handle as the owner of a dialog.</summary>
    internal class NativeWindowOwner : IWin32Window
    {
        public NativeWindowOwner(System.IntPtr hWnd) { Handle = hWnd; }
        public System.IntPtr Handle { get; private set; }
    }
}
