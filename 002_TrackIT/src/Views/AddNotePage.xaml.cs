/*
 * Resizes the note input field whenever the page size changes, giving it a fixed 150-unit height
 * in landscape and otherwise asking it to lay itself out again.
 */
using System;
using TrackIT.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    public partial class AddNotePage : ContentPage
    {
        #region Ctor & Event Handlers

        public AddNotePage()
        {
            InitializeComponent();
            SizeChanged += AddNotePage_SizeChanged;
        }

        private void AddNotePage_SizeChanged(object sender, EventArgs e)
        {
            // Width greater than Height counts as landscape; a square page takes the else branch.
            if (Width > Height)
            {
                NoteInputField.HeightRequest = 150;
            }
            else
            {
                NoteInputField.ForceLayout();
            }
        }
        #endregion
    }
}
