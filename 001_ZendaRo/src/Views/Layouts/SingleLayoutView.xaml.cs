/*
 * Shows a single tile. Whenever the Item property changes, it builds a UserTileView or an
 * ActiveTileView according to the item's type and makes it the only child of ItemContainer. Any
 * other value, including null, leaves the container empty.
 */
using System.Windows;
using System.Windows.Controls;
using ZendaRo.ViewModels.VideoTiles;
using ZendaRo.Views.VideoTiles;

namespace ZendaRo.Views.Layouts
{
    /// <summary>
    /// Interaction logic for SingleLayoutView.xaml
    /// </summary>
    public partial class SingleLayoutView : UserControl
    {
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(
           "Item",
           typeof(object),
           typeof(SingleLayoutView),
           new PropertyMetadata(null, (d, e) => ((SingleLayoutView)d).Item_Changed(e.OldValue, e.NewValue)));

        public SingleLayoutView()
        {
            InitializeComponent();
        }

        public object Item
        {
            get
            {
                return GetValue(ItemProperty);
            }
            set
            {
                // The view is rebuilt by the property's change callback, only for a different
                // reference, also when a binding or style sets ItemProperty.
                SetValue(ItemProperty, value);
            }
        }

        private void Item_Changed(object oldValue, object newValue)
        {
            FrameworkElement fe = null;

            // The view is chosen by the runtime type of the new value. The old value is not used,
            // because the previous view is simply replaced.
            if (newValue is UserTileViewModel)
            {
                fe = new UserTileView();
            }
            else if (newValue is ActiveTileViewModel)
            {
                fe = new ActiveTileView();

            }
            if(fe != null)
            {
                fe.DataContext = newValue;
            }

            // Assigning the child replaces the previous tile view; with null, the container is
            // cleared.
            ItemContainer.Child = fe;
        }
    }
}
