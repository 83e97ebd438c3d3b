/*
 * Handles the role-choice screen. Both ControlTemplate properties start with the unselected role
 * templates. TechnicalCommand passes a UserType name to SetRoleTemplate, which swaps in the
 * selected template for the chosen role, saves the choice as the UserType preference and moves on
 * to DomainUrlPage.
 */
namespace TrackIT.ViewModels
{
    using Prism.Commands;
    using Prism.Navigation;
    using System;
    using TrackIT.Helpers;
    using TrackIT.Utils;
    using Xamarin.Forms;

    public class SelectRolePageViewModel : ViewModelBase
    {
        /// <summary>
        /// Navigation Service
        /// </summary>
        public INavigationService _navigationService { get; set; }

        public SelectRolePageViewModel(INavigationService navigationService): base(navigationService)
        {
            _navigationService = navigationService;
        }

        private DelegateCommand<string> technicalCommand;

        public DelegateCommand<string> TechnicalCommand
        {
            get
            {
                return technicalCommand ?? (technicalCommand = new DelegateCommand<string>(SetRoleTemplate)) ;
            }
        }

        /// <summary>
        /// Both templates are read from application resources when the view model is created. A
        /// resource that is not a ControlTemplate becomes null through the as cast.
        /// </summary>
        public ControlTemplate TechRoleImage { get; set; } = Application.Current.Resources[RoleTemplate.TechnicalRoleTemplate.ToString()] as ControlTemplate;

        public ControlTemplate SelfRoleImage { get; set; } =  Application.Current.Resources[RoleTemplate.SelfRoleTemplate.ToString()] as ControlTemplate;


        /// <summary>
        /// uType must parse as a UserType, or Enum.Parse throws. Tech highlights the technical
        /// template and resets the self one; any other type does the reverse. The properties have
        /// plain setters, so change notifications are raised by hand, and the navigation task is
        /// not awaited.
        /// </summary>
        public void SetRoleTemplate(string uType)
        {
            var type  = (UserType)Enum.Parse(typeof(UserType), uType);
            var techKey = type == UserType.Tech ? RoleTemplate.TechnicalRoleSelectedTemplate.ToString() : RoleTemplate.TechnicalRoleTemplate.ToString();
            var selfKey = (type == UserType.Tech) ? RoleTemplate.SelfRoleTemplate.ToString() : RoleTemplate.SelfRoleSeletedTemplate.ToString();
            TechRoleImage = Application.Current.Resources[techKey] as ControlTemplate;
            SelfRoleImage =  Application.Current.Resources[selfKey] as ControlTemplate;
            RaisePropertyChanged("TechRoleImage");
            RaisePropertyChanged("SelfRoleImage");
            PreferenceManager.SetPrefernce("UserType", type);
            _navigationService.NavigateAsync("DomainUrlPage");
        }
    }
}
