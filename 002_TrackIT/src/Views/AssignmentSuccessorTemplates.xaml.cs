using Xamarin.Forms;

namespace TrackIT.Views
{
    /// <summary>
    /// The row cell of AssignmentDetailPage's successors list.
    /// </summary>
    public partial class AssignmentSuccessorTemplates : ResourceDictionary
    {
        public AssignmentSuccessorTemplates()
        {
            InitializeComponent();
        }
    }
}
