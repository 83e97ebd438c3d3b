/*
 * Gives ExtendedViewCell rows a custom highlight colour. When a cell view is created, its native
 * view and original background are kept. Each IsSelected change flips a local flag that switches
 * between the cell's SelectedBackgroundColor and that saved background.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using TrackIT.Renderers;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(ExtendedViewCell), typeof(TrackIT.Droid.Renderes.ExtendedViewCellRenderer))]
namespace TrackIT.Droid.Renderes
{
    public class ExtendedViewCellRenderer : ViewCellRenderer
    {
        private Android.Views.View _cellCore;
        private Drawable _unselectedBackground;
        private bool _selected;

        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            _cellCore = base.GetCellCore(item, convertView, parent, context);
            // The flag restarts at false for each new cell view, so the next IsSelected change is
            // treated as a selection.
            _selected = false;
            _unselectedBackground = _cellCore.Background;

            return _cellCore;
        }

        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnCellPropertyChanged(sender, args);

            if (args.PropertyName == "IsSelected")
            {
                // The flag is flipped rather than read from the cell, so the colour stays correct
                // only while IsSelected changes alternate between selected and unselected.
                _selected = !_selected;
                if (_selected)
                {
                    var cell = sender as ExtendedViewCell;
                    _cellCore.SetBackgroundColor(cell.SelectedBackgroundColor.ToAndroid());
                }
                else
                {
                    _cellCore.SetBackground(_unselectedBackground);
                }
            }
        }
    }
}
