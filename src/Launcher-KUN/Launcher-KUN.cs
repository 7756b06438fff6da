/*
 * Shows a fixed-size launcher window whose items (a target file or folder with an icon, a display
 * name and command-line options) are grouped into pages, and starts a target on a click or on
 * Space or Return. At start-up the settings file supplies the window position and a scale factor,
 * and the data file supplies the pages and items; both files are written back when the form
 * closes. Each user action changes the pages list and the CurrentPage and CurrentItem fields, then
 * calls DispPage, which rebuilds the whole window from that state. Drag reordering is split across
 * MouseDown, MouseMove and MouseUp handlers that share the from/to index fields. Several edits
 * save with WriteDataFile and then reload with ReadDataFile, which renumbers the pages and
 * rebuilds every Item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using System.Diagnostics;
using System.IO;
using IWshRuntimeLibrary;

namespace Launcher_KUN
{
	/// <summary>
	/// The form owns all launcher state: the page list, the page buttons reused across redraws, the
	/// selection indexes and the drag indexes. Every handler below reads and writes these fields
	/// directly.
	/// </summary>
	public class FormLauncher : Form
	{
		//定数
		const string INI_FILE = "設定ファイル.ini";
		/// <summary>
		/// Both file paths are relative, so they resolve against the process working directory;
		/// WriteDataFile creates the Data folder when it is missing.
		/// </summary>
		const string DATA_FILE = "Data/DataFile.txt";
		/// <summary>
		/// Fallback icon source for targets without an extension and for any item whose icon file
		/// does not exist; Icon.ExtractAssociatedIcon throws if this file is missing as well.
		/// </summary>
		const string FOLDER_ICON_FILE = "Icon/folder.ico";
		/// <summary>
		/// Added twice to the window height in DispPage, and used as extra width in each edit
		/// dialog.
		/// </summary>
		const int TITLE_HEIGHT = 20;
		/// <summary>
		/// Unscaled page-button height; DispPage multiplies it by the scale factor, so at factor
		/// 1.5 buttons are 36 pixels high.
		/// </summary>
		const int PAGE_BUTTON_HEIGHT = 24;

		//DoubleClickPictureBoxクラス
		public class DoubleClickPictureBox : PictureBox
		{
			public DoubleClickPictureBox()
			{
				// Turns on both click styles so that MouseDoubleClick is raised; the right
				// double-click delete handlers depend on it.
				SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, true);
			}
			//離した位置がコントロール内の時だけクリック
			protected override void OnMouseClick(MouseEventArgs e)
			{
				// The drag handlers set Capture, so a release outside the control still reaches
				// it; this check drops such a release, so dragging off an icon and letting go does
				// not start the target.
				if (ClientRectangle.Contains(e.Location))
					base.OnMouseClick(e);
			}
		}
		//DoubleClickButtonクラス
		public class DoubleClickButton : Button
		{
			public DoubleClickButton()
			{
				// Button normally suppresses double-click events; enabling the style lets the
				// right double-click delete handler fire.
				SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, true);
			}
			//離した位置がコントロール内の時だけクリック
			protected override void OnMouseClick(MouseEventArgs e)
			{
				// Same release-inside check as the picture box, so ending a drag elsewhere does
				// not launch the item.
				if (ClientRectangle.Contains(e.Location))
					base.OnMouseClick(e);
			}
		}
		//Pageクラス
		public class Page
		{
			//変数
			public string pageName;
			/// <summary>
			/// List order is both the top-to-bottom display order and the item number written to
			/// the data file.
			/// </summary>
			public List<Item> items = new List<Item>();   //アイテムリスト

			//コンストラクタ
			public Page(int index)
			{
				// Uses the default name pattern that MinEmptyNumber searches when it picks the
				// next free number.
				pageName = String.Format("グループ{0}", index);
			}
			public Page(int index, string file)
			{
				pageName = String.Format("グループ{0}", index);
				// The Item constructor loads the icon, so its fallback rules apply here too.
				items.Add(new Item(file));
			}

			//アイテム追加
			public void AddItem(Item item)
			{
				items.Add(item);
			}
			public void AddItem(string file)
			{
				items.Add(new Item(file));
			}

			//アイテム削除
			public void DelItem(int itemIndex)
			{
				// RemoveAt throws ArgumentOutOfRangeException for an index outside the list, so
				// callers must pass a valid position.
				items.RemoveAt(itemIndex);
				return;
			}

			//アイテム移動
			public void MoveItem(int index1, int index2)
			{
				// Moves the item at index1 to just before the element that was at index2. Moving
				// down, (0,3) on [A,B,C,D] inserts A at 3 to give [A,B,C,A,D], then removes index
				// 0, leaving [B,C,A,D] with A at 2. Moving up, (3,1) inserts D at 1 to give
				// [A,D,B,C,D]; the original D has shifted to 4, which is why index1 + 1 is
				// removed, leaving [A,D,B,C].
				if (index1 == index2)
				{
					return;
				}
				else if (index1 < index2)
				{
					items.Insert(index2, items[index1]);
					items.RemoveAt(index1);
				}
				else
				{
					items.Insert(index2, items[index1]);
					items.RemoveAt(index1 + 1);
				}
			}
		}
		//Itemクラス
		public class Item
		{
			//変数
			public DoubleClickPictureBox pictureBox;
			/// <summary>
			/// Each item owns its icon and name controls; DispPage re-adds these same objects on
			/// every redraw, so their handlers are attached only the first time.
			/// </summary>
			public DoubleClickButton button;
			/// <summary>
			/// Path whose associated icon is shown; after a load from the data file it can differ
			/// from the target.
			/// </summary>
			public string iconFileName;
			public string targetFileName;
			public string itemName;
			/// <summary>
			/// Passed to Process.Start as the argument string together with the target.
			/// </summary>
			public string commandLineOption;

			//コンストラクタ
			public Item()
			{
				// Blank item with no image; ReadDataFile and the drop handlers use the file-name
				// constructor instead.
				pictureBox = new DoubleClickPictureBox();
				pictureBox.AllowDrop = true;
				button = new DoubleClickButton();
				button.AllowDrop = true;
				iconFileName = "";
				targetFileName = "";
				itemName = "";
				commandLineOption = "";
			}
			public Item(string FileName)
			{
				pictureBox = new DoubleClickPictureBox();
				pictureBox.AllowDrop = true;
				button = new DoubleClickButton();
				button.AllowDrop = true;
				// A name with any extension is its own icon source; a name without one, such as a
				// folder, uses the folder icon file.
				if ("" != Path.GetExtension(FileName))
					iconFileName = FileName;
				else
					iconFileName = FOLDER_ICON_FILE;
				// Uses the folder icon when the chosen file does not exist, so a missing target
				// still gets an image.
				pictureBox.Image = Icon.ExtractAssociatedIcon(File.Exists(iconFileName) ? iconFileName : FOLDER_ICON_FILE).ToBitmap();
				targetFileName = FileName;
				// The label defaults to the last path segment; ReadDataFile overwrites it with the
				// saved name.
				itemName = Path.GetFileName(targetFileName);
				commandLineOption = "";
				button.Text = itemName;
			}
		}

		/// <summary>
		/// X and Y hold the start-up window position from the settings file. CurrentPage indexes
		/// pages, and CurrentItem indexes that page's items, with -1 meaning no item is selected
		/// and the page button has focus. Only CurrentItem has the -1 initializer; the other three
		/// start at 0.
		/// </summary>
		int X, Y, CurrentPage, CurrentItem = -1;
		/// <summary>
		/// True while DispPage rebuilds; the GotFocus handlers check it so that Select calls made
		/// during a redraw do not start another redraw.
		/// </summary>
		bool OnDisplay;
		/// <summary>
		/// Scale multiplier read from the settings file; DispPage combines it with the primary
		/// screen width.
		/// </summary>
		double bairituHosei;
		/// <summary>
		/// Indexed by page number. DispPage reuses the button at each index across redraws, which
		/// keeps the page index captured by its handlers valid.
		/// </summary>
		List<Button> pageButtons = new List<Button>();
		List<Page> pages = new List<Page>();
		/// <summary>
		/// -1 means no page drag is in progress. MouseDown sets both from and to, MouseMove updates
		/// to, and MouseUp uses them and resets from.
		/// </summary>
		int fromPageIndex = -1;
		int toPageIndex = -1;
		/// <summary>
		/// Same protocol for dragging items within the current page, shared by the icon and name
		/// controls.
		/// </summary>
		int fromItemIndex = -1;
		int toItemIndex = -1;

		public FormLauncher()
		{
			// The designer-style setup runs first; ReadInitialFile must run before Location is
			// set, because it fills X and Y.
			InitializeComponent();

			ReadInitialFile();

			StartPosition = FormStartPosition.Manual;
			Location = new Point(X, Y);
			// This size is only a placeholder; DispPage sets the minimum, maximum and actual size
			// from the content.
			Size = new Size(0, 0);
			ShowIcon = false;
			BackColor = Color.LightBlue;
			Text = "Launcher君";

			AllowDrop = true;
			// The form sees key events before the focused child control, so FormLauncher_KeyUp
			// handles Space, Return and Delete wherever the focus is.
			KeyPreview = true;

			DoubleBuffered = true;
			// Each handler is attached only when IsEventHandlerAttached finds none. For events
			// whose key is not declared on Control, that check returns false, so the handler is
			// attached.
			if (!IsEventHandlerAttached(this, "Load"))
				Load += (s, e) => FormLauncher_Load(s, e);
			if (!IsEventHandlerAttached(this, "DragEnter"))
				DragEnter += (s, e) => FormLauncher_DragEnter(s, e);
			if (!IsEventHandlerAttached(this, "DragDrop"))
				DragDrop += (s, e) => FormLauncher_DragDrop(s, e);
			if (!IsEventHandlerAttached(this, "MouseEnter"))
				MouseEnter += (s, e) => FormLauncher_MouseEnter(s, e);
			if (!IsEventHandlerAttached(this, "MouseDoubleClick"))
				MouseDoubleClick += (s, e) => FormLauncher_MouseDoubleClick(s, e);
			if (!IsEventHandlerAttached(this, "FormClosing"))
				FormClosing += (s, e) => FormLauncher_FormClosing(s, e);
			if (!IsEventHandlerAttached(this, "KeyUp"))
				KeyUp += (s, e) => FormLauncher_KeyUp(s, e);
		}

		//初期処理
		private void FormLauncher_Load(object s, EventArgs e)
		{
			// Pages are loaded here rather than in the constructor. Page 0 is then shown with
			// CurrentItem still -1, so the first page button gets focus.
			ReadDataFile();

			CurrentPage = 0;
			DispPage(CurrentPage);
		}



		//設定ファイル読み込み
		private void ReadInitialFile()
		{
			// The settings file holds one value per line: X, Y and the scale factor.
			string initialData;
			string[] splitInitialData;

			try
			{
				// A missing or unreadable file becomes an empty string, which splits into one part
				// and therefore takes the default branch.
				initialData = File.ReadAllText(INI_FILE);
			}
			catch
			{
				initialData = "";
			}
			splitInitialData = initialData.Split('\n');

			// WriteInitialFile ends each of its three values with a newline, so a file it wrote
			// splits into exactly four parts, the last one empty; any other count gives position
			// 0,0 and factor 1.0. In a four-part file, a non-numeric value makes Parse throw out
			// of the constructor. Reading and writing both use the current culture, so the decimal
			// separator round-trips on the same machine.
			if (4 == splitInitialData.Length)
			{
				X = int.Parse(splitInitialData[0]);
				Y = int.Parse(splitInitialData[1]);
				bairituHosei = double.Parse(splitInitialData[2]);
			}
			else
			{
				X = 0;
				Y = 0;
				bairituHosei = 1.0;
			}

			return;
		}
		//設定ファイル書き込み
		private void WriteInitialFile()
		{
			string data = "";

			// Saves the current Location, not the X and Y read at start, so a moved window reopens
			// where it was closed.
			data += Location.X.ToString() + "\n";
			data += Location.Y.ToString() + "\n";
			data += bairituHosei.ToString() + "\n";

			try
			{
				File.WriteAllText(INI_FILE, data);
			}
			catch (Exception ex)
			{
				// A failure is reported and swallowed, so closing the form still goes ahead.
				MessageBox.Show("設定ファイルに書き込めません。\n" + ex.Message);
				return;
			}
		}



		//データファイル読み込み
		private void ReadDataFile()
		{
			string dataFile;
			string[] splitDataFile;
			string[] splitLine;
			// Index of the last page created; it starts at -1 so that the first valid line opens
			// page 0.
			int num = -1;
			string pageName = "";

			// Clears pages first, so each call builds new Item objects and controls and the
			// earlier ones are no longer shown.
			pages.Clear();

			try
			{
				dataFile = File.ReadAllText(DATA_FILE);
			}
			catch
			{
				dataFile = "";
			}

			// The text is split on '\n' only; a trailing '\r' from CRLF files stays in the last
			// field, and Trim removes it.
			splitDataFile = dataFile.Split('\n');
			// Starts at 1 to skip the header line that WriteDataFile puts first.
			for (int i = 1; i < splitDataFile.Length; i++)
			{
				// Fields are split on raw commas before unescaping, which is why stored values
				// write their commas as %2C.
				splitLine = splitDataFile[i].Split(',');
				for (int k = 0; k < splitLine.Length; k++)
					splitLine[k] = UnescapeValue(splitLine[k]);
				// Only lines with exactly seven fields are used; blank lines and lines with stray
				// commas are skipped without notice.
				if (7 == splitLine.Length)
				{
					// Group numbers are compared, not used as indexes: any larger number opens the
					// next page at num + 1, so saved numbers 0, 2 and 5 load as pages 0, 1 and 2.
					// Each page takes its name from the first line of its group.
					if (num < int.Parse(splitLine[0].Trim()))
					{
						num++;
						pageName = splitLine[1].Trim();
						pages.Add(new Page(num));
						pages[num].pageName = pageName;
					}
					else if (pageName != splitLine[1].Trim())
					{
						// A later line with a different group name only triggers a notice; the
						// item still joins the current page under the first name.
						MessageBox.Show("グループ名に一貫性がありません。\n修正します。");
					}
					// The constructor picks an icon from the target; the saved icon path then
					// replaces iconFileName, and DispPage reloads the image from it.
					Item item = new Item(splitLine[5].Trim());
					item.itemName = splitLine[3].Trim();
					item.iconFileName = splitLine[4].Trim();
					item.targetFileName = splitLine[5].Trim();
					item.commandLineOption = splitLine[6].Trim();
					pages[num].AddItem(item);
					// The item number is also only checked: the item's position comes from its
					// order in the file, and a mismatch just shows a notice.
					if (int.Parse(splitLine[2].Trim()) != pages[num].items.Count - 1)
					{
						MessageBox.Show("アイテム番号に一貫性がありません。\n修正します。");
					}
				}
			}
			// Ends with one empty page, which DispPage shows with the empty-page label and which
			// serves as the drop target for starting a new group.
			pages.Add(new Page(MinEmptyNumber(pages)));
		}
		//データファイルの値: 「%」「,」は「%25」「%2C」で書く
		private static string EscapeValue(string value)
		{
			// Percent signs are escaped first so that the % signs added for commas are not escaped
			// again; "a,b%" becomes "a%2Cb%25".
			return value.Replace("%", "%25").Replace(",", "%2C");
		}
		private static string UnescapeValue(string value)
		{
			// Reverses EscapeValue: "a%2Cb%25" returns "a,b%". A literal "%2C" is saved as
			// "%252C", which contains no "%2C" for the first pass to match, so it comes back
			// unchanged.
			return value.Replace("%2C", ",").Replace("%25", "%");
		}
		//データファイル書き込み
		private void WriteDataFile()
		{
			// The header names the seven columns, and the reader skips it. Fields are joined with
			// ", " and the reader trims the spaces, so leading and trailing blanks in values do
			// not survive a round trip.
			string data = "グループ番号, グループ名, アイテム番号, アイテム名, アイコンファイル, 対象ファイル（フォルダ）, コマンドラインオプション\n";

			for (int p = 0; p < pages.Count; p++)
			{
				// Empty pages are not written, but p still counts them, so numbers can have gaps:
				// pages [A, empty, B] are saved as groups 0 and 2 and reload as pages 0 and 1.
				if (0 != pages[p].items.Count)
				{
					for (int i = 0; i < pages[p].items.Count; i++)
					{
						Item item = pages[p].items[i];
						data += string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}\n"
							, p
							, EscapeValue(pages[p].pageName)
							, i
							, EscapeValue(item.itemName)
							, EscapeValue(item.iconFileName)
							, EscapeValue(item.targetFileName)
							, EscapeValue(item.commandLineOption));
					}
				}
			}

			try
			{
				// Creates the Data folder on the first save; an existing folder is left as it is.
				Directory.CreateDirectory(Path.GetDirectoryName(DATA_FILE));
				File.WriteAllText(DATA_FILE, data);
			}
			catch (Exception ex)
			{
				// Errors are reported and swallowed, so callers go on to ReadDataFile, which then
				// reads whatever is on disk.
				MessageBox.Show("データファイルに書き込めません。\n" + ex.Message);
				return;
			}
		}

		//画面描画
		private void DispPage(int page)
		{
			// Rebuilds the whole window for the given page: page buttons flowing across the top,
			// then one icon and one name button per item. The selection is snapshotted here and
			// written back at the end, after any correction.
			int tempCurrentPage = CurrentPage;
			int tempCurrentItem = CurrentItem;
			int nextY = 0;

			// Set for the whole rebuild so that GotFocus handlers fired by control changes or
			// Select do not start another redraw.
			OnDisplay = true;

			// Removes every child; the reused page buttons and item controls are added back below.
			Controls.Clear();

			// Scale = settings factor × primary screen width / 1920. Factor 1.0 on a
			// 2560-pixel-wide screen gives 1.333, so icons become 42 pixels and the button area
			// 309 pixels wide.
			double hosei = bairituHosei * Screen.PrimaryScreen.Bounds.Width / 1920d;

			int itemCount;
			try
			{
				// A page index outside the list counts as zero items here.
				itemCount = pages[page].items.Count;
			}
			catch (Exception)
			{
				itemCount = 0;
			}

			MaximizeBox = false;
			for (int p = 0; p < pages.Count; p++)
			{
				int pageIndex = p;
				// Hidden auto-size label used only to measure the button text in the button's
				// font; it is removed once its width has been read.
				Label templabel = new Label();
				templabel.Visible = false;
				templabel.AutoSize = true;
				pageButtons.Add(new DoubleClickButton());
				Controls.Add(templabel);
				Controls.Add(pageButtons[pageIndex]);

				//pageButtons
				pageButtons[pageIndex].TabStop = true;
				// Tab order starts after the current page and wraps: with three pages and page 1
				// current, pages 2, 0 and 1 get 100, 200 and 300. The current page's own offset of
				// 0 takes the second branch and becomes pages.Count × 100, which puts it last.
				// Items on the shown page get 1, 2, 3 and so come first.
				pageButtons[pageIndex].TabIndex = ((pageIndex - tempCurrentPage) > 0) ? ((pageIndex - tempCurrentPage) % pages.Count) * 100 : (((pageIndex - tempCurrentPage) % pages.Count) + pages.Count) * 100;

				if (pageIndex == tempCurrentPage)
				{
					pageButtons[pageIndex].BackColor = Color.Red;
				}
				else
				{
					pageButtons[pageIndex].BackColor = Color.HotPink;
				}
				pageButtons[pageIndex].FlatStyle = FlatStyle.Flat;
				if (0 != pages[pageIndex].items.Count)
				{
					// Doubling & keeps WinForms from treating it as a mnemonic marker.
					pageButtons[pageIndex].Text = pages[pageIndex].pageName.Replace("&", "&&");
				}
				else
				{
					// Pages without items show the empty-page label and are skipped by Tab.
					pageButtons[pageIndex].Text = "空";
					pageButtons[pageIndex].TabStop = false;
				}
				pageButtons[pageIndex].TextAlign = ContentAlignment.MiddleLeft;
				// The font size is truncated to a whole number: at factor 1 it is 8. A factor
				// below 0.125 would give 0, which Font rejects.
				pageButtons[pageIndex].Font = new Font(pageButtons[pageIndex].Font.FontFamily, (int)(hosei * 8.0));
				templabel.Font = pageButtons[pageIndex].Font;
				templabel.Text = pageButtons[pageIndex].Text;
				// The width is the measured text plus 10, but never less than 24 scaled pixels.
				int tempwidth = Math.Max(templabel.Width + 10, (int)(hosei * 24));
				Controls.Remove(templabel);
				if (0 != pages[pageIndex].items.Count)
				{
					pageButtons[pageIndex].Width = tempwidth;
					pageButtons[pageIndex].Height = (int)(hosei * PAGE_BUTTON_HEIGHT);
				}
				else
				{
					pageButtons[pageIndex].Size = new Size((int)(hosei * 24), (int)(hosei * PAGE_BUTTON_HEIGHT));
				}

				if (0 == pageIndex)
				{
					pageButtons[0].Location = new Point(0, 0);
					nextY = pageButtons[0].Location.Y + pageButtons[0].Height;
				}
				else
				{
					// Buttons fill a row 232 scaled pixels wide and wrap to x 0, under the
					// previous button, when the next one would overflow. At factor 1 with 80-pixel
					// buttons, the first two fit at 0 and 80; the third would end at 240, so it
					// starts a new row at y 24. nextY is updated only when a row begins, so it
					// holds the bottom of the last row.
					if (hosei * 232 >= (pageButtons[pageIndex - 1].Location.X + pageButtons[pageIndex - 1].Width) + pageButtons[pageIndex].Width)
					{
						pageButtons[pageIndex].Location = new Point(pageButtons[pageIndex - 1].Location.X + pageButtons[pageIndex - 1].Width, pageButtons[pageIndex - 1].Location.Y);
					}
					else
					{
						pageButtons[pageIndex].Location = new Point(0, pageButtons[pageIndex - 1].Location.Y + pageButtons[pageIndex - 1].Height);
						nextY = pageButtons[pageIndex].Location.Y + pageButtons[pageIndex].Height;
					}
				}
				// Handlers are attached once per reused button. The lambdas capture pageIndex, a
				// copy made in each iteration, because the for variable p is shared by all
				// iterations.
				if (!IsEventHandlerAttached(pageButtons[pageIndex], "GotFocus"))
					pageButtons[pageIndex].GotFocus += (s, e) => PageButton_GotFocus(s, e, pageIndex);
				if (!IsEventHandlerAttached(pageButtons[pageIndex], "MouseDown"))
					pageButtons[pageIndex].MouseDown += (s, e) => PageButton_MouseDown(s, e);
				if (!IsEventHandlerAttached(pageButtons[pageIndex], "MouseMove"))
					pageButtons[pageIndex].MouseMove += (s, e) => PageButton_MouseMove(s, e);
				if (!IsEventHandlerAttached(pageButtons[pageIndex], "MouseUp"))
					pageButtons[pageIndex].MouseUp += (s, e) => PageButton_MouseUp(s, e);
				if (!IsEventHandlerAttached(pageButtons[pageIndex], "MouseHover"))
					pageButtons[pageIndex].MouseHover += (s, e) => PageButton_MouseHover(s, e, pageIndex);
				if (!IsEventHandlerAttached(pageButtons[pageIndex], "MouseClick"))
					pageButtons[pageIndex].MouseClick += (s, e) => PageButton_MouseClick(s, e, pageIndex);
				if (!IsEventHandlerAttached(pageButtons[pageIndex], "MouseDoubleClick"))
					pageButtons[pageIndex].MouseDoubleClick += (s, e) => PageButton_MouseDoubleClick(s, e, pageIndex);
				pageButtons[pageIndex].AllowDrop = true;
				if (!IsEventHandlerAttached(pageButtons[pageIndex], "DragEnter"))
					pageButtons[pageIndex].DragEnter += (s, e) => PageButton_DragEnter(s, e, pageIndex);
				if (!IsEventHandlerAttached(pageButtons[pageIndex], "DragDrop"))
					pageButtons[pageIndex].DragDrop += (s, e) => PageButton_DragDrop(s, e, pageIndex);
			}

			// Items form one column under the page buttons: a square icon at x 0 and a 200-wide
			// name button beside it, each row 32 scaled pixels high.
			Page tempPage = pages[page];
			for (int i = 0; i < itemCount; i++)
			{
				int itemIndex = i;
				tempPage.items[itemIndex].pictureBox.Size = new Size((int)(hosei * 32), (int)(hosei * 32));
				if (0 == itemIndex)
					tempPage.items[itemIndex].pictureBox.Location = new Point(0, nextY);
				else
				{
					tempPage.items[itemIndex].pictureBox.Location = new Point(0, tempPage.items[itemIndex - 1].pictureBox.Location.Y + tempPage.items[itemIndex - 1].pictureBox.Height);
				}
				nextY = tempPage.items[itemIndex].pictureBox.Location.Y + tempPage.items[itemIndex].pictureBox.Height;
				tempPage.items[itemIndex].pictureBox.BorderStyle = BorderStyle.FixedSingle;

				// The selected item is drawn dark gray on both its icon and its name.
				if (itemIndex == tempCurrentItem)
					tempPage.items[itemIndex].pictureBox.BackColor = Color.DarkGray;
				else
				{
					tempPage.items[itemIndex].pictureBox.BackColor = Color.LightGray;
				}
				// The image is reloaded from iconFileName on every redraw, so an icon path changed
				// in the data file appears after the next load.
				tempPage.items[itemIndex].pictureBox.Image = Icon.ExtractAssociatedIcon(File.Exists(tempPage.items[itemIndex].iconFileName) ? tempPage.items[itemIndex].iconFileName : FOLDER_ICON_FILE).ToBitmap();
				tempPage.items[itemIndex].pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].pictureBox, "MouseDown"))
					tempPage.items[itemIndex].pictureBox.MouseDown += (s, e) => PictureBox_MouseDown(s, e);
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].pictureBox, "MouseMove"))
					tempPage.items[itemIndex].pictureBox.MouseMove += (s, e) => PictureBox_MouseMove(s, e);
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].pictureBox, "MouseUp"))
					tempPage.items[itemIndex].pictureBox.MouseUp += (s, e) => PictureBox_MouseUp(s, e);
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].pictureBox, "MouseEnter"))
					tempPage.items[itemIndex].pictureBox.MouseEnter += (s, e) => PictureBox_MouseEnter(s, e);
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].pictureBox, "MouseClick"))
					tempPage.items[itemIndex].pictureBox.MouseClick += (s, e) => PictureBox_MouseClick(s, e);
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].pictureBox, "MouseDoubleClick"))
					tempPage.items[itemIndex].pictureBox.MouseDoubleClick += (s, e) => PictureBox_MouseDoubleClick(s, e);
				Controls.Add(tempPage.items[itemIndex].pictureBox);


				tempPage.items[itemIndex].button.TabStop = true;
				// Item buttons get TabIndex 1, 2, and so on, so Tab reaches them before any page
				// button.
				if (page == tempCurrentPage)
				{
					tempPage.items[itemIndex].button.TabIndex = itemIndex + 1;
				}
				tempPage.items[itemIndex].button.Size = new Size((int)(hosei * 200), (int)(hosei * 32));
				tempPage.items[itemIndex].button.Location = new Point((int)(hosei * 32), tempPage.items[itemIndex].pictureBox.Location.Y);
				tempPage.items[itemIndex].button.FlatStyle = FlatStyle.Flat;
				if (tempCurrentItem == itemIndex)
					tempPage.items[itemIndex].button.BackColor = Color.DarkGray;
				else
				{
					tempPage.items[itemIndex].button.BackColor = Color.LightGray;
				}
				tempPage.items[itemIndex].button.TextAlign = ContentAlignment.MiddleLeft;
				// Reads through pages[tempCurrentPage]; every caller passes CurrentPage, so this
				// is the same page as tempPage.
				tempPage.items[itemIndex].button.Font = new Font(pages[tempCurrentPage].items[itemIndex].button.Font.FontFamily, (int)(hosei * 8.0));
				tempPage.items[itemIndex].button.Text = pages[tempCurrentPage].items[itemIndex].itemName.Replace("&", "&&");
				// The handler captures itemIndex, the item's position when the handler was first
				// attached to this button.
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].button, "GotFocus"))
					tempPage.items[itemIndex].button.GotFocus += (s, e) => Button_GotFocus(s, e, itemIndex);
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].button, "MouseDown"))
					tempPage.items[itemIndex].button.MouseDown += (s, e) => Button_MouseDown(s, e);
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].button, "MouseMove"))
					tempPage.items[itemIndex].button.MouseMove += (s, e) => Button_MouseMove(s, e);
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].button, "MouseUp"))
					tempPage.items[itemIndex].button.MouseUp += (s, e) => Button_MouseUp(s, e);
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].button, "MouseEnter"))
					tempPage.items[itemIndex].button.MouseEnter += (s, e) => Button_MouseEnter(s, e);
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].button, "MouseClick"))
					tempPage.items[itemIndex].button.MouseClick += (s, e) => Button_MouseClick(s, e);
				if (!IsEventHandlerAttached(tempPage.items[itemIndex].button, "MouseDoubleClick"))
					tempPage.items[itemIndex].button.MouseDoubleClick += (s, e) => Button_MouseDoubleClick(s, e);
				Controls.Add(tempPage.items[itemIndex].button);
			}

			// The width is 232 scaled pixels plus 16. The height is the larger of 100 scaled
			// pixels and the content bottom plus title room, plus another TITLE_HEIGHT. At factor
			// 1, with one row of page buttons and three items, nextY is 120, so the height is
			// max(100, 156) + 20 = 176 and the width 248. Minimum, actual and maximum are set
			// equal, so the user cannot resize the window.
			this.MinimumSize = new Size((int)(hosei * 232 + 16), (int)Math.Max((hosei * 100), nextY + TITLE_HEIGHT + (hosei * 16)) + TITLE_HEIGHT);
			Size = this.MinimumSize;
			this.MaximumSize = this.MinimumSize;
			// With no selection, or a stale index past the end, focus goes to the current page
			// button and the selection is reset to -1; otherwise the selected item's button is
			// focused. Both Select calls happen while OnDisplay is still true.
			if (-1 == tempCurrentItem || tempPage.items.Count <= tempCurrentItem)
			{
				pageButtons[tempCurrentPage].Select();
				tempCurrentItem = -1;
			}
			else
			{
				tempPage.items[tempCurrentItem].button.Select();
			}

			CurrentPage = tempCurrentPage;
			CurrentItem = tempCurrentItem;

			OnDisplay = false;
		}



		//画面
		private void FormLauncher_DragEnter(object s, DragEventArgs e)
		{
			// Only file drops are accepted; anything else gets no drop effect.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Copy;
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}
		private void FormLauncher_DragDrop(object s, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				// Only the first dropped path is registered; the rest are ignored.
				var files = (string[])e.Data.GetData(DataFormats.FileDrop);
				string file = files[0];
				// The shortcut question is asked only for .lnk files. On Yes, the loop follows
				// shortcut after shortcut through the Windows Script Host until the path no longer
				// ends in .lnk; on No, the .lnk itself is registered.
				if ((".lnk" == Path.GetExtension(file))
						&& (DialogResult.Yes == MessageBox.Show("リンクファイルです。\nリンク先のファイルを追跡し、登録しますか？", "リンクファイルの追跡確認", MessageBoxButtons.YesNo)))
				{
					while (".lnk" == Path.GetExtension(file))
					{
						WshShell shell = new WshShell();
						file = ((IWshShortcut)shell.CreateShortcut(file)).TargetPath;

					}
				}
				// Dropping onto the empty page turns it into a real group, so a new empty page
				// with the lowest free default name is added to keep one available.
				if (0 == pages[CurrentPage].items.Count)
					pages.Add(new Page(MinEmptyNumber(pages)));
				pages[CurrentPage].AddItem(new Item(file));
				// The new item becomes the selection and is highlighted by the redraw.
				CurrentItem = pages[CurrentPage].items.Count - 1;
				DispPage(CurrentPage);
			}
		}
		private void FormLauncher_MouseEnter(object s, EventArgs e)
		{
			// Hovering activates the window and gives it focus, so keys work without a click.
			Activate();
			this.Focus();
		}
		private void FormLauncher_MouseDoubleClick(object s, MouseEventArgs e)
		{
			if (MouseButtons.Right == e.Button)
			{
				// A new menu is built on each right double-click and assigned to the form's
				// ContextMenuStrip property; the menu handlers dispose it and set the property
				// back to null.
				ContextMenuStrip = new ContextMenuStrip();

				//----------
				ContextMenuStrip.Items.Clear();

				ToolStripMenuItem changeGroupNameMenuItem = new ToolStripMenuItem();
				changeGroupNameMenuItem.Text = "グループ名変更";
				changeGroupNameMenuItem.ToolTipText = "グループ名を変更できます。";
				changeGroupNameMenuItem.Click += MenuItemChangeGroupName_Click;
				ContextMenuStrip.Items.Add(changeGroupNameMenuItem);

				ToolStripMenuItem changeItemNameMenuItem = new ToolStripMenuItem();
				changeItemNameMenuItem.Text = "アイテム名変更";
				changeItemNameMenuItem.ToolTipText = "アイテム名を変更できます。";
				changeItemNameMenuItem.Click += MenuItemChangeItemName_Click;
				ContextMenuStrip.Items.Add(changeItemNameMenuItem);

				ToolStripMenuItem changeCommandLineOption = new ToolStripMenuItem();
				changeCommandLineOption.Text = "コマンドラインオプション変更";
				changeCommandLineOption.ToolTipText = "コマンドラインオプションを変更できます。";
				changeCommandLineOption.Click += MenuItemChangeCommandLineOption_Click;
				ContextMenuStrip.Items.Add(changeCommandLineOption);

				ToolStripSeparator separator = new ToolStripSeparator();
				ContextMenuStrip.Items.Add(separator);

				ToolStripMenuItem editDataFile = new ToolStripMenuItem();
				editDataFile.Text = "DataFile直接編集（注意）";
				editDataFile.ToolTipText = "DataFileを直接編集できます。";
				editDataFile.Click += MenuItemEditDataFile_Click;
				ContextMenuStrip.Items.Add(editDataFile);

				ToolStripSeparator separatorCancel = new ToolStripSeparator();
				ContextMenuStrip.Items.Add(separatorCancel);

				ToolStripMenuItem cancel = new ToolStripMenuItem();
				cancel.Text = "キャンセル";
				cancel.ToolTipText = "コンテキストメニューをキャンセルします。";
				cancel.Click += MenuItemCancel_Click;
				ContextMenuStrip.Items.Add(cancel);

				//----------
				ContextMenuStrip.Show(this, PointToClient(Cursor.Position));
			}
		}

		/// <summary>
		/// Shows a modal grid with one row per non-empty page: the group number, the current name
		/// and an editable new name. Column widths come from temporary labels, and the update
		/// button copies the third column back into the pages. After the dialog closes, by the
		/// button or in any other way, the data is saved, reloaded and redrawn.
		/// </summary>
		private void MenuItemChangeGroupName_Click(object s, EventArgs e)
		{
			//メニューが非表示にならないので、一応。
			ContextMenuStrip.Dispose();
			// Cleared before the dialog opens, so a later right-click on the form does not show
			// this stale menu.
			ContextMenuStrip = null;

			int windowWidth = 0, windowHeight = 0;
			Form formSetting = new Form();
			formSetting.Text = "グループ名変更";

			//Labels
			Label[] titleLabels = new Label[3];
			List<List<Label>> labelss = new List<List<Label>>();
			int[] widths;
			for (int i = 0; i < titleLabels.Length; i++)
			{
				titleLabels[i] = new Label();
				formSetting.Controls.Add(titleLabels[i]);
			}
			titleLabels[0].Text = "グループ番号";
			titleLabels[1].Text = "現在のグループ名";
			titleLabels[2].Text = "変更グループ名";

			//TextBoxes
			List<List<TextBox>> textBoxess = new List<List<TextBox>>();
			widths = new int[titleLabels.Length];
			for (int j = 0; j < titleLabels.Length; j++)
			{
				widths[j] = 0;
				titleLabels[j].AutoSize = true;
				// Each column's width starts from its header text width plus 10 pixels of padding.
				widths[j] = titleLabels[j].Width + 10;
			}
			for (int p = 0; p < pages.Count; p++)
			{
				if (0 != pages[p].items.Count)
				{
					List<Label> tempLabels = new List<Label>();
					List<TextBox> tempTextBoxes = new List<TextBox>();
					tempLabels.Clear();
					tempTextBoxes.Clear();
					for (int i = 0; i < titleLabels.Length; i++)
					{
						tempLabels.Add(new Label());
						tempTextBoxes.Add(new TextBox());
						// Each measuring label uses the text box font, so its width matches what
						// the box will show.
						tempLabels[i].Font = tempTextBoxes[i].Font;
						switch (i)
						{
							case 0:
								tempLabels[i].Text = p.ToString();
								tempTextBoxes[i].Text = p.ToString();
								break;
							case 1:
							case 2:
								tempLabels[i].Text = pages[p].pageName;
								tempTextBoxes[i].Text = pages[p].pageName;
								break;
						}
						// Only the last column can be edited or reached with Tab; its TabIndex is
						// the page index, so Tab follows page order.
						if (2 != i)
						{
							tempLabels[i].AutoSize = true;
							tempTextBoxes[i].AutoSize = false;
							tempTextBoxes[i].ReadOnly = true;
							tempTextBoxes[i].TabStop = false;
						}
						else
						{
							tempLabels[i].AutoSize = true;
							tempTextBoxes[i].AutoSize = false;
							tempTextBoxes[i].ReadOnly = false;
							tempTextBoxes[i].TabStop = true;
							tempTextBoxes[i].TabIndex = p;
						}
					}
					// Labels are added only to read their AutoSize width and are removed right
					// after. The editable column gets twice the text width so that longer names
					// fit.
					for (int i = 0; i < titleLabels.Length; i++)
					{
						formSetting.Controls.Add(tempLabels[i]);
						formSetting.Controls.Add(tempTextBoxes[i]);
						if (2 != i)
							widths[i] = Math.Max(tempLabels[i].Width + 10, widths[i]);
						else
						{
							widths[i] = Math.Max(tempLabels[i].Width * 2 + 10, widths[i]);
						}
					}
					labelss.Add(tempLabels);
					textBoxess.Add(tempTextBoxes);
					for (int i = 0; i < titleLabels.Length; i++)
					{
						formSetting.Controls.Remove(tempLabels[i]);
					}
				}
			}
			for (int j = 0; j < titleLabels.Length; j++)
			{
				titleLabels[j].AutoSize = false;
				titleLabels[j].Width = widths[j];

				if (0 == j)
				{
					titleLabels[j].Location = new Point(0, 0);
					// The window width is the sum of the column widths plus TITLE_HEIGHT of slack.
					windowWidth = TITLE_HEIGHT + widths[j];
				}
				else
				{
					titleLabels[j].Location = new Point(titleLabels[j - 1].Location.X + titleLabels[j - 1].Width, 0);
					windowWidth += widths[j];
				}
			}
			// Boxes are placed left to right from the previous box's right edge, and each row sits
			// under the same column of the row above, starting under the header.
			for (int p = 0; p < textBoxess.Count; p++)
			{
				for (int i = 0; i < textBoxess[p].Count; i++)
				{
					if (0 == p)
					{
						if (0 == i)
						{
							textBoxess[p][i].Location = new Point(0, titleLabels[0].Location.Y + titleLabels[0].Height);
						}
						else
						{
							textBoxess[p][i].Location = new Point(textBoxess[p][i - 1].Location.X + textBoxess[p][i - 1].Width, titleLabels[0].Location.Y + titleLabels[0].Height);
						}
					}
					else
					{
						if (0 == i)
						{
							textBoxess[p][i].Location = new Point(0, textBoxess[p - 1][i].Location.Y + textBoxess[p - 1][i].Height);
						}
						else
						{
							textBoxess[p][i].Location = new Point(textBoxess[p][i - 1].Location.X + textBoxess[p][i - 1].Width, textBoxess[p - 1][i].Location.Y + textBoxess[p - 1][i].Height);
						}
					}
					textBoxess[p][i].Width = widths[i];
				}
			}

			//Button
			Button button = new Button();
			formSetting.Controls.Add(button);
			button.Text = "更新";
			// The button goes under the last row, or under the header when no page has items.
			button.Location = new Point(0, 0 == textBoxess.Count ? titleLabels[0].Location.Y + titleLabels[0].Height : textBoxess[textBoxess.Count - 1][0].Location.Y + textBoxess[textBoxess.Count - 1][0].Height);
			// The 50 extra pixels of height leave room for the title bar and borders.
			windowHeight = 50 + button.Location.Y + button.Height;

			// Row r maps back to the r-th non-empty page, the same order used to build the rows;
			// the modal dialog keeps pages from changing meanwhile.
			button.Click += (se, ev) =>
			{
				int row = 0;
				for (int p = 0; p < pages.Count; p++)
				{
					if (0 != pages[p].items.Count)
					{
						pages[p].pageName = textBoxess[row][2].Text;
						row++;
					}
				}
				formSetting.Close();
			};

			//Form
			formSetting.Size = new Size(windowWidth, windowHeight);

			formSetting.ShowDialog();

			// Saving and reloading renumbers the pages and rebuilds every Item, so the redraw
			// shows the new names.
			WriteDataFile();
			ReadDataFile();
			DispPage(CurrentPage);
			formSetting.Dispose();
		}

		/// <summary>
		/// Same dialog scheme as the group editor, but with one row per item across all non-empty
		/// pages and five columns, of which only the last can be edited.
		/// </summary>
		private void MenuItemChangeItemName_Click(object s, EventArgs e)
		{
			//メニューが非表示にならないので、一応。
			ContextMenuStrip.Dispose();
			ContextMenuStrip = null;

			int windowWidth = 0, windowHeight = 0;
			Form formSetting = new Form();
			formSetting.Text = "アイテム名変更";

			//Labels
			Label[] titleLabels = new Label[5];
			List<List<Label>> labelss = new List<List<Label>>();
			int[] widths;

			for (int i = 0; i < titleLabels.Length; i++)
			{
				titleLabels[i] = new Label();
				formSetting.Controls.Add(titleLabels[i]);
			}
			titleLabels[0].Text = "グループ番号";
			titleLabels[1].Text = "グループ名";
			titleLabels[2].Text = "アイテム番号";
			titleLabels[3].Text = "現在のアイテム名";
			titleLabels[4].Text = "変更アイテム名";

			//TextBoxes
			List<List<TextBox>> textBoxess = new List<List<TextBox>>();
			widths = new int[titleLabels.Length];
			for (int j = 0; j < titleLabels.Length; j++)
			{
				widths[j] = 0;
				titleLabels[j].AutoSize = true;
				widths[j] = titleLabels[j].Width + 10;
			}
			for (int p = 0; p < pages.Count; p++)
			{
				if (0 != pages[p].items.Count)
				{
					for (int i = 0; i < pages[p].items.Count; i++)
					{
						List<Label> tempLabels = new List<Label>();
						List<TextBox> tempTextBoxes = new List<TextBox>();
						tempLabels.Clear();
						tempTextBoxes.Clear();
						for (int j = 0; j < titleLabels.Length; j++)
						{
							tempLabels.Add(new Label());
							tempTextBoxes.Add(new TextBox());
							tempLabels[j].Font = tempTextBoxes[j].Font;
							switch (j)
							{
								case 0:
									tempLabels[j].Text = p.ToString();
									tempTextBoxes[j].Text = p.ToString();
									break;
								case 1:
									tempLabels[j].Text = pages[p].pageName;
									tempTextBoxes[j].Text = pages[p].pageName;
									break;
								case 2:
									tempLabels[j].Text = i.ToString();
									tempTextBoxes[j].Text = i.ToString();
									break;
								case 3:
								case 4:
									tempLabels[j].Text = pages[p].items[i].itemName;
									tempTextBoxes[j].Text = pages[p].items[i].itemName;
									break;
							}
							if (4 != j)
							{
								tempLabels[j].AutoSize = true;
								tempTextBoxes[j].AutoSize = false;
								tempTextBoxes[j].ReadOnly = true;
								tempTextBoxes[j].TabStop = false;
							}
							else
							{
								tempLabels[j].AutoSize = true;
								tempTextBoxes[j].AutoSize = false;
								tempTextBoxes[j].ReadOnly = false;
								tempTextBoxes[j].TabStop = true;
								// TabIndex p × 100 + i keeps Tab in page-then-item order while
								// every page has fewer than 100 items; item 3 of page 1 gets 103.
								tempTextBoxes[j].TabIndex = p * 100 + i;
							}
						}
						for (int j = 0; j < titleLabels.Length; j++)
						{
							formSetting.Controls.Add(tempLabels[j]);
							formSetting.Controls.Add(tempTextBoxes[j]);
							if (4 != j)
								widths[j] = Math.Max(tempLabels[j].Width + 10, widths[j]);
							else
							{
								widths[j] = Math.Max(tempLabels[j].Width * 2 + 10, widths[j]);
							}
						}
						labelss.Add(tempLabels);
						textBoxess.Add(tempTextBoxes);
						for (int j = 0; j < titleLabels.Length; j++)
						{
							formSetting.Controls.Remove(tempLabels[j]);
						}
					}
				}
			}
			for (int j = 0; j < titleLabels.Length; j++)
			{
				titleLabels[j].AutoSize = false;
				titleLabels[j].Width = widths[j];

				if (0 == j)
				{
					titleLabels[j].Location = new Point(0, 0);
					windowWidth = TITLE_HEIGHT + widths[j];
				}
				else
				{
					titleLabels[j].Location = new Point(titleLabels[j - 1].Location.X + titleLabels[j - 1].Width, 0);
					windowWidth += widths[j];
				}
			}
			for (int p = 0; p < textBoxess.Count; p++)
			{
				for (int i = 0; i < textBoxess[p].Count; i++)
				{
					if (0 == p)
					{
						if (0 == i)
						{
							textBoxess[p][i].Location = new Point(0, titleLabels[0].Location.Y + titleLabels[0].Height);
						}
						else
						{
							textBoxess[p][i].Location = new Point(textBoxess[p][i - 1].Location.X + textBoxess[p][i - 1].Width, titleLabels[0].Location.Y + titleLabels[0].Height);
						}
					}
					else
					{
						if (0 == i)
						{
							textBoxess[p][i].Location = new Point(0, textBoxess[p - 1][i].Location.Y + textBoxess[p - 1][i].Height);
						}
						else
						{
							textBoxess[p][i].Location = new Point(textBoxess[p][i - 1].Location.X + textBoxess[p][i - 1].Width, textBoxess[p - 1][i].Location.Y + textBoxess[p - 1][i].Height);
						}
					}
					textBoxess[p][i].Width = widths[i];
				}
			}

			//Button
			Button button = new Button();
			formSetting.Controls.Add(button);
			button.Text = "更新";
			button.Location = new Point(0, 0 == textBoxess.Count ? titleLabels[0].Location.Y + titleLabels[0].Height : textBoxess[textBoxess.Count - 1][0].Location.Y + textBoxess[textBoxess.Count - 1][0].Height);
			windowHeight = 50 + button.Location.Y + button.Height;

			button.Click += (se, ev) =>
			{
				int row = 0;
				for (int p = 0; p < pages.Count; p++)
				{
					if (0 != pages[p].items.Count)
					{
						for (int i = 0; i < pages[p].items.Count; i++)
						{
							// row counts across all pages in the same nested order used to build
							// the rows.
							pages[p].items[i].itemName = textBoxess[row][4].Text;
							row++;
						}
					}
				}
				formSetting.Close();
			};

			//Form
			formSetting.Size = new Size(windowWidth, windowHeight);

			formSetting.ShowDialog();

			WriteDataFile();
			ReadDataFile();
			DispPage(CurrentPage);
			formSetting.Dispose();
		}

		/// <summary>
		/// Same dialog scheme with seven columns, including the target file; only the last column
		/// can be edited, and its text becomes the argument string passed when the item starts.
		/// </summary>
		private void MenuItemChangeCommandLineOption_Click(object s, EventArgs e)
		{
			//メニューが非表示にならないので、一応。
			ContextMenuStrip.Dispose();
			ContextMenuStrip = null;

			int windowWidth = 0, windowHeight = 0;
			Form formSetting = new Form();
			formSetting.Text = "コマンドラインオプション変更";

			//Labels
			Label[] titleLabels = new Label[7];
			List<List<Label>> labelss = new List<List<Label>>();
			int[] widths;

			for (int i = 0; i < titleLabels.Length; i++)
			{
				titleLabels[i] = new Label();
				formSetting.Controls.Add(titleLabels[i]);
			}
			titleLabels[0].Text = "グループ番号";
			titleLabels[1].Text = "グループ名";
			titleLabels[2].Text = "アイテム番号";
			titleLabels[3].Text = "アイテム名";
			titleLabels[4].Text = "対象ファイル";
			titleLabels[5].Text = "現在のコマンドラインオプション";
			titleLabels[6].Text = "変更コマンドラインオプション";

			//TextBoxes
			List<List<TextBox>> textBoxess = new List<List<TextBox>>();
			widths = new int[titleLabels.Length];
			for (int j = 0; j < titleLabels.Length; j++)
			{
				widths[j] = 0;
				titleLabels[j].AutoSize = true;
				if (6 != j)
					widths[j] = titleLabels[j].Width + 10;
				else
				{
					// The editable column's header width is also doubled up front, so that column
					// stays wide even when every option is empty.
					widths[j] = titleLabels[j].Width * 2 + 10;
				}
			}
			for (int p = 0; p < pages.Count; p++)
			{
				if (0 != pages[p].items.Count)
				{
					for (int i = 0; i < pages[p].items.Count; i++)
					{
						List<Label> tempLabels = new List<Label>();
						List<TextBox> tempTextBoxes = new List<TextBox>();
						tempLabels.Clear();
						tempTextBoxes.Clear();
						for (int j = 0; j < titleLabels.Length; j++)
						{
							tempLabels.Add(new Label());
							tempTextBoxes.Add(new TextBox());
							tempLabels[j].Font = tempTextBoxes[j].Font;
							switch (j)
							{
								case 0:
									tempLabels[j].Text = p.ToString();
									tempTextBoxes[j].Text = p.ToString();
									break;
								case 1:
									tempLabels[j].Text = pages[p].pageName;
									tempTextBoxes[j].Text = pages[p].pageName;
									break;
								case 2:
									tempLabels[j].Text = i.ToString();
									tempTextBoxes[j].Text = i.ToString();
									break;
								case 3:
									tempLabels[j].Text = pages[p].items[i].itemName;
									tempTextBoxes[j].Text = pages[p].items[i].itemName;
									break;
								case 4:
									tempLabels[j].Text = pages[p].items[i].targetFileName;
									tempTextBoxes[j].Text = pages[p].items[i].targetFileName;
									break;
								case 5:
								case 6:
									tempLabels[j].Text = pages[p].items[i].commandLineOption;
									tempTextBoxes[j].Text = pages[p].items[i].commandLineOption;
									break;
							}
							if (6 != j)
							{
								tempLabels[j].AutoSize = true;
								tempTextBoxes[j].AutoSize = false;
								tempTextBoxes[j].ReadOnly = true;
								tempTextBoxes[j].TabStop = false;
							}
							else
							{
								tempLabels[j].AutoSize = true;
								tempTextBoxes[j].AutoSize = false;
								tempTextBoxes[j].ReadOnly = false;
								tempTextBoxes[j].TabStop = true;
								tempTextBoxes[j].TabIndex = p * 100 + i;
							}
						}
						for (int j = 0; j < titleLabels.Length; j++)
						{
							formSetting.Controls.Add(tempLabels[j]);
							formSetting.Controls.Add(tempTextBoxes[j]);
							if (6 != j)
								widths[j] = Math.Max(tempLabels[j].Width + 10, widths[j]);
							else
							{
								widths[j] = Math.Max(tempLabels[j].Width * 2 + 10, widths[j]);
							}
						}
						labelss.Add(tempLabels);
						textBoxess.Add(tempTextBoxes);
						for (int j = 0; j < titleLabels.Length; j++)
						{
							formSetting.Controls.Remove(tempLabels[j]);
						}
					}
				}
			}
			for (int j = 0; j < titleLabels.Length; j++)
			{
				titleLabels[j].AutoSize = false;
				titleLabels[j].Width = widths[j];

				if (0 == j)
				{
					titleLabels[j].Location = new Point(0, 0);
					windowWidth = TITLE_HEIGHT + widths[j];
				}
				else
				{
					titleLabels[j].Location = new Point(titleLabels[j - 1].Location.X + titleLabels[j - 1].Width, 0);
					windowWidth += widths[j];
				}
			}
			for (int p = 0; p < textBoxess.Count; p++)
			{
				for (int i = 0; i < textBoxess[p].Count; i++)
				{
					if (0 == p)
					{
						if (0 == i)
						{
							textBoxess[p][i].Location = new Point(0, titleLabels[0].Location.Y + titleLabels[0].Height);
						}
						else
						{
							textBoxess[p][i].Location = new Point(textBoxess[p][i - 1].Location.X + textBoxess[p][i - 1].Width, titleLabels[0].Location.Y + titleLabels[0].Height);
						}
					}
					else
					{
						if (0 == i)
						{
							textBoxess[p][i].Location = new Point(0, textBoxess[p - 1][i].Location.Y + textBoxess[p - 1][i].Height);
						}
						else
						{
							textBoxess[p][i].Location = new Point(textBoxess[p][i - 1].Location.X + textBoxess[p][i - 1].Width, textBoxess[p - 1][i].Location.Y + textBoxess[p - 1][i].Height);
						}
					}
					textBoxess[p][i].Width = widths[i];
				}
			}

			//Button
			Button button = new Button();
			formSetting.Controls.Add(button);
			button.Text = "更新";
			button.Location = new Point(0, 0 == textBoxess.Count ? titleLabels[0].Location.Y + titleLabels[0].Height : textBoxess[textBoxess.Count - 1][0].Location.Y + textBoxess[textBoxess.Count - 1][0].Height);
			windowHeight = 50 + button.Location.Y + button.Height;

			button.Click += (se, ev) =>
			{
				int row = 0;
				for (int p = 0; p < pages.Count; p++)
				{
					if (0 != pages[p].items.Count)
					{
						for (int i = 0; i < pages[p].items.Count; i++)
						{
							// Rows map back to items in the same page-then-item order used to
							// build them.
							pages[p].items[i].commandLineOption = textBoxess[row][6].Text;
							row++;
						}
					}
				}
				formSetting.Close();
			};

			//Form
			formSetting.Size = new Size(windowWidth, windowHeight);

			formSetting.ShowDialog();

			WriteDataFile();
			ReadDataFile();
			DispPage(CurrentPage);
			formSetting.Dispose();
		}

		private void MenuItemEditDataFile_Click(object s, EventArgs e)
		{
			// Saves the current state first so Notepad opens what is on screen. WaitForExit blocks
			// the UI thread until Notepad closes, and then the file is reloaded. Hand edits must
			// keep seven comma-separated fields per line and write literal commas and percent
			// signs as %2C and %25, or those lines are skipped.
			WriteDataFile();
			Process p = Process.Start("notepad", DATA_FILE);
			p.WaitForExit();
			ReadDataFile();
			DispPage(CurrentPage);
			// Hides and disposes the menu the click came from, then clears the property.
			ContextMenuStrip.Visible = false;
			ContextMenuStrip.Items.Clear();
			ContextMenuStrip.Dispose();
			ContextMenuStrip = null;
		}

		private void MenuItemCancel_Click(object s, EventArgs e)
		{
			//メニューを閉じる
			ContextMenuStrip.Visible = false;
			// Cancel closes and discards the menu; nothing else changes.
			ContextMenuStrip.Items.Clear();
			ContextMenuStrip.Dispose();
			ContextMenuStrip = null;
		}

		private void FormLauncher_KeyUp(object s, KeyEventArgs e)
		{
			// Space and Return start the selected item's target with its options; with no
			// selection, nothing starts.
			if ((Keys.Space == e.KeyCode) || (Keys.Return == e.KeyCode))
			{
				if (-1 != CurrentItem)
				{
					string targetFileName = pages[CurrentPage].items[CurrentItem].targetFileName;
					string commandLineOption = pages[CurrentPage].items[CurrentItem].commandLineOption;

					try
					{
						// Sleeps one second and then waits for the new process to go idle,
						// blocking the UI meanwhile. Any failure is swallowed, including the one
						// that follows when Process.Start returns null because no new process was
						// started.
						Process otherProcess = Process.Start(targetFileName, commandLineOption);
						System.Threading.Thread.Sleep(1000);
						otherProcess.WaitForInputIdle();
					}
					catch (Exception)
					{
						return;
					}
				}
			}
			else if (Keys.Delete == e.KeyCode)
			{
				// With only the page button focused on a non-empty page, the whole page is
				// removed; a page with exactly one item is removed as a whole too. Otherwise the
				// selected item is removed, and the selection moves to the last item if it ran
				// past the end. Pages showing the empty-page label are left alone. After a page is
				// removed, CurrentPage points at the page that followed it.
				if ((-1 == CurrentItem) && (0 != pages[CurrentPage].items.Count))
				{
					pages.RemoveAt(CurrentPage);
				}
				else if (1 == pages[CurrentPage].items.Count)
				{
					pages.RemoveAt(CurrentPage);
					CurrentItem = -1;
				}
				else if ("空" != pageButtons[CurrentPage].Text)
				{
					pages[CurrentPage].items.RemoveAt(CurrentItem);
					if (CurrentItem >= pages[CurrentPage].items.Count)
					{
						CurrentItem = pages[CurrentPage].items.Count - 1;
					}
				}
				DispPage(CurrentPage);
			}
		}

		private void FormLauncher_FormClosing(object s, FormClosingEventArgs e)
		{
			// Both the data file and the settings file are written on each closing request.
			WriteDataFile();
			WriteInitialFile();
		}

		private void PageButton_GotFocus(object s, EventArgs e, int pageIndex)
		{
			// Keyboard focus on a page button selects that page with no item; the check is skipped
			// during DispPage so that its own Select calls do not loop.
			if (!OnDisplay)
			{
				if (pageIndex != CurrentPage || -1 != CurrentItem)
				{
					CurrentPage = pageIndex;
					CurrentItem = -1;
					DispPage(CurrentPage);
				}
			}
		}
		private void PageButton_MouseDown(object s, MouseEventArgs e)
		{
			// A left press with no drag in progress starts a page drag. Capture keeps moves and
			// the release coming to the pressed button, so the button under the pointer is found
			// by hit-testing every page button against the screen cursor. Empty pages cannot be
			// dragged.
			if (-1 == fromPageIndex)
				if (MouseButtons.Left == e.Button)
				{
					(s as DoubleClickButton).Capture = true;
					for (int index = 0; index < pages.Count; index++)
					{
						Button tempButton = pageButtons[index];
						Point mousePoint = tempButton.PointToClient(Cursor.Position);
						if (tempButton.ClientRectangle.Contains(mousePoint))
						{
							if (0 != pages[index].items.Count)
							{
								fromPageIndex = index;
								toPageIndex = index;
							}
							Cursor.Current = Cursors.Hand;
							return;
						}
					}
				}
		}
		private void PageButton_MouseMove(object s, MouseEventArgs e)
		{
			// Tracks the page button under the pointer; when the pointer is over none of them, the
			// last target is kept.
			if (-1 != fromPageIndex && MouseButtons.Left == e.Button)
				for (int index = 0; index < pages.Count; index++)
				{
					Button tempButton = pageButtons[index];
					Point mousePoint = tempButton.PointToClient(Cursor.Position);
					if (tempButton.ClientRectangle.Contains(mousePoint))
					{
						toPageIndex = index;
						return;
					}
				}
		}
		private void PageButton_MouseUp(object s, MouseEventArgs e)
		{
			if (-1 != fromPageIndex)
			{
				(s as DoubleClickButton).Capture = false;
				// The dragged page is moved to just before the target. A drop on itself or on the
				// very next page would leave the order unchanged, so both are skipped. Dragging
				// page 0 of [A,B,C,D] onto D gives [B,C,A,D] with CurrentPage 2; dragging D onto B
				// gives [A,D,B,C] with CurrentPage 1.
				if (fromPageIndex != toPageIndex && (1 != (toPageIndex - fromPageIndex)))
				{
					if (fromPageIndex < toPageIndex)
					{
						pages.Insert(toPageIndex, pages[fromPageIndex]);
						pages.RemoveAt(fromPageIndex);
						CurrentPage = toPageIndex - 1;
					}
					else
					{
						pages.Insert(toPageIndex, pages[fromPageIndex]);
						pages.RemoveAt(fromPageIndex + 1);
						CurrentPage = toPageIndex;
					}
				}
				// The shown page gets its first item selected, or none if it is empty.
				if (0 != pages[CurrentPage].items.Count)
				{
					CurrentItem = 0;
				}
				else
				{
					CurrentItem = -1;
				}
				// Saving and reloading renumbers the groups to match the new order.
				WriteDataFile();
				ReadDataFile();
				Cursor.Current = Cursors.Default;
				DispPage(CurrentPage);
				fromPageIndex = -1;
			}
		}
		private void PageButton_MouseHover(object s, EventArgs e, int pageIndex)
		{
			// Hovering over a non-empty page button switches to that page without a click and
			// clears the item selection.
			Activate();
			this.Focus();
			if (pageIndex != CurrentPage && 0 != pages[pageIndex].items.Count)
			{
				CurrentPage = pageIndex;
				CurrentItem = -1;
				DispPage(CurrentPage);
			}
		}
		private void PageButton_MouseClick(object s, MouseEventArgs e, int pageIndex)
		{
			// Left-clicking another non-empty page selects it and its first item. Clicking the
			// current page clears the item selection, so its page button gets focus; clicking an
			// empty page changes nothing.
			if (MouseButtons.Left == e.Button)
			{
				if (pageIndex != CurrentPage)
				{
					if (0 != pages[pageIndex].items.Count)
					{
						CurrentPage = pageIndex;
						CurrentItem = 0;
					}
				}
				else
				{
					CurrentItem = -1;
				}
				DispPage(CurrentPage);
			}
		}
		private void PageButton_MouseDoubleClick(object s, MouseEventArgs e, int pageIndex)
		{
			// A right double-click deletes a non-empty page with all its items. CurrentPage then
			// indexes the page that moved into that slot, such as the trailing empty page.
			if (MouseButtons.Right == e.Button)
			{
				if (0 != pages[pageIndex].items.Count)
				{
					pages.RemoveAt(pageIndex);
					CurrentPage = pageIndex;
					if (0 != pages[CurrentPage].items.Count)
					{
						CurrentItem = 0;
					}
					else
					{
						CurrentItem = -1;
					}
					DispPage(CurrentPage);
				}
			}
		}
		private void PageButton_DragEnter(object s, DragEventArgs e, int pageIndex)
		{
			// Same file-only acceptance as the form itself.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Copy;
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}
		private void PageButton_DragDrop(object s, DragEventArgs e, int pageIndex)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				var files = (string[])e.Data.GetData(DataFormats.FileDrop);
				// Only the first dropped path is used, with the same shortcut-following question
				// as a drop on the form.
				string file = files[0];
				if ((".lnk" == Path.GetExtension(file))
						&& (DialogResult.Yes == MessageBox.Show("リンクファイルです。\nリンク先のファイルを追跡し、登録しますか？", "リンクファイルの追跡確認", MessageBoxButtons.YesNo)))
				{
					while (".lnk" == Path.GetExtension(file))
					{
						WshShell shell = new WshShell();
						file = ((IWshShortcut)shell.CreateShortcut(file)).TargetPath;

					}
				}
				// Dropping onto the empty page's button uses up that page, so a new empty page is
				// appended first; the drop also switches to the target page and selects the new
				// item.
				if (0 == pages[pageIndex].items.Count)
					pages.Add(new Page(MinEmptyNumber(pages)));
				pages[pageIndex].AddItem(new Item(file));
				CurrentPage = pageIndex;
				CurrentItem = pages[CurrentPage].items.Count - 1;
				DispPage(CurrentPage);
			}
		}

		private void PictureBox_MouseDown(object s, MouseEventArgs e)
		{
			// Starts an item drag with the same capture and hit-test scheme as the page drag, over
			// the icons of the current page.
			if (-1 == fromItemIndex)
				if (MouseButtons.Left == e.Button)
				{
					(s as DoubleClickPictureBox).Capture = true;
					for (int index = 0; index < pages[CurrentPage].items.Count; index++)
					{
						DoubleClickPictureBox tempPictureBox = pages[CurrentPage].items[index].pictureBox;
						Point mousePoint = tempPictureBox.PointToClient(Cursor.Position);
						if (tempPictureBox.ClientRectangle.Contains(mousePoint))
						{
							fromItemIndex = index;
							toItemIndex = index;
							Cursor.Current = Cursors.Hand;
							return;
						}
					}
				}
		}
		private void PictureBox_MouseMove(object s, MouseEventArgs e)
		{
			// Tracks the icon under the pointer; when the pointer is over none of them, the last
			// target is kept.
			if (-1 != fromItemIndex && MouseButtons.Left == e.Button)
				for (int index = 0; index < pages[CurrentPage].items.Count; index++)
				{
					DoubleClickPictureBox tempPictureBox = pages[CurrentPage].items[index].pictureBox;
					Point mousePoint = tempPictureBox.PointToClient(Cursor.Position);
					if (tempPictureBox.ClientRectangle.Contains(mousePoint))
					{
						toItemIndex = index;
						return;
					}
				}
		}
		private void PictureBox_MouseUp(object s, MouseEventArgs e)
		{
			if (-1 != fromItemIndex)
			{
				if (MouseButtons.Left == e.Button)
				{
					(s as DoubleClickPictureBox).Capture = false;
					// Skips a drop on itself or on the next item, where MoveItem would leave the
					// order unchanged; otherwise it reorders, then saves and reloads.
					if ((fromItemIndex != toItemIndex) && (1 != (toItemIndex - fromItemIndex)))
					{
						pages[CurrentPage].MoveItem(fromItemIndex, toItemIndex);
						CurrentItem = toItemIndex;
						WriteDataFile();
						ReadDataFile();
						DispPage(CurrentPage);
					}
					Cursor.Current = Cursors.Default;
				}
				// The drag ends on any button release, not only a left one.
				fromItemIndex = -1;
			}
		}
		private void PictureBox_MouseEnter(object s, EventArgs e)
		{
			// Hovering over an icon selects the item found under the cursor by hit-testing every
			// icon, or -1 if none matches; the window redraws only when the selection changes.
			Activate();
			this.Focus();
			int newCurrentItem = -1;
			(s as DoubleClickPictureBox).Capture = true;
			for (int index = 0; index < pages[CurrentPage].items.Count; index++)
			{
				DoubleClickPictureBox tempPictureBox = pages[CurrentPage].items[index].pictureBox;
				Point mousePoint = tempPictureBox.PointToClient(Cursor.Position);
				if (tempPictureBox.ClientRectangle.Contains(mousePoint))
				{
					newCurrentItem = index;
					break;
				}
			}
			(s as DoubleClickPictureBox).Capture = false;
			if (newCurrentItem != CurrentItem)
			{
				CurrentItem = newCurrentItem;
				DispPage(CurrentPage);
			}
		}
		private void PictureBox_MouseClick(object s, MouseEventArgs e)
		{
			// A left click starts the target of the icon under the cursor, with the same
			// one-second sleep and idle wait as the keyboard path and with failures ignored, and
			// then selects that item.
			if (MouseButtons.Left == e.Button)
			{
				int downItemIndex = -1;
				(s as DoubleClickPictureBox).Capture = true;
				for (int index = 0; index < pages[CurrentPage].items.Count; index++)
				{
					DoubleClickPictureBox tempPictureBox = pages[CurrentPage].items[index].pictureBox;
					Point mousePoint = tempPictureBox.PointToClient(Cursor.Position);
					if (tempPictureBox.ClientRectangle.Contains(mousePoint))
					{
						downItemIndex = index;
						break;
					}
				}
				(s as DoubleClickPictureBox).Capture = false;
				if (-1 != downItemIndex)
				{
					string targetFileName = pages[CurrentPage].items[downItemIndex].targetFileName;
					string commandLineOption = pages[CurrentPage].items[downItemIndex].commandLineOption;

					try
					{
						Process otherProcess = Process.Start(targetFileName, commandLineOption);
						System.Threading.Thread.Sleep(1000);
						otherProcess.WaitForInputIdle();
					}
					catch (Exception)
					{
					}
				}
				CurrentItem = downItemIndex;
				DispPage(CurrentPage);
			}
		}
		private void PictureBox_MouseDoubleClick(object s, MouseEventArgs e)
		{
			// A right double-click deletes the item under the cursor. The selection moves to the
			// item that slid into its place, or back one if it was the last: deleting C from
			// [A,B,C] selects B. If the page becomes empty, it is removed, CurrentPage steps back
			// when it ran past the end, and no item stays selected.
			if (MouseButtons.Right == e.Button)
			{
				int downItemIndex = -1;
				(s as DoubleClickPictureBox).Capture = true;
				for (int index = 0; index < pages[CurrentPage].items.Count; index++)
				{
					DoubleClickPictureBox tempPictureBox = pages[CurrentPage].items[index].pictureBox;
					Point mousePoint = tempPictureBox.PointToClient(Cursor.Position);
					if (tempPictureBox.ClientRectangle.Contains(mousePoint))
					{
						downItemIndex = index;
						break;
					}
				}
				(s as DoubleClickPictureBox).Capture = false;
				if (-1 != downItemIndex)
				{
					pages[CurrentPage].items.RemoveAt(downItemIndex);
					if (downItemIndex < pages[CurrentPage].items.Count)
					{
						CurrentItem = downItemIndex;
					}
					else
					{
						CurrentItem = downItemIndex - 1;
					}

					if (0 == pages[CurrentPage].items.Count)
					{
						pages.RemoveAt(CurrentPage);
						if (CurrentPage >= pages.Count)
							CurrentPage--;
						CurrentItem = -1;
					}

					DispPage(CurrentPage);
				}
			}
		}

		private void Button_GotFocus(object s, EventArgs e, int itemIndex)
		{
			// Tab focus on a name button selects that item; this is ignored during DispPage.
			if (!OnDisplay && CurrentItem != itemIndex)
			{
				CurrentItem = itemIndex;
				DispPage(CurrentPage);
			}
		}
		private void Button_MouseDown(object s, MouseEventArgs e)
		{
			// Starts an item drag like the icon handler, but hit-tests the name buttons.
			if (-1 == fromItemIndex)
				if (MouseButtons.Left == e.Button)
				{
					(s as DoubleClickButton).Capture = true;
					for (int index = 0; index < pages[CurrentPage].items.Count; index++)
					{
						DoubleClickButton tempButton = pages[CurrentPage].items[index].button;
						Point mousePoint = tempButton.PointToClient(Cursor.Position);
						if (tempButton.ClientRectangle.Contains(mousePoint))
						{
							fromItemIndex = index;
							toItemIndex = index;
							Cursor.Current = Cursors.Hand;
							return;
						}
					}
				}
		}
		private void Button_MouseMove(object s, MouseEventArgs e)
		{
			if (-1 != fromItemIndex && MouseButtons.Left == e.Button)
				for (int index = 0; index < pages[CurrentPage].items.Count; index++)
				{
					DoubleClickButton tempButton = pages[CurrentPage].items[index].button;
					Point mousePoint = tempButton.PointToClient(Cursor.Position);
					if (tempButton.ClientRectangle.Contains(mousePoint))
					{
						toItemIndex = index;
						return;
					}
				}
		}
		private void Button_MouseUp(object s, MouseEventArgs e)
		{
			if (-1 != fromItemIndex)
			{
				if (MouseButtons.Left == e.Button)
				{
					(s as DoubleClickButton).Capture = false;
					// Same reorder rule as the icon drag: drops on itself or on the next item are
					// skipped.
					if ((fromItemIndex != toItemIndex) && (1 != (toItemIndex - fromItemIndex)))
					{
						pages[CurrentPage].MoveItem(fromItemIndex, toItemIndex);
						CurrentItem = toItemIndex;
						WriteDataFile();
						ReadDataFile();
						DispPage(CurrentPage);
					}
					Cursor.Current = Cursors.Default;
				}
				fromItemIndex = -1;
			}
		}
		private void Button_MouseEnter(object s, EventArgs e)
		{
			// Hover selection works as for icons, hit-testing the name buttons.
			Activate();
			this.Focus();
			int newCurrentItem = -1;
			(s as DoubleClickButton).Capture = true;
			for (int index = 0; index < pages[CurrentPage].items.Count; index++)
			{
				DoubleClickButton tempButton = pages[CurrentPage].items[index].button;
				Point mousePoint = tempButton.PointToClient(Cursor.Position);
				if (tempButton.ClientRectangle.Contains(mousePoint))
				{
					newCurrentItem = index;
					break;
				}
			}
			(s as DoubleClickButton).Capture = false;
			if (newCurrentItem != CurrentItem)
			{
				CurrentItem = newCurrentItem;
				DispPage(CurrentPage);
			}
		}
		private void Button_MouseClick(object s, MouseEventArgs e)
		{
			// A left click starts the target, with the same sleep, idle wait and ignored failures
			// as the icon click, and then selects the item.
			if (MouseButtons.Left == e.Button)
			{
				int downItemIndex = -1;
				(s as DoubleClickButton).Capture = true;
				for (int index = 0; index < pages[CurrentPage].items.Count; index++)
				{
					DoubleClickButton tempButton = pages[CurrentPage].items[index].button;
					Point mousePoint = tempButton.PointToClient(Cursor.Position);
					if (tempButton.ClientRectangle.Contains(mousePoint))
					{
						downItemIndex = index;
						break;
					}
				}
				(s as DoubleClickButton).Capture = false;
				if (-1 != downItemIndex)
				{
					string targetFileName = pages[CurrentPage].items[downItemIndex].targetFileName;
					string commandLineOption = pages[CurrentPage].items[downItemIndex].commandLineOption;
					try
					{
						Process otherProcess = Process.Start(targetFileName, commandLineOption);
						System.Threading.Thread.Sleep(1000);
						otherProcess.WaitForInputIdle();
					}
					catch (Exception)
					{
					}
				}
				CurrentItem = downItemIndex;
				DispPage(CurrentPage);
			}
		}
		private void Button_MouseDoubleClick(object s, MouseEventArgs e)
		{
			// A right double-click deletes the item, with the same selection and empty-page rules
			// as the icon handler.
			if (MouseButtons.Right == e.Button)
			{
				int downItemIndex = -1;
				(s as DoubleClickButton).Capture = true;
				for (int index = 0; index < pages[CurrentPage].items.Count; index++)
				{
					DoubleClickButton tempButton = pages[CurrentPage].items[index].button;
					Point mousePoint = tempButton.PointToClient(Cursor.Position);
					if (tempButton.ClientRectangle.Contains(mousePoint))
					{
						downItemIndex = index;
						break;
					}
				}
				(s as DoubleClickButton).Capture = false;
				if (-1 != downItemIndex)
				{
					pages[CurrentPage].items.RemoveAt(downItemIndex);
					if (downItemIndex < pages[CurrentPage].items.Count)
					{
						CurrentItem = downItemIndex;
					}
					else
					{
						CurrentItem = downItemIndex - 1;
					}

					if (0 == pages[CurrentPage].items.Count)
					{
						pages.RemoveAt(CurrentPage);
						if (CurrentPage >= pages.Count)
							CurrentPage--;
						CurrentItem = -1;
					}

					DispPage(CurrentPage);
				}
			}
		}


		//イベントハンドラ
		private bool IsEventHandlerAttached(Control control, string eventName)
		{
			// Looks up the static key object that Control uses for this event in its Events list,
			// trying the "Event" + name field naming first and the name + "Event" naming used by
			// Mono second.
			System.Reflection.FieldInfo field = typeof(Control).GetField("Event" + eventName,
						System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
			//Monoのキー名
			if (null == field)
				field = typeof(Control).GetField(eventName + "Event",
						System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
			if (field != null)
			{
				object eventKey = field.GetValue(control);
				if (eventKey != null)
				{
					// Reads the protected Events list by reflection; a non-null entry under the
					// key means at least one handler is attached. The method returns false when no
					// key field is found, which includes events not declared on Control.
					var events = (EventHandlerList)typeof(Control).GetProperty("Events",
								System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(control, null);
					return events[eventKey] != null;
				}
			}
			return false;
		}



		//未命名ページの連番
		private int MinEmptyNumber(List<Page> pageList)
		{
			// Returns the smallest n from 0 upward for which no page has the default name for n:
			// pages named with the defaults for 0 and 2 plus one custom name give 1. Only Count
			// candidates are tried before Count itself is returned; N pages can hold at most N of
			// the N+1 numbers, so the result is always free.
			int num;
			for (num = 0; num < pageList.Count; num++)
			{
				string tempPageName = String.Format("グループ{0}", num);
				bool existFlag = false;
				for (int i = 0; i < pageList.Count; i++)
				{
					if (tempPageName == pageList[i].pageName)
					{
						existFlag = true;
						break;
					}
				}
				if (!existFlag)
					return num;
			}
			return pageList.Count;
		}

		/// <summary>
		/// Designer container; nothing here assigns it, so Dispose only calls the base.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-style setup; the constructor and DispPage replace its client size and title.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 450);
			this.Name = "FormLauncher";
			this.Text = "Form1";
			this.ResumeLayout(false);
		}
	}
}
