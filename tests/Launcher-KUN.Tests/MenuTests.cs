/*
 * Tests the context-menu dialogs that edit group names, item names and command-line options. Each
 * test writes the data file, starts the form, and queues an answer with Answer before opening the
 * menu item. It then checks the screen, the saved data-file columns or the launch log.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Launcher_KUN.Tests
{
	public class MenuTests : LauncherTest
	{
		//変更欄（読み取り専用でないテキストボックス）の row 番目を書き換えて更新
		static void Change(Form dialog, int row, string text)
		{
			// Counts only editable text boxes, so row 1 is the second editable field whatever
			// read-only boxes sit beside it.
			dialog.Controls.OfType<TextBox>().Where(t => !t.ReadOnly).ElementAt(row).Text = text;
			Press(dialog, "更新");
		}

		[Fact]
		public void RenameGroupsChangesOnlyTheEditedGroup()
		{
			WriteData(Line(0, "Tools", 0, Script("hello"), ""), Line(1, "Other", 0, Script("hello2"), ""));
			Start();
			Answer("グループ名変更", d => Change(d, 1, "Misc, 2"));
			Menu("グループ名変更");
			// Only the second group changes, and the first group's items remain on screen.
			Assert.Equal(new[] { "Tools", "Misc, 2", "空", "hello" }, Shown());
			// The comma in "Misc, 2" is saved as %2C, so the comma-separated line keeps seven
			// columns.
			Assert.Equal(new[] { "Tools", "Misc%2C 2" }, DataColumn(1));
		}

		[Fact]
		public void RenameItemsChangesOnlyTheEditedItem()
		{
			WriteData(Line(0, "Tools", 0, Script("hello"), ""), Line(0, "Tools", 1, Script("world"), ""));
			Start();
			Answer("アイテム名変更", d => Change(d, 1, "Earth"));
			Menu("アイテム名変更");
			Assert.Equal(new[] { "Tools", "空", "hello", "Earth" }, Shown());
			Assert.Equal(new[] { "hello", "Earth" }, DataColumn(3));
		}

		[Fact]
		public void ChangedCommandLineOptionIsSavedAndPassed()
		{
			WriteData(Line(0, "Tools", 0, Script("hello"), "-a"));
			Start();
			Answer("コマンドラインオプション変更", d => Change(d, 0, "-x y"));
			Menu("コマンドラインオプション変更");
			Assert.Equal(new[] { "-x y" }, DataColumn(6));
			Click(Item(0));
			// The saved option replaces "-a" when the item is launched.
			Assert.Equal(new[] { "hello -x y" }, Log());
		}

		[Fact]
		public void EditDataFileShowsTheEditorsChange()
		{
			WriteData(Line(0, "Tools", 0, Script("hello"), ""));
			string editor = Path.Combine(dir, "editor.sh");
			// The sed script renames only the item-name column, because " hello, " is surrounded
			// by spaces and commas, which the path "/hello.sh" is not.
			File.WriteAllText(editor, "#!/bin/sh\nsed -i 's/ hello, / howdy, /' \"$1\"\n");
			System.Diagnostics.Process.Start("chmod", "+x " + editor).WaitForExit();
			string path = Environment.GetEnvironmentVariable("PATH");
			// Puts the stubs folder ahead of the existing PATH; the finally block restores PATH
			// and EDITOR for later tests.
			Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs")) + ":" + path);
			Environment.SetEnvironmentVariable("EDITOR", editor);
			try
			{
				Start();
				Menu("DataFile直接編集（注意）");
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				Environment.SetEnvironmentVariable("EDITOR", null);
			}
			Assert.Equal(new[] { "Tools", "空", "howdy" }, Shown());
			// After the edit, the menu is no longer attached to the form.
			Assert.Null(form.ContextMenuStrip);
		}

		[Fact]
		public void EveryDialogOpensWithoutItems()
		{
			Start();
			foreach (string action in new[] { "グループ名変更", "アイテム名変更", "コマンドラインオプション変更" })
			{
				Answer(action, d => Press(d, "更新"));
				Menu(action);
			}
			// With no data file, each dialog has no rows, and pressing 更新 leaves the single empty
			// group.
			Assert.Equal(new[] { "空" }, Shown());
		}

		[Fact]
		public void CancelChangesNothingAndEveryActionLeavesARightClickWorking()
		{
			WriteData(Line(0, "Tools", 0, Script("hello"), "-a"));
			string data = File.ReadAllText(DATA_FILE);
			Start();
			foreach (string action in new[] { "グループ名変更", "アイテム名変更", "コマンドラインオプション変更" })
			{
				Answer(action, d => Press(d, "更新"));
				Menu(action);
				// Every Menu call first needs a fresh right double-click to attach the menu again,
				// so this loop also checks that right-clicking keeps working after each action.
				Assert.Null(form.ContextMenuStrip);
			}
			Menu("キャンセル");
			Menu("キャンセル");
			Assert.Null(form.ContextMenuStrip);
			// Pressing 更新 without edits, and cancelling, leave the data file byte for byte the
			// same.
			Assert.Equal(data, File.ReadAllText(DATA_FILE));
			Assert.Equal(new[] { "Tools", "空", "hello" }, Shown());
		}
	}
}
