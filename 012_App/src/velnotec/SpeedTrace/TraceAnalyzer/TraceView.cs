/*
 * Shows a loaded call tree as a virtual tree of CallTreeNode rows, with a grid of filter rules
 * above it that are applied to the whole tree. SetOutputData binds a root and stacks it for
 * focusing; the tree then asks TraceTree_GetChildren and TraceTree_GetCellData for each row, and
 * GetValue derives every cell from the node, the zero point, the time factor and the optional sort
 * column. Focusing, bookmarks and search all share currentRoot: a match or bookmark is selected
 * only when the node is visible and GetPathTo finds a path to it from that root. Search results
 * are held in a cursor under a key built from the string and flags, so Find Next and Find Previous
 * step through one result set until the key changes. The static helpers take all their state as
 * parameters, and the layouts and recent search strings are written to files in the configuration
 * directories.
 */
using App.Filters;
using App.Lookup;
using App.Sorting;
using App.Ui;
using CallTreeModel;
using B;
using D;
using a;
using d;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using WeifenLuo.WinFormsUI;

namespace velnotec.SpeedTrace.TraceAnalyzer
{
	public partial class TraceView : Content, IMainView, IMarkNavigator
	{
		private Image image;

		private System.Data.DataTable traceTable;

		private System.Data.DataTable filterTable;

		/// <summary>
		/// Factor that durations are shown in, set by ProcessUnitChange; 0 lets
		/// MainForm.FormatDuration and DurationText pick the unit themselves. It is also used when
		/// parsing edited total-time filter cells.
		/// </summary>
		private double timeFactor;

		/// <summary>
		/// Stack of roots the tree has been focused on; the bottom item is the root bound by
		/// SetOutputData, and Leave Focus pops one and shows the one beneath it.
		/// </summary>
		private Stack focusStack;

		/// <summary>
		/// Node whose children form the top rows of the tree; paths for selecting bookmarks and
		/// search matches are resolved relative to it.
		/// </summary>
		private CallTreeNode currentRoot;

		/// <summary>
		/// Node whose start ticks are the zero of the relative time columns; when it is null, the
		/// trace's relative start time is the zero (see ZeroTicks).
		/// </summary>
		private CallTreeNode zeroPoint;

		/// <summary>
		/// Normal, or CalculatingTimeSpan after Calculate Time Span was picked with one row
		/// selected, until the next selection change.
		/// </summary>
		private ViewMode viewMode;

		/// <summary>
		/// Bookmarked nodes, kept sorted by NodeId through bookmarkComparer so that next and
		/// previous walk them in call order.
		/// </summary>
		private ArrayList bookmarks;

		/// <summary>
		/// Key of the search that searchResults belongs to, made of the search string and the three
		/// flags; a different key makes MarkNext and MarkPrevious start a new search.
		/// </summary>
		private string lastSearchKey;

		private CallHistoryTree filterGrid;

		/// <summary>
		/// Filter rules keyed by their priority, 1 for the first; the priority column shows the key
		/// and RenumberFilterEntries keeps the keys consecutive.
		/// </summary>
		private FilterList<FilterEntry> filterEntries;

		private Infralution.Controls.VirtualTree.Column includedColumn;

		private Infralution.Controls.VirtualTree.Column excludedColumn;

		private Infralution.Controls.VirtualTree.CellEditor checkBoxEditor;

		private CheckBox filterCheckBox;

		private Infralution.Controls.ThemedButton addFilterButton;

		private Infralution.Controls.ThemedButton removeFilterButton;

		private Infralution.Controls.ThemedButton filterUpButton;

		private Infralution.Controls.ThemedButton filterDownButton;

		private Infralution.Controls.ThemedButton applyFilterButton;

		private Infralution.Controls.VirtualTree.Column filterCallNumberColumn;

		private Infralution.Controls.VirtualTree.Column filterAbsoluteTimeColumn;

		private Infralution.Controls.VirtualTree.Column filterThreadColumn;

		private Infralution.Controls.VirtualTree.Column filterTotalTimeColumn;

		private Infralution.Controls.VirtualTree.Column priorityColumn;

		private Infralution.Controls.VirtualTree.Column filterFunctionColumn;

		private Infralution.Controls.ThemedButton loadFilterButton;

		private Infralution.Controls.ThemedButton saveFilterButton;

		private Infralution.Controls.VirtualTree.Column bookmarkColumn;

		/// <summary>
		/// Cursor over the nodes matched by the last search; MoveNext and MovePrevious step through
		/// it for Find Next and Find Previous.
		/// </summary>
		private App.ComApi.Cursor searchResults;

		/// <summary>
		/// The four current search fields hold the parameters of the last new search so that the F3
		/// and Shift+F3 menu items can repeat it without the dialog.
		/// </summary>
		private bool currentMatchCase;

		private bool currentSearchInBranch;

		private bool currentExactMatch;

		private string currentSearchString;

		/// <summary>
		/// Search strings offered by the find dialog; loaded from and saved to
		/// RecentSearchStringsFilename in SOAP format.
		/// </summary>
		private ArrayList recentSearchStrings;

		private MainMenu mainMenu;

		private MenuItem editMenuItem;

		private FindDialog findDialog;

		private Infralution.Controls.VirtualTree.Column idColumn;

		private Infralution.Controls.VirtualTree.Column absoluteTimeColumn;

		private Infralution.Controls.VirtualTree.Column relativeTimeColumn;

		private Infralution.Controls.VirtualTree.Column threadColumn;

		private Infralution.Controls.VirtualTree.Column functionColumn;

		private Infralution.Controls.VirtualTree.Column callsInBranchColumn;

		private Infralution.Controls.VirtualTree.Column totalTimeColumn;

		private Infralution.Controls.VirtualTree.Column ownTimeColumn;

		private CallHistoryTree traceTree;

		private Infralution.Controls.VirtualTree.Column bookmarksInBranchColumn;

		private ContextMenu traceContextMenu;

		private MenuItem emptyMenuItem;

		public static Bitmap defaultIcon;

		public static Bitmap highlightIcon;

		private ContextMenu filterContextMenu;

		private MenuItem clearAllFiltersMenuItem;

		private MenuItem copySectionSeparatorMenuItem;

		private MenuItem bookmarkSectionSeparatorMenuItem;

		private MenuItem timeSectionSeparatorMenuItem;

		private MenuItem focusSectionSeparatorMenuItem;

		private MenuItem copyCallStackPatternMenuItem;

		private MenuItem addBookmarkMenuItem;

		private MenuItem removeBookmarkMenuItem;

		private MenuItem clearBookmarksMenuItem;

		private MenuItem nextBookmarkMenuItem;

		private MenuItem previousBookmarkMenuItem;

		private MenuItem setZeroPointMenuItem;

		private MenuItem calculateTimeSpanMenuItem;

		private MenuItem focusOnBranchMenuItem;

		private MenuItem leaveFocusMenuItem;

		private MenuItem viewSourceMenuItem;

		private MenuItem copyCallStackMenuItem;

		private MenuItem copyFunctionMenuItem;

		private Infralution.Controls.VirtualTree.Column absoluteEndTimeColumn;

		private Infralution.Controls.VirtualTree.Column relativeEndTimeColumn;

		private MenuItem historySectionSeparatorMenuItem;

		private MenuItem viewCallerCalleeMenuItem;

		private MenuItem showInFunctionViewMenuItem;

		private MenuItem showLastCallMenuItem;

		private MenuItem showInCallStackViewMenuItem;

		private MenuItem viewSectionSeparatorMenuItem;

		private MenuItem findMenuItem;

		private MenuItem findNextMenuItem;

		private MenuItem findPreviousMenuItem;

		private Infralution.Controls.VirtualTree.CellEditor textEditor;

		private Infralution.Controls.UniversalEditBox textEditBox;

		private Infralution.Controls.VirtualTree.CellEditor threadEditor;

		private Infralution.Controls.UniversalEditBox threadEditBox;

		private Infralution.Controls.VirtualTree.ObjectRowBinding bookmarkedRowBinding;

		private Infralution.Controls.VirtualTree.ObjectRowBinding weakVisibleRowBinding;

		private MenuItem expandAllMenuItem;

		private MenuItem collapseAllMenuItem;

		private MenuItem viewCallHistoryMenuItem;

		private MenuItem allowSortingMenuItem;

		private MenuItem customizeDataColumnsMenuItem;

		private MenuItem resetLayoutMenuItem;

		private MenuItem customizeFilterColumnsMenuItem;

		private MenuItem viewMenuItem;

		private MenuItem traceMenuItem;

		private MenuItem toggleTimeMenuItem;

		private Infralution.Controls.VirtualTree.ObjectRowBinding incompleteCallsRowBinding;

		private MenuItem traceSeparatorMenuItem;

		private MenuItem toolsMenuItem;

		private MenuItem optionsMenuItem;

		private MenuItem viewSeparatorMenuItem;

		private Infralution.Controls.VirtualTree.Column filterArgumentsColumn;

		private Infralution.Controls.VirtualTree.Column argumentsColumn;

		private Infralution.Controls.VirtualTree.Column returnValueColumn;

		private Infralution.Controls.VirtualTree.Column filterReturnValueColumn;

		private Infralution.Controls.VirtualTree.ObjectRowBinding dataTraceRowBinding;

		private NumericUpDown shiftLevelUpDown;

		private Label shiftLevelLabel;

		private ToolTip toolTip;

		private MenuItem autoShiftMenuItem;

		private ResourceManager resourceManager;

		private int counter;

		private MenuItem bookmarksMenuItem;

		private MenuItem viewCallStackHistoryMenuItem;

		private MenuItem bookmarkSeparatorMenuItem;

		private Infralution.Controls.VirtualTree.Column moduleColumn;

		private Infralution.Controls.VirtualTree.Column filterModuleColumn;

		private MenuItem optionsSeparatorMenuItem;

		private MenuItem autoIncreaseMenuItem;

		private MenuItem copyMenuItem;

		private MenuItem copySeparatorMenuItem;

		private MenuItem copyCompleteMenuItem;

		private MenuItem copyArgumentsMenuItem;

		private MenuItem copyReturnValueMenuItem;

		private MenuItem copyHighlightedMenuItem;

		private MenuItem copyValueMenuItem;

		private Button filterHelpButton;

		private DateTime lastUpdate;

		private IContainer components;

		public event EventHandler ViewPopup;

		public event LoadProgressHandler LoadProgress;

		public event WasCanceledHandler WasCanceled;

		/// <summary>
		/// File in the user's configuration directory that keeps the recent search strings between
		/// sessions.
		/// </summary>
		public string RecentSearchStringsFilename => Path.Combine(MainForm.ConfigDir, "recentSearchStrings.ice");

		public ArrayList RecentSearchStrings
		{
			get
			{
				return recentSearchStrings;
			}
			set
			{
				recentSearchStrings = value;
			}
		}

		private void TraceView_Load(object sender, EventArgs e)
		{
			// The filter grid gets its rows from FilterGrid_GetChildren, so this list only gives
			// it a data source to start with.
			filterGrid.DataSource = new ArrayList();
			// No trace is shown until SetOutputData binds a root; Load_UIUpdate, which is
			// subscribed after this handler, rebinds currentRoot when one is already set.
			traceTree.DataSource = null;
			traceTree.ColumnCustomizeFormTitle = "Trace Data, Customize Columns";
			filterGrid.ColumnCustomizeFormTitle = "Filter Data, Customize Columns";
			// Clears the background image that InitializeComponent loaded from the resources.
			traceTree.BackgroundImage = null;
		}

		private void LoadDefaultFilterLayout(object sender, EventArgs e)
		{
			try
			{
				// Handler for the grid's own reset item; loads the shipped layout, and any failure
				// is only reported.
				MainForm.LoadVirtualTreeXml(filterGrid, Path.Combine(MainForm.DefaultConfigDir, "Trace_Filter.config"));
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void LoadDefaultDataLayout(object sender, EventArgs e)
		{
			try
			{
				MainForm.LoadVirtualTreeXml(traceTree, Path.Combine(MainForm.DefaultConfigDir, "Trace_Data.config"));
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Loads both grid layouts from the directory, turns sorting off and reloads the recent
		/// search strings. If any step throws, it reports the error and tries once more from the
		/// default directory; the directory check stops the retry from repeating itself when the
		/// defaults fail too.
		/// </summary>
		public void LoadUISettings(string directory)
		{
			try
			{
				MainForm.LoadVirtualTreeXml(filterGrid, Path.Combine(directory, "Trace_Filter.config"));
				MainForm.LoadVirtualTreeXml(traceTree, Path.Combine(directory, "Trace_Data.config"));
				// A loaded layout may name a sort column; clearing it here keeps the rows in call
				// order until the user allows sorting.
				SetSortable(false);
				LoadRecentSearchStrings();
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
				if (directory != MainForm.DefaultConfigDir)
				{
					LoadUISettings(MainForm.DefaultConfigDir);
				}
			}
		}

		/// <summary>
		/// Writes each grid's layout as XML in the system's default encoding, under the same file
		/// names LoadUISettings reads.
		/// </summary>
		public void SaveUISettings(string directory)
		{
			try
			{
				string filterFile = Path.Combine(directory, "Trace_Filter.config");
				string dataFile = Path.Combine(directory, "Trace_Data.config");
				XmlTextWriter writer = new XmlTextWriter(filterFile, Encoding.Default);
				filterGrid.WriteXml(writer, "Trace_Filter");
				writer.Close();
				writer = new XmlTextWriter(dataFile, Encoding.Default);
				traceTree.WriteXml(writer, "Trace_Data");
				writer.Close();
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Runs when the form loads: greys out and marks with an icon the argument and return value
		/// column headers when the first target process of the trace output has that callback
		/// access switched off, then rebinds the current root.
		/// </summary>
		public void Load_UIUpdate(object sender, EventArgs e)
		{
			try
			{
				// Only the first target computer and its first process are looked at.
				velnotec.SpeedTrace.Migration.TraceOutputV1_1.ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParameters callbackAPIParameters = App.Ui.AppContext.TraceOutput.Project.TargetComputer[0].TargetProcess[0].CallbackAPI.CallbackAPIParameters;
				if (callbackAPIParameters != null)
				{
					// A missing AccessArguments block counts the same as a disabled one.
					if (callbackAPIParameters.AccessArguments != null && callbackAPIParameters.AccessArguments.Enabled)
					{
						argumentsColumn.Icon = null;
						argumentsColumn.ToolTip = "Function Arguments";
					}
					else
					{
						Stream argumentsIconStream = GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.NoFunctionArguments.ico");
						argumentsColumn.Icon = new Icon(argumentsIconStream);
						argumentsColumn.ToolTip = "Function Arguments (not configured)";
						argumentsColumn.HeaderStyle.ForeColor = Color.Gray;
					}
					if (callbackAPIParameters.AccessReturnValue != null && callbackAPIParameters.AccessReturnValue.Enabled)
					{
						returnValueColumn.Icon = null;
						returnValueColumn.ToolTip = "Function Return Value";
					}
					else
					{
						Stream returnValueIconStream = GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.NoFunctionArguments.ico");
						returnValueColumn.Icon = new Icon(returnValueIconStream);
						returnValueColumn.ToolTip = "Function Return Value (not configured)";
						returnValueColumn.HeaderStyle.ForeColor = Color.Gray;
					}
				}
				// TraceView_Load set the data source to null just before, so an already loaded
				// trace is bound again here; UpdateRows runs only once the tree has built its root
				// row.
				if (currentRoot != null)
				{
					traceTree.DataSource = currentRoot;
					if (traceTree.RootRow != null)
					{
						traceTree.UpdateRows();
					}
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Cuts a caption at its first "[" and trims trailing blanks, e.g. "Total Time [ms]"
		/// becomes "Total Time", so unit suffixes do not pile up. A "[" at the very start is kept
		/// because only an index above 0 cuts.
		/// </summary>
		private static string StripBracketSuffix(string text)
		{
			int index = text.IndexOf("[");
			if (index > 0)
			{
				text = text.Substring(0, index);
			}
			return text.TrimEnd();
		}

		/// <summary>
		/// Restores the search history written by SaveRecentSearchStrings; without the file the
		/// list starts empty.
		/// </summary>
		private void LoadRecentSearchStrings()
		{
			if (File.Exists(RecentSearchStringsFilename))
			{
				Stream stream = File.OpenRead(RecentSearchStringsFilename);
				IFormatter formatter = new SoapFormatter();
				// The stream holds one SOAP-serialized ArrayList.
				recentSearchStrings = (ArrayList)formatter.Deserialize(stream);
				stream.Close();
			}
			else
			{
				recentSearchStrings = new ArrayList();
			}
		}

		/// <summary>
		/// Called for every new search in RunSearch, so the history file always matches the list
		/// the find dialog last left.
		/// </summary>
		private void SaveRecentSearchStrings()
		{
			// at a first start the settings folder is made here, as MainForm makes it on closing
			Directory.CreateDirectory(MainForm.ConfigDir);
			// File.Create replaces any earlier file with the current list.
			Stream stream = File.Create(RecentSearchStringsFilename);
			if (stream != null)
			{
				IFormatter formatter = new SoapFormatter();
				formatter.Serialize(stream, recentSearchStrings);
				stream.Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the menus, the filter grid and the trace tree with its columns and four row
		/// bindings: bookmarked rows in blue on yellow, a grey one, one with grey time and module
		/// cells, and one with the function cell in green italics. Only the bookmarked binding is
		/// chosen in this code, by TraceTree_GetBinding.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TraceView));
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedBookmarkCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedIdCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedAbsoluteTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedAbsoluteEndTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedRelativeTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedRelativeEndTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedThreadCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedReturnValueCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedFunctionCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedArgumentsCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedCallsInBranchCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedTotalTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedOwnTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedBookmarksInBranchCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding bookmarkedModuleCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakBookmarkCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakIdCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakAbsoluteTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakAbsoluteEndTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakRelativeTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakRelativeEndTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakThreadCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakReturnValueCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakFunctionCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakArgumentsCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakCallsInBranchCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakTotalTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakOwnTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakBookmarksInBranchCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding weakModuleCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteBookmarkCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteIdCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteAbsoluteTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteAbsoluteEndTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteRelativeTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteRelativeEndTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteThreadCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteReturnValueCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteFunctionCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteArgumentsCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteCallsInBranchCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteTotalTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteOwnTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteBookmarksInBranchCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding incompleteModuleCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceBookmarkCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceIdCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceAbsoluteTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceAbsoluteEndTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceRelativeTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceRelativeEndTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceThreadCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceReturnValueCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceFunctionCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceArgumentsCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceCallsInBranchCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceTotalTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceOwnTimeCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding traceBookmarksInBranchCell = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			bookmarkColumn = new Infralution.Controls.VirtualTree.Column();
			idColumn = new Infralution.Controls.VirtualTree.Column();
			absoluteTimeColumn = new Infralution.Controls.VirtualTree.Column();
			absoluteEndTimeColumn = new Infralution.Controls.VirtualTree.Column();
			relativeTimeColumn = new Infralution.Controls.VirtualTree.Column();
			relativeEndTimeColumn = new Infralution.Controls.VirtualTree.Column();
			threadColumn = new Infralution.Controls.VirtualTree.Column();
			returnValueColumn = new Infralution.Controls.VirtualTree.Column();
			functionColumn = new Infralution.Controls.VirtualTree.Column();
			argumentsColumn = new Infralution.Controls.VirtualTree.Column();
			callsInBranchColumn = new Infralution.Controls.VirtualTree.Column();
			totalTimeColumn = new Infralution.Controls.VirtualTree.Column();
			ownTimeColumn = new Infralution.Controls.VirtualTree.Column();
			bookmarksInBranchColumn = new Infralution.Controls.VirtualTree.Column();
			moduleColumn = new Infralution.Controls.VirtualTree.Column();
			saveFilterButton = new Infralution.Controls.ThemedButton();
			loadFilterButton = new Infralution.Controls.ThemedButton();
			applyFilterButton = new Infralution.Controls.ThemedButton();
			filterDownButton = new Infralution.Controls.ThemedButton();
			filterUpButton = new Infralution.Controls.ThemedButton();
			removeFilterButton = new Infralution.Controls.ThemedButton();
			addFilterButton = new Infralution.Controls.ThemedButton();
			mainMenu = new MainMenu(components);
			editMenuItem = new MenuItem();
			findMenuItem = new MenuItem();
			findNextMenuItem = new MenuItem();
			findPreviousMenuItem = new MenuItem();
			viewMenuItem = new MenuItem();
			traceMenuItem = new MenuItem();
			toggleTimeMenuItem = new MenuItem();
			traceSeparatorMenuItem = new MenuItem();
			customizeFilterColumnsMenuItem = new MenuItem();
			customizeDataColumnsMenuItem = new MenuItem();
			resetLayoutMenuItem = new MenuItem();
			viewSeparatorMenuItem = new MenuItem();
			toolsMenuItem = new MenuItem();
			optionsMenuItem = new MenuItem();
			allowSortingMenuItem = new MenuItem();
			autoShiftMenuItem = new MenuItem();
			optionsSeparatorMenuItem = new MenuItem();
			autoIncreaseMenuItem = new MenuItem();
			traceContextMenu = new ContextMenu();
			copyMenuItem = new MenuItem();
			copyFunctionMenuItem = new MenuItem();
			copyCallStackMenuItem = new MenuItem();
			copyCallStackPatternMenuItem = new MenuItem();
			copySeparatorMenuItem = new MenuItem();
			copyCompleteMenuItem = new MenuItem();
			copyHighlightedMenuItem = new MenuItem();
			copyValueMenuItem = new MenuItem();
			copyArgumentsMenuItem = new MenuItem();
			copyReturnValueMenuItem = new MenuItem();
			copySectionSeparatorMenuItem = new MenuItem();
			bookmarksMenuItem = new MenuItem();
			addBookmarkMenuItem = new MenuItem();
			removeBookmarkMenuItem = new MenuItem();
			clearBookmarksMenuItem = new MenuItem();
			bookmarkSeparatorMenuItem = new MenuItem();
			nextBookmarkMenuItem = new MenuItem();
			previousBookmarkMenuItem = new MenuItem();
			bookmarkSectionSeparatorMenuItem = new MenuItem();
			setZeroPointMenuItem = new MenuItem();
			calculateTimeSpanMenuItem = new MenuItem();
			timeSectionSeparatorMenuItem = new MenuItem();
			focusOnBranchMenuItem = new MenuItem();
			leaveFocusMenuItem = new MenuItem();
			focusSectionSeparatorMenuItem = new MenuItem();
			expandAllMenuItem = new MenuItem();
			collapseAllMenuItem = new MenuItem();
			showLastCallMenuItem = new MenuItem();
			viewSectionSeparatorMenuItem = new MenuItem();
			showInCallStackViewMenuItem = new MenuItem();
			viewCallerCalleeMenuItem = new MenuItem();
			showInFunctionViewMenuItem = new MenuItem();
			historySectionSeparatorMenuItem = new MenuItem();
			viewCallHistoryMenuItem = new MenuItem();
			viewCallStackHistoryMenuItem = new MenuItem();
			viewSourceMenuItem = new MenuItem();
			emptyMenuItem = new MenuItem();
			filterContextMenu = new ContextMenu();
			clearAllFiltersMenuItem = new MenuItem();
			shiftLevelUpDown = new NumericUpDown();
			shiftLevelLabel = new Label();
			toolTip = new ToolTip(components);
			filterHelpButton = new Button();
			traceTree = new CallHistoryTree();
			bookmarkedRowBinding = new Infralution.Controls.VirtualTree.ObjectRowBinding();
			weakVisibleRowBinding = new Infralution.Controls.VirtualTree.ObjectRowBinding();
			incompleteCallsRowBinding = new Infralution.Controls.VirtualTree.ObjectRowBinding();
			dataTraceRowBinding = new Infralution.Controls.VirtualTree.ObjectRowBinding();
			filterGrid = new CallHistoryTree();
			priorityColumn = new Infralution.Controls.VirtualTree.Column();
			includedColumn = new Infralution.Controls.VirtualTree.Column();
			checkBoxEditor = new Infralution.Controls.VirtualTree.CellEditor();
			filterCheckBox = new CheckBox();
			excludedColumn = new Infralution.Controls.VirtualTree.Column();
			filterFunctionColumn = new Infralution.Controls.VirtualTree.Column();
			textEditor = new Infralution.Controls.VirtualTree.CellEditor();
			textEditBox = new Infralution.Controls.UniversalEditBox();
			filterArgumentsColumn = new Infralution.Controls.VirtualTree.Column();
			filterReturnValueColumn = new Infralution.Controls.VirtualTree.Column();
			filterCallNumberColumn = new Infralution.Controls.VirtualTree.Column();
			filterAbsoluteTimeColumn = new Infralution.Controls.VirtualTree.Column();
			filterThreadColumn = new Infralution.Controls.VirtualTree.Column();
			threadEditor = new Infralution.Controls.VirtualTree.CellEditor();
			threadEditBox = new Infralution.Controls.UniversalEditBox();
			filterTotalTimeColumn = new Infralution.Controls.VirtualTree.Column();
			filterModuleColumn = new Infralution.Controls.VirtualTree.Column();
			((ISupportInitialize)shiftLevelUpDown).BeginInit();
			((ISupportInitialize)traceTree).BeginInit();
			((ISupportInitialize)filterGrid).BeginInit();
			SuspendLayout();
			bookmarkColumn.Caption = "";
			bookmarkColumn.CellStyle.AlphaBlend = byte.MaxValue;
			bookmarkColumn.CellStyle.BackColor = Color.LightGray;
			bookmarkColumn.CellStyle.BorderColor = Color.LightGray;
			bookmarkColumn.CellStyle.ForeColor = Color.LightGray;
			bookmarkColumn.MinWidth = 18;
			bookmarkColumn.Movable = false;
			bookmarkColumn.Name = "Bookmark";
			bookmarkColumn.Pinned = true;
			bookmarkColumn.Sortable = false;
			bookmarkColumn.Width = 18;
			idColumn.Active = false;
			idColumn.Caption = "Call-No.";
			idColumn.CellStyle.BorderWidth = 0;
			idColumn.CellStyle.HorzAlignment = StringAlignment.Far;
			idColumn.Name = "ID";
			idColumn.Width = 70;
			absoluteTimeColumn.Caption = "Start-Time";
			absoluteTimeColumn.CellStyle.HorzAlignment = StringAlignment.Center;
			absoluteTimeColumn.HeaderStyle.HorzAlignment = StringAlignment.Center;
			absoluteTimeColumn.Name = "AbsoluteTime";
			absoluteTimeColumn.Width = 187;
			absoluteEndTimeColumn.Active = false;
			absoluteEndTimeColumn.Caption = "End-Time";
			absoluteEndTimeColumn.CellStyle.HorzAlignment = StringAlignment.Center;
			absoluteEndTimeColumn.Name = "AbsoluteEndTime";
			absoluteEndTimeColumn.Width = 120;
			relativeTimeColumn.Active = false;
			relativeTimeColumn.Caption = "Relative Starttime";
			relativeTimeColumn.CellStyle.HorzAlignment = StringAlignment.Center;
			relativeTimeColumn.Name = "RelativeTime";
			relativeTimeColumn.Width = 140;
			relativeEndTimeColumn.Active = false;
			relativeEndTimeColumn.Caption = "Relative Endtime";
			relativeEndTimeColumn.CellStyle.HorzAlignment = StringAlignment.Center;
			relativeEndTimeColumn.Name = "RelativeEndTime";
			relativeEndTimeColumn.Width = 140;
			threadColumn.Caption = "Thread";
			threadColumn.CellStyle.HorzAlignment = StringAlignment.Center;
			threadColumn.Name = "Thread";
			threadColumn.Width = 187;
			returnValueColumn.Active = false;
			returnValueColumn.Caption = "Function Return Value";
			returnValueColumn.CellStyle.HorzAlignment = StringAlignment.Center;
			returnValueColumn.Name = "FunctionReturnValue";
			functionColumn.Caption = "Function";
			functionColumn.HeaderStyle.HorzAlignment = StringAlignment.Center;
			functionColumn.Name = "Function";
			functionColumn.Width = 187;
			argumentsColumn.Caption = "Function Arguments";
			argumentsColumn.CellStyle.HorzAlignment = StringAlignment.Near;
			argumentsColumn.Name = "FunctionArguments";
			argumentsColumn.Width = 187;
			callsInBranchColumn.Active = false;
			callsInBranchColumn.Caption = "Calls in Branch";
			callsInBranchColumn.CellStyle.HorzAlignment = StringAlignment.Far;
			callsInBranchColumn.Name = "CallsInBranch";
			callsInBranchColumn.SortDirection = ListSortDirection.Descending;
			callsInBranchColumn.Width = 70;
			totalTimeColumn.Caption = "Total Time";
			totalTimeColumn.CellStyle.HorzAlignment = StringAlignment.Far;
			totalTimeColumn.Name = "Total";
			totalTimeColumn.SortDirection = ListSortDirection.Descending;
			totalTimeColumn.Width = 187;
			ownTimeColumn.Active = false;
			ownTimeColumn.Caption = "Own Time";
			ownTimeColumn.CellStyle.HorzAlignment = StringAlignment.Far;
			ownTimeColumn.Name = "Own";
			ownTimeColumn.SortDirection = ListSortDirection.Descending;
			ownTimeColumn.Width = 140;
			bookmarksInBranchColumn.Active = false;
			bookmarksInBranchColumn.Caption = "Bookmarks in Branch";
			bookmarksInBranchColumn.CellStyle.HorzAlignment = StringAlignment.Far;
			bookmarksInBranchColumn.Name = "BookMarksInBranch";
			bookmarksInBranchColumn.SortDirection = ListSortDirection.Descending;
			moduleColumn.Active = false;
			moduleColumn.Caption = "Module";
			moduleColumn.Name = "ModulePath";
			moduleColumn.Width = 200;
			saveFilterButton.Location = new Point(884, 129);
			saveFilterButton.Name = "SaveFilter";
			saveFilterButton.Size = new Size(48, 18);
			saveFilterButton.TabIndex = 12;
			saveFilterButton.Text = "Save";
			saveFilterButton.Click += SaveFilter_Click;
			loadFilterButton.Location = new Point(830, 129);
			loadFilterButton.Name = "LoadFilter";
			loadFilterButton.Size = new Size(48, 18);
			loadFilterButton.TabIndex = 11;
			loadFilterButton.Text = "Load";
			loadFilterButton.Click += LoadFilter_Click;
			applyFilterButton.Location = new Point(501, 154);
			applyFilterButton.Name = "FilterApply";
			applyFilterButton.Size = new Size(80, 23);
			applyFilterButton.TabIndex = 9;
			applyFilterButton.Text = "Apply Filter";
			applyFilterButton.Click += ApplyFilter_Click;
			filterDownButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			filterDownButton.Image = (Image)resources.GetObject("FilterEntryD.Image");
			filterDownButton.Location = new Point(933, 74);
			filterDownButton.Name = "FilterEntryD";
			filterDownButton.Size = new Size(31, 16);
			filterDownButton.TabIndex = 10;
			filterDownButton.Click += FilterEntryDown_Click;
			filterUpButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			filterUpButton.Image = (Image)resources.GetObject("FilterEntryUp.Image");
			filterUpButton.Location = new Point(933, 48);
			filterUpButton.Name = "FilterEntryUp";
			filterUpButton.Size = new Size(31, 16);
			filterUpButton.TabIndex = 7;
			filterUpButton.Click += FilterEntryUp_Click;
			removeFilterButton.Enabled = false;
			removeFilterButton.Location = new Point(72, 129);
			removeFilterButton.Name = "RemoveFilter";
			removeFilterButton.Size = new Size(60, 18);
			removeFilterButton.TabIndex = 6;
			removeFilterButton.Text = "Remove";
			removeFilterButton.Click += RemoveFilter_Click;
			addFilterButton.Location = new Point(8, 129);
			addFilterButton.Name = "AddFilter";
			addFilterButton.Size = new Size(60, 18);
			addFilterButton.TabIndex = 5;
			addFilterButton.Text = "Add";
			addFilterButton.Click += AddFilter_Click;
			Menu.MenuItemCollection mainMenuItems = mainMenu.MenuItems;
			MenuItem[] items = new MenuItem[3] { editMenuItem, viewMenuItem, toolsMenuItem };
			mainMenuItems.AddRange(items);
			editMenuItem.Index = 0;
			Menu.MenuItemCollection editMenuItems = editMenuItem.MenuItems;
			items = new MenuItem[3] { findMenuItem, findNextMenuItem, findPreviousMenuItem };
			editMenuItems.AddRange(items);
			editMenuItem.MergeOrder = 1;
			editMenuItem.MergeType = MenuMerge.MergeItems;
			editMenuItem.Text = "&Edit";
			findMenuItem.Index = 0;
			findMenuItem.Shortcut = Shortcut.CtrlF;
			findMenuItem.Text = "&Find Function/Call-Stack ...";
			findMenuItem.Click += Find_Click;
			findNextMenuItem.Index = 1;
			findNextMenuItem.Shortcut = Shortcut.F3;
			findNextMenuItem.Text = "Find &Next";
			findNextMenuItem.Click += FindNext_Click;
			findPreviousMenuItem.Index = 2;
			findPreviousMenuItem.Shortcut = Shortcut.ShiftF3;
			findPreviousMenuItem.Text = "Find &Previous";
			findPreviousMenuItem.Click += FindPrevious_Click;
			viewMenuItem.Index = 1;
			Menu.MenuItemCollection viewMenuItems = viewMenuItem.MenuItems;
			items = new MenuItem[2] { traceMenuItem, viewSeparatorMenuItem };
			viewMenuItems.AddRange(items);
			viewMenuItem.MergeOrder = 2;
			viewMenuItem.MergeType = MenuMerge.MergeItems;
			viewMenuItem.Text = "&View";
			viewMenuItem.Popup += ViewMenu_Popup;
			traceMenuItem.Index = 0;
			Menu.MenuItemCollection traceMenuItems = traceMenuItem.MenuItems;
			items = new MenuItem[5] { toggleTimeMenuItem, traceSeparatorMenuItem, customizeFilterColumnsMenuItem, customizeDataColumnsMenuItem, resetLayoutMenuItem };
			traceMenuItems.AddRange(items);
			traceMenuItem.MergeType = MenuMerge.MergeItems;
			traceMenuItem.Text = "&Trace";
			toggleTimeMenuItem.Index = 0;
			toggleTimeMenuItem.Shortcut = Shortcut.CtrlShiftT;
			toggleTimeMenuItem.Text = "&Toggle Absolute/Relative Time";
			toggleTimeMenuItem.Click += ToggleTime_Click;
			traceSeparatorMenuItem.Index = 1;
			traceSeparatorMenuItem.Text = "-";
			customizeFilterColumnsMenuItem.Index = 2;
			customizeFilterColumnsMenuItem.Text = "C&ustomize Filter Columns";
			customizeFilterColumnsMenuItem.Click += CustomizeFilterColumns_Click;
			customizeDataColumnsMenuItem.Index = 3;
			customizeDataColumnsMenuItem.Text = "C&ustomize Data Columns";
			customizeDataColumnsMenuItem.Click += CustomizeDataColumns_Click;
			resetLayoutMenuItem.Index = 4;
			resetLayoutMenuItem.Text = "&Reset to Default Layout";
			resetLayoutMenuItem.Click += ResetLayout_Click;
			viewSeparatorMenuItem.Index = 1;
			viewSeparatorMenuItem.MergeOrder = 1;
			viewSeparatorMenuItem.MergeType = MenuMerge.MergeItems;
			viewSeparatorMenuItem.Text = "-";
			toolsMenuItem.Index = 2;
			Menu.MenuItemCollection toolsMenuItems = toolsMenuItem.MenuItems;
			items = new MenuItem[1] { optionsMenuItem };
			toolsMenuItems.AddRange(items);
			toolsMenuItem.MergeOrder = 4;
			toolsMenuItem.MergeType = MenuMerge.MergeItems;
			toolsMenuItem.Text = "&Tools";
			optionsMenuItem.Index = 0;
			Menu.MenuItemCollection optionsMenuItems = optionsMenuItem.MenuItems;
			items = new MenuItem[4] { allowSortingMenuItem, autoShiftMenuItem, optionsSeparatorMenuItem, autoIncreaseMenuItem };
			optionsMenuItems.AddRange(items);
			optionsMenuItem.Text = "&Options";
			allowSortingMenuItem.Index = 0;
			allowSortingMenuItem.Text = "Allow Data &Sorting";
			allowSortingMenuItem.Click += AllowSorting_Click;
			autoShiftMenuItem.Index = 1;
			autoShiftMenuItem.Text = "Allow &Auto FSL-Shift";
			autoShiftMenuItem.Click += AutoShift_Click;
			optionsSeparatorMenuItem.Index = 2;
			optionsSeparatorMenuItem.Text = "-";
			autoIncreaseMenuItem.Index = 3;
			autoIncreaseMenuItem.Text = "&Function Column Auto Increase";
			autoIncreaseMenuItem.Click += AutoIncrease_Click;
			Menu.MenuItemCollection contextMenuItems = traceContextMenu.MenuItems;
			items = new MenuItem[21]
			{
				copyMenuItem, copySectionSeparatorMenuItem, bookmarksMenuItem, bookmarkSectionSeparatorMenuItem, setZeroPointMenuItem, calculateTimeSpanMenuItem, timeSectionSeparatorMenuItem, focusOnBranchMenuItem, leaveFocusMenuItem, focusSectionSeparatorMenuItem,
				expandAllMenuItem, collapseAllMenuItem, showLastCallMenuItem, viewSectionSeparatorMenuItem, showInCallStackViewMenuItem, viewCallerCalleeMenuItem, showInFunctionViewMenuItem, historySectionSeparatorMenuItem, viewCallHistoryMenuItem, viewCallStackHistoryMenuItem,
				viewSourceMenuItem
			};
			contextMenuItems.AddRange(items);
			traceContextMenu.Popup += TraceContextMenu_Popup;
			copyMenuItem.Index = 0;
			Menu.MenuItemCollection copyMenuItems = copyMenuItem.MenuItems;
			items = new MenuItem[9] { copyFunctionMenuItem, copyCallStackMenuItem, copyCallStackPatternMenuItem, copySeparatorMenuItem, copyCompleteMenuItem, copyHighlightedMenuItem, copyValueMenuItem, copyArgumentsMenuItem, copyReturnValueMenuItem };
			copyMenuItems.AddRange(items);
			copyMenuItem.Text = "Copy";
			copyFunctionMenuItem.Index = 0;
			copyFunctionMenuItem.Text = "Copy &Function";
			copyFunctionMenuItem.Click += CopyFunction_Click;
			copyCallStackMenuItem.Index = 1;
			copyCallStackMenuItem.Text = "Copy Call &Stack";
			copyCallStackMenuItem.Click += CopyCallStack_Click;
			copyCallStackPatternMenuItem.Index = 2;
			copyCallStackPatternMenuItem.Text = "Copy Call Stack &Pattern";
			copyCallStackPatternMenuItem.Click += CopyCallStackPattern_Click;
			copySeparatorMenuItem.Index = 3;
			copySeparatorMenuItem.Text = "-";
			copyCompleteMenuItem.Index = 4;
			copyCompleteMenuItem.Shortcut = Shortcut.CtrlC;
			copyCompleteMenuItem.Text = "&Copy Complete Information";
			copyCompleteMenuItem.Click += CopyComplete_Click;
			copyHighlightedMenuItem.Index = 5;
			copyHighlightedMenuItem.Text = "&Copy Highlighted Text";
			copyHighlightedMenuItem.Click += CopyHighlighted_Click;
			copyValueMenuItem.Index = 6;
			copyValueMenuItem.Text = "&Copy Value";
			copyValueMenuItem.Click += CopyValue_Click;
			copyArgumentsMenuItem.Index = 7;
			copyArgumentsMenuItem.Shortcut = Shortcut.CtrlShiftA;
			copyArgumentsMenuItem.Text = "Copy &Argument Information";
			copyArgumentsMenuItem.Visible = false;
			copyArgumentsMenuItem.Click += CopyArguments_Click;
			copyReturnValueMenuItem.Index = 8;
			copyReturnValueMenuItem.Shortcut = Shortcut.CtrlShiftR;
			copyReturnValueMenuItem.Text = "Copy &Return Value Information";
			copyReturnValueMenuItem.Visible = false;
			copyReturnValueMenuItem.Click += CopyReturnValue_Click;
			copySectionSeparatorMenuItem.Index = 1;
			copySectionSeparatorMenuItem.Text = "-";
			bookmarksMenuItem.Index = 2;
			Menu.MenuItemCollection bookmarkMenuItems = bookmarksMenuItem.MenuItems;
			items = new MenuItem[6] { addBookmarkMenuItem, removeBookmarkMenuItem, clearBookmarksMenuItem, bookmarkSeparatorMenuItem, nextBookmarkMenuItem, previousBookmarkMenuItem };
			bookmarkMenuItems.AddRange(items);
			bookmarksMenuItem.Text = "&Bookmarks";
			addBookmarkMenuItem.Index = 0;
			addBookmarkMenuItem.Text = "Add &Bookmark";
			addBookmarkMenuItem.Click += AddBookmark_Click;
			removeBookmarkMenuItem.Index = 1;
			removeBookmarkMenuItem.Text = "&Remove Bookmark";
			removeBookmarkMenuItem.Click += RemoveBookmark_Click;
			clearBookmarksMenuItem.Index = 2;
			clearBookmarksMenuItem.Text = "Clear &All Bookmarks";
			clearBookmarksMenuItem.Click += ClearBookmarks_Click;
			bookmarkSeparatorMenuItem.Index = 3;
			bookmarkSeparatorMenuItem.Text = "-";
			nextBookmarkMenuItem.Index = 4;
			nextBookmarkMenuItem.Shortcut = Shortcut.F4;
			nextBookmarkMenuItem.Text = "&Next Bookmark";
			nextBookmarkMenuItem.Click += NextBookmark_Click;
			previousBookmarkMenuItem.Index = 5;
			previousBookmarkMenuItem.Shortcut = Shortcut.ShiftF4;
			previousBookmarkMenuItem.Text = "&Previous Bookmark";
			previousBookmarkMenuItem.Click += PreviousBookmark_Click;
			bookmarkSectionSeparatorMenuItem.Index = 3;
			bookmarkSectionSeparatorMenuItem.Text = "-";
			setZeroPointMenuItem.Index = 4;
			setZeroPointMenuItem.Text = "Set &Zero Point On Time Scale";
			setZeroPointMenuItem.Click += SetZeroPoint_Click;
			calculateTimeSpanMenuItem.Index = 5;
			calculateTimeSpanMenuItem.Text = "&Calculate Time Span";
			calculateTimeSpanMenuItem.Click += CalculateTimeSpan_Click;
			timeSectionSeparatorMenuItem.Index = 6;
			timeSectionSeparatorMenuItem.Text = "-";
			focusOnBranchMenuItem.Index = 7;
			focusOnBranchMenuItem.Text = "&Focus On Branch";
			focusOnBranchMenuItem.Click += FocusOnBranch_Click;
			leaveFocusMenuItem.Index = 8;
			leaveFocusMenuItem.Text = "&Leave Focus";
			leaveFocusMenuItem.Click += LeaveFocus_Click;
			focusSectionSeparatorMenuItem.Index = 9;
			focusSectionSeparatorMenuItem.Text = "-";
			expandAllMenuItem.Index = 10;
			expandAllMenuItem.Text = "E&xpand All Children";
			expandAllMenuItem.Click += ExpandAll_Click;
			collapseAllMenuItem.Index = 11;
			collapseAllMenuItem.Text = "Colla&pse All Children";
			collapseAllMenuItem.Click += CollapseAll_Click;
			showLastCallMenuItem.Index = 12;
			showLastCallMenuItem.Text = "Show &Last Call Of Branch";
			showLastCallMenuItem.Click += ShowLastCall_Click;
			viewSectionSeparatorMenuItem.Index = 13;
			viewSectionSeparatorMenuItem.Text = "-";
			showInCallStackViewMenuItem.Index = 14;
			showInCallStackViewMenuItem.Text = "&Show in Call Stack-View";
			showInCallStackViewMenuItem.Click += ShowInCallStackView_Click;
			viewCallerCalleeMenuItem.Index = 15;
			viewCallerCalleeMenuItem.Text = "View &Caller/Callee";
			viewCallerCalleeMenuItem.Click += ViewCallerCallee_Click;
			showInFunctionViewMenuItem.Index = 16;
			showInFunctionViewMenuItem.Text = "&Show in Function-View";
			showInFunctionViewMenuItem.Click += ShowInFunctionView_Click;
			historySectionSeparatorMenuItem.Index = 17;
			historySectionSeparatorMenuItem.Text = "-";
			viewCallHistoryMenuItem.Index = 18;
			viewCallHistoryMenuItem.Text = "View Call &History";
			viewCallHistoryMenuItem.Click += ViewCallHistory_Click;
			viewCallStackHistoryMenuItem.Index = 19;
			viewCallStackHistoryMenuItem.Text = "View Call &Stack History";
			viewCallStackHistoryMenuItem.Click += ViewCallStackHistory_Click;
			viewSourceMenuItem.Index = 20;
			viewSourceMenuItem.Text = "&View Source";
			viewSourceMenuItem.Click += ViewSource_Click;
			emptyMenuItem.Index = -1;
			emptyMenuItem.Text = "";
			Menu.MenuItemCollection filterMenuItems = filterContextMenu.MenuItems;
			items = new MenuItem[1] { clearAllFiltersMenuItem };
			filterMenuItems.AddRange(items);
			clearAllFiltersMenuItem.Index = 0;
			clearAllFiltersMenuItem.Text = "Clear All";
			clearAllFiltersMenuItem.Click += ClearAllFilters_Click;
			shiftLevelUpDown.Location = new Point(43, 169);
			NumericUpDown numericUpDown = shiftLevelUpDown;
			int[] bits = new int[4] { 1000000, 0, 0, 0 };
			numericUpDown.Maximum = new decimal(bits);
			shiftLevelUpDown.Name = "numericUpDownMainColumnIndentLevel";
			shiftLevelUpDown.Size = new Size(59, 20);
			shiftLevelUpDown.TabIndex = 13;
			toolTip.SetToolTip(shiftLevelUpDown, "The FSL value indicates how much the\r\nfunction column is shifted to the right. \r\nThe higher the value the more parent\r\nnodes get offscreen. ");
			shiftLevelUpDown.ValueChanged += ShiftLevel_ValueChanged;
			shiftLevelLabel.AutoSize = true;
			shiftLevelLabel.Location = new Point(12, 171);
			shiftLevelLabel.Name = "label1";
			shiftLevelLabel.Size = new Size(29, 13);
			shiftLevelLabel.TabIndex = 14;
			shiftLevelLabel.Text = "FSL:";
			shiftLevelLabel.TextAlign = ContentAlignment.MiddleLeft;
			toolTip.SetToolTip(shiftLevelLabel, "The FSL value indicates how much the\r\nfunction column is shifted to the right. \r\nThe higher the value the more parent\r\nnodes get offscreen. ");
			toolTip.ToolTipTitle = "Function Shift Level";
			filterHelpButton.Location = new Point(136, 129);
			filterHelpButton.Name = "filterHelp";
			filterHelpButton.Size = new Size(27, 18);
			filterHelpButton.TabIndex = 15;
			filterHelpButton.Text = "?";
			filterHelpButton.UseVisualStyleBackColor = true;
			filterHelpButton.Click += FilterHelp_Click;
			traceTree.AllowAutoScrollMainColumn = false;
			traceTree.AllowDrop = true;
			traceTree.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			traceTree.BackgroundImage = (Image)resources.GetObject("myTraceTree.BackgroundImage");
			traceTree.ColumnCustomizeFormTitle = "";
			traceTree.Columns.Add(bookmarkColumn);
			traceTree.Columns.Add(idColumn);
			traceTree.Columns.Add(absoluteTimeColumn);
			traceTree.Columns.Add(absoluteEndTimeColumn);
			traceTree.Columns.Add(relativeTimeColumn);
			traceTree.Columns.Add(relativeEndTimeColumn);
			traceTree.Columns.Add(threadColumn);
			traceTree.Columns.Add(returnValueColumn);
			traceTree.Columns.Add(functionColumn);
			traceTree.Columns.Add(argumentsColumn);
			traceTree.Columns.Add(callsInBranchColumn);
			traceTree.Columns.Add(totalTimeColumn);
			traceTree.Columns.Add(ownTimeColumn);
			traceTree.Columns.Add(bookmarksInBranchColumn);
			traceTree.Columns.Add(moduleColumn);
			traceTree.Location = new Point(8, 195);
			traceTree.MainColumn = functionColumn;
			traceTree.MainColumnScrollOffsetX = 0;
			traceTree.MinLevel = 0;
			traceTree.Name = "myTraceTree";
			traceTree.RowBindings.Add(bookmarkedRowBinding);
			traceTree.RowBindings.Add(weakVisibleRowBinding);
			traceTree.RowBindings.Add(incompleteCallsRowBinding);
			traceTree.RowBindings.Add(dataTraceRowBinding);
			traceTree.RowSelectedUnfocusedStyle.BackColor = Color.DimGray;
			traceTree.RowSelectedUnfocusedStyle.ForeColor = SystemColors.ControlLightLight;
			traceTree.RowStyle.AlphaBlend = byte.MaxValue;
			traceTree.SelectionMode = Infralution.Controls.VirtualTree.SelectionMode.MultiSelection;
			traceTree.ShowRootRow = false;
			traceTree.Size = new Size(956, 289);
			traceTree.TabIndex = 0;
			filterGrid.AllowAutoScrollMainColumn = false;
			filterGrid.AllowDrop = true;
			filterGrid.ColumnCustomizeFormTitle = "";
			filterGrid.Columns.Add(priorityColumn);
			filterGrid.Columns.Add(includedColumn);
			filterGrid.Columns.Add(excludedColumn);
			filterGrid.Columns.Add(filterFunctionColumn);
			filterGrid.Columns.Add(filterArgumentsColumn);
			filterGrid.Columns.Add(filterReturnValueColumn);
			filterGrid.Columns.Add(filterCallNumberColumn);
			filterGrid.Columns.Add(filterAbsoluteTimeColumn);
			filterGrid.Columns.Add(filterThreadColumn);
			filterGrid.Columns.Add(filterTotalTimeColumn);
			filterGrid.Columns.Add(filterModuleColumn);
			filterGrid.Editors.Add(checkBoxEditor);
			filterGrid.Editors.Add(textEditor);
			filterGrid.Editors.Add(threadEditor);
			filterGrid.Location = new Point(8, 16);
			filterGrid.MainColumnScrollOffsetX = 0;
			filterGrid.MinLevel = 0;
			filterGrid.Name = "myFilterGrid";
			filterGrid.RowSelectedUnfocusedStyle.BackColor = Color.DimGray;
			filterGrid.RowSelectedUnfocusedStyle.ForeColor = SystemColors.ControlLightLight;
			filterGrid.ShowRootRow = false;
			filterGrid.ShowRowHeaders = true;
			filterGrid.Size = new Size(924, 112);
			filterGrid.TabIndex = 4;
			priorityColumn.Caption = "Priority";
			priorityColumn.Name = "Priority";
			priorityColumn.Sortable = false;
			priorityColumn.Width = 60;
			includedColumn.Caption = "Included";
			includedColumn.CellEditor = checkBoxEditor;
			includedColumn.Name = "Included";
			includedColumn.Sortable = false;
			includedColumn.Width = 60;
			checkBoxEditor.Control = filterCheckBox;
			checkBoxEditor.DisplayMode = Infralution.Controls.VirtualTree.CellEditorDisplayMode.ReplaceContents;
			checkBoxEditor.UseCellHeight = false;
			checkBoxEditor.UseCellWidth = false;
			filterCheckBox.FlatStyle = FlatStyle.System;
			filterCheckBox.Location = new Point(0, 0);
			filterCheckBox.Name = "checkBox1";
			filterCheckBox.Size = new Size(13, 13);
			filterCheckBox.TabIndex = 0;
			excludedColumn.Caption = "Excluded";
			excludedColumn.CellEditor = checkBoxEditor;
			excludedColumn.CellStyle.HorzAlignment = StringAlignment.Center;
			excludedColumn.Name = "Excluded";
			excludedColumn.Sortable = false;
			excludedColumn.Width = 60;
			filterFunctionColumn.Caption = "Functions";
			filterFunctionColumn.CellEditor = textEditor;
			filterFunctionColumn.Movable = false;
			filterFunctionColumn.Name = "filterFunctionPattern";
			filterFunctionColumn.Sortable = false;
			filterFunctionColumn.Width = 400;
			textEditor.Control = textEditBox;
			textEditor.DisplayMode = Infralution.Controls.VirtualTree.CellEditorDisplayMode.ReplaceContents;
			textEditBox.BorderStyle = BorderStyle.None;
			textEditBox.Location = new Point(0, 0);
			textEditBox.Name = "universalEditBox1";
			textEditBox.ShowPreview = false;
			textEditBox.Size = new Size(195, 13);
			textEditBox.TabIndex = 0;
			filterArgumentsColumn.Caption = "Function Arguments";
			filterArgumentsColumn.CellEditor = textEditor;
			filterArgumentsColumn.Name = "filterFunctionArguments";
			filterArgumentsColumn.Sortable = false;
			filterArgumentsColumn.Width = 200;
			filterReturnValueColumn.Caption = "Function Return Value";
			filterReturnValueColumn.CellEditor = textEditor;
			filterReturnValueColumn.Name = "filterFunctionReturnValue";
			filterReturnValueColumn.Sortable = false;
			filterCallNumberColumn.Caption = "Call-No.";
			filterCallNumberColumn.CellEditor = textEditor;
			filterCallNumberColumn.Name = "filterCallNumber";
			filterCallNumberColumn.Sortable = false;
			filterAbsoluteTimeColumn.Caption = "Start-Time";
			filterAbsoluteTimeColumn.CellEditor = textEditor;
			filterAbsoluteTimeColumn.Name = "filterAbsoluteTime";
			filterAbsoluteTimeColumn.Sortable = false;
			filterAbsoluteTimeColumn.Width = 150;
			filterThreadColumn.Caption = "Thread";
			filterThreadColumn.CellEditor = threadEditor;
			filterThreadColumn.Name = "filterThread";
			filterThreadColumn.Sortable = false;
			filterThreadColumn.Width = 90;
			threadEditor.Control = threadEditBox;
			threadEditBox.BorderStyle = BorderStyle.None;
			threadEditBox.Location = new Point(0, 0);
			threadEditBox.Name = "universalEditBox2";
			threadEditBox.ShowPreview = false;
			threadEditBox.Size = new Size(195, 13);
			threadEditBox.TabIndex = 0;
			filterTotalTimeColumn.Caption = "Total Time";
			filterTotalTimeColumn.CellEditor = textEditor;
			filterTotalTimeColumn.Name = "filterTotalTime";
			filterTotalTimeColumn.Sortable = false;
			filterTotalTimeColumn.Width = 150;
			filterModuleColumn.Caption = "Module";
			filterModuleColumn.CellEditor = threadEditor;
			filterModuleColumn.Name = "filterModulePath";
			filterModuleColumn.Width = 200;
			bookmarkedBookmarkCell.Column = bookmarkColumn;
			bookmarkedBookmarkCell.Field = null;
			bookmarkedIdCell.Column = idColumn;
			bookmarkedIdCell.Field = null;
			bookmarkedIdCell.Style.BackColor = Color.Yellow;
			bookmarkedIdCell.Style.ForeColor = Color.Blue;
			bookmarkedAbsoluteTimeCell.Column = absoluteTimeColumn;
			bookmarkedAbsoluteTimeCell.Field = null;
			bookmarkedAbsoluteTimeCell.Style.BackColor = Color.Yellow;
			bookmarkedAbsoluteTimeCell.Style.ForeColor = Color.Blue;
			bookmarkedAbsoluteEndTimeCell.Column = absoluteEndTimeColumn;
			bookmarkedAbsoluteEndTimeCell.Field = null;
			bookmarkedAbsoluteEndTimeCell.Style.BackColor = Color.Yellow;
			bookmarkedAbsoluteEndTimeCell.Style.ForeColor = Color.Blue;
			bookmarkedRelativeTimeCell.Column = relativeTimeColumn;
			bookmarkedRelativeTimeCell.Field = null;
			bookmarkedRelativeTimeCell.Style.BackColor = Color.Yellow;
			bookmarkedRelativeTimeCell.Style.ForeColor = Color.Blue;
			bookmarkedRelativeEndTimeCell.Column = relativeEndTimeColumn;
			bookmarkedRelativeEndTimeCell.Field = null;
			bookmarkedRelativeEndTimeCell.Style.BackColor = Color.Yellow;
			bookmarkedRelativeEndTimeCell.Style.ForeColor = Color.Blue;
			bookmarkedThreadCell.Column = threadColumn;
			bookmarkedThreadCell.Field = null;
			bookmarkedThreadCell.Style.BackColor = Color.Yellow;
			bookmarkedThreadCell.Style.ForeColor = Color.Blue;
			bookmarkedReturnValueCell.Column = returnValueColumn;
			bookmarkedReturnValueCell.Field = null;
			bookmarkedReturnValueCell.Style.BackColor = Color.Yellow;
			bookmarkedReturnValueCell.Style.ForeColor = Color.Blue;
			bookmarkedFunctionCell.Column = functionColumn;
			bookmarkedFunctionCell.Field = null;
			bookmarkedFunctionCell.Style.BackColor = Color.Yellow;
			bookmarkedFunctionCell.Style.ForeColor = Color.Blue;
			bookmarkedArgumentsCell.Column = argumentsColumn;
			bookmarkedArgumentsCell.Field = null;
			bookmarkedArgumentsCell.Style.BackColor = Color.Yellow;
			bookmarkedArgumentsCell.Style.ForeColor = Color.Blue;
			bookmarkedCallsInBranchCell.Column = callsInBranchColumn;
			bookmarkedCallsInBranchCell.Field = null;
			bookmarkedCallsInBranchCell.Style.BackColor = Color.Yellow;
			bookmarkedCallsInBranchCell.Style.ForeColor = Color.Blue;
			bookmarkedTotalTimeCell.Column = totalTimeColumn;
			bookmarkedTotalTimeCell.Field = null;
			bookmarkedTotalTimeCell.Style.BackColor = Color.Yellow;
			bookmarkedTotalTimeCell.Style.ForeColor = Color.Blue;
			bookmarkedOwnTimeCell.Column = ownTimeColumn;
			bookmarkedOwnTimeCell.Field = null;
			bookmarkedOwnTimeCell.Style.BackColor = Color.Yellow;
			bookmarkedOwnTimeCell.Style.ForeColor = Color.Blue;
			bookmarkedBookmarksInBranchCell.Column = bookmarksInBranchColumn;
			bookmarkedBookmarksInBranchCell.Field = null;
			bookmarkedBookmarksInBranchCell.Style.BackColor = Color.Yellow;
			bookmarkedBookmarksInBranchCell.Style.ForeColor = Color.Blue;
			bookmarkedModuleCell.Column = moduleColumn;
			bookmarkedModuleCell.Field = null;
			bookmarkedModuleCell.Style.BackColor = Color.Yellow;
			bookmarkedModuleCell.Style.ForeColor = Color.Blue;
			bookmarkedRowBinding.CellBindings.Add(bookmarkedBookmarkCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedIdCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedAbsoluteTimeCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedAbsoluteEndTimeCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedRelativeTimeCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedRelativeEndTimeCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedThreadCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedReturnValueCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedFunctionCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedArgumentsCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedCallsInBranchCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedTotalTimeCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedOwnTimeCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedBookmarksInBranchCell);
			bookmarkedRowBinding.CellBindings.Add(bookmarkedModuleCell);
			bookmarkedRowBinding.Name = "objectRowBindingBookmarked";
			bookmarkedRowBinding.Style.BackColor = Color.Yellow;
			bookmarkedRowBinding.Style.ForeColor = Color.Blue;
			weakBookmarkCell.Column = bookmarkColumn;
			weakBookmarkCell.Field = null;
			weakIdCell.Column = idColumn;
			weakIdCell.Field = null;
			weakIdCell.Style.ForeColor = Color.Gray;
			weakAbsoluteTimeCell.Column = absoluteTimeColumn;
			weakAbsoluteTimeCell.Field = null;
			weakAbsoluteTimeCell.Style.ForeColor = Color.Gray;
			weakAbsoluteEndTimeCell.Column = absoluteEndTimeColumn;
			weakAbsoluteEndTimeCell.Field = null;
			weakAbsoluteEndTimeCell.Style.ForeColor = Color.Gray;
			weakRelativeTimeCell.Column = relativeTimeColumn;
			weakRelativeTimeCell.Field = null;
			weakRelativeTimeCell.Style.ForeColor = Color.Gray;
			weakRelativeEndTimeCell.Column = relativeEndTimeColumn;
			weakRelativeEndTimeCell.Field = null;
			weakRelativeEndTimeCell.Style.ForeColor = Color.Gray;
			weakThreadCell.Column = threadColumn;
			weakThreadCell.Field = null;
			weakThreadCell.Style.ForeColor = Color.Gray;
			weakReturnValueCell.Column = returnValueColumn;
			weakReturnValueCell.Field = null;
			weakReturnValueCell.Style.ForeColor = Color.Gray;
			weakFunctionCell.Column = functionColumn;
			weakFunctionCell.Field = null;
			weakFunctionCell.Style.ForeColor = Color.Gray;
			weakArgumentsCell.Column = argumentsColumn;
			weakArgumentsCell.Field = null;
			weakArgumentsCell.Style.ForeColor = Color.Gray;
			weakCallsInBranchCell.Column = callsInBranchColumn;
			weakCallsInBranchCell.Field = null;
			weakCallsInBranchCell.Style.ForeColor = Color.Gray;
			weakTotalTimeCell.Column = totalTimeColumn;
			weakTotalTimeCell.Field = null;
			weakTotalTimeCell.Style.ForeColor = Color.Gray;
			weakOwnTimeCell.Column = ownTimeColumn;
			weakOwnTimeCell.Field = null;
			weakOwnTimeCell.Style.ForeColor = Color.Gray;
			weakBookmarksInBranchCell.Column = bookmarksInBranchColumn;
			weakBookmarksInBranchCell.Field = null;
			weakBookmarksInBranchCell.Style.ForeColor = Color.Gray;
			weakModuleCell.Column = moduleColumn;
			weakModuleCell.Field = null;
			weakModuleCell.Style.ForeColor = Color.Gray;
			weakVisibleRowBinding.CellBindings.Add(weakBookmarkCell);
			weakVisibleRowBinding.CellBindings.Add(weakIdCell);
			weakVisibleRowBinding.CellBindings.Add(weakAbsoluteTimeCell);
			weakVisibleRowBinding.CellBindings.Add(weakAbsoluteEndTimeCell);
			weakVisibleRowBinding.CellBindings.Add(weakRelativeTimeCell);
			weakVisibleRowBinding.CellBindings.Add(weakRelativeEndTimeCell);
			weakVisibleRowBinding.CellBindings.Add(weakThreadCell);
			weakVisibleRowBinding.CellBindings.Add(weakReturnValueCell);
			weakVisibleRowBinding.CellBindings.Add(weakFunctionCell);
			weakVisibleRowBinding.CellBindings.Add(weakArgumentsCell);
			weakVisibleRowBinding.CellBindings.Add(weakCallsInBranchCell);
			weakVisibleRowBinding.CellBindings.Add(weakTotalTimeCell);
			weakVisibleRowBinding.CellBindings.Add(weakOwnTimeCell);
			weakVisibleRowBinding.CellBindings.Add(weakBookmarksInBranchCell);
			weakVisibleRowBinding.CellBindings.Add(weakModuleCell);
			weakVisibleRowBinding.Name = "objectRowBindingWeakVisible";
			incompleteBookmarkCell.Column = bookmarkColumn;
			incompleteBookmarkCell.Field = null;
			incompleteIdCell.Column = idColumn;
			incompleteIdCell.Field = null;
			incompleteAbsoluteTimeCell.Column = absoluteTimeColumn;
			incompleteAbsoluteTimeCell.Field = null;
			incompleteAbsoluteEndTimeCell.Column = absoluteEndTimeColumn;
			incompleteAbsoluteEndTimeCell.Field = null;
			incompleteRelativeTimeCell.Column = relativeTimeColumn;
			incompleteRelativeTimeCell.Field = null;
			incompleteRelativeEndTimeCell.Column = relativeEndTimeColumn;
			incompleteRelativeEndTimeCell.Field = null;
			incompleteThreadCell.Column = threadColumn;
			incompleteThreadCell.Field = null;
			incompleteReturnValueCell.Column = returnValueColumn;
			incompleteReturnValueCell.Field = null;
			incompleteFunctionCell.Column = functionColumn;
			incompleteFunctionCell.Field = null;
			incompleteArgumentsCell.Column = argumentsColumn;
			incompleteArgumentsCell.Field = null;
			incompleteCallsInBranchCell.Column = callsInBranchColumn;
			incompleteCallsInBranchCell.Field = null;
			incompleteTotalTimeCell.Column = totalTimeColumn;
			incompleteTotalTimeCell.Field = null;
			incompleteTotalTimeCell.Style.ForeColor = Color.Gray;
			incompleteOwnTimeCell.Column = ownTimeColumn;
			incompleteOwnTimeCell.Field = null;
			incompleteOwnTimeCell.Style.ForeColor = Color.Gray;
			incompleteBookmarksInBranchCell.Column = bookmarksInBranchColumn;
			incompleteBookmarksInBranchCell.Field = null;
			incompleteModuleCell.Column = moduleColumn;
			incompleteModuleCell.Field = null;
			incompleteModuleCell.Style.ForeColor = Color.Gray;
			incompleteCallsRowBinding.CellBindings.Add(incompleteBookmarkCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteIdCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteAbsoluteTimeCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteAbsoluteEndTimeCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteRelativeTimeCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteRelativeEndTimeCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteThreadCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteReturnValueCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteFunctionCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteArgumentsCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteCallsInBranchCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteTotalTimeCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteOwnTimeCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteBookmarksInBranchCell);
			incompleteCallsRowBinding.CellBindings.Add(incompleteModuleCell);
			incompleteCallsRowBinding.Name = "objectRowBindingUnCompleteCalls";
			traceBookmarkCell.Column = bookmarkColumn;
			traceBookmarkCell.Field = null;
			traceIdCell.Column = idColumn;
			traceIdCell.Field = null;
			traceAbsoluteTimeCell.Column = absoluteTimeColumn;
			traceAbsoluteTimeCell.Field = null;
			traceAbsoluteEndTimeCell.Column = absoluteEndTimeColumn;
			traceAbsoluteEndTimeCell.Field = null;
			traceRelativeTimeCell.Column = relativeTimeColumn;
			traceRelativeTimeCell.Field = null;
			traceRelativeEndTimeCell.Column = relativeEndTimeColumn;
			traceRelativeEndTimeCell.Field = null;
			traceThreadCell.Column = threadColumn;
			traceThreadCell.Field = null;
			traceReturnValueCell.Column = returnValueColumn;
			traceReturnValueCell.Field = null;
			traceFunctionCell.Column = functionColumn;
			traceFunctionCell.Field = null;
			traceFunctionCell.Style.Font = new Font("Verdana", 8.25f, FontStyle.Italic, GraphicsUnit.Point, 0);
			traceFunctionCell.Style.ForeColor = Color.Green;
			traceArgumentsCell.Column = argumentsColumn;
			traceArgumentsCell.Field = null;
			traceCallsInBranchCell.Column = callsInBranchColumn;
			traceCallsInBranchCell.Field = null;
			traceTotalTimeCell.Column = totalTimeColumn;
			traceTotalTimeCell.Field = null;
			traceOwnTimeCell.Column = ownTimeColumn;
			traceOwnTimeCell.Field = null;
			traceBookmarksInBranchCell.Column = bookmarksInBranchColumn;
			traceBookmarksInBranchCell.Field = null;
			dataTraceRowBinding.CellBindings.Add(traceBookmarkCell);
			dataTraceRowBinding.CellBindings.Add(traceIdCell);
			dataTraceRowBinding.CellBindings.Add(traceAbsoluteTimeCell);
			dataTraceRowBinding.CellBindings.Add(traceAbsoluteEndTimeCell);
			dataTraceRowBinding.CellBindings.Add(traceRelativeTimeCell);
			dataTraceRowBinding.CellBindings.Add(traceRelativeEndTimeCell);
			dataTraceRowBinding.CellBindings.Add(traceThreadCell);
			dataTraceRowBinding.CellBindings.Add(traceReturnValueCell);
			dataTraceRowBinding.CellBindings.Add(traceFunctionCell);
			dataTraceRowBinding.CellBindings.Add(traceArgumentsCell);
			dataTraceRowBinding.CellBindings.Add(traceCallsInBranchCell);
			dataTraceRowBinding.CellBindings.Add(traceTotalTimeCell);
			dataTraceRowBinding.CellBindings.Add(traceOwnTimeCell);
			dataTraceRowBinding.CellBindings.Add(traceBookmarksInBranchCell);
			dataTraceRowBinding.Name = "objectRowBindingDataTrace";
			base.AutoScaleBaseSize = new Size(5, 13);
			base.ClientSize = new Size(968, 487);
			base.Controls.Add(filterHelpButton);
			base.Controls.Add(shiftLevelLabel);
			base.Controls.Add(shiftLevelUpDown);
			base.Controls.Add(saveFilterButton);
			base.Controls.Add(loadFilterButton);
			base.Controls.Add(applyFilterButton);
			base.Controls.Add(filterDownButton);
			base.Controls.Add(filterUpButton);
			base.Controls.Add(removeFilterButton);
			base.Controls.Add(addFilterButton);
			base.Controls.Add(traceTree);
			base.Controls.Add(filterGrid);
			HideOnClose = true;
			base.Icon = (Icon)resources.GetObject("$this.Icon");
			base.Menu = mainMenu;
			base.Name = "TraceView";
			TabText = "Trace";
			base.Text = "Trace";
			base.Load += TraceView_Load;
			((ISupportInitialize)shiftLevelUpDown).EndInit();
			((ISupportInitialize)traceTree).EndInit();
			((ISupportInitialize)filterGrid).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		private void TraceTree_GetContextMenu(object sender, Infralution.Controls.VirtualTree.GetContextMenuEventArgs e)
		{
			// No context menu is shown when nothing is selected, so its handlers can rely on a
			// selection being present.
			if (traceTree.SelectedItems.Count > 0)
			{
				e.ContextMenu = traceContextMenu;
			}
		}

		/// <summary>
		/// Picks the yellow bookmarked binding for bookmarked nodes; for other rows the binding is
		/// left as the control chose it.
		/// </summary>
		private void TraceTree_GetBinding(object sender, Infralution.Controls.VirtualTree.GetBindingEventArgs e)
		{
			try
			{
				if (e.Row != null)
				{
					CallTreeNode record = e.Row.Item as CallTreeNode;
					if (record != null && record.IsBookMarked)
					{
						e.RowBinding = bookmarkedRowBinding;
					}
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Copies the selected calls as a pattern of names in braces; a "*" comes before each call
		/// whose parent is not the call before it. Selecting A, then its child B, then an unrelated
		/// C gives "*{A}{B}*{C}".
		/// </summary>
		private void CopyCallStackPattern_Click(object sender, EventArgs e)
		{
			try
			{
				string text = null;
				CallTreeNode previous = null;
				foreach (object selectedItem in traceTree.SelectedItems)
				{
					CallTreeNode record = selectedItem as CallTreeNode;
					// For the first item previous is null, so the pattern begins with "*" unless
					// that item has no parent.
					if (record.Parent != previous)
					{
						text += "*";
					}
					text = string.Concat(text, "{", record.Name, "}");
					previous = record;
				}
				if (traceTree.SelectedItem != null)
				{
					Clipboard.SetDataObject(text);
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Copies the function names from the selected call up through its callers, innermost
		/// first, one per line (see GetCallStack).
		/// </summary>
		private void CopyCallStack_Click(object sender, EventArgs e)
		{
			try
			{
				if (traceTree.SelectedItem != null)
				{
					object selectedItem = traceTree.SelectedItem;
					if (selectedItem is CallTreeNode record)
					{
						Clipboard.SetDataObject(GetCallStack(record));
					}
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void CopyFunction_Click(object sender, EventArgs e)
		{
			try
			{
				if (traceTree.SelectedItem != null)
				{
					object selectedItem = traceTree.SelectedItem;
					if (selectedItem is CallTreeNode record)
					{
						Clipboard.SetDataObject(record.Name);
					}
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Marks every selected node and adds it to the list; the sort keeps next and previous in
		/// call order and UpdateRows repaints the rows with the bookmarked binding.
		/// </summary>
		private void AddBookmark_Click(object sender, EventArgs e)
		{
			try
			{
				foreach (object selectedItem in traceTree.SelectedItems)
				{
					// A node that is already bookmarked is added to the list again here; MarkAll
					// checks IsBookMarked first.
					if (selectedItem is CallTreeNode record)
					{
						record.IsBookMarked = true;
						bookmarks.Add(record);
					}
				}
				bookmarks.Sort(bookmarkComparer);
				traceTree.UpdateRows();
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Unmarks the selected nodes and drops them from the list; selected rows that were not
		/// bookmarked change nothing.
		/// </summary>
		private void RemoveBookmark_Click(object sender, EventArgs e)
		{
			try
			{
				if (bookmarks.Count == 0)
				{
					return;
				}
				foreach (object selectedItem in traceTree.SelectedItems)
				{
					if (selectedItem is CallTreeNode record)
					{
						record.IsBookMarked = false;
						bookmarks.Remove(record);
					}
				}
				traceTree.UpdateRows();
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Unmarks every bookmarked node before emptying the list, so no row keeps the bookmarked
		/// colours.
		/// </summary>
		private void ClearBookmarks_Click(object sender, EventArgs e)
		{
			try
			{
				if (bookmarks.Count == 0)
				{
					return;
				}
				foreach (CallTreeNode item in bookmarks)
				{
					item.IsBookMarked = false;
				}
				bookmarks.Clear();
				traceTree.UpdateRows();
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Moves to the next bookmark after the selected row that can be shown. If the selected row
		/// is not a bookmark, IndexOf gives -1 and the search starts at the first bookmark; from
		/// the last bookmark it starts over at the first.
		/// </summary>
		private void NextBookmark_Click(object sender, EventArgs e)
		{
			try
			{
				if (bookmarks.Count != 0 && traceTree.SelectedItem != null && traceTree.SelectedItem is CallTreeNode)
				{
					int index = bookmarks.IndexOf(traceTree.SelectedItem);
					index = ((index < bookmarks.Count - 1) ? (index + 1) : 0);
					CallTreeNode record = (CallTreeNode)bookmarks[index];
					// Walks forward to the end of the list, skipping bookmarks hidden by the
					// filter or outside the focused branch; when none is left the selection stays
					// where it was. With bookmarks at call numbers 10, 20, 30, selecting 10 while
					// 20 is filtered out moves to 30.
					for (int i = index; i <= bookmarks.Count - 1; i++)
					{
						record = (CallTreeNode)bookmarks[i];
						ArrayList path = record.GetPathTo(currentRoot);
						if (record.IsVisible && path != null)
						{
							traceTree.SelectedRow = traceTree.FindRow(path);
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Mirror of NextBookmark_Click: steps backwards, starting at the last bookmark when the
		/// selected row is none or the first, and stops at the start of the list.
		/// </summary>
		private void PreviousBookmark_Click(object sender, EventArgs e)
		{
			try
			{
				if (bookmarks.Count != 0 && traceTree.SelectedItem != null && traceTree.SelectedItem is CallTreeNode)
				{
					int index = bookmarks.IndexOf(traceTree.SelectedItem);
					index = ((index <= 0) ? (bookmarks.Count - 1) : (index - 1));
					CallTreeNode record = (CallTreeNode)bookmarks[index];
					for (int i = index; i >= 0; i--)
					{
						record = (CallTreeNode)bookmarks[i];
						ArrayList path = record.GetPathTo(currentRoot);
						if (record.IsVisible && path != null)
						{
							traceTree.SelectedRow = traceTree.FindRow(path);
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Makes the selected call the zero of the relative time columns; UpdateRows redraws them
		/// from the new ZeroTicks.
		/// </summary>
		private void SetZeroPoint_Click(object sender, EventArgs e)
		{
			try
			{
				CallTreeNode record = traceTree.SelectedItem as CallTreeNode;
				if (record != null)
				{
					zeroPoint = record;
					traceTree.UpdateRows();
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// With two rows selected the span between them is shown at once; with one, the view waits
		/// in CalculatingTimeSpan mode with a cross cursor for the second row, which
		/// TraceTree_SelectionChanging handles.
		/// </summary>
		private void CalculateTimeSpan_Click(object sender, EventArgs e)
		{
			try
			{
				if (traceTree.SelectedItems.Count == 2)
				{
					CallTreeNode first = traceTree.SelectedItems[0] as CallTreeNode;
					CallTreeNode second = traceTree.SelectedItems[1] as CallTreeNode;
					if (first != null && second != null)
					{
						ShowTimeSpan(first, second);
					}
				}
				else if (traceTree.SelectedItem != null)
				{
					viewMode = ViewMode.CalculatingTimeSpan;
					traceTree.Cursor = Cursors.Cross;
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Shows only the selected call's branch: it becomes the tree's data source and the top of
		/// the focus stack, and its name goes into the window title.
		/// </summary>
		private void FocusOnBranch_Click(object sender, EventArgs e)
		{
			try
			{
				currentRoot = traceTree.SelectedItem as CallTreeNode;
				if (currentRoot != null)
				{
					Text = "Trace - " + currentRoot.Name;
					focusStack.Push(currentRoot);
					traceTree.DataSource = currentRoot;
					traceTree.UpdateRows();
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Pops the shown branch and goes back to the root beneath it, then selects the branch just
		/// left. The context menu enables this item only while the stack holds more than one root,
		/// so Peek has an item after the Pop.
		/// </summary>
		private void LeaveFocus_Click(object sender, EventArgs e)
		{
			try
			{
				CallTreeNode previousRoot = (CallTreeNode)focusStack.Pop();
				currentRoot = (CallTreeNode)focusStack.Peek();
				traceTree.DataSource = currentRoot;
				// Comparing with CallTreeNode.Root restores the plain title once the whole trace
				// is shown again.
				if (currentRoot == CallTreeNode.Root)
				{
					Text = "Trace";
				}
				else
				{
					Text = "Trace - " + currentRoot.Name;
				}
				traceTree.UpdateRows();
				traceTree.SelectedItem = previousRoot;
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void ViewSource_Click(object sender, EventArgs e)
		{
			try
			{
				((DockContent)FormRegistry.FormMain.SourceView).Show();
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void ShowInCallStackView_Click(object sender, EventArgs e)
		{
			try
			{
				CallTreeNode record = traceTree.SelectedItem as CallTreeNode;
				if (record != null)
				{
					App.Ui.AppContext.FormMain.ShowCallTree(record);
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void ViewCallStackHistory_Click(object sender, EventArgs e)
		{
			try
			{
				CallTreeNode record = traceTree.SelectedItem as CallTreeNode;
				if (record != null)
				{
					// Opens the trace at the parent of the selected call rather than at the call
					// itself.
					App.Ui.AppContext.FormMain.ShowTrace(record.Parent);
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// From the selected row, keeps stepping to the last child until a row has no children or
		/// its last child is not a call, and selects that row: the last call made within the
		/// branch.
		/// </summary>
		private void ShowLastCall_Click(object sender, EventArgs e)
		{
			try
			{
				Infralution.Controls.VirtualTree.Row row = traceTree.SelectedRow;
				while (true)
				{
					Infralution.Controls.VirtualTree.Row current = row;
					if (current.NumChildren <= 0)
					{
						break;
					}
					Infralution.Controls.VirtualTree.Row lastChild = current.ChildRowByIndex(current.NumChildren - 1);
					if (!(lastChild.Item is CallTreeNode))
					{
						break;
					}
					row = lastChild;
				}
				traceTree.SelectedRow = row;
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void ExpandAll_Click(object sender, EventArgs e)
		{
			try
			{
				// Layout is suspended around the loop so that expanding many rows does not lay the
				// form out for each one.
				SuspendLayout();
				foreach (Infralution.Controls.VirtualTree.Row selectedRow in traceTree.SelectedRows)
				{
					selectedRow.ExpandChildren(true);
					selectedRow.Expanded = true;
				}
				ResumeLayout(true);
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void CollapseAll_Click(object sender, EventArgs e)
		{
			try
			{
				foreach (Infralution.Controls.VirtualTree.Row selectedRow in traceTree.SelectedRows)
				{
					selectedRow.CollapseChildren(true);
					selectedRow.Expanded = false;
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void Find_Click(object sender, EventArgs e)
		{
			try
			{
				ShowFindDialog();
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Opens a new modal find dialog with the last search string and the history; the dialog
		/// calls back into the IMarkNavigator methods below.
		/// </summary>
		private void ShowFindDialog()
		{
			findDialog = new FindDialog(this);
			findDialog.SearchString = currentSearchString;
			findDialog.ItemList = recentSearchStrings;
			findDialog.ShowDialog();
			findDialog.BringToFront();
		}

		/// <summary>
		/// Repeats the last search forward with the fields RunSearch stored; MarkNext starts it
		/// anew if no results are held.
		/// </summary>
		private void FindNext_Click(object sender, EventArgs e)
		{
			try
			{
				MarkNext(currentSearchString, currentMatchCase, currentExactMatch, currentSearchInBranch);
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void FindPrevious_Click(object sender, EventArgs e)
		{
			try
			{
				MarkPrevious(currentSearchString, currentMatchCase, currentExactMatch, currentSearchInBranch);
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Surrounds a pattern with "*" unless it already has one at that end, so "Foo" becomes
		/// "*Foo*" and "*Foo" becomes "*Foo*".
		/// </summary>
		internal static string WrapWithWildcards(string pattern)
		{
			if (!pattern.StartsWith("*"))
			{
				pattern = "*" + pattern;
			}
			if (!pattern.EndsWith("*"))
			{
				pattern += "*";
			}
			return pattern;
		}

		/// <summary>
		/// Runs a search and selects its first showable match. Find Next and Find Previous become
		/// enabled only when something was found.
		/// </summary>
		public bool MarkFirst(string searchString, bool matchCase, bool exactMatch, bool searchInBranch)
		{
			// Auto-scrolling is turned on so that the tree can scroll the main column to the
			// selected match; afterwards it is left on only when Auto FSL-Shift has disabled the
			// shift level box.
			traceTree.AllowAutoScrollMainColumn = true;
			if (!exactMatch)
			{
				searchString = WrapWithWildcards(searchString);
			}
			// The wildcards are added before the search, so the key RunSearch stores includes them
			// and MarkNext, which wraps the same way, gets a matching key.
			bool found = RunSearch(searchString, matchCase, exactMatch, searchInBranch) > 0;
			if (found)
			{
				findNextMenuItem.Enabled = true;
				findPreviousMenuItem.Enabled = true;
			}
			else
			{
				findNextMenuItem.Enabled = false;
				findPreviousMenuItem.Enabled = false;
			}
			traceTree.Refresh();
			traceTree.Focus();
			traceTree.AllowAutoScrollMainColumn = !shiftLevelUpDown.Enabled;
			return found;
		}

		/// <summary>
		/// Returns the number of matches and selects the first one that is visible under
		/// currentRoot. The key joins the string and the flags, e.g. "*Foo*_TrueFalseFalse".
		/// </summary>
		public int RunSearch(string searchString, bool matchCase, bool exactMatch, bool searchInBranch)
		{
			string key = $"{searchString}_{matchCase}{exactMatch}{searchInBranch}";
			// Same search as before with results held: the cursor only advances and the count is
			// returned, nothing is selected.
			if (searchResults != null && key == lastSearchKey)
			{
				searchResults.MoveNext();
				return searchResults.Count;
			}
			searchResults = null;
			lastSearchKey = key;
			App.ComApi.Cursor results = new App.ComApi.Cursor();
			try
			{
				currentSearchString = searchString;
				currentMatchCase = matchCase;
				currentExactMatch = exactMatch;
				currentSearchInBranch = searchInBranch;
				SaveRecentSearchStrings();
				// The search covers the selected row's branch only when searchInBranch is set and
				// a row is selected; otherwise it covers the whole current root.
				if (traceTree.SelectedRow == null || !searchInBranch)
				{
					currentRoot.Search(searchString, matchCase, -1, ref results);
				}
				else
				{
					CallTreeNode branch = (CallTreeNode)traceTree.SelectedRow.Item;
					branch.Search(searchString, matchCase, -1, ref results);
				}
				searchResults = results;
			}
			catch (Exception ex)
			{
				// On a failed search the results gathered so far are kept, and LoadProgress is
				// raised with EventArgsFactory.Create().
				MainForm.ReportException(ex);
				LoadProgress?.Invoke(this, EventArgsFactory.Create());
				searchResults = results;
			}
			if (searchResults.Count == 0)
			{
				return 0;
			}
			searchResults.MoveNext();
			CallTreeNode match = (CallTreeNode)searchResults.Current;
			ArrayList path = match.GetPathTo(currentRoot);
			if (match.IsVisible && path != null)
			{
				traceTree.SelectedRow = traceTree.FindRow(path);
			}
			else
			{
				traceTree.SelectedRow = null;
			}
			// When the first match cannot be shown, the call repeats with the key now stored,
			// which takes the early branch above: the cursor moves on by one and the count is
			// returned without a selection.
			if (traceTree.SelectedRow == null)
			{
				return RunSearch(searchString, matchCase, exactMatch, searchInBranch);
			}
			return results.Count;
		}

		/// <summary>
		/// Selects the next match that can be shown. A different key (new string or flags) or no
		/// held results starts over with MarkFirst; at the end of the results it returns false and
		/// the selection stays, with no wrap to the first match.
		/// </summary>
		public bool MarkNext(string searchString, bool matchCase, bool exactMatch, bool searchInBranch)
		{
			traceTree.AllowAutoScrollMainColumn = true;
			if (!exactMatch)
			{
				searchString = WrapWithWildcards(searchString);
			}
			string key = $"{searchString}_{matchCase}{exactMatch}{searchInBranch}";
			do
			{
				if (searchResults == null || !(key == lastSearchKey))
				{
					searchResults = null;
				}
				if (searchResults == null)
				{
					if (!MarkFirst(searchString, matchCase, exactMatch, searchInBranch))
					{
						return false;
					}
					return true;
				}
				if (!searchResults.MoveNext())
				{
					return false;
				}
				CallTreeNode match = (CallTreeNode)searchResults.Current;
				ArrayList path = match.GetPathTo(currentRoot);
				// Matches hidden by the filter or outside the focused branch give no row, and the
				// loop tries the one after.
				if (match.IsVisible && path != null)
				{
					traceTree.SelectedRow = traceTree.FindRow(path);
				}
				else
				{
					traceTree.SelectedRow = null;
				}
			}
			while (traceTree.SelectedRow == null);
			traceTree.Refresh();
			traceTree.Focus();
			traceTree.AllowAutoScrollMainColumn = !shiftLevelUpDown.Enabled;
			return true;
		}

		/// <summary>
		/// Like MarkNext but steps backwards with MovePrevious, returning false once the start of
		/// the results is passed.
		/// </summary>
		public bool MarkPrevious(string searchString, bool matchCase, bool exactMatch, bool searchInBranch)
		{
			traceTree.AllowAutoScrollMainColumn = true;
			if (!exactMatch)
			{
				searchString = WrapWithWildcards(searchString);
			}
			string key = $"{searchString}_{matchCase}{exactMatch}{searchInBranch}";
			do
			{
				if (searchResults == null || !(key == lastSearchKey))
				{
					searchResults = null;
				}
				if (searchResults == null)
				{
					if (!MarkFirst(searchString, matchCase, exactMatch, searchInBranch))
					{
						return false;
					}
					return true;
				}
				if (!searchResults.MovePrevious())
				{
					return false;
				}
				CallTreeNode match = (CallTreeNode)searchResults.Current;
				ArrayList path = match.GetPathTo(currentRoot);
				if (match.IsVisible && path != null)
				{
					traceTree.SelectedRow = traceTree.FindRow(path);
				}
				else
				{
					traceTree.SelectedRow = null;
				}
			}
			while (traceTree.SelectedRow == null);
			traceTree.Refresh();
			traceTree.Focus();
			traceTree.AllowAutoScrollMainColumn = !shiftLevelUpDown.Enabled;
			return true;
		}

		/// <summary>
		/// Takes the history list from the find dialog; it reaches the file at the next new search,
		/// through SaveRecentSearchStrings.
		/// </summary>
		public void StoreRecentSettings(ArrayList searchStrings)
		{
			recentSearchStrings = searchStrings;
		}

		/// <summary>
		/// While waiting for the second row of a time span, the next selection change ends the mode
		/// and restores the cursor; the span is shown only for a primary change, between the row
		/// still selected and the row being selected.
		/// </summary>
		private void TraceTree_SelectionChanging(object sender, Infralution.Controls.VirtualTree.SelectionChangingEventArgs e)
		{
			if (viewMode == ViewMode.CalculatingTimeSpan)
			{
				traceTree.Cursor = Cursors.Default;
				viewMode = ViewMode.Normal;
				CallTreeNode first = (CallTreeNode)traceTree.SelectedItem;
				CallTreeNode second = (CallTreeNode)e.EndRow.Item;
				if (e.Change == Infralution.Controls.VirtualTree.SelectionChange.Primary)
				{
					ShowTimeSpan(first, second);
				}
			}
		}

		/// <summary>
		/// Source details are loaded only for a single selection; the work item hops through the
		/// thread pool and back so that the selection change returns first.
		/// </summary>
		private void TraceTree_SelectionChanged(object sender, EventArgs e)
		{
			if (traceTree.SelectedItem != null && traceTree.SelectedItems.Count == 1)
			{
				ThreadPool.QueueUserWorkItem(OnSelectionWorkItem);
			}
		}

		private void OnSelectionWorkItem(object state)
		{
			// BeginInvoke needs the form's window handle, so nothing is queued once the form is
			// not created.
			if (base.Created)
			{
				// ShowSelectionDetails runs on the UI thread and reads the selection as it is by
				// then.
				BeginInvoke(new EventHandler(ShowSelectionDetails));
			}
		}

		/// <summary>
		/// Keeps the filter grid flat: the root row gets all filter rules, in the order ToArrayList
		/// gives them, and every rule row gets no children.
		/// </summary>
		private void FilterGrid_GetChildren(object sender, Infralution.Controls.VirtualTree.GetChildrenEventArgs e)
		{
			try
			{
				e.Children = new ArrayList();
				if (e.Row.Path == null || e.Row.Path.Count == 0)
				{
					e.Children = filterEntries.ToArrayList();
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Returns false when at least one rule includes matches and at most one excludes; e.g. two
		/// including rules and one excluding rule give false, and no including rule gives true. A
		/// rule that both includes and excludes counts only as including.
		/// </summary>
		private bool CheckFilterEntries()
		{
			int includedCount = 0;
			int excludedCount = 0;
			foreach (FilterEntry entry in filterEntries.Values)
			{
				if (entry.IncludeMatches)
				{
					includedCount++;
				}
				else if (entry.ExcludeMatches)
				{
					excludedCount++;
				}
			}
			if (excludedCount <= 1 && includedCount > 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Enables Remove when a rule is selected and the up and down arrows when the rule can
		/// move, swapping the arrow icons between the enabled and disabled versions. The code takes
		/// RowIndex as the rule's priority: with three rules, row 1 can only move down and row 3
		/// only up.
		/// </summary>
		private void UpdateFilterButtons(object sender, EventArgs e)
		{
			try
			{
				if (filterGrid.SelectedRow == null)
				{
					Stream manifestResourceStream = GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.UpArrow_0.ico");
					filterUpButton.Image = new Bitmap(manifestResourceStream);
					filterUpButton.Enabled = false;
					manifestResourceStream = GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.DownArrow_0.ico");
					filterDownButton.Image = new Bitmap(manifestResourceStream);
					filterDownButton.Enabled = false;
					removeFilterButton.Enabled = false;
				}
				else
				{
					removeFilterButton.Enabled = true;
					int rowIndex = filterGrid.SelectedRow.RowIndex;
					filterDownButton.Enabled = rowIndex < filterEntries.Count;
					filterUpButton.Enabled = rowIndex > 1;
					if (filterUpButton.Enabled)
					{
						Stream manifestResourceStream = GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.UpArrow_1.ico");
						filterUpButton.Image = new Bitmap(manifestResourceStream);
						filterUpButton.Enabled = true;
					}
					else
					{
						Stream manifestResourceStream = GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.UpArrow_0.ico");
						filterUpButton.Image = new Bitmap(manifestResourceStream);
						filterUpButton.Enabled = false;
					}
					if (filterDownButton.Enabled)
					{
						Stream manifestResourceStream = GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.DownArrow_1.ico");
						filterDownButton.Image = new Bitmap(manifestResourceStream);
						filterDownButton.Enabled = true;
					}
					else
					{
						Stream manifestResourceStream = GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.DownArrow_0.ico");
						filterDownButton.Image = new Bitmap(manifestResourceStream);
						filterDownButton.Enabled = false;
					}
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Inserts a new rule that does not include matches under key 0 and renumbers, which gives
		/// every rule a key from 1 up; the new rule is then selected and the buttons updated.
		/// </summary>
		private void AddFilter_Click(object sender, EventArgs e)
		{
			try
			{
				filterGrid.SuspendLayout();
				// The old selection is cleared first so that only the new rule ends up selected.
				filterGrid.SelectedRows.Clear();
				filterGrid.Update();
				FilterEntry item = new FilterEntry
				{
					IncludeMatches = false
				};
				filterEntries.Add(0, item);
				RenumberFilterEntries();
				filterGrid.UpdateRows();
				filterGrid.SelectedItem = item;
				UpdateFilterButtons(this, null);
				filterGrid.ResumeLayout();
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Gives the rules keys 1, 2, 3 ... in the order Values lists them; the list is copied
		/// first because it is cleared before the rules are added back.
		/// </summary>
		private void RenumberFilterEntries()
		{
			ArrayList arrayList = new ArrayList();
			int count = filterEntries.Count;
			for (int i = 0; i < count; i++)
			{
				arrayList.Add(filterEntries.Values[i]);
			}
			filterEntries.Clear();
			foreach (FilterEntry item in arrayList)
			{
				// Each key is one more than the count so far, so the first rule gets 1.
				filterEntries.Add(1 + filterEntries.Count, item);
			}
		}

		/// <summary>
		/// Swaps the selected rule with the one above it by taking both keys out and adding them
		/// back exchanged. For the rule in row 3, the rule in child slot 1 (priority 2) is the
		/// other one; the selected rule gets key 2, the other key 3, and child slot 1 is selected
		/// again.
		/// </summary>
		private void FilterEntryUp_Click(object sender, EventArgs e)
		{
			try
			{
				if (filterGrid.SelectedRow != null)
				{
					FilterEntry other = (FilterEntry)filterGrid.RootRow.ChildItems[filterGrid.SelectedRow.RowIndex - 1 - 1];
					FilterEntry item = (FilterEntry)filterGrid.SelectedItem;
					int newIndex = filterGrid.SelectedRow.RowIndex - 1;
					filterEntries.Remove(filterGrid.SelectedRow.RowIndex);
					filterEntries.Remove(filterGrid.SelectedRow.RowIndex - 1);
					filterEntries.Add(filterGrid.SelectedRow.RowIndex - 1, item);
					filterEntries.Add(filterGrid.SelectedRow.RowIndex, other);
					filterGrid.UpdateRows();
					filterGrid.SelectedRow = filterGrid.RootRow.ChildRowByIndex(newIndex - 1);
					UpdateFilterButtons(this, null);
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Swaps the selected rule with the one below it in the same way, and selects it in its new
		/// place.
		/// </summary>
		private void FilterEntryDown_Click(object sender, EventArgs e)
		{
			try
			{
				if (filterGrid.SelectedRow != null)
				{
					FilterEntry other = (FilterEntry)filterGrid.RootRow.ChildItems[filterGrid.SelectedRow.RowIndex - 1 + 1];
					FilterEntry item = (FilterEntry)filterGrid.SelectedItem;
					int newIndex = filterGrid.SelectedRow.RowIndex + 1;
					filterEntries.Remove(filterGrid.SelectedRow.RowIndex);
					filterEntries.Remove(filterGrid.SelectedRow.RowIndex + 1);
					filterEntries.Add(filterGrid.SelectedRow.RowIndex + 1, item);
					filterEntries.Add(filterGrid.SelectedRow.RowIndex, other);
					filterGrid.UpdateRows();
					filterGrid.SelectedRow = filterGrid.RootRow.ChildRowByIndex(newIndex - 1);
					UpdateFilterButtons(this, null);
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		/// <summary>
		/// Clears held search results, since visibility changes, then refreshes the rule counts,
		/// hands the rules to CallTreeNode as its shared filter and reprocesses the whole tree from
		/// the global root. The current root is then processed again, and DoEvents between the
		/// passes lets the window repaint.
		/// </summary>
		private void ApplyFilter_Click(object sender, EventArgs e)
		{
			try
			{
				searchResults = null;
				filterEntries.RefreshCounts();
				CallTreeNode.Filter = filterEntries;
				CallTreeNode.Root.Postprocess(true);
				System.Windows.Forms.Application.DoEvents();
				ApplyFilterToTrace();
				System.Windows.Forms.Application.DoEvents();
				traceTree.UpdateRows();
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
				LoadProgress?.Invoke(this, EventArgsFactory.Create());
			}
		}

		/// <summary>
		/// Reprocesses only the shown branch; a failure is reported and LoadProgress is raised as
		/// in RunSearch.
		/// </summary>
		private void ApplyFilterToTrace()
		{
			try
			{
				currentRoot.Postprocess(true);
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
				LoadProgress?.Invoke(this, EventArgsFactory.Create());
			}
		}

		/// <summary>
		/// Empties the rule list and the grid; the tree itself is not reprocessed here, so its rows
		/// change only at the next Apply Filter.
		/// </summary>
		private void ClearAllFilters_Click(object sender, EventArgs e)
		{
			filterEntries.Clear();
			filterGrid.UpdateRows();
			UpdateFilterButtons(this, null);
		}

		/// <summary>
		/// Both trees are disposed when the form closes, before the base class handles the close.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			traceTree.Dispose();
			filterGrid.Dispose();
			base.OnClosed(e);
		}

		/// <summary>
		/// Fits the controls to the form except when it is at its minimum size. The tree gets the
		/// width minus its left edge and 8 pixels (968 wide, left 8: 952), the filter grid 50 less,
		/// the Save and Load buttons sit at the grid's right end, the arrows 10 pixels past it and
		/// Apply Filter centred over the tree.
		/// </summary>
		private void TraceView_Resize(object sender, EventArgs e)
		{
			if (!(base.Size == base.MinimumSize))
			{
				SuspendLayout();
				traceTree.Width = 2 + (base.Width - traceTree.Left) - 10;
				filterGrid.Width = traceTree.Width - 50;
				saveFilterButton.Left = filterGrid.Right - 2 - saveFilterButton.Width;
				loadFilterButton.Left = saveFilterButton.Left - 3 - loadFilterButton.Width;
				filterUpButton.Left = filterGrid.Right + 10;
				filterDownButton.Left = filterUpButton.Left;
				applyFilterButton.Left = traceTree.Left + traceTree.Width / 2 - applyFilterButton.Width / 2;
				traceTree.Height = base.Height - traceTree.Top - 3;
				ResumeLayout();
			}
		}

		/// <summary>
		/// Swaps each pair of time columns between absolute and relative; a pair with neither
		/// column active is left as it is.
		/// </summary>
		private void ToggleTime_Click(object sender, EventArgs e)
		{
			if (absoluteTimeColumn.Active)
			{
				absoluteTimeColumn.Active = false;
				relativeTimeColumn.Active = true;
			}
			else if (relativeTimeColumn.Active)
			{
				absoluteTimeColumn.Active = true;
				relativeTimeColumn.Active = false;
			}
			if (absoluteEndTimeColumn.Active)
			{
				absoluteEndTimeColumn.Active = false;
				relativeEndTimeColumn.Active = true;
			}
			else if (relativeEndTimeColumn.Active)
			{
				absoluteEndTimeColumn.Active = true;
				relativeEndTimeColumn.Active = false;
			}
		}

		/// <summary>
		/// Toggles data sorting; turning it off also removes the background image and the sort
		/// column, so the rows fall back to call order.
		/// </summary>
		private void AllowSorting_Click(object sender, EventArgs e)
		{
			allowSortingMenuItem.Checked = !allowSortingMenuItem.Checked;
			bool sortable = allowSortingMenuItem.Checked;
			if (!sortable)
			{
				traceTree.SortColumn = idColumn;
				traceTree.BackgroundImage = null;
			}
			SetSortable(sortable);
			allowSortingMenuItem.Checked = sortable;
		}

		/// <summary>
		/// The sort column is cleared first, so after any toggle TraceTree_GetChildren returns the
		/// children unsorted until the user sorts by a column.
		/// </summary>
		private void SetSortable(bool sortable)
		{
			traceTree.SortColumn = null;
			idColumn.Sortable = sortable;
			absoluteTimeColumn.Sortable = sortable;
			absoluteEndTimeColumn.Sortable = sortable;
			relativeTimeColumn.Sortable = sortable;
			relativeEndTimeColumn.Sortable = sortable;
			threadColumn.Sortable = sortable;
			functionColumn.Sortable = sortable;
			bookmarksInBranchColumn.Sortable = sortable;
			callsInBranchColumn.Sortable = sortable;
			totalTimeColumn.Sortable = sortable;
			ownTimeColumn.Sortable = sortable;
			argumentsColumn.Sortable = sortable;
			returnValueColumn.Sortable = sortable;
			moduleColumn.Sortable = sortable;
		}

		/// <summary>
		/// With Auto FSL-Shift the tree scrolls the function column itself and the shift level box
		/// is disabled; the search methods read that Enabled state to restore auto-scrolling after
		/// a search.
		/// </summary>
		private void AutoShift_Click(object sender, EventArgs e)
		{
			autoShiftMenuItem.Checked = !autoShiftMenuItem.Checked;
			if (autoShiftMenuItem.Checked)
			{
				traceTree.AllowAutoScrollMainColumn = true;
				shiftLevelUpDown.Enabled = false;
				traceTree.UpdateRowData();
			}
			else
			{
				traceTree.AllowAutoScrollMainColumn = false;
				shiftLevelUpDown.Enabled = true;
			}
		}

		private void CustomizeFilterColumns_Click(object sender, EventArgs e)
		{
			filterGrid.ShowColumnCustomizeForm();
		}

		private void CustomizeDataColumns_Click(object sender, EventArgs e)
		{
			traceTree.ShowColumnCustomizeForm();
		}

		private void ResetLayout_Click(object sender, EventArgs e)
		{
			LoadUISettings(MainForm.DefaultConfigDir);
		}

		private void ViewMenu_Popup(object sender, EventArgs e)
		{
			this.ViewPopup?.Invoke(sender, e);
		}

		/// <summary>
		/// Selects a node given by another view; a node that is filtered out or outside the focused
		/// branch gives a message instead.
		/// </summary>
		public void ShowNode(CallTreeNode node)
		{
			ArrayList path = node.GetPathTo(currentRoot);
			if (node.IsVisible && path != null)
			{
				traceTree.SelectedRow = traceTree.FindRow(path);
			}
			else
			{
				MessageBox.Show("Node is not visible due to filter settings !");
			}
		}

		/// <summary>
		/// Keeps the shift level box showing the tree's MinLevel at every paint, whatever changed
		/// it.
		/// </summary>
		private void TraceTree_Paint(object sender, PaintEventArgs e)
		{
			shiftLevelUpDown.Value = traceTree.MinLevel;
		}

		/// <summary>
		/// Copies the shift level into MinLevel and refreshes the row data so that the function
		/// column is redrawn with the new shift.
		/// </summary>
		private void ShiftLevel_ValueChanged(object sender, EventArgs e)
		{
			traceTree.MinLevel = Convert.ToInt32(shiftLevelUpDown.Value);
			traceTree.UpdateRowData();
		}

		private void AutoIncrease_Click(object sender, EventArgs e)
		{
			autoIncreaseMenuItem.Checked = !autoIncreaseMenuItem.Checked;
			if (autoIncreaseMenuItem.Checked)
			{
				functionColumn.AutoSizePolicy = Infralution.Controls.VirtualTree.ColumnAutoSizePolicy.AutoIncrease;
			}
			else
			{
				functionColumn.AutoSizePolicy = Infralution.Controls.VirtualTree.ColumnAutoSizePolicy.Manual;
			}
		}

		/// <summary>
		/// Copies the selected rows as text with all active columns except the bookmark column,
		/// with the same cell texts as the tree through TraceTree_GetCellData.
		/// </summary>
		private void CopyComplete_Click(object sender, EventArgs e)
		{
			Infralution.Controls.VirtualTree.VirtualTree tree = traceTree;
			List<Infralution.Controls.VirtualTree.Column> excludedColumns = new List<Infralution.Controls.VirtualTree.Column>();
			excludedColumns.Add(bookmarkColumn);
			CopySelectedRows<CallTreeNode>(tree, excludedColumns, LoadProgress, WasCanceled, TraceTree_GetCellData);
		}

		/// <summary>
		/// Copies one row as "caption&lt;TAB&gt;value" lines, but only when the row's item is
		/// exactly of the type argument; subtypes are not copied. Inactive and excluded columns are
		/// left out, and the clipboard is set only if some text was built.
		/// </summary>
		internal static void CopyRowCells<Type>(Infralution.Controls.VirtualTree.Row row, List<Infralution.Controls.VirtualTree.Column> excludedColumns, Infralution.Controls.VirtualTree.GetCellDataHandler getCellData)
		{
			StringBuilder stringBuilder = new StringBuilder();
			Infralution.Controls.VirtualTree.VirtualTree tree = row.Tree;
			if (row.Item != null && row.Item.GetType() == typeof(Type))
			{
				for (int i = 0; i < tree.Columns.Count; i++)
				{
					Infralution.Controls.VirtualTree.Column column = tree.Columns[i];
					if (!column.Active || excludedColumns.Contains(column))
					{
						continue;
					}
					Infralution.Controls.VirtualTree.CellData cellData = new Infralution.Controls.VirtualTree.CellData(column);
					getCellData(row, new Infralution.Controls.VirtualTree.GetCellDataEventArgs(row, column, cellData));
					if (cellData.Value != null)
					{
						stringBuilder.Append(column.Caption);
						stringBuilder.Append("\t");
						// The cell's format string is applied, so a DateTime shows as
						// HH:mm:ss.fffffff as in the tree.
						stringBuilder.AppendFormat(cellData.Format, cellData.Value);
					}
					if (i < tree.Columns.Count - 1)
					{
						stringBuilder.Append(Environment.NewLine);
					}
				}
				if (stringBuilder.Length != 0)
				{
					Clipboard.SetDataObject(stringBuilder.ToString());
				}
			}
		}

		/// <summary>
		/// Copies the arguments of every selected row, each line starting with the column caption
		/// and a tab.
		/// </summary>
		private void CopyArguments_Click(object sender, EventArgs e)
		{
			Infralution.Controls.VirtualTree.VirtualTree tree = traceTree;
			Infralution.Controls.VirtualTree.Column column = argumentsColumn;
			CopyColumnValue(tree, column, true);
		}

		private void CopyReturnValue_Click(object sender, EventArgs e)
		{
			Infralution.Controls.VirtualTree.VirtualTree tree = traceTree;
			Infralution.Controls.VirtualTree.Column column = returnValueColumn;
			CopyColumnValue(tree, column, true);
		}

		/// <summary>
		/// Copies the function text of each selected row without a caption, one per line.
		/// </summary>
		private void CopyHighlighted_Click(object sender, EventArgs e)
		{
			Infralution.Controls.VirtualTree.VirtualTree tree = traceTree;
			Infralution.Controls.VirtualTree.Column column = functionColumn;
			CopyColumnValue(tree, column, false);
		}

		/// <summary>
		/// Turns a value of the form "&lt;len=N&gt;{text}" into just the text: for
		/// "&lt;len=5&gt;{hello}" the "&gt;{" is at 6, the text after it is "hello}" and the last
		/// character is dropped. Non-strings and strings without the prefix pass through unchanged.
		/// </summary>
		private object StripLengthPrefix(object value)
		{
			if (!(value is string))
			{
				return value;
			}
			string text = value as string;
			if (text.StartsWith("<len="))
			{
				int index = text.IndexOf(">{");
				if (index > 0)
				{
					text = text.Substring(index + 2);
					text = text.Substring(0, text.Length - 1);
				}
			}
			return text;
		}

		private void FilterHelp_Click(object sender, EventArgs e)
		{
			MessageBox.Show(App.Ui.AppContext.DesignRulesText);
		}

		/// <summary>
		/// Orders bookmarks by NodeId for the sorts in AddBookmark_Click and MarkAll.
		/// </summary>
		private IComparer bookmarkComparer = Comparer<object>.Create((x, y) => ((CallTreeNode)x).NodeId.CompareTo(((CallTreeNode)y).NodeId));

		public TraceView()
		{
			// The controls must exist before the handlers below are attached to them.
			InitializeComponent();
			focusStack = new Stack();
			bookmarks = new ArrayList();
			recentSearchStrings = new ArrayList();
			filterEntries = new FilterList<FilterEntry>();
			traceTree.GetChildren += TraceTree_GetChildren;
			traceTree.GetCellData += TraceTree_GetCellData;
			traceTree.GetBinding += TraceTree_GetBinding;
			traceTree.GetContextMenu += TraceTree_GetContextMenu;
			traceTree.SelectionChanging += TraceTree_SelectionChanging;
			traceTree.SelectionChanged += TraceTree_SelectionChanged;
			traceTree.Paint += TraceTree_Paint;
			// The grids' own reset menu items load the shipped layouts.
			traceTree.ContextMenuResetToDefaults.Click += LoadDefaultDataLayout;
			filterGrid.GetChildren += FilterGrid_GetChildren;
			filterGrid.GetCellData += FilterGrid_GetCellData;
			filterGrid.SetCellValue += FilterGrid_SetCellValue;
			filterGrid.SelectionChanged += UpdateFilterButtons;
			filterGrid.ContextMenu = filterContextMenu;
			filterGrid.ContextMenuResetToDefaults.Click += LoadDefaultFilterLayout;
			DockableAreas = DockAreas.Document;
			AllowRedocking = true;
			Resize += TraceView_Resize;
			// Subscribed after TraceView_Load, which InitializeComponent added, so it runs second
			// on Load and can rebind a trace that TraceView_Load unbound.
			Load += Load_UIUpdate;
			// Find Next and Find Previous stay disabled until a search finds something.
			findNextMenuItem.Enabled = false;
			findPreviousMenuItem.Enabled = false;
		}

		/// <summary>
		/// Replaces everything shown with a new trace output; its call tree becomes the shown root
		/// and the bottom item of the focus stack.
		/// </summary>
		public void SetOutputData(global::d.a output)
		{
			CleanUp();
			currentRoot = output.CallTree;
			focusStack.Push(currentRoot);
			traceTree.DataSource = currentRoot;
		}

		/// <summary>
		/// Drops every piece of state bound to the current trace, including filter rules, bookmarks
		/// and search results, and resets the title.
		/// </summary>
		public void CleanUp()
		{
			currentRoot = null;
			zeroPoint = null;
			searchResults = null;
			lastSearchKey = null;
			focusStack.Clear();
			bookmarks.Clear();
			filterEntries.Clear();
			Text = "Trace";
			traceTree.DataSource = null;
			filterGrid.UpdateRows();
		}

		/// <summary>
		/// Applies a new time unit to the relative, total and own time columns and the filter's
		/// total time column, and redraws both grids so the values follow the stored factor.
		/// </summary>
		public void ProcessUnitChange(double unitSelector, string newValue)
		{
			timeFactor = ShowTimeUnit(new Infralution.Controls.VirtualTree.Column[] { relativeTimeColumn, relativeEndTimeColumn, totalTimeColumn, ownTimeColumn, filterTotalTimeColumn }, unitSelector, newValue);
			traceTree.UpdateRows();
			filterGrid.UpdateRows();
		}

		// the unit's name in brackets after the captions of the time columns (of this view, the Call
		// Stacks view and the Functions view); the factor the times are then shown in (0: automatic)
		internal static double ShowTimeUnit(Infralution.Controls.VirtualTree.Column[] timeColumns, double unitSelector, string newValue)
		{
			// An empty or null unit name gives no suffix and factor 0; "ms" gives " [ms]" and
			// returns unitSelector.
			string unit = null;
			double factor = 0;
			if (newValue != null && newValue.Length > 0)
			{
				unit = " [" + newValue + "]";
				factor = unitSelector;
			}
			foreach (Infralution.Controls.VirtualTree.Column column in timeColumns)
			{
				// Any earlier suffix is stripped first, so "Total Time [ms]" with "us" becomes
				// "Total Time [us]".
				column.Caption = StripBracketSuffix(column.Caption) + unit;
			}
			return factor;
		}

		/// <summary>
		/// Runs MarkFirst and bookmarks every node in its results that is not bookmarked yet, then
		/// sorts the list; the nodes are bookmarked even when they are filtered out.
		/// </summary>
		public bool MarkAll(string searchString, bool matchCase, bool exactMatch, bool searchInBranch)
		{
			bool found = MarkFirst(searchString, matchCase, exactMatch, searchInBranch);
			foreach (CallTreeNode record in searchResults)
			{
				if (!record.IsBookMarked)
				{
					record.IsBookMarked = true;
					bookmarks.Add(record);
				}
			}
			bookmarks.Sort(bookmarkComparer);
			traceTree.UpdateRows();
			return found;
		}

		/// <summary>
		/// Gives a row the visible children of its node, sorted by the tree's sort column when
		/// there is one; descending columns reverse the comparison by multiplying by -1.
		/// </summary>
		private void TraceTree_GetChildren(object sender, Infralution.Controls.VirtualTree.GetChildrenEventArgs e)
		{
			CallTreeNode node = e.Row.Item as CallTreeNode;
			if (node == null)
			{
				return;
			}
			ArrayList children = node.VisibleChildren;
			Infralution.Controls.VirtualTree.Column column = traceTree.SortColumn;
			if (column != null)
			{
				int direction = (column.SortDirection == ListSortDirection.Descending) ? -1 : 1;
				// The sort compares the same raw values GetValue returns for the cells, so times
				// compare as tick counts rather than as formatted text.
				children.Sort(Comparer<object>.Create((x, y) => direction * Comparer.Default.Compare(GetValue((CallTreeNode)x, column), GetValue((CallTreeNode)y, column))));
			}
			e.Children = children;
		}

		/// <summary>
		/// Zero of the relative time columns: the start ticks of the zero point, or the trace's
		/// relative start time when none is set.
		/// </summary>
		private long ZeroTicks => (zeroPoint == null) ? CallTreeNode.RelativeTraceStartTime : zeroPoint.nodeData.StartTicks;

		/// <summary>
		/// Returns the raw value of a cell; durations come back as long ticks for
		/// TraceTree_GetCellData to format. Relative times subtract ZeroTicks: with a zero point at
		/// 5000 ticks, a call starting at 7500 shows 2500.
		/// </summary>
		private object GetValue(CallTreeNode record, Infralution.Controls.VirtualTree.Column column)
		{
			bool complete = true;
			if (column == idColumn) return record.NodeId;
			if (column == absoluteTimeColumn) return record.AbsoluteStartTime;
			// An end tick count of 0 gives an empty end-time cell.
			if (column == absoluteEndTimeColumn) return (record.nodeData.EndTicks == 0) ? null : (object)record.AbsoluteEndTime;
			if (column == relativeTimeColumn) return record.nodeData.StartTicks - ZeroTicks;
			if (column == relativeEndTimeColumn) return (record.nodeData.EndTicks == 0) ? null : (object)(record.nodeData.EndTicks - ZeroTicks);
			if (column == threadColumn) return record.nodeData.Thread;
			if (column == returnValueColumn) return StripLengthPrefix(record.FunctionResultAsText);
			if (column == functionColumn) return FunctionText(record.Name, record.FunctionInfo);
			// Arguments are joined with ", " after each loses its length prefix; no argument array
			// gives an empty cell.
			if (column == argumentsColumn) return (record.FunctionArguments == null) ? null : string.Join(", ", Array.ConvertAll(record.FunctionArguments, argument => Convert.ToString(StripLengthPrefix(argument))));
			if (column == callsInBranchColumn) return record.visibleChildCount;
			if (column == totalTimeColumn) return record.GetExclusiveTime(ref complete);
			if (column == ownTimeColumn) return record.GetSelfTime(ref complete);
			if (column == bookmarksInBranchColumn) return record.bookMarkedDescendantCount;
			if (column == moduleColumn) return record.FunctionInfo.a();
			return null;
		}

		private void TraceTree_GetCellData(object sender, Infralution.Controls.VirtualTree.GetCellDataEventArgs e)
		{
			try
			{
				CallTreeNode record = e.Row.Item as CallTreeNode;
				if (record == null)
				{
					return;
				}
				// Every long from GetValue is shown as a duration in the current time factor, so
				// call numbers and counts must not be returned as long.
				object value = GetValue(record, e.Column);
				if (value is long)
				{
					value = MainForm.FormatDuration((long)value, CallTreeNode.tickFrequency, timeFactor);
				}
				else if (value is DateTime)
				{
					// DateTime values keep their type, and the format string shows them down to
					// the seventh fractional digit of a second.
					e.CellData.Format = "{0:HH:mm:ss.fffffff}";
				}
				e.CellData.Value = value;
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void FilterGrid_GetCellData(object sender, Infralution.Controls.VirtualTree.GetCellDataEventArgs e)
		{
			FilterEntry entry = e.Row.Item as FilterEntry;
			if (entry == null)
			{
				return;
			}
			Infralution.Controls.VirtualTree.Column column = e.Column;
			// The priority cell shows the rule's key in filterEntries, found through the rule's
			// index among the values.
			if (column == priorityColumn) e.CellData.Value = filterEntries.Keys[filterEntries.IndexOfValue(entry)];
			else if (column == filterAbsoluteTimeColumn) e.CellData.Value = RangeText(entry.CountRange.HasMinimum, entry.CountRange.MinimumDate.ToString("HH:mm:ss.fffffff"), entry.CountRange.HasMaximum, entry.CountRange.MaximumDate.ToString("HH:mm:ss.fffffff"));
			else e.CellData.Value = FilterCellValue(entry, column.Name, timeFactor);
		}

		// a cell of a filter rule by the column's name in this view's filter grid or in the Call
		// Stacks and Functions views' ("columnFilter..."); the priority and the columns only one
		// view has, the view fills in itself
		internal static object FilterCellValue(FilterEntry entry, string columnName, double timeFactor)
		{
			// Each case accepts this view's column name and the "columnFilter..." name; any other
			// column, such as the arguments and return value columns here, shows "*".
			switch (columnName)
			{
				case "Included":
				case "columnFilterIncluded": return entry.IncludeMatches;
				case "Excluded":
				case "columnFilterExcluded": return entry.ExcludeMatches;
				case "filterFunctionPattern":
				case "columnFilterFunction": return entry.NameFilter;
				case "filterThread":
				case "columnFilterThread": return entry.ThreadFilter;
				case "filterModulePath":
				case "columnFilterModulePath": return entry.ModuleFilter;
				case "filterCallNumber":
				// The call number range is kept in DateRange and the absolute time range in
				// CountRange; the names stand as the model has them.
				case "columnFilterNumberOfCalls": return RangeText(entry.DateRange.HasMinimum, entry.DateRange.MinimumValue, entry.DateRange.HasMaximum, entry.DateRange.MaximumValue);
				case "filterTotalTime":
				case "columnFilterSumTotalTime": return RangeText(entry.DurationRange.HasMinimum, DurationText(entry.DurationRange.MinimumDuration, timeFactor), entry.DurationRange.HasMaximum, DurationText(entry.DurationRange.MaximumDuration, timeFactor));
				default: return "*";
			}
		}

		// an edited cell of a filter rule, by the column's name as FilterCellValue reads it; an
		// invalid range throws, and the rule keeps its old value
		internal static void SetFilterCell(FilterEntry entry, string columnName, object value, double timeFactor)
		{
			// Check box columns need a bool; text columns take the value's string form, and other
			// column names leave the rule unchanged.
			string text = Convert.ToString(value);
			switch (columnName)
			{
				case "Included":
				case "columnFilterIncluded": entry.IncludeMatches = (bool)value; break;
				case "Excluded":
				case "columnFilterExcluded": entry.ExcludeMatches = (bool)value; break;
				case "filterFunctionPattern":
				case "columnFilterFunction": entry.NameFilter = text; break;
				case "filterThread":
				case "columnFilterThread": entry.ThreadFilter = text; break;
				case "filterModulePath":
				case "columnFilterModulePath": entry.ModuleFilter = text; break;
				case "filterCallNumber":
				case "columnFilterNumberOfCalls": entry.DateRange = FilterEntry.IntegerRange.Parse(text); break;
				case "filterTotalTime":
				case "columnFilterSumTotalTime": entry.DurationRange = FilterEntry.DurationRange2.Parse(text, timeFactor); break;
			}
		}

		// the Remove button of this view's and the Call Stacks view's filter grids: the selected
		// rules leave the list, the others are renumbered and the grid and its buttons updated
		internal static void RemoveSelectedFilters(Infralution.Controls.VirtualTree.VirtualTree grid, FilterList<FilterEntry> entries, Action renumber, Action updateButtons)
		{
			try
			{
				foreach (FilterEntry item in grid.SelectedItems)
				{
					// Each selected rule is looked up by value, since keys change when rules are
					// renumbered.
					entries.RemoveAt(entries.IndexOfValue(item));
				}
				renumber();
				grid.UpdateRows();
				updateButtons();
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		// a cell of a CallNode row by the column's name in the Functions view (e.g.
		// "columnSumTotalTime"), the times in the unit timeFactor (0: automatic): the rows of the
		// Functions, Call Stacks and Caller/Callee views
		internal static void SetCallNodeCell(CallTracing.CallNode node, string columnName, Infralution.Controls.VirtualTree.CellData cellData, double timeFactor)
		{
			// A null node leaves the cell empty.
			if (node == null)
			{
				return;
			}
			App.ComCalls.A data = node.Data;
			switch (columnName)
			{
				case "columnThread": cellData.Value = data.ThreadKey; break;
				case "columnFunctionName": cellData.Value = FunctionText(node.Name, node.FunctionInfo); break;
				case "columnNumberOfCalls": cellData.Value = data.Calls; break;
				case "columnSumTotalTime": cellData.Value = FormatTime(data.MethodTime.Value, timeFactor); break;
				case "columnSumOwnTime": cellData.Value = FormatTime(data.OwnTime.Value, timeFactor); break;
				case "columnMinTotalTime": cellData.Value = FormatTime(data.MethodTime.MinValue, timeFactor); break;
				case "columnMaxTotalTime": cellData.Value = FormatTime(data.MethodTime.MaxValue, timeFactor); break;
				// Averages divide the summed time by the number of calls before formatting.
				case "columnAvgTotalTime": cellData.Value = FormatTime(data.MethodTime.Value / data.Calls, timeFactor); break;
				case "columnMinOwnTime": cellData.Value = FormatTime(data.OwnTime.MinValue, timeFactor); break;
				case "columnMaxOwnTime": cellData.Value = FormatTime(data.OwnTime.MaxValue, timeFactor); break;
				case "columnAvgOwnTime": cellData.Value = FormatTime(data.OwnTime.Value / data.Calls, timeFactor); break;
				case "columnModulePath": cellData.Value = node.FunctionInfo.a(); break;
			}
		}

		/// <summary>
		/// Formats a tick count with the trace's tick frequency and the given factor.
		/// </summary>
		private static string FormatTime(long ticks, double timeFactor)
		{
			return MainForm.FormatDuration(ticks, CallTreeNode.tickFrequency, timeFactor);
		}

		// a function name as the View menu's Show Namespaces, Show Signatures and Show Module
		// Paths ask for it
		internal static string FunctionText(string name, CallTreeModel.FunctionInfo function)
		{
			// Without the main form the name is returned as it is.
			MainForm form = App.Ui.AppContext.FormMain;
			if (form == null)
			{
				return name;
			}
			// Splits "A.B.C.M(int x)" at "(" into head "A.B.C.M" and signature "(int x)"; without
			// namespaces the head keeps only what follows the second-last dot, "C.M", and the
			// signature is added back only with ShowSignatures.
			int signature = name.IndexOf('(');
			string head = (signature > 0) ? name.Substring(0, signature) : name;
			int method = head.LastIndexOf('.');
			if (!form.ShowNamespaces && method > 0)
			{
				head = head.Substring(head.LastIndexOf('.', method - 1) + 1);
			}
			head = (form.ShowSignatures && signature > 0) ? head + name.Substring(signature) : head;
			// With ShowModulePaths on, the non-empty text from a() on the function info follows in
			// brackets.
			return (form.ShowModulePaths && function.a() != "") ? head + " [" + function.a() + "]" : head;
		}

		/// <summary>
		/// Writes a range as "min;max" with an empty side for an open end: (true, 5, false, x)
		/// gives "5;", and a range open at both ends gives "*".
		/// </summary>
		internal static string RangeText(bool hasMinimum, object minimum, bool hasMaximum, object maximum)
		{
			if (!hasMinimum && !hasMaximum)
			{
				return "*";
			}
			return (hasMinimum ? minimum.ToString() : "") + ";" + (hasMaximum ? maximum.ToString() : "");
		}

		/// <summary>
		/// With factor 0.001, 0.002 seconds gives "2"; with factor 0 it gives "0.002 s".
		/// </summary>
		internal static string DurationText(double seconds, double factor)
		{
			return (factor != 0) ? (seconds / factor).ToString() : (seconds + " s");
		}

		private void FilterGrid_SetCellValue(object sender, Infralution.Controls.VirtualTree.SetCellValueEventArgs e)
		{
			try
			{
				FilterEntry entry = (FilterEntry)e.Row.Item;
				// Absolute times are parsed against the trace's start and end, converted to
				// DateTime; all other columns go through SetFilterCell with the current factor.
				if (e.Column == filterAbsoluteTimeColumn) entry.CountRange = FilterEntry.DateTimeRange.Parse(Convert.ToString(e.Value), CallTreeNode.ConvertToDateTime(CallTreeNode.RelativeTraceStartTime), CallTreeNode.ConvertToDateTime(CallTreeNode.RelativeTraceEndTime));
				else SetFilterCell(entry, e.Column.Name, e.Value, timeFactor);
				// Redraws the grid so that the cell shows the value as parsed and stored.
				filterGrid.UpdateRowData();
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void RemoveFilter_Click(object sender, EventArgs e)
		{
			// Removal passes RenumberFilterEntries so the remaining priorities close up to 1, 2, 3
			// ... again.
			RemoveSelectedFilters(filterGrid, filterEntries, RenumberFilterEntries, () => UpdateFilterButtons(this, null));
		}

		private void SaveFilter_Click(object sender, EventArgs e)
		{
			WithFilterFile(new SaveFileDialog(), "trace filter files (*.xml)|*.xml", SaveFilter);
		}

		private void LoadFilter_Click(object sender, EventArgs e)
		{
			WithFilterFile(new OpenFileDialog(), "trace filter files (*.xml)|*.xml", LoadFilter);
		}

		// asks for a filter file with the dialog and hands its name on: the Save and Load buttons
		// of the filter grids
		internal static void WithFilterFile(FileDialog dialog, string filter, Action<string> use)
		{
			try
			{
				dialog.Filter = filter;
				// Nothing is read or written unless the dialog is confirmed.
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					use(dialog.FileName);
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		// the filter rows in 010's TraceFilter schema, in priority order (-1 and the DateTime limits: open end)
		internal void SaveFilter(string fileName)
		{
			velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilter filter = velnotec.SpeedTrace.Migration.TraceFilterMigration.emptyObject();
			List<velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilterTraceFilterEntry> entries = new List<velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilterTraceFilterEntry>();
			foreach (FilterEntry rule in filterEntries.Values)
			{
				velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilterTraceFilterEntry entry = new velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilterTraceFilterEntry();
				entry.Included = rule.IncludeMatches;
				entry.Excluded = rule.ExcludeMatches;
				entry.FunctionPattern = rule.NameFilter;
				entry.ModulePath = rule.ModuleFilter;
				ulong thread;
				// A thread filter that is not a number, such as "*", is saved as 0, which
				// LoadFilter reads back as "*".
				entry.Thread = ulong.TryParse(rule.ThreadFilter, out thread) ? thread : 0;
				entry.RangeCallNumber = new velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilterTraceFilterEntryRangeCallNumber();
				entry.RangeCallNumber.Minimum = rule.DateRange.MinimumValue;
				entry.RangeCallNumber.Maximum = rule.DateRange.MaximumValue;
				entry.RangeAbsoluteTime = new velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilterTraceFilterEntryRangeAbsoluteTime();
				entry.RangeAbsoluteTime.Minimum = rule.CountRange.MinimumDate;
				entry.RangeAbsoluteTime.Maximum = rule.CountRange.MaximumDate;
				entry.RangeTotalTime = new velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilterTraceFilterEntryRangeTotalTime();
				entry.RangeTotalTime.Minimum = rule.DurationRange.MinimumDuration;
				entry.RangeTotalTime.Maximum = rule.DurationRange.MaximumDuration;
				entries.Add(entry);
			}
			filter.TraceFilterEntry = entries.ToArray();
			// The file is replaced with the serialized rules in the order Values gives them.
			using (StreamWriter writer = new StreamWriter(fileName))
			{
				new System.Xml.Serialization.XmlSerializer(typeof(velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilter)).Serialize(writer, filter);
			}
		}

		/// <summary>
		/// Replaces all rules with those in the file, keyed 1, 2, 3 ... in file order; missing
		/// patterns become "*" and missing ranges keep the new rule's defaults.
		/// </summary>
		internal void LoadFilter(string fileName)
		{
			velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilter filter = velnotec.SpeedTrace.Migration.TraceFilterMigration.fromXml(fileName);
			filterEntries.Clear();
			// A file without entries loads as an empty rule list.
			foreach (velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilterTraceFilterEntry entry in filter.TraceFilterEntry ?? new velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilterTraceFilterEntry[0])
			{
				FilterEntry rule = new FilterEntry();
				rule.IncludeMatches = entry.Included;
				rule.ExcludeMatches = entry.Excluded;
				rule.NameFilter = entry.FunctionPattern ?? "*";
				rule.ModuleFilter = entry.ModulePath ?? "*";
				rule.ThreadFilter = (entry.Thread == 0) ? "*" : entry.Thread.ToString();
				if (entry.RangeCallNumber != null)
				{
					rule.DateRange.MinimumValue = entry.RangeCallNumber.Minimum;
					rule.DateRange.MaximumValue = entry.RangeCallNumber.Maximum;
				}
				if (entry.RangeAbsoluteTime != null)
				{
					rule.CountRange.MinimumDate = entry.RangeAbsoluteTime.Minimum;
					rule.CountRange.MaximumDate = entry.RangeAbsoluteTime.Maximum;
				}
				if (entry.RangeTotalTime != null)
				{
					rule.DurationRange.MinimumDuration = entry.RangeTotalTime.Minimum;
					rule.DurationRange.MaximumDuration = entry.RangeTotalTime.Maximum;
				}
				filterEntries.Add(1 + filterEntries.Count, rule);
			}
			filterGrid.UpdateRows();
			UpdateFilterButtons(this, null);
		}

		// the function names of a row and its callers up to the root, a line each: a row of this
		// view (CallTreeNode) or of the Call Stacks view (CallNode)
		internal static string GetCallStack(object row)
		{
			StringBuilder text = new StringBuilder();
			// The loop stops at a node without a parent, so the root itself is not listed; only
			// one of the two loops runs, whichever type the row has.
			for (CallTreeNode node = row as CallTreeNode; node != null && node.Parent != null; node = node.Parent)
			{
				text.AppendLine(node.Name);
			}
			for (CallTracing.CallNode node = row as CallTracing.CallNode; node != null && node.Parent != null; node = node.Parent)
			{
				text.AppendLine(node.Name);
			}
			return text.ToString();
		}

		/// <summary>
		/// Shows the distance between the two calls' start ticks regardless of order: calls
		/// starting at 1500 and 1000 ticks give 500 ticks, formatted in the current unit.
		/// </summary>
		private void ShowTimeSpan(CallTreeNode first, CallTreeNode second)
		{
			long span = Math.Abs(second.nodeData.StartTicks - first.nodeData.StartTicks);
			Dialogs.ShowMessage($"Time span between call {first.NodeId} and call {second.NodeId}: {MainForm.FormatDuration(span, CallTreeNode.tickFrequency, timeFactor)}");
		}

		private void ShowSelectionDetails(object sender, EventArgs e)
		{
			CallTreeNode record = traceTree.SelectedItem as CallTreeNode;
			if (record != null)
			{
				// Hands the selected call's function id to the source view.
				FormRegistry.FormMain.SourceView.Method = record.nodeData.NameId;
			}
		}

		/// <summary>
		/// Enables the items that need state: Leave Focus only when something is focused, Calculate
		/// Time Span for at most two rows, the bookmark items when bookmarks exist, and the
		/// argument and return value copies only when their columns are shown.
		/// </summary>
		private void TraceContextMenu_Popup(object sender, EventArgs e)
		{
			leaveFocusMenuItem.Enabled = focusStack.Count > 1;
			// With more than two rows selected there is no single pair to measure.
			calculateTimeSpanMenuItem.Enabled = traceTree.SelectedItems.Count <= 2;
			removeBookmarkMenuItem.Enabled = clearBookmarksMenuItem.Enabled = nextBookmarkMenuItem.Enabled = previousBookmarkMenuItem.Enabled = bookmarks.Count > 0;
			copyArgumentsMenuItem.Visible = argumentsColumn.Active;
			copyReturnValueMenuItem.Visible = returnValueColumn.Active;
		}

		private void ViewCallerCallee_Click(object sender, EventArgs e)
		{
			// Only the caller/callee view uses the thread; the function view and the call history
			// take the function alone.
			ShowSelectedFunction(traceTree.SelectedItem, (function, thread) => App.Ui.AppContext.FormMain.ShowCallerCallee(function, thread));
		}

		private void ShowInFunctionView_Click(object sender, EventArgs e)
		{
			ShowSelectedFunction(traceTree.SelectedItem, (function, thread) => App.Ui.AppContext.FormMain.ShowFunctions(function));
		}

		private void ViewCallHistory_Click(object sender, EventArgs e)
		{
			ShowSelectedFunction(traceTree.SelectedItem, (function, thread) => App.Ui.AppContext.FormMain.ShowCallHistory(function));
		}

		// the navigation items of this view's and the Call Stacks view's context menus: show gets
		// the function and thread of the selected row (a CallTreeNode here, a CallNode there)
		internal static void ShowSelectedFunction(object row, Action<uint, uint> show)
		{
			try
			{
				CallTreeNode record = row as CallTreeNode;
				CallTracing.CallNode node = row as CallTracing.CallNode;
				if (record != null)
				{
					// A CallTreeNode gives its NameId and thread, a CallNode its FunctionId and
					// ThreadKey; any other row makes no call.
					show(record.nodeData.NameId, record.nodeData.Thread);
				}
				else if (node != null)
				{
					show(node.Data.FunctionId, node.Data.ThreadKey);
				}
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		// one line per selected row with the column's text, after the caption when withCaption
		private void CopyColumnValue(Infralution.Controls.VirtualTree.VirtualTree tree, Infralution.Controls.VirtualTree.Column column, bool withCaption)
		{
			StringBuilder text = new StringBuilder();
			foreach (Infralution.Controls.VirtualTree.Row row in tree.SelectedRows)
			{
				// Each selected row gives one line, even when its cell is empty.
				text.Append(withCaption ? (column.Caption + "\t") : "").AppendLine(CellText(row, column));
			}
			if (text.Length > 0)
			{
				Clipboard.SetDataObject(text.ToString());
			}
		}

		/// <summary>
		/// Fills the cell the same way the tree does, so copied text matches what is shown; an
		/// empty cell gives "".
		/// </summary>
		private string CellText(Infralution.Controls.VirtualTree.Row row, Infralution.Controls.VirtualTree.Column column)
		{
			Infralution.Controls.VirtualTree.CellData cellData = new Infralution.Controls.VirtualTree.CellData(column);
			TraceTree_GetCellData(row.Tree, new Infralution.Controls.VirtualTree.GetCellDataEventArgs(row, column, cellData));
			return (cellData.Value == null) ? "" : string.Format(cellData.Format, cellData.Value);
		}

		/// <summary>
		/// Copies the selected rows as tab-separated lines of all active columns but the bookmark
		/// column, with a tab after every cell and no caption line.
		/// </summary>
		private void CopyValue_Click(object sender, EventArgs e)
		{
			StringBuilder text = new StringBuilder();
			foreach (Infralution.Controls.VirtualTree.Row row in traceTree.SelectedRows)
			{
				foreach (Infralution.Controls.VirtualTree.Column column in traceTree.Columns)
				{
					if (column.Active && column != bookmarkColumn)
					{
						text.Append(CellText(row, column)).Append("\t");
					}
				}
				text.AppendLine();
			}
			if (text.Length > 0)
			{
				Clipboard.SetDataObject(text.ToString());
			}
		}

		// the selected rows of the item type: one row as caption/value lines, several as a table under a caption line
		internal static void CopySelectedRows<Type>(Infralution.Controls.VirtualTree.VirtualTree tree, List<Infralution.Controls.VirtualTree.Column> excludedColumns, LoadProgressHandler loadProgress, WasCanceledHandler wasCanceled, Infralution.Controls.VirtualTree.GetCellDataHandler getCellData)
		{
			// A single selection is copied as caption/value lines by CopyRowCells.
			if (tree.SelectedItems.Count == 1)
			{
				CopyRowCells<Type>(tree.SelectedRow, excludedColumns, getCellData);
				return;
			}
			List<Infralution.Controls.VirtualTree.Column> columns = new List<Infralution.Controls.VirtualTree.Column>();
			StringBuilder text = new StringBuilder();
			foreach (Infralution.Controls.VirtualTree.Column column in tree.Columns)
			{
				if (column.Active && !excludedColumns.Contains(column))
				{
					columns.Add(column);
					text.Append(column.Caption).Append("\t");
				}
			}
			text.AppendLine();
			int done = 0;
			foreach (Infralution.Controls.VirtualTree.Row row in tree.SelectedRows)
			{
				// A cancel ends the copy before the clipboard is set, so nothing is copied.
				if (wasCanceled != null && wasCanceled(tree))
				{
					return;
				}
				// Rows whose item is not exactly of the type argument are skipped.
				if (row.Item == null || row.Item.GetType() != typeof(Type))
				{
					continue;
				}
				foreach (Infralution.Controls.VirtualTree.Column column in columns)
				{
					Infralution.Controls.VirtualTree.CellData cellData = new Infralution.Controls.VirtualTree.CellData(column);
					getCellData(tree, new Infralution.Controls.VirtualTree.GetCellDataEventArgs(row, column, cellData));
					text.Append((cellData.Value == null) ? "" : string.Format(cellData.Format, cellData.Value)).Append("\t");
				}
				text.AppendLine();
				// Progress is reported every 1000 rows as a percentage of the selection: 2000 of
				// 8000 copied gives 25.
				if (loadProgress != null && ++done % 1000 == 0)
				{
					EventArgsFactory progress = new EventArgsFactory();
					progress.A = done * 100 / tree.SelectedItems.Count;
					progress.Message = "Copying ...";
					loadProgress(tree, progress);
				}
			}
			// When progress was reported at all, LoadProgress is raised once more with
			// EventArgsFactory.Create() before the text goes to the clipboard.
			if (loadProgress != null && done >= 1000)
			{
				loadProgress(tree, EventArgsFactory.Create());
			}
			Clipboard.SetDataObject(text.ToString());
		}

		private enum ViewMode
		{
			Normal = 0,
			CalculatingTimeSpan = 1
		}
	}
}
