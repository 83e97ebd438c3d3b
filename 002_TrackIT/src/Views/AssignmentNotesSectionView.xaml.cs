using Xamarin.Forms;

namespace TrackIT.Views
{
    /// <summary>
    /// The notes section of AssignmentDetailPage: the paged notes list, which binds the page's
    /// AssignmentDetailPageViewModel, with the note row cell the page hands in.
    /// </summary>
    public partial class AssignmentNotesSectionView : ContentView
    {
        public AssignmentNotesSectionView(DataTemplate noteTemplate)
        {
            InitializeComponent();
            lstNotes.ItemTemplate = noteTemplate;
        }
    }
}
