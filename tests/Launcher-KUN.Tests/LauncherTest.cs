/*
 * Base class for the launcher tests. Each instance builds a fresh temporary folder with Data and
 * Icon subfolders and makes it the current directory. Start then opens FormLauncher the way Main
 * does, but without blocking. The helpers write the data file, read its columns and the texts on
 * screen, and read private fields through reflection. They drive the form by calling its protected
 * event and window-message methods. Dispose restores the directory and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher_KUN.Tests
{
	//各テストは新しい作業フォルダで FormLauncher を Program と同じように起動し、イベントの通りにハンドラを動かす
	public abstract class LauncherTest : IDisposable
	{
		/// <summary>
		/// Reflection flags that reach private fields and the protected On* and WndProc methods of
		/// Control.
		/// </summary>
		const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		/// <summary>
		/// The data file's first line; DataColumn skips it.
		/// </summary>
		protected const string HEADER = "グループ番号, グループ名, アイテム番号, アイテム名, アイコンファイル, 対象ファイル（フォルダ）, コマンドラインオプション\n";
		/// <summary>
		/// Relative path, so it resolves inside the test folder once the constructor changes the
		/// current directory.
		/// </summary>
		protected const string DATA_FILE = "Data/DataFile.txt";
		readonly string startDirectory = Environment.CurrentDirectory;
		/// <summary>
		/// A new Guid per instance keeps every test's files apart.
		/// </summary>
		protected readonly string dir = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid());
		protected FormLauncher form;

		protected LauncherTest()
		{
			Directory.CreateDirectory(Path.Combine(dir, "Data"));
			Directory.CreateDirectory(Path.Combine(dir, "Icon"));
			// Copies the folder icon into the test folder, because a dropped folder gets
			// "Icon/folder.ico" as its icon path.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icon/folder.ico"), Path.Combine(dir, "Icon/folder.ico"));
			// From here on, the form's relative paths (the data file, the icons, 設定ファイル.ini) all
			// point into this folder.
			Environment.CurrentDirectory = dir;
		}

		public void Dispose()
		{
			//溜まったイベントを閉じる前に処理
			Application.DoEvents();
			if (null != form)
				form.Dispose();
			// Restores the directory before deleting the folder that was current.
			Environment.CurrentDirectory = startDirectory;
			Directory.Delete(dir, true);
		}

		//Program と同じ起動
		protected void Start()
		{
			// Uses Show plus DoEvents instead of Application.Run, so control returns to the test
			// once the startup handlers have run.
			Application.EnableVisualStyles();
			form = new FormLauncher();
			form.Show();
			Application.DoEvents();
		}

		//起動した時に引数をログに書くスクリプト
		protected string Script(string name)
		{
			string path = Path.Combine(dir, name + ".sh");
			// Each run appends "name args" to dir/log. For example, "-a" logs "hello -a", and an
			// empty option logs "hello " with a trailing space.
			File.WriteAllText(path, "#!/bin/sh\necho \"" + name + " $*\" >> \"" + dir + "/log\"\n");
			// WaitForExit makes sure the script is executable before the path is returned.
			System.Diagnostics.Process.Start("chmod", "+x " + path).WaitForExit();
			return path;
		}
		protected string[] Log()
		{
			string path = Path.Combine(dir, "log");
			return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
		}

		//データファイルの行: アイコンは対象ファイル
		protected static string Line(int page, string pageName, int item, string target, string option)
		{
			// {4} is used twice, so the icon and target columns are both the target path. For
			// example, (0, "Tools", 0, ".../hello.sh", "-a") gives "0, Tools, 0, hello,
			// .../hello.sh, .../hello.sh, -a".
			return string.Format("{0}, {1}, {2}, {3}, {4}, {4}, {5}\n", page, pageName, item, Path.GetFileNameWithoutExtension(target), target, option);
		}
		protected static void WriteData(params string[] lines)
		{
			File.WriteAllText(DATA_FILE, HEADER + string.Concat(lines));
		}
		protected static string[] DataColumn(int column)
		{
			// Splits on every comma, so a value that contains a raw comma would shift the columns
			// that follow it.
			return File.ReadAllLines(DATA_FILE).Skip(1).Select(l => l.Split(',')[column].Trim()).ToArray();
		}

		//画面の文字: グループボタン、アイテム
		protected string[] Shown()
		{
			// Returns the form's own controls in Controls order, with empty texts dropped: group
			// buttons, the "空" button, then the items of the current group.
			return form.Controls.Cast<Control>().Select(c => c.Text).Where(t => "" != t).ToArray();
		}
		protected T Field<T>(string name)
		{
			return (T)typeof(FormLauncher).GetField(name, MEMBERS).GetValue(form);
		}
		protected List<FormLauncher.Page> Pages
		{
			get { return Field<List<FormLauncher.Page>>("pages"); }
		}
		protected Button GroupButton(int page)
		{
			// The list also holds the trailing "空" button, so with two groups index 2 is "空".
			return Field<List<Button>>("pageButtons")[page];
		}
		protected Button Item(int item)
		{
			// Depends on the form's CurrentPage, so it points into whichever group is shown.
			return Pages[Field<int>("CurrentPage")].items[item].button;
		}
		protected PictureBox Icon(int item)
		{
			return Pages[Field<int>("CurrentPage")].items[item].pictureBox;
		}

		//イベント
		protected static void Raise(Control control, string name, EventArgs e)
		{
			typeof(Control).GetMethod("On" + name, MEMBERS).Invoke(control, new object[] { e });
		}
		protected void Key(Keys key)
		{
			Raise(form, "KeyUp", new KeyEventArgs(key));
		}
		protected void Tab()
		{
			typeof(Control).GetMethod("ProcessDialogKey", MEMBERS).Invoke(form, new object[] { Keys.Tab });
		}
		protected static void Enter(Control control)
		{
			// Moves the real cursor first, so handlers that read Cursor.Position see it over the
			// control.
			Cursor.Position = control.PointToScreen(new Point(control.Width / 2, control.Height / 2));
			Raise(control, "MouseEnter", EventArgs.Empty);
		}
		protected static void Drop(Control control, string file)
		{
			Raise(control, "DragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, new string[] { file }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
		}

		//マウス: カーソルを over の中央に置き、control にウィンドウメッセージを送る
		protected static void Mouse(Control control, int message, Control over, int buttons)
		{
			Point point = over.PointToScreen(new Point(over.Width / 2, over.Height / 2));
			Cursor.Position = point;
			Point client = control.PointToClient(point);
			// The packed coordinate puts client Y in the high 16 bits and X in the low 16 bits.
			// For example, (10, 20) gives 20 × 65536 + 10 = 1310730. The mask keeps a negative X
			// from spilling into Y.
			Message m = Message.Create(control.Handle, message, (IntPtr)buttons, (IntPtr)((client.Y << 16) | (client.X & 0xFFFF)));
			// The message goes to control even when the cursor sits over another control.
			typeof(Control).GetMethod("WndProc", MEMBERS).Invoke(control, new object[] { m });
		}
		protected static void Click(Control control)
		{
			Mouse(control, 0x201, control, 1);
			Mouse(control, 0x202, control, 0);
		}
		protected static void Drag(Control from, Control to)
		{
			// All three messages go to from, with the last two carrying positions over to.
			Mouse(from, 0x201, from, 1);
			Mouse(from, 0x200, to, 1);
			Mouse(from, 0x202, to, 0);
		}
		protected static void RightDoubleClick(Control control)
		{
			Mouse(control, 0x204, control, 2);
			Mouse(control, 0x205, control, 0);
			Mouse(control, 0x206, control, 2);
			Mouse(control, 0x205, control, 0);
		}

		//コンテキストメニュー: 背景の右ダブルクリックで開き、項目を選ぶ
		protected void Menu(string text)
		{
			RightDoubleClick(form);
			// First throws when no item has that text, which fails the test.
			form.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => text == i.Text).PerformClick();
		}

		//次に開くモーダルダイアログに答える
		protected static void Answer(string title, Action<Form> answer)
		{
			// Must be called before the action that opens the modal dialog, because ShowDialog
			// blocks the test. The dialog's own message loop still fires this timer.
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += (s, e) =>
			{
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => title == f.Text);
				if (null != dialog)
				{
					// Disposes the timer before answering, so the answer runs only once.
					timer.Dispose();
					answer(dialog);
				}
			};
			timer.Start();
		}
		protected static void Press(Form dialog, string text)
		{
			// Strips the "&" mnemonic markers, so "&Yes" matches "Yes".
			dialog.Controls.OfType<Button>().First(b => text == b.Text.Replace("&", "")).PerformClick();
		}
	}
}
