/*
 * Picker popup over the 2019_02 help-desk service. The base page receives all constructor
 * arguments, including the page name that defaults to "ticket". This subclass also keeps a typed
 * reference to the service and replaces the next-page rule.
 */
using TrackIT.Services.HelpDesk.v2019_02;
using TrackIT.Utils;

namespace TrackIT.Views.PopUp.v2019_02
{
    public class PickerPopupPage_2019_02 : PickerPopupPage
    {
        /// <summary>
        /// Holds the same instance passed to the base constructor, typed as the 2019_02 service
        /// interface.
        /// </summary>
        public IHelpDeskService_2019_02 _helpDeskService;

        public PickerPopupPage_2019_02(IHelpDeskService_2019_02 helpDeskService, string lookuptype, ModuleSequeceEnum moduleSequeceEnum,
            FieldSequeceEnum fieldSequeceEnum, OrderBySequenceEnum orderBySequenceEnum, int? filterBySeq = null, string page = "ticket",
            bool isLookup = false, string fieldDisplayName = "")
        : base(helpDeskService, lookuptype, moduleSequeceEnum, fieldSequeceEnum, orderBySequenceEnum, filterBySeq, page, isLookup, fieldDisplayName)
        {
            _helpDeskService = helpDeskService;
        }

        protected override bool CanLoadNextPage()
        {
            // Uses the same paging rule as the assignment picker. There is no paging for lookup
            // fields, paging is unbounded while TotalCount is -1, and otherwise it stops once
            // PageNumber * PAGE_SIZE reaches TotalCount.
            return (!IsLookupField && (TotalCount == -1 || (PageNumber * PAGE_SIZE) < TotalCount));
        }
    }
}
