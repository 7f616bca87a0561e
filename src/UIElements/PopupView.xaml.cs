namespace BraraFen.UIElements {

    /// <summary>
    /// PopupView
    /// </summary>
    public partial class PopupView : System.Windows.Controls.UserControl {

        public PopupView() {
            // Named children such as ucVideoPreview stay null until this runs.
            InitializeComponent();
        }
    }
}
