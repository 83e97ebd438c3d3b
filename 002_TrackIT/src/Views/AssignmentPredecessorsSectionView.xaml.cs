using Xamarin.Forms;

namespace TrackIT.Views
{
    /// <summary>
    /// The predecessors section of AssignmentDetailPage; it binds the page's
    /// AssignmentDetailPageViewModel, which it inherits.
    /// </summary>
    public partial class AssignmentPredecessorsSectionView : ContentView
    {
        public AssignmentPredecessorsSectionView()
        {
            InitializeComponent();
        }
    }
}
