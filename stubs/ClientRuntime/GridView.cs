// Plain stand-ins of the grid controls' library (RadGridView, DetailsPresenter): the members MainPage uses; nothing renders.
using System.Collections;
using System.Windows;

namespace Telerik.Windows.Controls
{
    public enum GridViewRowDetailsVisibilityMode
    {
        VisibleWhenSelected,
        Visible,
        Collapsed,
    }

    public class RadGridView : FrameworkElement
    {
        public RadGridView()
        {
            RowDetailsProvider = new RowDetailsProvider(this);
        }

        public IEnumerable ItemsSource { get; set; }

        // The rows: the items of ItemsSource as they are now.
        public IEnumerable<object> Items => ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>();

        public object SelectedItem { get; set; }
        public DataTemplate RowDetailsTemplate { get; set; }
        public GridViewRowDetailsVisibilityMode RowDetailsVisibilityMode { get; set; }
        public RowDetailsProvider RowDetailsProvider { get; }
    }

    // Hands a grid's details template and selected row to a DetailsPresenter.
    public class RowDetailsProvider
    {
        internal RowDetailsProvider(RadGridView grid)
        {
            Grid = grid;
        }

        internal RadGridView Grid { get; }
    }

    public class DetailsPresenter : FrameworkElement
    {
        private object detailsProvider;
        private object item;
        private FrameworkElement content;

        public object DetailsProvider
        {
            get => GetBound(nameof(DetailsProvider), detailsProvider);
            set => detailsProvider = value;
        }

        // The provider's template loaded for the grid's selected row, with that row as DataContext; no row, no content.
        public FrameworkElement Content
        {
            get
            {
                RadGridView grid = (DetailsProvider as RowDetailsProvider)?.Grid;
                object selected = grid?.SelectedItem;
                if (selected != item)
                {
                    item = selected;
                    content = selected == null ? null : grid.RowDetailsTemplate.LoadContent();
                    if (content != null)
                    {
                        content.Parent = this;
                        content.DataContext = selected;
                    }
                }
                return content;
            }
        }
    }
}
