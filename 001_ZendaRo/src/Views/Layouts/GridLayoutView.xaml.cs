/*
 * Shows the tiles of one page in the ItemsContainer grid. Items feeds a default collection view
 * that hides hidden user tiles and live-sorts with TileSorter. Both the view's CollectionChanged
 * and the three pagination properties lead to UpdateGrid. UpdateGrid first corrects LastPage and
 * Page, and each correction returns early because the property callback runs UpdateGrid again. It
 * then adds or removes tile views to match the current page, resizes the grid and places each tile
 * in a cell from UniformLayout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZendaRo.ViewModels.VideoTiles;
using ZendaRo.Views.VideoTiles;

namespace ZendaRo.Views.Layouts
{
    /// <summary>
    /// Interaction logic for GridLayoutView.xaml
    /// </summary>
    public partial class GridLayoutView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Cells in fill order: each block grows the square by one row and one column, so the first
        /// n² cells form an n×n grid. The table has 25 cells, matching the MaxItemsPerPage default,
        /// and GetGridSize reads one cell per item on a page.
        /// </summary>
        private readonly GridLayoutCell[] UniformLayout = {
            new GridLayoutCell(0, 0),
            new GridLayoutCell(0, 1),
            new GridLayoutCell(1, 0),
            new GridLayoutCell(1, 1),
            new GridLayoutCell(0, 2),
            new GridLayoutCell(1, 2),
            new GridLayoutCell(2, 0),
            new GridLayoutCell(2, 1),
            new GridLayoutCell(2, 2),
            new GridLayoutCell(0, 3),
            new GridLayoutCell(1, 3),
            new GridLayoutCell(2, 3),
            new GridLayoutCell(3, 0),
            new GridLayoutCell(3, 1),
            new GridLayoutCell(3, 2),
            new GridLayoutCell(3, 3),
            new GridLayoutCell(0, 4),
            new GridLayoutCell(1, 4),
            new GridLayoutCell(2, 4),
            new GridLayoutCell(3, 4),
            new GridLayoutCell(4, 0),
            new GridLayoutCell(4, 1),
            new GridLayoutCell(4, 2),
            new GridLayoutCell(4, 3),
            new GridLayoutCell(4, 4)
        };

        /// <summary>
        /// Each GridLayoutView sets its own collection in its constructor; the default is not used.
        /// </summary>
        public static readonly DependencyPropertyKey ItemsProperty = DependencyProperty.RegisterReadOnly(
            "Items",
            typeof(ObservableCollection<object>),
            typeof(GridLayoutView),
            new PropertyMetadata(new ObservableCollection<object>())
        );

        /// <summary>
        /// Every change, whether from the setter, a binding or a style, goes through
        /// Pagination_PropertyChanged and reruns UpdateGrid.
        /// </summary>
        public static readonly DependencyProperty MaxItemsPerPageProperty = DependencyProperty.Register(
            "MaxItemsPerPage",
            typeof(int),
            typeof(GridLayoutView),
            new PropertyMetadata(25, new PropertyChangedCallback(Pagination_PropertyChanged))
        );

        /// <summary>
        /// UpdateGrid recomputes this from the item count; setting it reruns UpdateGrid.
        /// </summary>
        public static readonly DependencyProperty LastPageProperty = DependencyProperty.Register(
            "LastPage",
            typeof(int),
            typeof(GridLayoutView),
            new PropertyMetadata(1, new PropertyChangedCallback(Pagination_PropertyChanged))
        );

        /// <summary>
        /// One-based page number. UpdateGrid clamps it into 1..LastPage.
        /// </summary>
        public static readonly DependencyProperty PageProperty = DependencyProperty.Register(
            "Page",
            typeof(int),
            typeof(GridLayoutView),
            new PropertyMetadata(1, new PropertyChangedCallback(Pagination_PropertyChanged))
        );

        /// <summary>
        /// A value of 0 means no host is known, and TileSorter then gives no tile host priority.
        /// </summary>
        public static readonly DependencyProperty HostGalsanorUserIdProperty = DependencyProperty.Register(
            "HostGalsanorUserId",
            typeof(int),
            typeof(GridLayoutView),
            new PropertyMetadata(0)
        );

        public static readonly DependencyProperty AppUserGalsanorUserIdProperty = DependencyProperty.Register(
            "AppUserGalsanorUserId",
            typeof(int),
            typeof(GridLayoutView),
            new PropertyMetadata(0)
        );

        /// <summary>
        /// Default view of Items. It holds the filter and sort, and its order decides which tiles
        /// land on which page and cell.
        /// </summary>
        private readonly ICollectionView collectionView;

        private readonly ListCollectionView listCollectionView;

        public GridLayoutView()
        {
            InitializeComponent();

            // Items must be assigned before GetDefaultView, because the view is created for this
            // exact collection instance.
            Items = new ObservableCollection<object>();
            collectionView = CollectionViewSource.GetDefaultView(Items);
            collectionView.Filter = new Predicate<object>(ItemsFilter);
            // The handler is subscribed on the view rather than on Items, so re-filtering and
            // re-sorting also rebuild the grid.
            collectionView.CollectionChanged += new NotifyCollectionChangedEventHandler(Items_CollectionChanged);

            var participantDataName = "ParticipantData";
            var zoomUserIdPropertyName = $"{participantDataName}.ZoomUserId";
            var userPropertyName = $"{participantDataName}.User";
            var galsanorUserIdPropertyName = $"{userPropertyName}.GalsanorUserId";
            var nicknamePropertyName = $"{userPropertyName}.Nickname";

            // The default view of an ObservableCollection is a ListCollectionView, which supports
            // live sorting, live filtering and CustomSort.
            listCollectionView = collectionView as ListCollectionView;
            listCollectionView.IsLiveSorting = true;
            // With these property paths, the view re-sorts when an item's ids or nickname change,
            // with no manual refresh.
            listCollectionView.LiveSortingProperties.Add(zoomUserIdPropertyName);
            listCollectionView.LiveSortingProperties.Add(galsanorUserIdPropertyName);
            listCollectionView.LiveSortingProperties.Add(nicknamePropertyName);
            // The dependency properties still hold their default of 0 here; the setters below
            // replace the sorter when the ids change.
            listCollectionView.CustomSort = new TileSorter(HostGalsanorUserId, AppUserGalsanorUserId);

            listCollectionView.IsLiveFiltering = true;
            // Hiding or showing a participant re-runs the filter for that item immediately.
            listCollectionView.LiveFilteringProperties.Add(string.Join(".", participantDataName, "IsHidden"));
        }

        private bool ItemsFilter(object item)
        {
            // Only user tiles can be hidden; every other item always passes the filter.
            var element = item as UserTileViewModel;
            if (element != null)
            {
                return !element.ParticipantData.IsHidden;
            }
            else
            {
                return true;
            }
        }

        public ObservableCollection<object> Items
        {
            get => (ObservableCollection<object>)GetValue(ItemsProperty.DependencyProperty);
            private set => SetValue(ItemsProperty, value);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter below raises a
        /// notification for itself.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public int MaxItemsPerPage
        {
            get => (int)GetValue(MaxItemsPerPageProperty);
            set
            {
                SetValue(MaxItemsPerPageProperty, value);
                NotifyPropertyChanged();
            }
        }

        public int LastPage
        {
            get => (int)GetValue(LastPageProperty);
            set
            {
                SetValue(LastPageProperty, value);
                NotifyPropertyChanged();
            }
        }

        public int Page
        {
            get => (int)GetValue(PageProperty);
            set
            {
                SetValue(PageProperty, value);
                NotifyPropertyChanged();
            }
        }

        public int HostGalsanorUserId
        {
            get => (int)GetValue(HostGalsanorUserIdProperty);
            set
            {
                SetValue(HostGalsanorUserIdProperty, value);
                // Assigning CustomSort re-sorts the view, and the resulting collection change
                // rebuilds the grid through UpdateGrid.
                listCollectionView.CustomSort = new TileSorter(HostGalsanorUserId, AppUserGalsanorUserId);
            }
        }

        public int AppUserGalsanorUserId
        {
            get => (int)GetValue(AppUserGalsanorUserIdProperty);
            set
            {
                SetValue(AppUserGalsanorUserIdProperty, value);
                listCollectionView.CustomSort = new TileSorter(HostGalsanorUserId, AppUserGalsanorUserId);
            }
        }

        private void RemoveChildren(IEnumerable removeList)
        {
            var children = ItemsContainer.Children;
            foreach (object removedItem in removeList)
            {
                // The match is by reference on DataContext, and only the first view found for each
                // item is removed.
                var elem = children.Cast<FrameworkElement>().FirstOrDefault(v => v.DataContext == removedItem);
                if (elem != null)
                    children.Remove(elem);
            }
        }

        private void RemoveAllChildren()
        {
            ItemsContainer.Children.Clear();
        }

        private void AddChildren(IEnumerable addList)
        {
            UIElementCollection children = ItemsContainer.Children;
            foreach (var addedItem in addList)
            {
                FrameworkElement fe = null;

                // Items of any other type get no view and are skipped.
                if (addedItem is UserTileViewModel)
                {
                    fe = new UserTileView();
                }
                else if (addedItem is ActiveTileViewModel)
                {
                    fe = new ActiveTileView();
                }

                if (fe != null)
                {
                    fe.DataContext = addedItem;
                    // The order of the children does not matter, because PositionElementsInGrid
                    // places each child through the Grid attached properties.
                    children.Add(fe);
                }
            }
        }

        /// <summary>
        /// A tile's cell comes from its index on the current page of the sorted, filtered view. Tiles
        /// whose index falls outside UniformLayout keep their previous cell.
        /// </summary>
        private void PositionElementsInGrid()
        {
            var children = ItemsContainer.Children;
            foreach (FrameworkElement fe in children)
            {
                // For example, on page 2 with 25 per page, an item at view index 27 gets index 2,
                // which is cell (1,0).
                int index = listCollectionView.IndexOf(fe.DataContext) - (Page - 1) * MaxItemsPerPage;
                if (index >= 0 && index < UniformLayout.Length)
                {
                    GridLayoutCell cfg = UniformLayout[index];
                    Grid.SetRow(fe, cfg.Row);
                    Grid.SetColumn(fe, cfg.Column);
                    Grid.SetRowSpan(fe, cfg.RowSpan);
                    Grid.SetColumnSpan(fe, cfg.ColSpan);
                }
            }
        }

        /// <summary>
        /// Returns the bounding size of the first numItems cells. For example, 5 items use cells up
        /// to (1,1) and (0,2), giving 2 rows and 3 columns.
        /// </summary>
        private (int, int) GetGridSize(int numItems)
        {
            var numRows = 0;
            var numCols = 0;
            for (var i = 0; i < numItems; i++)
            {
                var cfg = UniformLayout[i];
                numRows = Math.Max(numRows, cfg.Row + cfg.RowSpan);
                numCols = Math.Max(numCols, cfg.Column + cfg.ColSpan);
            }

            return (numRows, numCols);
        }

        /// <summary>
        /// Every row and column is star-sized, so they share the space equally. Surplus definitions
        /// are removed from the end.
        /// </summary>
        private void ResizeGrid(int numRows, int numColumns)
        {
            var rows = ItemsContainer.RowDefinitions;
            if (rows.Count < numRows)
            {
                for (int i = rows.Count; i < numRows; i++)
                {
                    var rowDef = new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star),
                    };
                    rows.Add(rowDef);
                }
            }
            else if (rows.Count > numRows)
            {
                rows.RemoveRange(numRows, rows.Count - numRows);
            }

            var cols = ItemsContainer.ColumnDefinitions;
            if (cols.Count < numColumns)
            {
                for (int i = cols.Count; i < numColumns; i++)
                {
                    var colDef = new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star),
                    };
                    cols.Add(colDef);
                }
            }
            else if (cols.Count > numColumns)
            {
                cols.RemoveRange(numColumns, cols.Count - numColumns);
            }
        }

        /// <summary>
        /// Static because dependency property callbacks are static; the instance comes from sender.
        /// </summary>
        private static void Pagination_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as GridLayoutView).UpdateGrid();
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateGrid();
        }

        private void UpdateGrid()
        {
            // With no visible items, all tiles are removed, while the grid definitions, Page and
            // LastPage stay as they were.
            if (listCollectionView.Count == 0)
            {
                RemoveAllChildren();
                return;
            }

            // For example, 30 items at 25 per page give ceil(1.2) = 2.
            int newLastPage = (int)Math.Ceiling((double)listCollectionView.Count / MaxItemsPerPage);
            if (newLastPage != LastPage)
            {
                // Setting LastPage runs UpdateGrid again through its callback, so this pass stops
                // to avoid finishing with stale values.
                LastPage = newLastPage;
                return;
            }

            if (Page < 1)
            {
                Page = 1;
                return;
            }

            if (Page > LastPage)
            {
                Page = LastPage;
                return;
            }

            int makeVisibleFirst = (Page - 1) * MaxItemsPerPage;
            // Both sequences are lazy. The ToList calls below capture them before RemoveChildren
            // and AddChildren change Children.
            IEnumerable<object> shouldBeVisible = listCollectionView
                .Cast<object>()
                .Skip(makeVisibleFirst)
                .Take(MaxItemsPerPage);
            IEnumerable<object> visible = ItemsContainer.Children
                .Cast<FrameworkElement>()
                .Select(fe => fe.DataContext);

            List<object> makeVisible = shouldBeVisible.Except(visible).ToList();
            List<object> makeHidden = visible.Except(shouldBeVisible).ToList();

            RemoveChildren(makeHidden);
            AddChildren(makeVisible);

            // The size comes from the total count capped at one page, not from the items on this
            // page. With 30 items, page 2 shows 5 tiles but still uses the 25-item 5×5 grid.
            int numItems = Math.Min(listCollectionView.Count, MaxItemsPerPage);
            var (numRows, numColumns) = GetGridSize(numItems);

            ResizeGrid(numRows, numColumns);
            PositionElementsInGrid();
        }

        /// <summary>
        /// Cell position and span in the grid; the two-argument constructor uses a span of 1 by 1.
        /// </summary>
        private class GridLayoutCell
        {
            public int Row;
            public int Column;
            public int RowSpan;
            public int ColSpan;

            public GridLayoutCell(int row, int col)
                : this(row, col, 1, 1)
            {
            }

            public GridLayoutCell(int row, int col, int rowSpan, int colSpan)
            {
                Row = row;
                Column = col;
                RowSpan = rowSpan;
                ColSpan = colSpan;
            }
        }
    }
}
