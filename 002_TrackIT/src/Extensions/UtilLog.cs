/*
 * Singleton logger that writes an exception's message to the console and, unless the stored
 * login-page flag contains "true", also shows it in an alert on the main page.
 */
using System;
using System.Threading.Tasks;
using TrackIT.Helpers;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace TrackIT.Extensions
{
    public class UtilLog
    {
        private static UtilLog instance;

        private UtilLog()
        {
        }

        /// <summary>
        /// This is singleton implementation
        /// </summary>
        public static UtilLog Instance
        {
            get
            {
                if (instance == null)
                    instance = new UtilLog();
                return instance;
            }
        }

        /// <summary>
        /// To display alert only when user is not on the login page
        /// </summary>
        /// <param name="ex"></param>
        public async void Write(Exception ex)
        {
            try
            {
                Console.WriteLine("UtilLog :19 " + ex.Message);
                // The flag is lowercased and matched as a substring, so "True" suppresses the
                // alert.
                if (!AuthManager.Instance.GetLoginInPage().ToLower().Contains("true"))
                    await Task.Run(async () =>
                    {
                        // DisplayAlert has to run on the UI thread, so the background task only
                        // queues it there; the title and button text are localized.
                        Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), ex.Message, LocalizedResources.Instance.GetString("OK")));
                    });
            }
            catch (Exception exp)
            {
                Console.WriteLine("UtilLog: 32 "+ exp.Message);
            }
        }
    }
}
