/*
 * Implements a dialog for picking tests. Each test is shown as a three-part text key built from
 * rows of Form1.CurrentTestInfoTable, and the keys move between an available list (_titles, with
 * its filtered view _titlesFilter) and a chosen list (_titlesSelected). Load builds the keys,
 * Shown binds them to the two list boxes, and the button and filter handlers edit the lists and
 * rebind. Applying writes back to Form1's shared tables in one of two ways, chosen by
 * FilterOrSelect. Closing, exiting and applying all hide the form rather than dispose it, and
 * callers read TestSelectWindowApplyStatus and Form1.TestSelectWindowStatus to learn the outcome.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace
Ixranix
{
	public class TestSelectWindow : Form
	{
		/// <summary>
		/// Leaves both mode flags off and all three lists empty. Load reads FilterOrSelect and
		/// IsGroupEnabled, so callers set them after construction and before the form is shown.
		/// </summary>
		public TestSelectWindow()
		{
			TestSelectWindowApplyStatus = false;
			FilterOrSelect = false;
			IsGroupEnabled = false;
			_titles = new List<string>();
			_titlesFilter = new List<string>();
			_titlesSelected = new List<string>();
			_del = false;

			_dispose = null;
			InitializeComponent();
		}

		/// <summary>
		/// Binds the group combo box to a fixed list of 22 looked-up strings.
		/// </summary>
		private void InitGroup()
		{
			var data = new List<string>();
			data.Add(StringTable.StringTable.Lookup(790));
			data.Add(StringTable.StringTable.Lookup(816));
			data.Add(StringTable.StringTable.Lookup(658));
			data.Add(StringTable.StringTable.Lookup(44810));
			data.Add(StringTable.StringTable.Lookup(44838));
			data.Add(StringTable.StringTable.Lookup(44866));
			data.Add(StringTable.StringTable.Lookup(44894));
			data.Add(StringTable.StringTable.Lookup(44922));
			data.Add(StringTable.StringTable.Lookup(44950));
			data.Add(StringTable.StringTable.Lookup(44978));
			data.Add(StringTable.StringTable.Lookup(45006));
			data.Add(StringTable.StringTable.Lookup(45034));
			data.Add(StringTable.StringTable.Lookup(45062));
			data.Add(StringTable.StringTable.Lookup(45088));
			data.Add(StringTable.StringTable.Lookup(45114));
			data.Add(StringTable.StringTable.Lookup(45142));
			data.Add(StringTable.StringTable.Lookup(45170));
			data.Add(StringTable.StringTable.Lookup(45198));
			data.Add(StringTable.StringTable.Lookup(45226));
			data.Add(StringTable.StringTable.Lookup(45254));
			data.Add(StringTable.StringTable.Lookup(45280));
			data.Add(StringTable.StringTable.Lookup(10316));
			_distributionGroups.DataSource = data;
			// The combo box opens on the group name stored in Form1 from an earlier choice.
			_distributionGroups.Text = Form1.NewDistributionGroupName;
		}
		/// <summary>
		/// Runs before Shown and fills the key lists that Shown then binds.
		/// </summary>
		private void TestSelectWindow_Load(object sender, EventArgs e)
		{
			InitGroup();

			_tsStatusLabel.Text = "";

			Cursor = Cursors.WaitCursor;

			// Reset on each load so that only a later Btn_Click_Select can report an applied
			// selection.
			TestSelectWindowApplyStatus = false;

			// Only in FilterOrSelect mode does the chosen list start with the current chart
			// selection.
			if (FilterOrSelect)
			{
				foreach (DataRow dr in Form1.SelectedTestsForChart.Rows)
				{
					// The same three-field key is built in the next loop; the two must stay
					// identical, or the Contains check never matches.
					var item = dr[StringTable.StringTable.Lookup(498)].ToString() + StringTable.StringTable.Lookup(6) + dr[StringTable.StringTable.Lookup(506)].ToString() + StringTable.StringTable.Lookup(6) + dr[StringTable.StringTable.Lookup(526)].ToString();
					_titlesSelected.Add(item);
				}
			}

			// Titles are built only once, so a window reopened after Hide keeps the earlier lists
			// instead of reloading them.
			if (_titles.Count == 0)
			{
				foreach (DataRow dr in Form1.CurrentTestInfoTable.Rows)
				{
					var item = dr[StringTable.StringTable.Lookup(498)].ToString() + StringTable.StringTable.Lookup(6) + dr[StringTable.StringTable.Lookup(506)].ToString() + StringTable.StringTable.Lookup(6) + dr[StringTable.StringTable.Lookup(526)].ToString();

					// Titles already chosen are kept out of the available list, so no entry
					// appears on both sides.
					if (!_titlesSelected.Contains(item))
					{
						_titles.Add(item);
					}
				}
			}

			// Takes a copy, so removing entries from the filter view never shrinks _titles itself.
			_titlesFilter = _titles.ToList();

			_distributionGroups.Enabled = IsGroupEnabled;
			// Routes closing to the handler below, which hides the form instead of letting it
			// close.
			FormClosing += TestSelectWindow_FormClosing;

			Cursor = Cursors.Arrow;
		}
		/// <summary>
		/// The list boxes are bound to the list objects themselves, so every later edit has to null
		/// and reset DataSource before the boxes show it.
		/// </summary>
		private void TestSelectWindow_Shown(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			_listFilter.DataSource = _titlesSelected;
			_listSelect.DataSource = _titles;
			Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Closing only hides the window, so the same instance and its lists can be shown again.
		/// </summary>
		private void TestSelectWindow_FormClosing(object sender, EventArgs e)
		{
			Form1.TestSelectWindowStatus = false;
			Hide();
		}
		/// <summary>
		/// Moves the highlighted available entries into the chosen list. Each entry leaves both
		/// _titles and _titlesFilter, so it stays hidden whether or not a filter is active.
		/// </summary>
		private void Btn_Click_Add(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			foreach (var item in _listSelect.SelectedItems)
			{
				var value = item.ToString();
				_titles.Remove(value);
				_titlesSelected.Add(value);
				_titlesFilter.Remove(value);
			}
			// The source is detached before sorting and reattached after, so the list box picks up
			// the new order and contents.
			_listFilter.DataSource = null;
			_titlesSelected.Sort();
			_listFilter.DataSource = _titlesSelected;

			// While a filter is typed the available list shows the filtered subset; otherwise it
			// shows every title.
			if (!string.IsNullOrEmpty(_txtFilter.Text.Trim()))
			{
				_listSelect.DataSource = null;
				_listSelect.DataSource = _titlesFilter;
			}
			else
			{
				_listSelect.DataSource = null;
				_listSelect.DataSource = _titles;
			}
			
			Cursor = Cursors.Arrow;
		}
		/// <summary>
		/// Moves the highlighted chosen entries back to the available side. Unlike Add, this always
		/// rebinds the available box to the full _titles list, even while filter text is present.
		/// </summary>
		private void Btn_Click_Del(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			foreach (var item in _listFilter.SelectedItems)
			{
				var value = item.ToString();
				_titles.Add(value);
				_titlesFilter.Add(value);
				_titlesSelected.Remove(value);
			}
			_listSelect.DataSource = null;
			_listFilter.DataSource = null;
			_titles.Sort();
			_listSelect.DataSource = _titles;
			_listFilter.DataSource = _titlesSelected;
			Cursor = Cursors.Arrow;
		}
		/// <summary>
		/// Despite its name, this returns every chosen entry to the available side and leaves the
		/// chosen list empty.
		/// </summary>
		private void Btn_Click_All(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			// Every chosen item goes back to both the full and filtered available lists before the
			// chosen list is cleared.
			foreach (var item in _listFilter.Items)
			{
				var value = item.ToString();
				_titles.Add(value);
				_titlesFilter.Add(value);
			}
			_listSelect.DataSource = null;
			_listFilter.DataSource = null;
			_titles.Sort();
			_titlesSelected.Clear();
			_listSelect.DataSource = _titles;
			_listFilter.DataSource = _titlesSelected;
			Cursor = Cursors.Arrow;
		}
		/// <summary>
		/// Moves every available title, including ones hidden by the current filter, into the
		/// chosen list, leaving both available lists empty.
		/// </summary>
		private void Btn_Click_Clear(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			// Every available title is moved before both available lists are emptied.
			foreach (var item in _titles)
			{
				var value = item.ToString();
				_titlesSelected.Add(value);
			}
			_listFilter.DataSource = null;
			_listSelect.DataSource = null;
			_titlesSelected.Sort();
			_titles.Clear();
			_titlesFilter.Clear();
			_listSelect.DataSource = _titles;
			_listFilter.DataSource = _titlesSelected;
			Cursor = Cursors.Arrow;
		}
		/// <summary>
		/// Without FilterOrSelect, only rows of CurrentTestInfoTable whose ids are chosen are
		/// copied into SelectedTestsForChart and the loaded data is untouched; with it, every other
		/// test row and raw-data column is removed.
		/// </summary>
		private void Btn_Click_Select(object sender, EventArgs e)
		{
			// Chart mode: the loaded tables stay intact and only SelectedTestsForChart is rebuilt.
			if (!FilterOrSelect)
			{
				var titles = new HashSet<int>();
				foreach (var title in _titlesSelected)
				{
					// Selected entries are "id<sep>…<sep>…" strings built in Load; the id is taken
					// as the text before the first '-', so it parses only while the id itself
					// holds no '-' and that separator begins with one.
					var strTestId = title.Split('-')[0].Trim();
					var testId = int.Parse(strTestId);
					titles.Add(testId);
				}
				
				// Clone copies the schema only; the clear that follows leaves the table empty
				// before matching rows are copied back in.
				Form1.SelectedTestsForChart = Form1.CurrentTestInfoTable.Clone();
				Form1.SelectedTestsForChart.Rows.Clear();
				foreach (DataRow dr in Form1.CurrentTestInfoTable.Rows)
				{
					// The cast requires this column to hold boxed int values; any other type
					// throws InvalidCastException.
					var testId = (int)dr[StringTable.StringTable.Lookup(498)];
					if (titles.Contains(testId))
					{
						var row = Form1.SelectedTestsForChart.NewRow();
						row.ItemArray = dr.ItemArray;
						Form1.SelectedTestsForChart.Rows.Add(row);
					}
				}
			}
			else
			{
				Cursor = Cursors.WaitCursor;
				var titles = new HashSet<int>();
				foreach (var title in _titlesSelected)
				{
					var strTestId = title.Split('-')[0].Trim();
					var testId = int.Parse(strTestId);
					titles.Add(testId);
				}

				////Remove DataTable Row
				for (var i = Form1.CurrentTestInfoTable.Rows.Count - 1; i >= 0; i--)
				{
					var dr = Form1.CurrentTestInfoTable.Rows[i];
					var testId = (int)dr[StringTable.StringTable.Lookup(498)];
				    if (!titles.Contains(testId))
				    {
				    	Form1.CurrentTestInfoTable.Rows.Remove(dr);
				    }
				}
				
				////Remove DataTable Column
				for (var i = Form1.CurrentRawdataTable.Columns.Count - 1; i >= Form1.PartInfoColumnCnt; i--)
				{
					var dc = Form1.CurrentRawdataTable.Columns[i];
					var testId = int.Parse(dc.ColumnName.Replace(StringTable.StringTable.Lookup(836), ""));
					if (!titles.Contains(testId))
					{
					    Form1.CurrentRawdataTable.Columns.Remove(dc);
					}
				}

				// In this mode the loaded data itself is reduced, so any chart selection from
				// before is dropped.
				Form1.SelectedTestsForChart.Rows.Clear();
				Cursor = Cursors.Arrow;
			}

			// Both flags are set on either path, after the tables have been changed.
			Form1.TestSelectWindowStatus = true;
			TestSelectWindowApplyStatus = true;
			Hide();
		}
		/// <summary>
		/// Hides the form without touching either status flag.
		/// </summary>
		private void Btn_Click_Exit(object sender, EventArgs e)
		{
			Hide();
		}

		/// <summary>
		/// Matching is case-insensitive because both the filter and each title are upper-cased. For
		/// example, typing "ab" becomes "AB" and matches "12 - xAbc".
		/// </summary>
		private void Txt_TextChanged_Filter(object sender, EventArgs e)
		{
			var filterValue = _txtFilter.Text.ToUpper().Trim();

			if (!string.IsNullOrEmpty(filterValue))
			{
				// The search always starts from every available title, since any edit can widen
				// the match.
				var yRisks = _titles;
				
				if (_del)
				    yRisks = _titles;

				var filterDatas = new List<string>();
				foreach (var yRisk in yRisks)
				{
					if (yRisk.ToUpper().Contains(filterValue))
					{
						filterDatas.Add(yRisk);
					}
				}
				_titlesFilter = filterDatas.ToList();
			}
			else
			{
				// Empty filter text restores the full available list.
				Cursor = Cursors.WaitCursor;
				_listSelect.DataSource = null;
				_titlesFilter = _titles.ToList();
				_listSelect.DataSource = _titlesFilter;
				Cursor = Cursors.Arrow;
			}

			// Above 10000 matches the list box keeps its previous contents, and only the status
			// label reports the count.
			if (_titlesFilter.Count > 10000)
			{
				_tsStatusLabel.Text = "Only show 10000 of " + _titlesFilter.Count.ToString() + " items for visibility.";
				return;
			}
			_listSelect.DataSource = null;
			_listSelect.DataSource = _titlesFilter;
			_tsStatusLabel.Text = "";
		}
		/// <summary>
		/// Backspace sets _del so the next text change refilters from _titles; Return rebinds the
		/// list even when the count cap left it stale.
		/// </summary>
		private void Txt_KeyDown_Filter(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Back)
			{
				_del = true;
				return;
			}
			if (e.KeyCode == Keys.Return)
			{
				_listSelect.DataSource = null;
				_listSelect.DataSource = _titlesFilter;
				return;
			}
			_del = false;
		}
		/// <summary>
		/// Emptying the text raises TextChanged with an empty filter, and that handler rebinds the
		/// full list.
		/// </summary>
		private void _btnClear_Click(object sender, EventArgs e)
		{
			_tsStatusLabel.Text = "";
			_txtFilter.Text = "";
			Invalidate();
			Application.DoEvents();
		}
		/// <summary>
		/// The chosen group text is written back to Form1 straight away, not only when the
		/// selection is applied.
		/// </summary>
		private void _distributionGroups_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Guards against a combo box with no selected item.
			if (_distributionGroups.SelectedValue != null)
			{
				Form1.NewDistributionGroupName = _distributionGroups.SelectedValue.ToString().Trim();
			}
		}
		/// <summary>
		/// Dispose releases this only when it is non-null.
		/// </summary>
		private IContainer _dispose;
		/// <summary>
		/// Set by Backspace and cleared by any key other than Return.
		/// </summary>
		private bool _del;
		/// <summary>
		/// True only after Btn_Click_Select has run since the last Load.
		/// </summary>
		public bool TestSelectWindowApplyStatus;
		/// <summary>
		/// Off means apply by rebuilding SelectedTestsForChart; on means apply by deleting unchosen
		/// rows and columns from the loaded tables.
		/// </summary>
		public bool FilterOrSelect;
		/// <summary>
		/// Copied onto the group combo box's Enabled state during Load.
		/// </summary>
		public bool IsGroupEnabled;
		/// <summary>
		/// After Load, a key sits in either _titles or _titlesSelected, not both; the move handlers
		/// keep this split.
		/// </summary>
		private List<string> _titles;
		/// <summary>
		/// The subset of _titles that matches the filter text, rebuilt on every text change.
		/// </summary>
		private List<string> _titlesFilter;
		/// <summary>
		/// Its keys are parsed for test ids when the selection is applied.
		/// </summary>
		private List<string> _titlesSelected;

		private ListBox _listSelect;
		private Button _btnClear;
		private Button _btnAdd;
		private Button _btnAll;
		private Button _btnDel;
		private Button _btnFiltered;
		private Button _btnSelected;
		private Label _lblCaption;
		private Label _lblCaption2;
		private TextBox _txtFilter;
		private Button _btnX;
		private StatusStrip _ss;
		private ToolStripStatusLabel _tsStatusLabel;
		private SplitContainer _panel;
		private ListBox _listFilter;
		private Panel _btnPanel;
		private ComboBox _distributionGroups;
		private Label _lblPartCategory;

		/// <summary>
		/// Disposes the container only on an explicit dispose call, then lets the base form release
		/// its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing
				&&
				(_dispose != null))
			{
				_dispose.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the two-panel layout and wires the handlers. The button-to-handler pairs do not
		/// follow the field names: _btnClear runs Btn_Click_Add, _btnAdd runs Btn_Click_Clear,
		/// _btnFiltered runs Btn_Click_Select, and _btnSelected runs Btn_Click_Exit. Both list
		/// boxes allow extended multi-selection.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(TestSelectWindow));
			this._listSelect = new ListBox();
			this._btnClear = new Button();
			this._btnAll = new Button();
			this._btnDel = new Button();
			this._btnAdd = new Button();
			this._btnFiltered = new Button();
			this._btnSelected = new Button();
			this._lblCaption = new Label();
			this._lblCaption2 = new Label();
			this._txtFilter = new TextBox();
			this._btnX = new Button();
			this._ss = new StatusStrip();
			this._tsStatusLabel = new ToolStripStatusLabel();
			this._panel = new SplitContainer();
			this._listFilter = new ListBox();
			this._btnPanel = new Panel();
			this._lblPartCategory = new Label();
			this._distributionGroups = new ComboBox();
			_ss.SuspendLayout();
			((ISupportInitialize)this._panel).BeginInit();
			this._panel.Panel1.SuspendLayout();
			this._panel.Panel2.SuspendLayout();
			this._panel.SuspendLayout();
			this._btnPanel.SuspendLayout();
			SuspendLayout();
			this._listSelect.Dock = DockStyle.Bottom;
			this._listSelect.FormattingEnabled = true;
			this._listSelect.ItemHeight = 12;
			this._listSelect.Location = new Point(0, 0x43);
			this._listSelect.Name = StringTable.StringTable.Lookup(113360);
			this._listSelect.SelectionMode = SelectionMode.MultiExtended;
			this._listSelect.Size = new Size(0x144, 0x19c);
			this._listSelect.Sorted = true;
			this._listSelect.TabIndex = 0;
			this._btnClear.BackColor = SystemColors.Control;
			this._btnClear.ForeColor = SystemColors.ActiveCaptionText;
			this._btnClear.Location = new Point(14, 0x4b);
			this._btnClear.Name = StringTable.StringTable.Lookup(113380);
			this._btnClear.Size = new Size(0x4b, 30);
			this._btnClear.TabIndex = 2;
			this._btnClear.Text = StringTable.StringTable.Lookup(17364);
			this._btnClear.UseVisualStyleBackColor = false;
			this._btnClear.Click += new EventHandler(this.Btn_Click_Add);
			this._btnAdd.BackColor = SystemColors.ButtonFace;
			this._btnAdd.Location = new Point(14, 240);
			this._btnAdd.Name = StringTable.StringTable.Lookup(113396);
			this._btnAdd.Size = new Size(0x4b, 30);
			this._btnAdd.TabIndex = 3;
			this._btnAdd.Text = StringTable.StringTable.Lookup(113412);
			this._btnAdd.UseVisualStyleBackColor = false;
			this._btnAdd.Click += new EventHandler(this.Btn_Click_Clear);
			this._btnAll.BackColor = SystemColors.ButtonFace;
			this._btnAll.Location = new Point(14, 0x11f);
			this._btnAll.Name = StringTable.StringTable.Lookup(113420);
			this._btnAll.Size = new Size(0x4b, 0x1c);
			this._btnAll.TabIndex = 4;
			this._btnAll.Text = StringTable.StringTable.Lookup(113442);
			this._btnAll.UseVisualStyleBackColor = false;
			this._btnAll.Click += new EventHandler(this.Btn_Click_All);
			this._btnDel.BackColor = SystemColors.Control;
			this._btnDel.Location = new Point(14, 0xa8);
			this._btnDel.Name = StringTable.StringTable.Lookup(113450);
			this._btnDel.Size = new Size(0x4b, 0x1f);
			this._btnDel.TabIndex = 5;
			this._btnDel.Text= StringTable.StringTable.Lookup(17114);
			this._btnDel.UseVisualStyleBackColor = false;
			this._btnDel.Click += new EventHandler(this.Btn_Click_Del);
			this._btnFiltered.Location = new Point(14, 0x194);
			this._btnFiltered.Name = StringTable.StringTable.Lookup(113472);
			this._btnFiltered.Size = new Size(0x4b, 0x20);
			this._btnFiltered.TabIndex = 7;
			this._btnFiltered.Text= StringTable.StringTable.Lookup(101266);
			this._btnFiltered.UseVisualStyleBackColor = true;
			this._btnFiltered.Click += new EventHandler(this.Btn_Click_Select);
			this._btnSelected.Location = new Point(14, 350);
			this._btnSelected.Name = StringTable.StringTable.Lookup(76814);
			this._btnSelected.Size = new Size(0x4b, 0x22);
			this._btnSelected.TabIndex = 8;
			this._btnSelected.Text= StringTable.StringTable.Lookup(101304);
			this._btnSelected.UseVisualStyleBackColor = true;
			this._btnSelected.Click += new EventHandler(this.Btn_Click_Exit);
			this._lblCaption.AutoSize = true;
			this._lblCaption.Font = new Font("Arial", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this._lblCaption.Location = new Point(11, 7);
			this._lblCaption.Name = StringTable.StringTable.Lookup(13280);
			this._lblCaption.Size = new Size(0x62, 0x13);
			this._lblCaption.TabIndex = 9;
			this._lblCaption.Text= StringTable.StringTable.Lookup(113536);
			this._lblCaption2.AutoSize = true;
			this._lblCaption2.Font = new Font("Arial", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this._lblCaption2.Location = new Point(0x75, 0x27);
			this._lblCaption2.Name = StringTable.StringTable.Lookup(13228);
			this._lblCaption2.Size = new Size(0x5e, 0x13);
			this._lblCaption2.TabIndex = 10;
			this._lblCaption2.Text= StringTable.StringTable.Lookup(113570);
			this._txtFilter.Location = new Point(13, 0x23);
			this._txtFilter.Margin = new Padding(2);
			this._txtFilter.Name = StringTable.StringTable.Lookup(113602);
			this._txtFilter.Size = new Size(0xd2, 0x15);
			this._txtFilter.TabIndex = 11;
			this._txtFilter.TextChanged += new EventHandler(this.Txt_TextChanged_Filter);
            this._txtFilter.KeyDown += new KeyEventHandler(this.Txt_KeyDown_Filter);
			this._btnX.Location = new Point(0xe3, 0x22);
			this._btnX.Margin = new Padding(2);
			this._btnX.Name = StringTable.StringTable.Lookup(113632);
			this._btnX.Size = new Size(0x33, 0x14);
			this._btnX.TabIndex = 12;
			this._btnX.Text= StringTable.StringTable.Lookup(113658);
			this._btnX.UseVisualStyleBackColor = true;
			this._btnX.Click += new EventHandler(this._btnClear_Click);
			this._ss.Items.AddRange(new ToolStripItem[] { this._tsStatusLabel });
			this._ss.Location = new Point(0, 0x1df);
			this._ss.Name = StringTable.StringTable.Lookup(12834);
			this._ss.Size = new Size(0x2fc, 0x16);
			this._ss.TabIndex = 14;
			this._ss.Text= StringTable.StringTable.Lookup(12834);
			this._tsStatusLabel.Name = StringTable.StringTable.Lookup(12862);
			this._tsStatusLabel.Size = new Size(0x2c, 0x11);
			this._tsStatusLabel.Text= StringTable.StringTable.Lookup(43620);
			this._panel.BackColor = SystemColors.ButtonShadow;
			this._panel.Dock = DockStyle.Fill;
			this._panel.Location = new Point(0, 0);
			this._panel.Name = StringTable.StringTable.Lookup(89652);
			this._panel.Panel1.BackColor = SystemColors.Control;
			this._panel.Panel1.Controls.Add(this._listSelect);
			this._panel.Panel1.Controls.Add(this._lblCaption);
			this._panel.Panel1.Controls.Add(this._btnX);
			this._panel.Panel1.Controls.Add(this._txtFilter);
			this._panel.Panel2.BackColor = SystemColors.Control;
			this._panel.Panel2.Controls.Add(this._distributionGroups);
			this._panel.Panel2.Controls.Add(this._lblPartCategory);
			this._panel.Panel2.Controls.Add(this._listFilter);
			this._panel.Panel2.Controls.Add(this._btnPanel);
			this._panel.Panel2.Controls.Add(this._lblCaption2);
			this._panel.Size = new Size(0x2fc, 0x1df);
			this._panel.SplitterDistance = 0x144;
			this._panel.SplitterWidth = 5;
			this._panel.TabIndex = 15;
			this._listFilter.Dock = DockStyle.Bottom;
			this._listFilter.FormattingEnabled = true;
			this._listFilter.ItemHeight = 12;
			this._listFilter.Location = new Point(111, 0x43);
			this._listFilter.Name = StringTable.StringTable.Lookup(113672);
			this._listFilter.SelectionMode = SelectionMode.MultiExtended;
			this._listFilter.Size = new Size(0x144, 0x19c);
			this._listFilter.Sorted = true;
			this._listFilter.TabIndex = 12;
			this._btnPanel.BackColor = SystemColors.Control;
			this._btnPanel.Controls.Add(this._btnDel);
			this._btnPanel.Controls.Add(this._btnSelected);
			this._btnPanel.Controls.Add(this._btnClear);
			this._btnPanel.Controls.Add(this._btnFiltered);
			this._btnPanel.Controls.Add(this._btnAdd);
			this._btnPanel.Controls.Add(this._btnAll);
			this._btnPanel.Dock = DockStyle.Left;
			this._btnPanel.Location = new Point(0, 0);
			this._btnPanel.Name = StringTable.StringTable.Lookup(67848);
			this._btnPanel.Size = new Size(0x6f, 0x1df);
			this._btnPanel.TabIndex = 11;
			this._lblPartCategory.AutoSize = true;
			this._lblPartCategory.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this._lblPartCategory.Location = new Point(0x77, 12);
			this._lblPartCategory.Name = StringTable.StringTable.Lookup(13174);
			this._lblPartCategory.Size = new Size(0x3b, 15);
			this._lblPartCategory.TabIndex = 13;
			this._lblPartCategory.Text= StringTable.StringTable.Lookup(113702);
			this._distributionGroups.FormattingEnabled = true;
			this._distributionGroups.Location = new Point(184, 10);
			this._distributionGroups.Name = StringTable.StringTable.Lookup(89886);
			this._distributionGroups.Size = new Size(0xa3, 20);
			this._distributionGroups.TabIndex = 14;
			this._distributionGroups.SelectedIndexChanged += new EventHandler(this._distributionGroups_SelectedIndexChanged);
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(0x2fc, 0x1f5);
			base.Controls.Add(this._panel);
			base.Controls.Add(this._ss);
			base.Icon = (Icon)resources.GetObject(StringTable.StringTable.Lookup(101358));
			this.Name = StringTable.StringTable.Lookup(113724);
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = StringTable.StringTable.Lookup(113760);
			base.Load += new EventHandler(this.TestSelectWindow_Load);
			base.Shown += new EventHandler(this.TestSelectWindow_Shown);
			this._ss.ResumeLayout(false);
			this._ss.PerformLayout();
			this._panel.Panel1.ResumeLayout(false);
			this._panel.Panel1.PerformLayout();
			this._panel.Panel2.ResumeLayout(false);
			this._panel.Panel2.PerformLayout();
			((ISupportInitialize)this._panel).EndInit();
			this._panel.ResumeLayout(false);
			this._btnPanel.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
