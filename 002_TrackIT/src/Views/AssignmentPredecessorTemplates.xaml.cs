using Xamarin.Forms;

namespace TrackIT.Views
{
    /// <summary>
    /// The row cell of AssignmentDetailPage's predecessors list.
    /// </summary>
    public partial class AssignmentPredecessorTemplates : ResourceDictionary
    {
        public AssignmentPredecessorTemplates()
        {
            InitializeComponent();
        }
    }
}
