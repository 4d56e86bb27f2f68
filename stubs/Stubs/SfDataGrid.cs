// Stand-in for the Syncfusion WPF data grid (SfDataGrid and the types the windows use with it),
// which is not served here. Written for this project from its callers: a small working grid on top
// of WPF's own DataGrid, with only the members the windows use. Rows count the header row, as the
// windows expect: row 1 is the first record.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.ScrollAxis;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Grid")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Shared")]

namespace Syncfusion.UI.Xaml.ScrollAxis
{
    public struct RowColumnIndex
    {
        public RowColumnIndex(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; }

        public int ColumnIndex { get; }
    }
}

namespace Syncfusion.Data
{
    public class RecordEntry
    {
        public RecordEntry(object data)
        {
            Data = data;
        }

        public object Data { get; }
    }

    /// <summary>
    /// The grid's records. The stand-in does not group, so the top level group holds them all.
    /// </summary>
    public class CollectionViewAdv
    {
        public CollectionViewAdv(IEnumerable items)
        {
            Records = items.Cast<object>().Where(i => i != CollectionView.NewItemPlaceholder).Select(i => new RecordEntry(i)).ToList();
            TopLevelGroup = new Group(Records.Cast<object>().ToList());
        }

        public ObservableCollection<GroupDescription> GroupDescriptions { get; } = new ObservableCollection<GroupDescription>();

        public List<RecordEntry> Records { get; }

        public Group TopLevelGroup { get; }
    }

    public class Group
    {
        public Group(List<object> displayElements)
        {
            DisplayElements = displayElements;
        }

        public List<object> DisplayElements { get; }
    }
}

namespace Syncfusion.UI.Xaml.Grid
{
    public enum AddNewRowPosition
    {
        None,
        Bottom
    }

    public delegate void CurrentCellBeginEditEventHandler(object sender, CurrentCellBeginEditEventArgs e);

    public delegate void CurrentCellValueChangedEventHandler(object sender, CurrentCellValueChangedEventArgs e);

    public delegate void CurrentCellEndEditEventHandler(object sender, CurrentCellEndEditEventArgs e);

    public delegate void RecordDeletingEventHandler(object sender, RecordDeletingEventArgs e);

    public class CurrentCellBeginEditEventArgs : CancelEventArgs
    {
        public CurrentCellBeginEditEventArgs(RowColumnIndex rowColumnIndex, GridColumn column)
        {
            RowColumnIndex = rowColumnIndex;
            Column = column;
        }

        public RowColumnIndex RowColumnIndex { get; }

        public GridColumn Column { get; }
    }

    public class CurrentCellValueChangedEventArgs : EventArgs
    {
        public CurrentCellValueChangedEventArgs(RowColumnIndex rowColumnIndex, GridColumn column)
        {
            RowColumnIndex = rowColumnIndex;
            Column = column;
        }

        public RowColumnIndex RowColumnIndex { get; }

        public GridColumn Column { get; }
    }

    public class CurrentCellEndEditEventArgs : EventArgs
    {
        public CurrentCellEndEditEventArgs(RowColumnIndex rowColumnIndex)
        {
            RowColumnIndex = rowColumnIndex;
        }

        public RowColumnIndex RowColumnIndex { get; }
    }

    public class RecordDeletingEventArgs : CancelEventArgs
    {
    }

    public class RecordDeletedEventArgs : EventArgs
    {
    }

    public class AddNewRowInitiatingEventArgs : EventArgs
    {
        public AddNewRowInitiatingEventArgs(object newObject)
        {
            NewObject = newObject;
        }

        /// <summary>
        /// The new record, for a DataTable its DataRowView.
        /// </summary>
        public object NewObject { get; }
    }

    public abstract class GridColumn
    {
        public string MappingName { get; set; }

        public string HeaderText { get; set; }
    }

    public class GridTextColumn : GridColumn
    {
    }

    public class GridCheckBoxColumn : GridColumn
    {
    }

    public static class GridIndexResolver
    {
        /// <summary>
        /// The stand-in has no indent columns, so a column index is already the index into Columns.
        /// </summary>
        public static int ResolveToGridVisibleColumnIndex(SfDataGrid dataGrid, int columnIndex)
        {
            return columnIndex;
        }

        /// <summary>
        /// Row 0 is the header. The add-new row, which is no record yet, gives -1.
        /// </summary>
        public static int ResolveToRecordIndex(SfDataGrid dataGrid, int rowIndex)
        {
            int recordIndex = rowIndex - 1;
            return recordIndex < dataGrid.View.Records.Count ? recordIndex : -1;
        }
    }

    /// <summary>
    /// Stand-in: the grid takes its texts from WPF, so there are no resources to set.
    /// </summary>
    public static class GridResourceWrapper
    {
        public static void SetResources(Assembly assembly, string defaultNamespace)
        {
        }
    }

    public class SfDataGrid : ContentControl
    {
        private readonly DataGrid grid = new DataGrid { AutoGenerateColumns = false, CanUserDeleteRows = false, SelectionMode = DataGridSelectionMode.Single };
        private object itemsSource;
        private bool editing;
        private int? editedIndex;

        public SfDataGrid()
        {
            Content = grid;
            SelectionController = new GridSelectionController(this);
            grid.BeginningEdit += Grid_BeginningEdit;
            grid.CellEditEnding += Grid_CellEditEnding;
            grid.InitializingNewItem += Grid_InitializingNewItem;
            grid.PreviewKeyDown += Grid_PreviewKeyDown;
        }

        public event CurrentCellBeginEditEventHandler CurrentCellBeginEdit;

        public event CurrentCellValueChangedEventHandler CurrentCellValueChanged;

        public event CurrentCellEndEditEventHandler CurrentCellEndEdit;

        public event RecordDeletingEventHandler RecordDeleting;

        public event EventHandler<RecordDeletedEventArgs> RecordDeleted;

        public event EventHandler<AddNewRowInitiatingEventArgs> AddNewRowInitiating;

        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();

        public bool AutoGenerateColumns { get; set; } = true;

        public bool AllowEditing { get; set; }

        public bool AllowDeleting { get; set; }

        public AddNewRowPosition AddNewRowPosition { get; set; }

        public DataGridLengthUnitType ColumnSizer { get; set; } = DataGridLengthUnitType.Auto;

        /// <summary>
        /// While the grid's events run, the edited row, or -1 for the add-new row.
        /// </summary>
        public int SelectedIndex
        {
            get { return editedIndex ?? grid.SelectedIndex; }
        }

        public CollectionViewAdv View
        {
            get { return new CollectionViewAdv(grid.Items); }
        }

        public GridSelectionController SelectionController { get; }

        /// <summary>
        /// The cell last edited, or moved to by MoveCurrentCell. It stays while WPF moves on, so
        /// that what the windows write into it later still lands in the edited cell.
        /// </summary>
        internal DataGridCellInfo CurrentCell { get; private set; }

        internal DataGrid Grid
        {
            get { return grid; }
        }

        /// <summary>
        /// A DataTable is shown through its default view, and the getter gives back the table. With
        /// AutoGenerateColumns and no columns set, every table column gets one, bool ones a check box.
        /// </summary>
        public object ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                var table = value as DataTable;
                if (AutoGenerateColumns && Columns.Count == 0 && table != null)
                {
                    foreach (DataColumn column in table.Columns)
                    {
                        GridColumn generated = column.DataType == typeof(bool) ? (GridColumn)new GridCheckBoxColumn() : new GridTextColumn();
                        generated.MappingName = column.ColumnName;
                        Columns.Add(generated);
                    }
                }

                grid.Columns.Clear();
                foreach (GridColumn column in Columns)
                {
                    DataGridBoundColumn shown = column is GridCheckBoxColumn ? (DataGridBoundColumn)new DataGridCheckBoxColumn() : new DataGridTextColumn();
                    shown.Header = column.HeaderText ?? column.MappingName;
                    shown.Binding = new Binding(column.MappingName);
                    shown.SortMemberPath = column.MappingName;
                    grid.Columns.Add(shown);
                }

                grid.IsReadOnly = !AllowEditing;
                grid.CanUserAddRows = AllowEditing && AddNewRowPosition == AddNewRowPosition.Bottom;
                grid.ColumnWidth = new DataGridLength(1, ColumnSizer);
                grid.ItemsSource = table != null ? table.DefaultView : value as IEnumerable;
            }
        }

        public void MoveCurrentCell(RowColumnIndex rowColumnIndex, bool needToClearSelection = true)
        {
            int recordIndex = GridIndexResolver.ResolveToRecordIndex(this, rowColumnIndex.RowIndex);
            if (recordIndex < 0 || rowColumnIndex.ColumnIndex >= grid.Columns.Count)
            {
                return;
            }

            if (needToClearSelection)
            {
                grid.SelectedIndex = recordIndex;
            }
            grid.CurrentCell = CurrentCell = new DataGridCellInfo(grid.Items[recordIndex], grid.Columns[rowColumnIndex.ColumnIndex]);
        }

        private RowColumnIndex CellIndex(DataGridRow row, DataGridColumn column)
        {
            return new RowColumnIndex(row.GetIndex() + 1, grid.Columns.IndexOf(column));
        }

        /// <summary>
        /// The item's place in the view, read after a change that may have moved it in a sorted
        /// view; -1 for the add-new row.
        /// </summary>
        private int RecordIndex(bool isNew, object item)
        {
            return isNew ? -1 : grid.Items.IndexOf(item);
        }

        /// <summary>
        /// Raises an event with SelectedIndex and CurrentCell naming the edited row and cell.
        /// </summary>
        private void Raise(DataGridCellInfo cell, int index, Action raise)
        {
            CurrentCell = cell;
            editedIndex = index;
            raise();
            editedIndex = null;
        }

        private void Grid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            RowColumnIndex rowColumnIndex = CellIndex(e.Row, e.Column);
            GridColumn column = Columns[grid.Columns.IndexOf(e.Column)];
            var cell = new DataGridCellInfo(e.Row.Item, e.Column);
            if (column is GridCheckBoxColumn)
            {
                // A check box is not edited: a click or the space key toggles the value in the row
                // and raises CurrentCellValueChanged.
                e.Cancel = true;
                var key = e.EditingEventArgs as KeyEventArgs;
                if (e.EditingEventArgs is MouseButtonEventArgs || (key != null && key.Key == Key.Space))
                {
                    bool isNew = e.Row.IsNewItem;
                    DataRow row = ((DataRowView)e.Row.Item).Row;
                    row[column.MappingName] = !(row[column.MappingName] is bool && (bool)row[column.MappingName]);
                    Raise(cell, RecordIndex(isNew, cell.Item), () => CurrentCellValueChanged?.Invoke(this, new CurrentCellValueChangedEventArgs(rowColumnIndex, column)));
                }
                return;
            }

            var args = new CurrentCellBeginEditEventArgs(rowColumnIndex, column);
            Raise(cell, RecordIndex(e.Row.IsNewItem, cell.Item), () => CurrentCellBeginEdit?.Invoke(this, args));
            e.Cancel = args.Cancel;
            editing = !args.Cancel;
        }

        private void Grid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            editing = false;
            if (e.EditAction != DataGridEditAction.Commit)
            {
                return;
            }

            GridColumn column = Columns[grid.Columns.IndexOf(e.Column)];
            var cell = new DataGridCellInfo(e.Row.Item, e.Column);
            bool isNew = e.Row.IsNewItem;
            // The cell writes its value into the row after this event, so the row is committed and
            // the events raised once that is done; the handlers read the new value from the table.
            // By then WPF may have moved its current cell and selection on, and a sorted view the
            // row, so the events name the edited row and cell where they are now. A cell that Tab
            // already opened for editing stays open.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (!editing)
                {
                    grid.CommitEdit(DataGridEditingUnit.Row, true);
                }
                var rowColumnIndex = new RowColumnIndex(grid.Items.IndexOf(cell.Item) + 1, grid.Columns.IndexOf(e.Column));
                Raise(cell, RecordIndex(isNew, cell.Item), () =>
                {
                    CurrentCellValueChanged?.Invoke(this, new CurrentCellValueChangedEventArgs(rowColumnIndex, column));
                    CurrentCellEndEdit?.Invoke(this, new CurrentCellEndEditEventArgs(rowColumnIndex));
                });
            }));
        }

        private void Grid_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            // The new row goes into the table at once, as its last row, where the windows look for
            // the row being added while no record is selected.
            (e.NewItem as DataRowView)?.EndEdit();
            AddNewRowInitiating?.Invoke(this, new AddNewRowInitiatingEventArgs(e.NewItem));
        }

        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var row = grid.SelectedItem as DataRowView;
            if (e.Key != Key.Delete || !AllowDeleting || editing || row == null)
            {
                return;
            }

            e.Handled = true;
            var deleting = new RecordDeletingEventArgs();
            RecordDeleting?.Invoke(this, deleting);
            if (!deleting.Cancel)
            {
                row.Delete();
                RecordDeleted?.Invoke(this, new RecordDeletedEventArgs());
            }
        }
    }

    public class GridSelectionController
    {
        internal GridSelectionController(SfDataGrid dataGrid)
        {
            CurrentCellManager = new CurrentCellManager(dataGrid);
        }

        public CurrentCellManager CurrentCellManager { get; }
    }

    public class CurrentCellManager
    {
        private readonly SfDataGrid dataGrid;

        internal CurrentCellManager(SfDataGrid dataGrid)
        {
            this.dataGrid = dataGrid;
        }

        public DataColumnBase CurrentCell
        {
            get { return new DataColumnBase(dataGrid.CurrentCell); }
        }

        /// <summary>
        /// Ends the edit of the current cell if WPF still edits it; a cell that Tab opened since
        /// stays open.
        /// </summary>
        public bool EndEdit(bool canCommit = true)
        {
            DataGrid grid = dataGrid.Grid;
            if (grid.CurrentCell.Item != dataGrid.CurrentCell.Item || grid.CurrentCell.Column != dataGrid.CurrentCell.Column)
            {
                return true;
            }
            return canCommit ? grid.CommitEdit() : grid.CancelEdit();
        }
    }

    public class DataColumnBase
    {
        internal DataColumnBase(DataGridCellInfo cell)
        {
            Renderer = new GridCellRenderer(cell);
        }

        public GridCellRenderer Renderer { get; }
    }

    /// <summary>
    /// Reads and writes the value of a cell in its row.
    /// </summary>
    public class GridCellRenderer
    {
        private readonly DataGridCellInfo cell;

        internal GridCellRenderer(DataGridCellInfo cell)
        {
            this.cell = cell;
        }

        public object GetControlValue()
        {
            return ((DataRowView)cell.Item)[cell.Column.SortMemberPath];
        }

        public void SetControlValue(object value)
        {
            ((DataRowView)cell.Item)[cell.Column.SortMemberPath] = value;
        }
    }
}
