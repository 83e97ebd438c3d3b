/*
 * Shows a popup that fetches help-desk ticket templates from the injected service and lets the
 * user pick one. Each time the page appears, LoadTemplates runs the service call on a worker
 * thread, turns each template's XML string into a TemplateData object, and fills the list with a
 * localized placeholder row followed by the templates. Tapping a row asks for confirmation, then
 * publishes the chosen Template through MessagingCenter under "SelectTemplate" and closes the
 * popup. The close button and a confirmed selection are the only ways out, since the back button
 * is blocked.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.HelpDesk;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TemplatePickerPage : PopupPage
    {
        private string Password;
        private string UserName;
        private IList<Template> templates;
        
        private IHelpDeskService _helpDeskService { get; set; }
        private bool AreTicketTemplates{get;set;}

        public TemplatePickerPage(IHelpDeskService helpDeskService, bool areTicketTemplates)
        {
            this.InitializeComponent();
            this._helpDeskService = helpDeskService;
            lblTitle.Text = LocalizedResources.Instance.GetString("ApplyTemplate");
            AreTicketTemplates = areTicketTemplates;
            lblNoRecords.IsVisible = false;
            // Any popups already on the Rg.Plugins stack are asked to close; the call is started
            // and not awaited, so the constructor returns before they are gone.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
            }
        }

        #region Properties
        public IList<Template> Templates
        {
            get
            {
                return this.templates;
            }
            set
            {
                this.templates = value;
            }
        }

        /// <summary>
        /// LoadTemplates is async void, so this try only sees what is thrown before its first
        /// await; later failures are handled inside LoadTemplates itself.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                LoadTemplates();
            }
            catch (Exception)
            {
               
            }
        }

        #region Popup MEthod
        protected override bool OnBackButtonPressed()
        {
            // Return true if you don't want to close this popup page when back button is pressed
            return true;
        }

        #endregion

        private async void LoadTemplates()
        {
            try
            {
                AIloader.IsVisible = true;
                // A fresh list on each load keeps repeated appearances from adding the same
                // templates again.
                Templates = new List<Template>();
                // The synchronous call runs on a worker thread, so the loader shows while the page
                // waits for the server.
                RootTemplate template = await Task.Run(() => _helpDeskService.GetTicketTemplates());

                foreach (var item in template.TicketTemplates)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(TemplateData));

                    // A bare '&' is removed before parsing, so it cannot break XmlReader, while
                    // escaped entities such as &amp; stay and are read as their characters. An
                    // empty or missing string leaves TemplateData null.
                    item.TemplateData = !string.IsNullOrEmpty(item.TemplateDataString?.Value) ? serializer.Deserialize(XmlReader.Create(new StringReader(Regex.Replace(item.TemplateDataString.Value, "&(?!#?\\w+;)", string.Empty)))) as TemplateData : null;
                }

                List<Template> ticketTemplates = new List<Template>(template.TicketTemplates);
                // The placeholder row is added only when the server returned at least one
                // template; it carries a Name and no TemplateData.
                if (ticketTemplates.Count > 0)
                {
                    templates.Add(new Template { Name = new BaseFieldClass<string>() { Value = LocalizedResources.Instance.GetString("PlaceholderSelect"), DisplayName = "TemplateName" } });
                }

                foreach (var tkt in ticketTemplates)
                {
                    templates.Add(tkt);
                }

                if (templates.Count > 0)
                {
                    lstPickerValues.ItemsSource = templates;
                    // The list is sized to show every row without scrolling: three templates plus
                    // the placeholder with a RowHeight of 40 give a HeightRequest of 160.
                    lstPickerValues.HeightRequest = lstPickerValues.RowHeight * templates.Count;
                    lblNoRecords.IsVisible = false;
                }
                else
                {
                    lstPickerValues.IsVisible = false;
                    lblNoRecords.IsVisible = true;
                }
            }
            catch (Exception)
            {
                // Any failure, such as a null response or template XML that does not parse, hides
                // the list and shows the no-records label.
                lstPickerValues.IsVisible = false;
                lblNoRecords.IsVisible = true;
            }
            finally
            {
                // The loader is hidden on the success path and the failure path alike.
                AIloader.IsVisible = false;
            }
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Template dataitem = e.Item as Template;
            if (dataitem != null)
            {
                bool answer = await App.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("ApplyTemplate"), LocalizedResources.Instance.GetString("TemplateMessage"), LocalizedResources.Instance.GetString("OK"), LocalizedResources.Instance.GetString("Cancel"));

                if (!answer)
                {
                    return;
                }

                // Only subscribers registered with TemplatePickerPage as sender type and Template
                // as argument receive this; a cancelled dialog returns before it and leaves the
                // popup open.
                MessagingCenter.Send(this, "SelectTemplate", dataitem);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
        }

       

        /// <summary>
        /// Closes the popup without sending any template.
        /// </summary>
        async void OnClose(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        #endregion

    }
}
