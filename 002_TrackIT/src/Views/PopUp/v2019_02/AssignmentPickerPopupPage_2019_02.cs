/*
 * Picker popup over the 2019_02 assignment service. The constructor passes every argument to the
 * base page unchanged, so the only change this subclass makes is the rule for loading further
 * pages.
 */
using TrackIT.Services.AssignmentOperation.v2019_02;
using TrackIT.Utils;

namespace TrackIT.Views.PopUp.v2019_02
{
    public class AssignmentPickerPopupPage_2019_02 : AssignmentPickerPopupPage
    {
        public AssignmentPickerPopupPage_2019_02(IAssignmentService_2019_02 assignmentService, string lookuptype,
            ModuleSequeceEnum moduleSequeceEnum, AssignmentFieldSequeceEnum fieldSequeceEnum,
            OrderBySequenceEnum orderBySequenceEnum, int? filterBySeq = null, bool isLookup = false, string fieldDisplayName = "")
        : base(assignmentService, lookuptype, moduleSequeceEnum, fieldSequeceEnum, orderBySequenceEnum, filterBySeq, isLookup, fieldDisplayName)
        {
        }

        protected override bool CanLoadNextPage()
        {
            // Lookup fields never load more pages. Otherwise, a TotalCount of -1 always allows
            // another page. With a PAGE_SIZE of 20, PageNumber 2 and TotalCount 45 give 40 < 45,
            // so loading continues; PageNumber 3 gives 60, so it stops.
            return (!IsLookupField && (TotalCount == -1 || (PageNumber * PAGE_SIZE) < TotalCount));
        }

    }
}
